/*
 * Matches stock order reports with their trade reports and pushes each newly seen trade to
 * subscribed callbacks. Stock_OnRtnOrder takes an order id from the order's SInfo text and records
 * which OrderSysID it belongs to. Stock_OnRtnTrade looks that OrderSysID up and calls PushTrade,
 * or parks the trade in m_LeftTrade until its order arrives. PushTrade stores trades per security
 * code and order id in m_tradedata, and returns before the callbacks when MarkData_Trade reports a
 * trade as already held. Get_Trade reads the stored trades back, and Logout clears one system
 * node's rows.
 */
using System;
using System.Collections.Generic;

using MarketDll.Library;
using MarketDll.Library.ConfigModel;
using MarketDll.Library.Business;
using MarketDll.Library.APIStockStruct;

namespace MarketDll.OrderMark
{
    public class cS05Order
    {
        /// <summary>
        /// The lock is static, so one lock is shared by every cS05Order instance; it guards
        /// m_tradedata in PushTrade, Get_Trade and Logout.
        /// </summary>
        static readonly object m_tradelock = new object();
        /// <summary>
        /// Holds the callbacks, keyed by security code, order id and subscriber id.
        /// </summary>
        private S05OrderTrigger m_triggerMap = new S05OrderTrigger();

        /// <summary>
        /// Trades are grouped by security code plus parsed order id; each MarkData_Trade keeps the
        /// items for one such pair.
        /// </summary>
        private Dictionary<stS05TradeKey, MarkData_Trade> m_tradedata = new Dictionary<stS05TradeKey, MarkData_Trade>();

        /// <summary>
        /// Prefixes each message with a tag chosen by type; any type not listed falls back to the
        /// default tag.
        /// </summary>
        private void LOG(string str, eMarkType type = eMarkType.eDefault)
        {
            string t = "";
            switch (type)
            {
                case eMarkType.eDefault:
                    t = "{S05标识}";
                    break;
                case eMarkType.eOrder:
                    t = "{S05下单标识}";
                    break;
                case eMarkType.eTrade:
                    t = "{S05成交标识}";
                    break;
                default:
                    t = "{S05标识}";
                    break;
            }
            GCommon.LOG(t + str,0);
        }

        public void Subscribe(int id, string syscode, string orderid, triggerfun_TradeMark_NoSys tradefun)
        {
            // A null callback is ignored and nothing is registered.
            if (tradefun == null)
            {
                return;
            }
            stS05BigTradeKey key = new stS05BigTradeKey();
            key.sSyscode = syscode;
            key.sOrderID = orderid;
            key.id = id;
            m_triggerMap.Add(key, tradefun);
            LOG("订阅" + syscode + ";id:" + id + ";orderid:" + orderid,eMarkType.eDefault);
        }

        public void UnSubscribe(int id, string syscode, string orderid)
        {
            // Both syscode and orderid must be non-empty, otherwise nothing is removed.
            if (string.IsNullOrEmpty(syscode) || string.IsNullOrEmpty(orderid))
                return;
            stS05BigTradeKey key = new stS05BigTradeKey();
            key.sSyscode = syscode;
            key.sOrderID = orderid;
            key.id = id;
            m_triggerMap.Remove(key);
            LOG("退订;id:" + id + ";syscode:" + syscode + ";orderid:" + orderid, eMarkType.eDefault);
        }

        public void UnSubscribe(int id)
        {
            // Removal here is by subscriber id alone, with no security code or order id.
            m_triggerMap.Remove(id);
            LOG("退订;id:" + id, eMarkType.eDefault);
        }

        /// <summary>
        /// Walks m_tradedata under m_tradelock; count totals the removed rows across all keys.
        /// </summary>
        public void Logout(stSysNode sysnode)
        {
            int count = 0;
            lock (m_tradelock)
            {
                foreach (KeyValuePair<stS05TradeKey, MarkData_Trade> kvp in m_tradedata)
                {
                    kvp.Value.ClearSys(sysnode,ref count);
                }
            }
            LOG("删除"+sysnode.sys.ToString()+"-"+sysnode.node.ToString()+"系统成交数据" + count.ToString() + "条", eMarkType.eDefault);
        }

        /// <summary>
        /// Maps an OrderSysID to the order id parsed from that order's SInfo; the first accepted
        /// order report for an OrderSysID fixes the entry.
        /// </summary>
        private  Dictionary<string, string> m_OrderIDMap = new Dictionary<string, string>();

        /// <summary>
        /// Accepts text whose first '.'-separated piece is "sk" and whose third piece is non-empty.
        /// For "sk.a.77" the pieces are "sk", "a" and "77", so orderid becomes "77". On any failure
        /// it returns false and leaves orderid untouched.
        /// </summary>
        private bool ParseOrderid(string str, ref string orderid)
        {
            if (string.IsNullOrEmpty(str))
                return false;
            List<string> lists = new List<string>();
            GCommon.StringToList(str, ref lists, '.');
            if (lists.Count < 3)
                return false;
            if (lists[0] != "sk")
                return false;
            if (lists[2].Length <= 0)
                return false;
            orderid = lists[2];
            return true;
        }

        /// <summary>
        /// Holds trades that arrived before any order report for their OrderSysID, until
        /// Stock_OnRtnOrder maps that id.
        /// </summary>
        private  List<CTORATstpTradeField> m_LeftTrade = new List<CTORATstpTradeField>();

        public void Stock_OnRtnOrder(CTORATstpOrderField order,string node)
        {
            // Only directions '0' and '1' are handled; other order reports are ignored.
            if (order.Direction != '0' &&
                order.Direction != '1')
                return;
            if (order.SInfo.Length <= 0)
                return;
            // An OrderSysID that is already mapped is skipped, so a repeated order report neither
            // re-parses SInfo nor replays trades.
            if (m_OrderIDMap.ContainsKey(order.OrderSysID))
            {
                return;
            }
            string id = "";
            if (!ParseOrderid(order.SInfo, ref id))
            {
                return;
            }
            m_OrderIDMap.Add(order.OrderSysID, id);
            //检验是否有遗留Trade
            for (int i = m_LeftTrade.Count - 1; i >= 0; i--)
            {
                // The loop runs from the end so that RemoveAt(i) does not shift entries still to
                // be checked; each parked trade for this order is pushed once and removed.
                if (order.OrderSysID == m_LeftTrade[i].OrderSysID)
                {
                    PushTrade(id, m_LeftTrade[i],node);
                    m_LeftTrade.RemoveAt(i);
                }
            }
        }

        public void PushTrade(string sOrderID, CTORATstpTradeField trade,string node)
        {
            string syscode = "";
            // A trade whose code cannot be resolved is logged and dropped; it is not parked in
            // m_LeftTrade.
            if (!GCommon.BaseData_GetSysCode_Stock(trade.SecurityID, trade.ExchangeID, ref syscode))
            {
                LOG("股票码无效:" + trade.SecurityID + "," + trade.ExchangeID.ToString(), eMarkType.eTrade);
                return;
            }
            TradeMarkItem item = new TradeMarkItem();
            item.sysCode = syscode;
            item.time = trade.TradeTime;
            // Any direction other than '0' is stored as 1.
            item.direction = trade.Direction == '0' ? 0 : 1;
            item.VolumeTraded = trade.Volume;
            item.price = trade.Price;
            item.sys = eSysType.eStock;
            item.node = node;
            // The UID is built from the exchange, direction, trade id and system type.
            item.UID = GCommon.GenerateKey_Trade(trade.ExchangeID.ToString(), trade.Direction.ToString(), trade.TradeID, eSysType.eStock);

            bool bNew = true;
            // The storage key carries no subscriber id, so all subscribers of one code and order
            // id share one MarkData_Trade.
            stS05TradeKey key = new stS05TradeKey();
            key.sSyscode = syscode;
            key.sOrderID = sOrderID;
            lock (m_tradelock)
            {
                if (m_tradedata.ContainsKey(key))
                {
                    // bNew reports whether the UID was new; a repeated trade is not pushed again.
                    m_tradedata[key].Add(item, out bNew);
                }
                else
                {
                    LOG("首次加入:" + key.sSyscode + "," + key.sOrderID, eMarkType.eDefault);
                    // The first trade for a key creates its container inside the lock, so two
                    // threads cannot both add that key.
                    MarkData_Trade td = new MarkData_Trade();
                    td.Add(item, out bNew);
                    m_tradedata.Add(key, td);
                }
            }
            if (!bNew)
                return;
            //推送显示
            List<triggerfun_TradeMark_NoSys> funlist = new List<triggerfun_TradeMark_NoSys>();
            // GetTriggers collects the callbacks matching this code and order id into funlist.
            m_triggerMap.GetTriggers(key, ref funlist);
            foreach (var t in funlist)
            {
                if (t == null)
                    continue;
                // Each text argument ends with a comma, and the time is cut to its first five
                // characters, so TradeTime must be at least five characters long; the last
                // argument is always 1.
                t(syscode, item.time.Substring(0, 5) + ",", item.direction.ToString() + ",", item.price.ToString() + ",", item.VolumeTraded.ToString() + ",", 1);
            }
            LOG("推送显示:" + item.sysCode + ",时间:" + item.time + ",价格:" + item.price.ToString() + ",页面数量:" + funlist.Count.ToString(),eMarkType.eDefault);
        }

        public void Stock_OnRtnTrade(CTORATstpTradeField trade,string node)
        {
            // Without a mapped order the trade waits in m_LeftTrade, and Stock_OnRtnOrder pushes
            // it later.
            if (!m_OrderIDMap.ContainsKey(trade.OrderSysID))
            {
                m_LeftTrade.Add(trade);
                return;
            }
            string sOrderID = m_OrderIDMap[trade.OrderSysID];
            PushTrade(sOrderID, trade,node);
        }

        public void Get_Trade(string sysCode, string orderid, ref List<TradeMarkItem> list)
        {
            stS05TradeKey key = new stS05TradeKey();
            key.sSyscode = sysCode;
            key.sOrderID = orderid;
            
            lock (m_tradelock)
            {
                // An unknown key returns at once and leaves list unchanged; otherwise
                // MarkData_Trade.ToList fills it while the lock is held.
                if (!m_tradedata.ContainsKey(key))
                    return;
                m_tradedata[key].ToList(ref list);
            }
        }
    }
}
