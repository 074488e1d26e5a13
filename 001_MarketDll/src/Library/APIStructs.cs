// The trading systems' order and trade reports that the host hands to Market, with only the fields
// MarketDll reads. Field names and codes follow the systems' own APIs.
namespace MarketDll.Library
{
    public static class APIDLLStruct
    {
    }
}

namespace MarketDll.Library.ConfigModel
{
}

namespace MarketDll.Library.Business
{
}

namespace MarketDll.Library.APIStockStruct
{
    /// <summary>
    /// An order report from the stock system; FrontID, SessionID and OrderRef are integers here,
    /// while GenerateKey_Order takes strings, so callers convert them first.
    /// </summary>
    public struct CTORATstpOrderField
    {
        public char ExchangeID;
        public string SecurityID;
        public char Direction;
        public char OrderPriceType;
        public double LimitPrice;
        public int VolumeTotalOriginal;
        public int VolumeTraded;
        public char OrderStatus;
        public int FrontID;
        public int SessionID;
        public int OrderRef;
        public string OrderSysID;
        public string InsertTime;
        public string SInfo;
    }

    /// <summary>
    /// A stock trade report; its OrderSysID carries the same field name as the order report's,
    /// which ties a trade to its order.
    /// </summary>
    public struct CTORATstpTradeField
    {
        public char ExchangeID;
        public string SecurityID;
        public string TradeID;
        public char Direction;
        public string OrderSysID;
        public double Price;
        public int Volume;
        public string TradeTime;
    }
}

namespace MarketDll.Library.APICreditStructs
{
    /// <summary>
    /// The credit order report, with the same fields in the same order as the stock order report.
    /// </summary>
    public struct CTORATstpCreditOrderField
    {
        public char ExchangeID;
        public string SecurityID;
        public char Direction;
        public char OrderPriceType;
        public double LimitPrice;
        public int VolumeTotalOriginal;
        public int VolumeTraded;
        public char OrderStatus;
        public int FrontID;
        public int SessionID;
        public int OrderRef;
        public string OrderSysID;
        public string InsertTime;
        public string SInfo;
    }

    /// <summary>
    /// The credit trade report mirrors the stock trade report field for field.
    /// </summary>
    public struct CTORATstpCreditTradeField
    {
        public char ExchangeID;
        public string SecurityID;
        public string TradeID;
        public char Direction;
        public string OrderSysID;
        public double Price;
        public int Volume;
        public string TradeTime;
    }
}

namespace MarketDll.Library.APIOptionStruct
{
    /// <summary>
    /// The option order report names its price Price instead of LimitPrice, and it has neither
    /// OrderSysID nor SInfo.
    /// </summary>
    public struct CTORATstpSPOrderField
    {
        public char ExchangeID;
        public string SecurityID;
        public char Direction;
        public char OrderPriceType;
        public double Price;
        public int VolumeTotalOriginal;
        public int VolumeTraded;
        public char OrderStatus;
        public int FrontID;
        public int SessionID;
        public int OrderRef;
        public string InsertTime;
    }

    /// <summary>
    /// The option trade report has no OrderSysID, unlike the stock and credit trade reports.
    /// </summary>
    public struct CTORATstpSPTradeField
    {
        public char ExchangeID;
        public string SecurityID;
        public string TradeID;
        public char Direction;
        public double Price;
        public int Volume;
        public string TradeTime;
    }
}

namespace MarketDll.Library.APIFutureStruct
{
    /// <summary>
    /// The futures codes are stored as single bytes holding ASCII characters, so Buy is the byte
    /// for '0' (48) and Sell the byte for '1' (49).
    /// </summary>
    public enum TThostFtdcDirectionType : byte
    {
        Buy = (byte)'0',
        Sell = (byte)'1'
    }

    public enum TThostFtdcOrderPriceTypeType : byte
    {
        /// <summary>
        /// LimitPrice, the byte for '2' (50), is the only price type listed here.
        /// </summary>
        LimitPrice = (byte)'2'
    }

    /// <summary>
    /// Status codes are the ASCII digits '0' through '5' plus the letter 'a' for Unknown.
    /// </summary>
    public enum TThostFtdcOrderStatusType : byte
    {
        AllTraded = (byte)'0',
        PartTradedQueueing = (byte)'1',
        PartTradedNotQueueing = (byte)'2',
        NoTradeQueueing = (byte)'3',
        NoTradeNotQueueing = (byte)'4',
        Canceled = (byte)'5',
        Unknown = (byte)'a'
    }

    /// <summary>
    /// Unlike the stock reports, ExchangeID and OrderRef are strings here, and this report also
    /// carries VolumeTotal.
    /// </summary>
    public struct CThostFtdcOrderField
    {
        public string InstrumentID;
        public string ExchangeID;
        public int FrontID;
        public int SessionID;
        public string OrderRef;
        public TThostFtdcDirectionType Direction;
        public TThostFtdcOrderPriceTypeType OrderPriceType;
        public double LimitPrice;
        public int VolumeTotalOriginal;
        public int VolumeTraded;
        public int VolumeTotal;
        public TThostFtdcOrderStatusType OrderStatus;
        public string InsertTime;
    }

    /// <summary>
    /// The futures trade report carries no order reference, so a trade is matched only by its own
    /// fields.
    /// </summary>
    public struct CThostFtdcTradeField
    {
        public string InstrumentID;
        public string ExchangeID;
        public string TradeID;
        public TThostFtdcDirectionType Direction;
        public double Price;
        public int Volume;
        public string TradeTime;
    }
}
