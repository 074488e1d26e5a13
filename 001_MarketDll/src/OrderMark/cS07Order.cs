/*
 * Matches credit-account order reports with their trade reports and pushes each newly seen trade
 * to subscribed callbacks. Credit_OnRtnOrder maps each OrderSysID to an order id parsed from
 * SInfo. Credit_OnRtnTrade either pushes a trade through PushTrade or parks it in m_LeftTrade
 * until that mapping exists. PushTrade resolves the credit security code, stores the trade in
 * m_tradedata per code and order id, and calls the subscribed callbacks only when MarkData_Trade
 * reports the trade as new. Subscribe and UnSubscribe manage those callbacks, Get_Trade reads
 * stored trades back under the lock, and Logout clears one system node's rows.
 */
using System;
using System.Collections.Generic;
using MarketDll.Library;
using MarketDll.Library.ConfigModel;
using MarketDll.Library.Business;
using MarketDll.Library.APIStockStruct;
using MarketDll.Library.APICreditStructs;

namespace MarketDll.OrderMark
{
    public class cS07Order
    {
        /// <summary>
        /// The lock is static, so every cS07Order instance shares one lock; it guards m_tradedata
        /// in PushTrade, Get_Trade and Logout.
        /// </summary>
        static readonly object m_tradelock = new object();
        /// <summary>
        /// Holds the callbacks, keyed by security code, order id and subscriber id.
        /// </summary>
        private S05OrderTrigger m_triggerMap = new S05OrderTrigger();

        /// <summary>
        /// 成交缓存 股票
        /// </summary>
        private Dictionary<stS05TradeKey, MarkData_Trade> m_tradedata = new Dictionary<stS05TradeKey, MarkData_Trade>();

        /// <summary>
        /// Tags each message by type; any type not listed gets the default S07 tag.
        /// </summary>
        private void LOG(string str, eMarkType type = eMarkType.eDefault)
        {
            string t = "";
            switch (type)
            {
                case eMarkType.eDefault:
                    t = "{S07标识}";
                    break;
                case eMarkType.eOrder:
                    t = "{S07下单标识}";
                    break;
                case eMarkType.eTrade:
                    t = "{S07成交标识}";
                    break;
                default:
                    t = "{S07标识}";
                    break;
            }
            GCommon.LOG(t + str, 0);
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
            LOG("订阅" + syscode + ";id:" + id + ";orderid:" + orderid, eMarkType.eDefault);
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
        /// 清除指定系统成交数据
        /// </summary>
        /// <param name="sysnode"></param>
        public void Logout(stSysNode sysnode)
        {
            // ClearSys adds each key's removed rows to count by reference, which gives the total
            // logged below.
            int count = 0;
            lock (m_tradelock)
            {
                foreach (KeyValuePair<stS05TradeKey, MarkData_Trade> kvp in m_tradedata)
                {
                    kvp.Value.ClearSys(sysnode, ref count);
                }
            }
            LOG("删除" + sysnode.sys.ToString() + "-" + sysnode.node.ToString() + "系统成交数据" + count.ToString() + "条", eMarkType.eDefault);
        }

        /// <summary>
        /// Maps an OrderSysID to the order id parsed from its SInfo; the first accepted order
        /// report for an OrderSysID fixes the entry.
        /// </summary>
        private Dictionary<string, string> m_OrderIDMap = new Dictionary<string, string>();

        /// <summary>
        /// Needs at least three '.'-separated pieces, the first being "sk" and the third non-empty.
        /// For "sk.b.9" orderid becomes "9". On any failure it returns false and leaves orderid as
        /// it was.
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
        /// This method is private, so it is reached only from Credit_OnRtnOrder and
        /// Credit_OnRtnTrade.
        /// </summary>
        private void PushTrade(string sOrderID, CTORATstpCreditTradeField trade, string node)
        {
            string syscode = "";
            // A trade whose credit code cannot be resolved is logged and dropped; it is not parked
            // in m_LeftTrade.
            if (!GCommon.BaseData_GetSysCode_Credit(trade.SecurityID, trade.ExchangeID, ref syscode))
            {
                LOG("信用股票码无效:" + trade.SecurityID + "," + trade.ExchangeID.ToString(), eMarkType.eTrade);
                return;
            }
            TradeMarkItem item = new TradeMarkItem();
            item.sysCode = syscode;
            item.time = trade.TradeTime;
            // Directions '0', 'i' and 'l' become 0 and every other direction becomes 1; for
            // example, 'j' gives 1.
            item.direction = (trade.Direction == '0' || trade.Direction == 'i' || trade.Direction == 'l') ? 0 : 1;
            item.VolumeTraded = trade.Volume;
            item.price = trade.Price;
            item.sys = eSysType.eCredit;
            item.node = node;
            // The UID is built from the exchange, direction and trade id, with eSysType.eCredit as
            // the system type.
            item.UID = GCommon.GenerateKey_Trade(trade.ExchangeID.ToString(), trade.Direction.ToString(), trade.TradeID, eSysType.eCredit);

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
                    m_tradedata[key].Add(item, out bNew);
                }
                else
                {
                    // The first trade for a key creates its container inside the lock, so two
                    // threads cannot both add that key.
                    LOG("首次加入:" + key.sSyscode + "," + key.sOrderID, eMarkType.eDefault);
                    MarkData_Trade td = new MarkData_Trade();
                    td.Add(item, out bNew);
                    m_tradedata.Add(key, td);
                }
            }
            // A trade already held under this key stops here, so a repeated report is not shown
            // twice.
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
                // Each text argument ends with a comma, and the time keeps only its first five
                // characters, so TradeTime must be at least five characters long; the last
                // argument is always 1.
                t(syscode, item.time.Substring(0, 5) + ",", item.direction.ToString() + ",", item.price.ToString() + ",", item.VolumeTraded.ToString() + ",", 1);
            }
            LOG("推送显示:" + item.sysCode + ",时间:" + item.time + ",价格:" + item.price.ToString() + ",页面数量:" + funlist.Count.ToString(), eMarkType.eDefault);
        }

        /// <summary>
        /// Holds credit trades that arrived before their order report, until Credit_OnRtnOrder maps
        /// their OrderSysID.
        /// </summary>
        private List<CTORATstpCreditTradeField> m_LeftTrade = new List<CTORATstpCreditTradeField>();


        //-----------------------以下信用-----------------

        public void Credit_OnRtnOrder(CTORATstpCreditOrderField order, string node)
        {
            // Six directions pass: '0', '1', 'i', 'j', 'k' and 'l'; any other order report is
            // ignored.
            if (order.Direction != '0' &&
                order.Direction != '1' &&
                order.Direction != 'i' && order.Direction != 'j' && order.Direction != 'k' &&
                order.Direction != 'l')
                return;
            // An empty SInfo cannot yield an order id, so the report is skipped before the map
            // lookup.
            if (order.SInfo.Length <= 0)
                return;
            // An OrderSysID that is already mapped is skipped, so a repeated order report neither
            // re-parses SInfo nor replays parked trades.
            if (m_OrderIDMap.ContainsKey(order.OrderSysID))
                return;
            string id = "";
            if (!ParseOrderid(order.SInfo, ref id))
            {
                return;
            }
            m_OrderIDMap.Add(order.OrderSysID, id);
            //检验是否有遗留Trade
            for(int i=m_LeftTrade.Count-1;i>=0;i--)
            {
                // The loop walks backwards so that RemoveAt(i) leaves unchecked entries in place;
                // each parked trade for this order is pushed once, then removed.
                if (order.OrderSysID == m_LeftTrade[i].OrderSysID)
                {
                    PushTrade(id, m_LeftTrade[i], node);
                    m_LeftTrade.RemoveAt(i);
                }
            }
        }

        public void Credit_OnRtnTrade(CTORATstpCreditTradeField trade, string node)
        {
            // Without a mapped order the trade is parked, and Credit_OnRtnOrder pushes it later.
            if (!m_OrderIDMap.ContainsKey(trade.OrderSysID))
            {
                m_LeftTrade.Add(trade);
                return;
            }
            string sOrderID = m_OrderIDMap[trade.OrderSysID];
            PushTrade(sOrderID, trade, node);
        }

        public void Get_Trade(string sysCode, string orderid, ref List<TradeMarkItem> list)
        {
            stS05TradeKey key = new stS05TradeKey();
            key.sSyscode = sysCode;
            key.sOrderID = orderid;

            lock (m_tradelock)
            {
                // An unknown key returns at once and leaves list unchanged; otherwise ToList fills
                // it while the lock is held.
                if (!m_tradedata.ContainsKey(key))
                    return;
                m_tradedata[key].ToList(ref list);
            }
        }
    }
}
