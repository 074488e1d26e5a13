/*
 * Declares what callers hand to and get back from a market connection: three callback delegate
 * types for historical candle replies, timeline replies and pushed depth market data, a struct
 * bundling one callback of each, the server address and port, a code-and-name instrument pair, and
 * the period codes used when querying candles. The callback bundle and address struct are the two
 * values a connection is set up with.
 */
using Com.Syvilor.Ftd.Fields;

namespace MarketLite
{
    public delegate void Rsp_KData(FtdcRspQryKDataField kdata);
    public delegate void Rsp_TimeLine(FtdcRspQryTimeLineField tdata);
    public delegate void Rtn_MarketData(FtdcDepthMarketDataField marketdata);
    
    public struct stGlobalSetting
    {
        public string sIP;
        public int iPort;
    }

    public struct stInstrument
    {
        public string syscode;
        public string name;
    }

    public struct stRtnFuns
    {
        public Rsp_KData rsp_KData;
        public Rsp_TimeLine rsp_TimeLine;
        public Rtn_MarketData rtn_MarketData;
    }
}
namespace MarketLite.Network
{
    /// <summary>
    /// Many names share one value, so Enum.ToString on a value such as 10 may return any of the
    /// names with that value, and logs that print the period can show an alias rather than the name
    /// the caller used.
    /// </summary>
    public enum eKDataType
    {
        KDATATYPE_ONE_MIN = 19,
        KDATATYPE_FIVE_MIN = 10,
        KDATATYPE_ONE_HOUR = 11,
        KDATATYPE_ONE_DAY = 12,
        KDATATYPE_ONE_WEEK = 13,
        KDATATYPE_ONE_MONTH = 14,
        KDATATYPE_DAY = KDATATYPE_ONE_MIN, // MarketDll's grid back-test: the days' one-minute candles it walks
        // CombCondApp's names for the same periods; 'minute' levels read the 5-minute series.
        KDATA_COMBMINUTE = KDATATYPE_FIVE_MIN,
        KDATA_COMBFIVEMINUTE = KDATATYPE_FIVE_MIN,
        KDATA_COMBSIXTYMINUTE = KDATATYPE_ONE_HOUR,
        KDATA_COMBDAY = KDATATYPE_ONE_DAY,
        KDATA_COMBWEEK = KDATATYPE_ONE_WEEK,
        KDATA_COMBMONTH = KDATATYPE_ONE_MONTH,
        KTYPE_TradeMinute1 = KDATATYPE_ONE_MIN,
        KTYPE_TradeMinute = KDATATYPE_FIVE_MIN,
        KTYPE_TradeMinute60 = KDATATYPE_ONE_HOUR,
        KTYPE_TradeDaily = KDATATYPE_ONE_DAY,
        KTYPE_TradeWeekly = KDATATYPE_ONE_WEEK,
        KTYPE_TradeMonthly = KDATATYPE_ONE_MONTH,
        // Multi-day timelines, which no candle series keeps.
        KTYPE_Mday1 = 1,
        KTYPE_Mday2 = 2,
        KTYPE_Mday3 = 3,
        KTYPE_Mday4 = 4
    }

    /// <summary>
    /// Pairs an instrument code with a period held as a plain int rather than as eKDataType.
    /// </summary>
    public struct stQryDataRecord
    {
        public string instrument;
        public int ktype;
    }
}
