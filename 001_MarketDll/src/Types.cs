/*
 * Declares the plain data that passes between the host, MarketDll and its pages: settings and
 * per-page parameter structs, trading-system tables, the delegates that pages and data links call,
 * and the timeline and trading-day types. Most of it is data with no behavior; the few methods
 * copy, format or number values. TriggerPara ties one link's id to the delegates it fills.
 * TimeItem, TradingDate and AllTradingDays carry the timeline's minute slots and days. GID hands
 * out process-wide ids from one static counter that any thread may call.
 */
using System;
using System.Collections.Generic;

namespace MarketDll
{
    #region 配置与参数
    public struct stMarketServer
    {
        public string sIP;
        public int iPort;
    }

    /// <summary>
    /// Addresses the pages are started with: the server path and the numbered web addresses.
    /// </summary>
    public struct stGlobalSetting
    {
        public string sServerPath;
        /// <summary>
        /// There are thirty-nine separate fields rather than an array, so each address is reached
        /// by its name and adding one takes a new field here.
        /// </summary>
        public string sURL1, sURL2, sURL3, sURL4, sURL5, sURL6, sURL7, sURL8, sURL9, sURL10;
        public string sURL11, sURL12, sURL13, sURL14, sURL15, sURL16, sURL17, sURL18, sURL19, sURL20;
        public string sURL21, sURL22, sURL23, sURL24, sURL25, sURL26, sURL27, sURL28, sURL29, sURL30;
        public string sURL31, sURL32, sURL33, sURL34, sURL35, sURL36, sURL37, sURL38, sURL39;
    }

    /// <summary>
    /// Whether the main panels show each system's order/trade marks and positions.
    /// </summary>
    public struct stConfig
    {
        /// <summary>
        /// Each system has one flag for order/trade marks and one for positions; a default stConfig
        /// has all eight false.
        /// </summary>
        public bool bShowOrderTrade_Stock;
        public bool bShowOrderTrade_Ctp;
        public bool bShowOrderTrade_Credit;
        public bool bShowOrderTrade_Option;
        public bool bShowPosition_Stock;
        public bool bShowPosition_Ctp;
        public bool bShowPosition_Credit;
        public bool bShowPosition_Option;
    }

    /// <summary>
    /// The trading systems; the page receives and sends them as their int values.
    /// </summary>
    public enum eSysType
    {
        /// <summary>
        /// The numbers are written out because the page exchanges these values as ints; renumbering
        /// or reordering would change which system an int from the page means.
        /// </summary>
        eStock = 0,
        eCtp = 1,
        eCredit = 2,
        eOption = 3
    }

    /// <summary>
    /// One trading system's logged-in node.
    /// </summary>
    public struct stSysNode
    {
        public eSysType sys;
        public string node;
        public stSysNode(eSysType sys, string node)
        {
            this.sys = sys;
            this.node = node;
        }
        /// <summary>
        /// Only the node is returned, so anywhere the struct is turned into text, two systems with
        /// the same node look alike.
        /// </summary>
        public override string ToString()
        {
            return node;
        }
    }

    public struct stMarketPara
    {
        public string sIndex_InstrumentIDArray;
        public string sIndex_InstrumentNameArray;
        public string sOption_InstrumentIDArray;
        public string sOption_InstrumentNameArray;
        public string sUserDefault_InstrumentIDArray;
        public string sUserDefault_InstrumentNameArray;
    }

    public struct stMonitorIndexPara
    {
        public string sUserDefault_InstrumentIDArray;
        public string sUserDefault_InstrumentNameArray;
    }

    /// <summary>
    /// One option of an underlying, pushed to the page's option table.
    /// </summary>
    public struct stOptionTT
    {
        public string stockid;
        public string expiredate;
        public string strikePrice;
        public string optionstype;
        public string optionid;
        public string optionname;
    }

    /// <summary>
    /// stS05Para and stS07Para have identical fields but are distinct types, so one cannot be
    /// passed where the other is expected, and a field added to one is not added to the other.
    /// </summary>
    public struct stS05Para
    {
        public string sCombOrderID;
        public string sInstrumentID;
        public string sInstrumentName;
        public int iType;
        public int iOrderType;
        public string sStartTime;
        public string sEndTime;
        public int iTarget;
        public int MarketBuyTradingUnit;
        public int MarketSellTradingUnit;
        public int MinMarketOrderBuyVolume;
        public int MinMarketOrderSellVolume;
    }

    public struct stS07Para
    {
        public string sCombOrderID;
        public string sInstrumentID;
        public string sInstrumentName;
        public int iType;
        public int iOrderType;
        public string sStartTime;
        public string sEndTime;
        public int iTarget;
        public int MarketBuyTradingUnit;
        public int MarketSellTradingUnit;
        public int MinMarketOrderBuyVolume;
        public int MinMarketOrderSellVolume;
    }

    /// <summary>
    /// A planned volume of an order at one time.
    /// </summary>
    public struct stS05OrderVolume
    {
        /// <summary>
        /// Being a struct, the value a Rtn_S05 callback receives is a copy, and changing it does
        /// not change the sender's.
        /// </summary>
        public string sOrderID;
        public string sTime;
        public int iVolume;
    }

    /// <summary>
    /// Same shape as stS05OrderVolume but its own type, used by the S07 callback.
    /// </summary>
    public struct stS07OrderVolume
    {
        public string sOrderID;
        public string sTime;
        public int iVolume;
    }

    public struct stS15Para
    {
        public string sCombOrderID;
        public string sInstrumentID;
        public string sInstrumentName;
        public string sCustomPara;
    }

    /// <summary>
    /// Same fields as stS15Para, kept as a separate type.
    /// </summary>
    public struct stS16Para
    {
        public string sCombOrderID;
        public string sInstrumentID;
        public string sInstrumentName;
        public string sCustomPara;
    }

    public struct stHLXPara
    {
        public string sInstrumentID;
        public string sInstrumentName;
    }

    public struct stZCFXPara
    {
        public string sAccountID;
        public string sStartTime;
    }

    public struct stTZBTPara
    {
        public string sClientId;
    }

    public struct stUserDefinedPage
    {
        public string sURL;
    }

    /// <summary>
    /// Grid back-test settings sent by the page as JSON. Ranges are ratios when cPriceType is 'a',
    /// price steps otherwise; cDaily 'a' closes the position at each day's last minute.
    /// </summary>
    public struct stNewGridTrade
    {
        public string sSyscode;
        public string sStartDate;
        public string sEndDate;
        public double dBasePrice;
        /// <summary>
        /// In a default struct this char is '\0', which is not 'a', so an unset cPriceType means
        /// price steps and an unset cDaily means no close at the day's last minute.
        /// </summary>
        public char cPriceType;
        public double dUpperRange;
        public double dLowerRange;
        public double dPriceMax;
        public double dPriceMin;
        public int iVolume;
        public int iInitPos;
        public int iNetBuyVolume;
        public int iNetSellVolume;
        public char cDaily;
    }

    public struct stSimTrade
    {
        public string syscode;
        public bool direction;
        public double limitprice;
        public int volume;
        public string orderday;
        public string ordertime;
        public string actionday;
        public string tradetime;
    }

    public struct stResultMsg
    {
        public string actionday;
        public string time;
        public string msg;
    }
    #endregion

    #region 交易系统数据
    public class Tora_Security
    {
        public string SecurityID;
        /// <summary>
        /// The exchange is a single char here but a string in Ctp_Instrument, so the two cannot be
        /// compared without converting one.
        /// </summary>
        public char ExchangeID;
        public string SecurityName;
        public double PriceTick;
    }

    public class Ctp_Instrument
    {
        public string InstrumentID;
        public string ExchangeID;
        public string InstrumentName;
        public double PriceTick;
        public int VolumeMultiple;
    }

    /// <summary>
    /// The struct holds only a reference to the list: copies of a ToraData share one list, and a
    /// default ToraData has it null.
    /// </summary>
    public struct ToraData
    {
        public List<Tora_Security> t_security;
    }

    public struct CtpData
    {
        public List<Ctp_Instrument> t_ctp;
    }

    /// <summary>
    /// Rows already in the page's table format.
    /// </summary>
    public struct CtpCombo
    {
        public List<string> t_data;
    }

    public struct ETFData
    {
        public List<string> t_etf;
    }
    #endregion

    #region 回调
    /// <summary>
    /// The Rtn_ delegates carry page actions back out; those about orders take the code and the
    /// system, and those about one order also take its key.
    /// </summary>
    public delegate void Rtn_ClickPrice(string syscode, double price, string other);
    public delegate void Rtn_CancelOrder(string syscode, eSysType sys, string key);
    public delegate void Rtn_ChangeOrder(string syscode, eSysType sys, string key, string price);
    public delegate void Rtn_KeyDown(int key);
    public delegate void Rtn_Setting();
    public delegate void Rtn_S05_UptTWAPOrderVolumeDetail(stS05OrderVolume volume);
    public delegate void Rtn_S07_UptTWAPOrderVolumeDetail(stS07OrderVolume volume);
    public delegate void Rtn_CancelOrderAll(string syscode, eSysType sys);
    public delegate void Rtn_OrderToTradeAll(string syscode, eSysType sys);
    public delegate void Rtn_OrderToTrade(string syscode, eSysType sys, string key);
    public delegate void Rtn_SetShow(eSysType sys, bool show);
    public delegate void Rtn_Market_Ready();
    public delegate void Rtn_Market_SendMsg(string msg);
    public delegate void Rtn_Market_QryHistoryTrade(string syscode);
    public delegate void Rtn_Market_SubPosition(string key);
    public delegate void Rtn_Market_UnSubPosition(string key);
    public delegate void Rtn_Market_CQCReq(string key, string value);
    public delegate void Rtn_GT_CopyParameter(string para);
    public delegate void Rtn_JRRL_SendMsg(string msg);
    public delegate void Rtn_HLX_SendMsg(string msg);
    public delegate void Rtn_HLX2_SendMsg(string msg);
    public delegate void Rtn_HLX3_SendMsg(string msg);
    public delegate void Rtn_Tip_SendMsg(string msg);

    //数据接口到页面: K线, 分时历史, 实时行情
    public delegate void triggerfun(string data);
    /// <summary>
    /// triggerfun_M and triggerfun_M2 have the same signature as triggerfun but are separate
    /// delegate types: one method fits any of them, yet a delegate of one type cannot be assigned
    /// to another.
    /// </summary>
    public delegate void triggerfun_M(string data);
    public delegate void triggerfun_M2(string marketdata);

    //委托成交标识到页面, 每个字段以逗号结尾, size为条数
    public delegate void triggerfun_TradeMark(string syscode, string sys, string node, string time, string direction, string price, string volume, int size);
    /// <summary>
    /// For example, two marks at 10.5 and 10.6 arrive as prices "10.5,10.6," with size 2, and every
    /// other list string likewise has two comma-ended fields.
    /// </summary>
    public delegate void triggerfun_AddOrderMark(string syscode, string sys, string node, string keys, string prices, string times, string directions, string volumes, int size);
    public delegate void triggerfun_RemoveOrderMark(string syscode, string sys, string node, string keys, string prices, string times, string directions, string volumes, int size);
    /// <summary>
    /// Same as triggerfun_TradeMark without the system and node.
    /// </summary>
    public delegate void triggerfun_TradeMark_NoSys(string syscode, string time, string direction, string price, string volume, int size);

    public enum eTriggerSource
    {
        /// <summary>
        /// Market is the first member, so a default eTriggerSource is Market.
        /// </summary>
        Market,
        S05,
        S07
    }

    /// <summary>
    /// Where one data link delivers: fun gets candles, fun_M today's timeline, fun_M2 each quote;
    /// id is the link's own id, set when the link starts.
    /// </summary>
    public class TriggerPara
    {
        public int id;
        public triggerfun_M fun_M;
        public triggerfun_M2 fun_M2;
        public triggerfun fun;
        public eTriggerSource source;
        /// <summary>
        /// Stores the arguments without checks; a null delegate stays null.
        /// </summary>
        public TriggerPara(int id, triggerfun_M fun_M, triggerfun_M2 fun_M2, triggerfun fun, eTriggerSource source)
        {
            this.id = id;
            this.fun_M = fun_M;
            this.fun_M2 = fun_M2;
            this.fun = fun;
            this.source = source;
        }
    }
    #endregion

    #region 标识
    public enum eMarkType
    {
        /// <summary>
        /// eDefault is first, so a default eMarkType is eDefault rather than order or trade.
        /// </summary>
        eDefault,
        eOrder,
        eTrade
    }

    /// <summary>
    /// A page's subscription to the trades of one tagged order on one code.
    /// </summary>
    public struct stS05BigTradeKey
    {
        /// <summary>
        /// Struct equality compares every field, so two keys with the same id, code and order id
        /// are equal, for example in a list's Contains or Remove.
        /// </summary>
        public int id;
        public string sSyscode;
        public string sOrderID;
    }
    #endregion

    #region 分时
    public enum eMarketType
    {
        STOCK,
        CTP
    }

    /// <summary>
    /// One minute slot of a timeline.
    /// </summary>
    public class TimeItem
    {
        public enum eState
        {
            Init,
            Query,
            Market,
            MarketInvalid,
            Adjust
        }

        /// <summary>
        /// Starts as "" rather than null, so text operations on a fresh item do not meet a null.
        /// </summary>
        public string sTime = "";
        /// <summary>
        /// Every new item starts in Init through this initializer.
        /// </summary>
        public eState state = eState.Init;
        public double dPrice;
        public double dAvgPrice;
        public long lVolume;
        public long lVolumeChange;
        public double dPreClosePrice;
        public double dPreSettlementPrice;

        public TimeItem()
        {
        }
        /// <summary>
        /// Every field is a value type or an immutable string, so the new item shares nothing
        /// mutable with its source.
        /// </summary>
        public TimeItem(TimeItem item)
        {
            Copy(item);
        }
        /// <summary>
        /// Overwrites the fields in place, so holders of this instance see the new values; a field
        /// added to the class must be added here too or copies lose it.
        /// </summary>
        public void Copy(TimeItem item)
        {
            sTime = item.sTime;
            state = item.state;
            dPrice = item.dPrice;
            dAvgPrice = item.dAvgPrice;
            lVolume = item.lVolume;
            lVolumeChange = item.lVolumeChange;
            dPreClosePrice = item.dPreClosePrice;
            dPreSettlementPrice = item.dPreSettlementPrice;
        }
    }

    /// <summary>
    /// One trading session, "HH:MM" to "HH:MM".
    /// </summary>
    public class TradingTimeFrame
    {
        /// <summary>
        /// Zero-padded "HH:MM" text sorts in time order under ordinal comparison, e.g. "09:30"
        /// before "13:00"; an unpadded "9:30" would sort after "13:00".
        /// </summary>
        public string StartTime;
        public string EndTime;
        public TradingTimeFrame(string start, string end)
        {
            StartTime = start;
            EndTime = end;
        }
    }

    /// <summary>
    /// MarketLite's calendar day, also written back as "yyyyMMdd".
    /// </summary>
    public class TradingDate : MarketLite.TradingDate
    {
        public string Combine()
        {
            // "D2" pads the month and day, so a month 3 and a day 5 become "03" and "05", and the
            // result stays eight digits for years up to four digits.
            return Year.ToString("D4") + Month.ToString("D2") + Day.ToString("D2");
        }
    }

    /// <summary>
    /// An exchange's trading day, the day before it and the calendar day after that; as text it is
    /// the trading day, "yyyyMMdd".
    /// </summary>
    public class AllTradingDays
    {
        /// <summary>
        /// All three days are created up front, so Combine and ToString on a fresh instance do not
        /// meet a null.
        /// </summary>
        public TradingDate tradingday = new TradingDate();
        public TradingDate preTradingday = new TradingDate();
        public TradingDate preTradingdayNextDay = new TradingDate();
        /// <summary>
        /// Only the trading day is used, so two instances that differ only in their earlier days
        /// print the same.
        /// </summary>
        public override string ToString()
        {
            return tradingday.Combine();
        }
    }
    #endregion

    public static class GID
    {
        /// <summary>
        /// Shared by every thread through Interlocked; it starts at 0 and each call adds one, so
        /// the first id is 1.
        /// </summary>
        private static int m_id = 0;
        public static int GetNextID()
        {
            // Interlocked.Increment returns the new value atomically, so concurrent callers get
            // distinct ids. Past int.MaxValue it wraps to int.MinValue.
            return System.Threading.Interlocked.Increment(ref m_id);
        }
    }
}

namespace MarketDll.Entity
{
}

namespace MarketDll.ServiceProto
{
}
