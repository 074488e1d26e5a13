/*
 * Turns order and trade reports from the stock, option, credit and futures APIs into mark records,
 * caches them per code and pushes show, hide and trade callbacks to the host. Each handler filters
 * the report, resolves the code through GCommon, builds a UID and passes the item to AddOrder or
 * AddTrade. Those methods update MarkData or MarkData_Trade under the static locks, then push
 * outside the lock only after Init, before Exit, and for subscribed codes. GetMark_Order and
 * GetMark_Trade return copies, and Logout drops a system node's data.
 */
using MarketDll.Library;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using static MarketDll.Library.APIDLLStruct;
using APIStockStruct = MarketDll.Library.APIStockStruct;
using APICreditStructs = MarketDll.Library.APICreditStructs;
using APIFutureStruct = MarketDll.Library.APIFutureStruct;
using APIOptionStruct = MarketDll.Library.APIOptionStruct;



namespace MarketDll.OrderMark
{
	public class cOrderMark
	{
        /// <summary>
        /// Adds a bracketed prefix naming the kind of mark (general, order or trade) before handing
        /// the text to GCommon.LOG.
        /// </summary>
        private void LOG(string str, eMarkType type = eMarkType.eDefault)
        {
            string prestr = "";
            switch (type)
            {
                case eMarkType.eDefault:
                    prestr = "{标识}";
                    break;
                case eMarkType.eOrder:
                    prestr = "{下单标识}";
                    break;
                case eMarkType.eTrade:
                    prestr = "{成交标识}";
                    break;
                default:
                    prestr = "{标识}";
                    break;
            }
            GCommon.LOG(prestr + str,0);
        }
		/// <summary>
		/// Order caches keyed by code. An entry is created on the first report for its code; Logout
		/// empties entries but never removes them.
		/// </summary>
		private Dictionary<string, MarkData>  m_orderdata = new Dictionary<string, MarkData>();
        private Dictionary<string, MarkData_Trade> m_tradedata = new Dictionary<string, MarkData_Trade>();
        /// <summary>
        /// Host callbacks; each is invoked with ?. so a null callback is skipped.
        /// </summary>
        triggerfun_TradeMark m_trademark = null;
        triggerfun_AddOrderMark m_addordermark = null;
        triggerfun_RemoveOrderMark m_removeordermark = null;
		/// <summary>
		/// The locks are static, so every instance shares them.
		/// </summary>
		private static readonly object m_orderlock = new object();
        private static readonly object m_tradelock = new object();
        //订阅的合约
        HashSet<string> m_sublist = new HashSet<string>();
        /// <summary>
        /// Gates only the pushes. Reports are still cached while this is false, so GetMark_ calls
        /// can return them.
        /// </summary>
        bool m_Show = false;
        public cOrderMark()
		{

        }
		~cOrderMark()
		{

		}
        /// <summary>
        /// id is only logged; calling Init again replaces the callbacks.
        /// </summary>
        public void Init(int id,triggerfun_TradeMark tradefun, triggerfun_AddOrderMark addorderfun, triggerfun_RemoveOrderMark removeorderfun)
		{
			this.m_trademark = tradefun;
			this.m_addordermark = addorderfun;
			this.m_removeordermark = removeorderfun;
            m_Show = true;
            LOG("初始化:ID_" + id, eMarkType.eDefault);
        }
        /// <summary>
        /// Cached data stays after Exit; only pushing stops.
        /// </summary>
        public void Exit(int id)
        {
            m_Show = false;
            this.m_trademark = null;
            this.m_addordermark = null;
            this.m_removeordermark = null;
            LOG("退出id:" + id, eMarkType.eDefault);
        }
		public void Subscribe(string syscode)
		{
			// The set is locked on itself, per instance, unlike the static order and trade locks.
			lock (m_sublist) m_sublist.Add(syscode);
		}
		public void Unsubscribe(string syscode)
		{
			lock (m_sublist) m_sublist.Remove(syscode);
		}
		private bool IsSyscodeInList(string syscode)
		{
			lock (m_sublist) return m_sublist.Contains(syscode);
		}
        //退出登陆的时候 删除自己绑定node的系统委托，成交数据
        public void Logout(stSysNode sysnode)
        {
            // Both counters are passed by ref, so each code's cache adds to one total per kind.
            int num_delorder = 0;
            int num_deltrade = 0;
            // The order lock is released before the trade lock is taken, so this method never
            // holds both at once.
            lock (m_orderlock)
            {
                foreach (var item in m_orderdata)
                {
                    item.Value.ClearSys(sysnode, ref num_delorder);
                }
            }
            LOG("删除" + sysnode.sys.ToString() + "-" + sysnode.node.ToString() + "系统委托数据" + num_delorder + "条", eMarkType.eDefault);
            lock (m_tradelock)
            {
                foreach (var item in m_tradedata)
                {
                    item.Value.ClearSys(sysnode, ref num_deltrade);
                }
            }
            LOG("删除" + sysnode.sys.ToString() + "-" + sysnode.node.ToString() + "系统成交数据" + num_deltrade + "条", eMarkType.eDefault);

        }
        /// <summary>
        /// Runs before an item is built. A code never seen, or a key not marked hidden, needs
        /// processing. A key that went hidden earlier is dropped here, so its later reports neither
        /// update the cache nor push again.
        /// </summary>
        private bool NeedProcessOrder(string syscode,string key)
        {
            lock (m_orderlock)
            {
                if (!m_orderdata.ContainsKey(syscode))
                {
                    return true;
                }

                if (m_orderdata[syscode].NeedProcess(key))
                {
                    return true;
                }

                return false;
            }
        }

        //Direction  买:0 卖:1 委外卖出:6  成交有0，1,i,j,6 
        //OrderPriceType 委托价格类型 买卖: 2
        //OrderStatus  2:未成交  9:部成  0:检查中 1:尚未处理 #:待发送 5:作废 7:完成
        private void AddOrder(OrderMarkItem record)
        {
            // bNew is not consulted afterwards, so every report that stays visible pushes the add
            // callback again, not only the first.
            bool bNew = true;
            bool bShow = true;
            lock (m_orderlock)
            {
                if (m_orderdata.ContainsKey(record.sysCode))
                {
                    m_orderdata[record.sysCode].Add(record,out bNew,out bShow);
                }
                else
                {
                    // The first report for a code creates its cache, and MarkData.Add runs before
                    // the cache is stored, under the same lock.
                    LOG("首次加入:" + record.sysCode + "(" + record.sys + "_" + record.node + ")", eMarkType.eOrder);
                    MarkData t = new MarkData();
                    t.Add(record, out bNew,out bShow);
                    m_orderdata.Add(record.sysCode, t);
                }
            }
            // Pushes happen after the order lock is released, so host callbacks run without
            // holding it.
            if (bShow)
            {
                if (this.m_Show && this.IsSyscodeInList(record.sysCode))
                {
                    // Each text argument ends with a comma. time is cut to its first five
                    // characters, so "09:30:15" becomes "09:30"; a time shorter than five
                    // characters throws ArgumentOutOfRangeException. The last argument is always
                    // 1.
                    m_addordermark?.Invoke(record.sysCode + ",", ((int)record.sys).ToString() + ",", record.node + ",", (record.ExKey).ToString() + ",", record.price.ToString() + ",", record.time.Substring(0, 5) + ",", record.direction.ToString() + ",", record.VolumeTotal.ToString() + ",", 1);
                    LOG("推送显示:" + record.sys + "," + record.sysCode + ",ExKey:" + record.ExKey + ",时间:" + record.time.Substring(0, 5) + ",价格:" + record.price.ToString() + ",方向:" + record.direction.ToString() + ",成交量:" + record.VolumeTotal.ToString(), eMarkType.eOrder);
                }
            }
            else
            {
                // A hidden order pushes the remove callback once, because MarkData marks its key
                // and NeedProcessOrder drops later reports for it.
                if (this.m_Show && this.IsSyscodeInList(record.sysCode))
                {
                    m_removeordermark?.Invoke(record.sysCode + ",", ((int)record.sys).ToString() + ",", record.node + ",", (record.ExKey).ToString() + ",", record.price.ToString() + ",", record.time.Substring(0, 5) + ",", record.direction.ToString() + ",", record.VolumeTotal.ToString() + ",", 1);
                    LOG("推送隐藏:" + record.sys + "," + record.sysCode + ",ExKey:" + record.ExKey + ",时间:" + record.time.Substring(0, 5) + ",价格:" + record.price.ToString(), eMarkType.eOrder);
                }
            }

        }
        /// <summary>
        /// Unlike orders, a trade pushes only on the first report of its UID; repeats just refresh
        /// the cached fields.
        /// </summary>
        private void AddTrade(TradeMarkItem record)
        {
            bool bNew = true;
            lock (m_tradelock)
            {
                if (m_tradedata.ContainsKey(record.sysCode))
                {
                    m_tradedata[record.sysCode].Add(record, out bNew);
                }
                else
                {
                    LOG("首次加入:" + record.sysCode + "(" + record.sys + "_" + record.node + ")", eMarkType.eTrade);
                    MarkData_Trade t = new MarkData_Trade();
                    t.Add(record, out bNew);
                    m_tradedata.Add(record.sysCode, t);
                }
            }
            if (bNew)
            {
                if (this.m_Show && this.IsSyscodeInList(record.sysCode))
                {
                    // Uses the same argument format as the order callbacks, and time is cut to
                    // five characters with the same length precondition.
                    m_trademark?.Invoke(record.sysCode + ",", ((int)record.sys).ToString() + ",", record.node + ",", record.time.Substring(0, 5) + ",", record.direction.ToString() + ",", record.price.ToString() + ",", record.VolumeTraded.ToString() + ",", 1);
                    LOG("推送显示:" + record.sys + "_" + record.node + "," + record.sysCode + ",时间:" + record.time + ",价格:" + record.price.ToString() + ",成交量:" + record.VolumeTraded.ToString(), eMarkType.eTrade);
                }
            }
        }
        /// <summary>
        /// Appends copies of the code's visible orders to the caller's list; an unknown code leaves
        /// the list unchanged.
        /// </summary>
        public void GetMark_Order(string sysCode, ref List<OrderMarkItem> list)
        {
            //统一处理，元数据全部加入列表，
            lock (m_orderlock)
            {
                if (!m_orderdata.ContainsKey(sysCode))
                {
                    return;
                }
                m_orderdata[sysCode].ToList(ref list);
            }
        }
        /// <summary>
        /// Appends copies of every trade cached for the code; an unknown code leaves the list
        /// unchanged.
        /// </summary>
        public void GetMark_Trade(string sysCode, ref List<TradeMarkItem> list)
        {
            //统一处理，元数据全部加入列表，
            lock (m_tradelock)
            {
                if (!m_tradedata.ContainsKey(sysCode))
                {
                    return;
                }
                m_tradedata[sysCode].ToList(ref list);
            }

        }

        /// <summary>
        /// Keeps stock trades with direction '0', '1' or '6', positive volume and a code that
        /// resolves. Anything else is dropped, and an unknown code also writes a log line.
        /// </summary>
        public void Stock_OnRtnTrade(APIStockStruct.CTORATstpTradeField trade,string node)
        {
            if (trade.Direction != '0' && trade.Direction != '1' && trade.Direction != '6') //其他不处理
            {
                return;
            }
            if (trade.Volume <= 0)
            {
                return;
            }
            string sysCode = "";        
            bool bGetStockStruct = GCommon.BaseData_GetSysCode_Stock(trade.SecurityID, trade.ExchangeID, ref sysCode);
            if (!bGetStockStruct)
            {
                LOG("股票码无效:" + trade.SecurityID + "," + trade.ExchangeID, eMarkType.eTrade);
                return;
            }
            TradeMarkItem item = new TradeMarkItem();
            item.sysCode = sysCode;
            item.time = trade.TradeTime;
            // Only '1' maps to 1; '0' and '6' both map to 0.
            item.direction = trade.Direction == '1' ? 1 : 0;
            item.VolumeTraded = trade.Volume;
            item.price = trade.Price;
            // AddTrade uses this UID to tell a first report from a repeat.
            item.UID = GCommon.GenerateKey_Trade(trade.ExchangeID.ToString(), trade.Direction.ToString(), trade.TradeID, eSysType.eStock);
            item.sys = eSysType.eStock;
            item.node = node;
            AddTrade(item);
        }
        /// <summary>
        /// Option trades keep only directions '0' and '1', which map to 0 and 1.
        /// </summary>
        public void Option_OnRtnTrade(APIOptionStruct.CTORATstpSPTradeField trade, string node)
        {
            if (trade.Direction != '0' && trade.Direction != '1') //其他不处理
            {
                return;
            }
            if (trade.Volume <= 0)
            {
                return;
            }
            string sysCode = "";
            bool bGetStockOptionStruct = GCommon.BaseData_GetSysCode_StockOption(trade.SecurityID, trade.ExchangeID,ref sysCode);
            if (!bGetStockOptionStruct)
            {
                LOG("期权码无效:" + trade.SecurityID + "," + trade.ExchangeID, eMarkType.eTrade);
                return;
            }
            TradeMarkItem item = new TradeMarkItem();
            item.sysCode = sysCode;
            item.time = trade.TradeTime;
            item.direction = trade.Direction == '0' ? 0 : 1;
            item.VolumeTraded = trade.Volume;
            item.price = trade.Price;
            item.UID = GCommon.GenerateKey_Trade(trade.ExchangeID.ToString(), trade.Direction.ToString(), trade.TradeID,eSysType.eOption);
            item.sys = eSysType.eOption;
            item.node = node;
            AddTrade(item);
        }
        public void Credit_OnRtnTrade(APICreditStructs.CTORATstpCreditTradeField trade, string node)
        {
            if (trade.Direction != '0' 
                && trade.Direction != '1'
                && trade.Direction != 'i'
                && trade.Direction != 'j'
                && trade.Direction != '6') //其他不处理
            {
                return;
            }
            if (trade.Volume <= 0)
            {
                return;
            }
            string sysCode = "";
            bool bGetCreditStruct = GCommon.BaseData_GetSysCode_Credit(trade.SecurityID, trade.ExchangeID, ref sysCode);
            if (!bGetCreditStruct)
            {
                LOG("两融码无效:" + trade.SecurityID + "," + trade.ExchangeID, eMarkType.eTrade);
                return;
            }
            TradeMarkItem item = new TradeMarkItem();
            item.sysCode = sysCode;
            item.time = trade.TradeTime;
            // 'i' and '6' map to 0 like '0', while '1' and 'j' map to 1.
            item.direction = (trade.Direction == '0' || trade.Direction == 'i' || trade.Direction == '6') ? 0 : 1;
            item.VolumeTraded = trade.Volume;
            item.price = trade.Price;
            item.UID = GCommon.GenerateKey_Trade(trade.ExchangeID.ToString(), trade.Direction.ToString(), trade.TradeID, eSysType.eCredit);
            item.sys = eSysType.eCredit;
            item.node = node;
            AddTrade(item);
        }
        /// <summary>
        /// Futures use the API's direction enum: Buy maps to 0 and Sell to 1, and any other value
        /// is dropped.
        /// </summary>
        public void Future_OnRtnTrade(APIFutureStruct.CThostFtdcTradeField trade, string node)
        {
            if (trade.Direction != APIFutureStruct.TThostFtdcDirectionType.Buy && trade.Direction != APIFutureStruct.TThostFtdcDirectionType.Sell)
            {
                return;
            }
            if (trade.Volume <= 0)
            {
                return;
            }
            string sysCode = "";
            bool bGetFutureStruct = GCommon.BaseData_GetSysCode_Future(trade.InstrumentID, trade.ExchangeID, ref sysCode);
            if (!bGetFutureStruct)
            {
                LOG("期货码无效:" + trade.InstrumentID + "," + trade.ExchangeID, eMarkType.eTrade);
                return;
            }
            TradeMarkItem item = new TradeMarkItem();
            item.sysCode = sysCode;
            item.time = trade.TradeTime;
            item.direction = trade.Direction == APIFutureStruct.TThostFtdcDirectionType.Buy ? 0 : 1;
            item.VolumeTraded = trade.Volume;
            item.price = trade.Price;
            item.UID = GCommon.GenerateKey_Trade(trade.ExchangeID, trade.Direction.ToString(), trade.TradeID, eSysType.eCtp);
            item.sys = eSysType.eCtp;
            item.node = node;
            AddTrade(item);
        }

        /// <summary>
        /// Credit orders must have one of seven direction codes and price type '2'. Statuses '#',
        /// '7' and '1' are dropped before they reach the cache.
        /// </summary>
        public void Credit_OnRtnOrder(APICreditStructs.CTORATstpCreditOrderField order, string node)
        {
            if (order.Direction != '0'
                && order.Direction != '1'
                && order.Direction != 'i'
                && order.Direction != 'j'
                && order.Direction != 'k'
                && order.Direction != 'l'
                && order.Direction != '6') //其他不处理
            {
                return;
            }

            if (order.OrderPriceType != '2') //其他价格处理
            {
                return;
            }
            if (order.OrderStatus == '#' || order.OrderStatus == '7' || order.OrderStatus == '1')
            {
                return;
            }
            string sysCode = "";
            bool bGetStructInfo = GCommon.BaseData_GetSysCode_Credit(order.SecurityID, order.ExchangeID, ref sysCode);
            if (!bGetStructInfo)
            {
                LOG("信用码无效:" + order.SecurityID + "," + order.ExchangeID, eMarkType.eOrder);
                return;
            }
            // The UID includes the system type. ExKey below is built from the same three parts
            // without it, and ExKey is what the callbacks receive.
            string key = GCommon.GenerateKey_Order(order.FrontID.ToString(), order.SessionID.ToString(), order.OrderRef.ToString(), eSysType.eCredit);
            if (!NeedProcessOrder(sysCode, key))
            {
                return;
            }
            OrderMarkItem newItem = new OrderMarkItem();
            newItem.UID = key;
            newItem.ExKey = GCommon.GenerateKey_Order(order.FrontID.ToString(), order.SessionID.ToString(), order.OrderRef.ToString());
            newItem.VolumeTotalOriginal = order.VolumeTotalOriginal;
            newItem.VolumeTraded = order.VolumeTraded;
            // Open quantity derived from the report: for example, 1000 ordered and 300 traded
            // gives 700.
            newItem.VolumeTotal = order.VolumeTotalOriginal - order.VolumeTraded;
            newItem.time = order.InsertTime;
            // '0', 'i', 'l' and '6' map to 0; '1', 'j' and 'k' map to 1.
            newItem.direction = (order.Direction == '0' || order.Direction == 'i' || order.Direction == 'l' || order.Direction == '6') ? 0 : 1;
            newItem.price = order.LimitPrice;
            newItem.sysCode = sysCode;
            newItem.show = true; ;//初始化状态 显示
            newItem.status = order.OrderStatus;
            newItem.sys = eSysType.eCredit;
            newItem.node = node;
            AddOrder(newItem);
        }
        /// <summary>
        /// Stock orders use the same filter as credit orders but accept only directions '0', '1'
        /// and '6'.
        /// </summary>
        public void Stock_OnRtnOrder(APIStockStruct.CTORATstpOrderField order, string node)
        {
            if (order.Direction != '0' && order.Direction != '1' && order.Direction != '6') //其他不处理
            {
                return;
            }

            if (order.OrderPriceType != '2') //其他价格处理
            {
                return;
            }
            if (order.OrderStatus == '#' || order.OrderStatus == '7' || order.OrderStatus == '1')
            {
                return;
            }
            string sysCode = "";
            bool bGetStructInfo = GCommon.BaseData_GetSysCode_Stock(order.SecurityID, order.ExchangeID,ref sysCode);
            if (!bGetStructInfo)
            {
                LOG("股票码无效:" + order.SecurityID + "," + order.ExchangeID, eMarkType.eOrder);
                return;
            }
            string key = GCommon.GenerateKey_Order(order.FrontID.ToString(), order.SessionID.ToString(), order.OrderRef.ToString(), eSysType.eStock);
            if (!NeedProcessOrder(sysCode, key))
            {
                return;
            }
            OrderMarkItem newItem = new OrderMarkItem();
            newItem.UID = key;
            newItem.ExKey = GCommon.GenerateKey_Order(order.FrontID.ToString(), order.SessionID.ToString(), order.OrderRef.ToString());
            newItem.VolumeTotalOriginal = order.VolumeTotalOriginal;
            newItem.VolumeTraded = order.VolumeTraded;
            newItem.VolumeTotal = order.VolumeTotalOriginal - order.VolumeTraded;
            newItem.time = order.InsertTime;
            // Only '1' maps to 1, so '6' maps to 0 like '0'.
            newItem.direction = order.Direction == '1' ? 1 : 0;
            newItem.price = order.LimitPrice;
            newItem.sysCode = sysCode;
            newItem.show = true; ;//初始化状态 显示
            newItem.status = order.OrderStatus;
            newItem.sys = eSysType.eStock;
            newItem.node = node;
            AddOrder(newItem);
        }

        /// <summary>
        /// Option orders drop statuses '8', '9', 'a' and '6' before caching. Statuses '3', '4' and
        /// '5' are cached but hidden by MarkData.
        /// </summary>
        public void Option_OnRtnOrder(APIOptionStruct.CTORATstpSPOrderField order, string node)
        {
            if (order.Direction != '0' && order.Direction != '1') //其他不处理
            {
                return;
            }

            if (order.OrderPriceType != '2') //其他价格处理
            {
                return;
            }
            if (order.OrderStatus == '8' || order.OrderStatus == '9' || order.OrderStatus == 'a')
            {
                return;
            }
            if (order.OrderStatus == '6')
            {
                return;
            }
            string sysCode = "";
            bool bGetStructInfo = GCommon.BaseData_GetSysCode_StockOption(order.SecurityID, order.ExchangeID, ref sysCode);
            if (!bGetStructInfo)
            {
                LOG("期权码无效:" + order.SecurityID + "," + order.ExchangeID, eMarkType.eOrder);
                return;
            }
            string key = GCommon.GenerateKey_Order(order.FrontID.ToString(), order.SessionID.ToString(), order.OrderRef.ToString(), eSysType.eOption);

			if (!NeedProcessOrder(sysCode, key))
			{
				return;
			}
			OrderMarkItem newItem = new OrderMarkItem();
			newItem.UID = key;
            newItem.ExKey = GCommon.GenerateKey_Order(order.FrontID.ToString(), order.SessionID.ToString(), order.OrderRef.ToString());
            newItem.VolumeTotalOriginal = order.VolumeTotalOriginal;
			newItem.VolumeTraded = order.VolumeTraded;
			newItem.VolumeTotal = order.VolumeTotalOriginal - order.VolumeTraded;
            newItem.time = order.InsertTime;
            newItem.direction = order.Direction == '0' ? 0 : 1;
			// Options take the price from Price, while the other systems use LimitPrice.
			newItem.price = order.Price;
			newItem.sysCode = sysCode;
			newItem.show = true; ;//初始化状态 显示
			newItem.status = order.OrderStatus;
            newItem.sys = eSysType.eOption;
            newItem.node = node;
            AddOrder(newItem);


        }
        /// <summary>
        /// Futures orders have no status filter here, so status is judged only by MarkData, which
        /// hides '5' and '0' for this system.
        /// </summary>
        public void Future_OnRtnOrder(APIFutureStruct.CThostFtdcOrderField order, string node)
        {
            if (order.Direction != APIFutureStruct.TThostFtdcDirectionType.Buy && order.Direction != APIFutureStruct.TThostFtdcDirectionType.Sell) //其他不处理
            {
                return;
            }
            // Only limit-price orders are kept.
            if (order.OrderPriceType != APIFutureStruct.TThostFtdcOrderPriceTypeType.LimitPrice) //其他价格处理
            {
                return;
            }
            string sysCode = "";
            bool bGetStructInfo = GCommon.BaseData_GetSysCode_Future(order.InstrumentID, order.ExchangeID, ref sysCode);
            if (!bGetStructInfo)
            {
                LOG("期货码无效:" + order.InstrumentID + "," + order.ExchangeID, eMarkType.eOrder);
                return;
            }
            string key = GCommon.GenerateKey_Order(order.FrontID.ToString(), order.SessionID.ToString(), order.OrderRef, eSysType.eCtp);

            if (!NeedProcessOrder(sysCode, key))
            {
                return;
            }
            OrderMarkItem newItem = new OrderMarkItem();
            newItem.UID = key;
            newItem.ExKey = GCommon.GenerateKey_Order(order.FrontID.ToString(), order.SessionID.ToString(), order.OrderRef.ToString());
            newItem.VolumeTotalOriginal = order.VolumeTotalOriginal;
            newItem.VolumeTraded = order.VolumeTraded;
            // Open quantity is taken from the report rather than computed as original minus
            // traded.
            newItem.VolumeTotal = order.VolumeTotal;
            newItem.time = order.InsertTime;
            newItem.direction = order.Direction == APIFutureStruct.TThostFtdcDirectionType.Buy ? 0 : 1;
            newItem.sysCode = sysCode;
            newItem.price = order.LimitPrice;
            newItem.show = true; ;//初始化状态 显示
            // The enum status is cast to char so MarkData can compare it with character codes, as
            // for the other systems.
            newItem.status = (char)order.OrderStatus;
            newItem.sys = eSysType.eCtp;
            newItem.node = node;
            AddOrder(newItem);


        }
    }
}
