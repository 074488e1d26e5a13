/*
 * Exercises the MarketDll layer against one shared BaseData set. It covers order and trade marks
 * from cOrderMark, the S05 and S07 tag-filtered trade feeds, minute timeline volume changes, code
 * and session lookups, and JsonUtility turning FTD frames into JSON strings. xUnit builds a new
 * instance for each test, so the constructor reloads the global base data before every test. Frame
 * and F come from MarketLiteTests through the static import. The local Feed runs a frame through
 * header parsing into JsonUtility.DataMain and asserts that both steps succeed.
 */
using System.Collections.Generic;
using System.Linq;
using Com.Syvilor.Ftd.Fields;
using MarketDll;
using MarketDll.Library.APICreditStructs;
using MarketDll.Library.APIFutureStruct;
using MarketDll.Library.APIStockStruct;
using MarketDll.Network;
using MarketDll.OrderMark;
using Service;
using Xunit;
using static MarketLiteTests;

public class MarketDllTests
{
    /// <summary>
    /// Three instruments on three exchanges, but only SSE and SHFE get trading-day rows. Product
    /// BAD lists an odd count of session times (three), and GetTimeFrame_Raw answers that with the
    /// default stock sessions.
    /// </summary>
    static readonly BaseData Data = new BaseData
    {
        t_instrument = new List<BaseData_instrument>
        {
            new BaseData_instrument { sysCode = "600000.SH", exchangeId = "SSE", productId = "SHA", instrumentId = "600000" },
            new BaseData_instrument { sysCode = "rb2501", exchangeId = "SHFE", productId = "rb", instrumentId = "rb2501" },
            new BaseData_instrument { sysCode = "x1.SZ", exchangeId = "SZSE", productId = "BAD", instrumentId = "x1" },
        },
        t_product = new List<BaseData_product>
        {
            new BaseData_product { productId = "SHA", segment = "09:30$11:30$13:00$15:00" },
            new BaseData_product { productId = "rb", segment = "21:00$23:00$09:00$15:00" },
            new BaseData_product { productId = "BAD", segment = "09:30$11:30$13:00" },
        },
        t_tradingday = new List<BaseData_tradingday>
        {
            new BaseData_tradingday { exchangeId = "SSE", tradingday = "20250103", preTradingday = "20250102", preTradingdayNextDay = "20250103" },
            new BaseData_tradingday { exchangeId = "SHFE", tradingday = "20250106", preTradingday = "20250103", preTradingdayNextDay = "20250104" },
        },
    };

    public MarketDllTests()
    {
        // The base data is global, and MarketLiteTests.BaseDataLookups ends by resetting it to
        // null, so it is loaded again for each test here.
        GCommon.BaseData_Init(Data);
    }

    /// <summary>
    /// Stock order report for 600000 on exchange '1', front 1, session 2, so its mark key reads
    /// 1_2_&lt;orderRef&gt;. With 300 ordered and 100 traded, the volume shown is the 200 left, as
    /// the expected add strings show.
    /// </summary>
    static CTORATstpOrderField StockOrder(int orderRef, char status, char priceType = '2')
    {
        return new CTORATstpOrderField { ExchangeID = '1', SecurityID = "600000", Direction = '0', OrderPriceType = priceType, LimitPrice = 10.5,
            VolumeTotalOriginal = 300, VolumeTraded = 100, OrderStatus = status, FrontID = 1, SessionID = 2, OrderRef = orderRef, InsertTime = "09:31:05" };
    }

    /// <summary>
    /// Stock trade report of 100 at 10.5; its time 09:31:05 comes out cut to 09:31 in the pushed
    /// strings.
    /// </summary>
    static CTORATstpTradeField StockTrade(string tradeId, string orderSysId)
    {
        return new CTORATstpTradeField { ExchangeID = '1', SecurityID = "600000", TradeID = tradeId, Direction = '0', OrderSysID = orderSysId,
            Price = 10.5, Volume = 100, TradeTime = "09:31:05" };
    }

    [Fact]
    public void OrderMarkShowsLimitOrdersAndHidesThemForGood()
    {
        var adds = new List<string>();
        var removes = new List<string>();
        var mark = new cOrderMark();
        // Init takes a trade callback (none here), then add and remove callbacks. Each argument
        // arrives already ending in a comma, so joining key, price, time and volume gives strings
        // such as 1_2_3,10.5,09:31,200,.
        mark.Init(1, null, (c, s, n, k, p, t, d, v, z) => adds.Add(k + p + t + v), (c, s, n, k, p, t, d, v, z) => removes.Add(k));
        mark.Subscribe("600000.SH");
        mark.Subscribe("rb2501");

        // Limit order (price type '2') with status '2' is shown and produces the first add.
        mark.Stock_OnRtnOrder(StockOrder(3, '2'), "n1");
        mark.Stock_OnRtnOrder(StockOrder(4, '2', '1'), "n1");   // not a limit price: no mark
        mark.Stock_OnRtnOrder(StockOrder(3, '5'), "n1");        // cancelled: hidden
        mark.Stock_OnRtnOrder(StockOrder(3, '2'), "n1");        // a hidden order stays hidden
        // Futures hide all-traded ('0') orders, which stock keeps showing.
        mark.Future_OnRtnOrder(new CThostFtdcOrderField { InstrumentID = "rb2501", ExchangeID = "SHFE", FrontID = 1, SessionID = 2, OrderRef = "9",
            Direction = TThostFtdcDirectionType.Buy, OrderPriceType = TThostFtdcOrderPriceTypeType.LimitPrice, OrderStatus = TThostFtdcOrderStatusType.AllTraded, InsertTime = "21:05:00" }, "n2");
        // Status '0' on a stock order still adds a mark, and the mark stays shown.
        mark.Stock_OnRtnOrder(StockOrder(5, '0'), "n1");

        // Order 4 never appears and the repeated report for order 3 adds nothing, so only orders 3
        // and 5 were ever added.
        Assert.Equal(new[] { "1_2_3,10.5,09:31,200,", "1_2_5,10.5,09:31,200," }, adds);
        // The futures key is also built from FrontID, SessionID and OrderRef. Its remove fires
        // even though that order never produced an add.
        Assert.Equal(new[] { "1_2_3,", "1_2_9," }, removes);
        var shown = new List<OrderMarkItem>();
        // Of the two added orders only 5 remains, since the cancel hid order 3.
        mark.GetMark_Order("600000.SH", ref shown);
        Assert.Equal("1_2_5", shown.Single().ExKey);
    }

    [Fact]
    public void OrderMarkKeysTradesPerSystem()
    {
        var trades = new List<string>();
        var mark = new cOrderMark();
        // The trade callback's second argument comes out as 0 for a stock trade and 2 for a credit
        // trade, as the expected strings show.
        mark.Init(1, (c, s, n, t, d, p, v, z) => trades.Add(s + t + d + p + v), null, null);
        mark.Subscribe("600000.SH");

        mark.Stock_OnRtnTrade(StockTrade("T1", "O1"), "n1");
        mark.Stock_OnRtnTrade(StockTrade("T1", "O1"), "n1");   // the same report again
        mark.Credit_OnRtnTrade(new CTORATstpCreditTradeField { ExchangeID = '1', SecurityID = "600000", TradeID = "T1", Direction = '0',
            Price = 10.6, Volume = 200, TradeTime = "09:32:00" }, "n1");

        // The repeated stock report is dropped, yet the credit trade with the same TradeID T1 is
        // kept, so duplicates are judged per system.
        Assert.Equal(new[] { "0,09:31,0,10.5,100,", "2,09:32,0,10.6,200," }, trades);
        var list = new List<TradeMarkItem>();
        mark.GetMark_Trade("600000.SH", ref list);
        // The stored list agrees with the pushes: one stock trade and one credit trade.
        Assert.Equal(2, list.Count);
    }

    [Fact]
    public void S05TagsOrdersBySInfoAndPushesTradesHeldForThem()
    {
        var got = new List<string>();
        var s05 = new cS05Order();
        // Page 5 watches tag 123 on 600000.SH. The callback gets the code, then time, direction,
        // price and volume.
        s05.Subscribe(5, "600000.SH", "123", (c, t, d, p, v, z) => got.Add(c + ";" + t + d + p + v));

        s05.Stock_OnRtnTrade(StockTrade("T1", "O1"), "n1");        // before its order: held
        Assert.Empty(got);
        // This SInfo ends in .123 and matches the tag, so the trade held for O1 is pushed now.
        s05.Stock_OnRtnOrder(new CTORATstpOrderField { Direction = '0', SInfo = "sk.a.123", OrderSysID = "O1" }, "n1");
        // Same last part as the tag but a different first part. The trade for O2 below is never
        // pushed, so the first part counts in the match too.
        s05.Stock_OnRtnOrder(new CTORATstpOrderField { Direction = '0', SInfo = "xx.a.123", OrderSysID = "O2" }, "n1");
        s05.Stock_OnRtnTrade(StockTrade("T2", "O2"), "n1");        // its order carries no tag

        Assert.Equal(new[] { "600000.SH;09:31,0,10.5,100," }, got);
        var list = new List<TradeMarkItem>();
        s05.Get_Trade("600000.SH", "123", ref list);
        // Only T1 was kept for tag 123; T2 was neither pushed nor stored.
        Assert.Equal("0_1_0_T1", list.Single().UID);

        // Unsubscribing the page drops every tag it holds, not only the first.
        s05.Subscribe(5, "600000.SH", "456", (c, t, d, p, v, z) => got.Add(t));
        // Tags 123 and 456 both belong to page 5, and both are dropped.
        s05.UnSubscribe(5);
        s05.Stock_OnRtnOrder(new CTORATstpOrderField { Direction = '0', SInfo = "sk.a.456", OrderSysID = "O3" }, "n1");
        s05.Stock_OnRtnTrade(StockTrade("T3", "O3"), "n1");
        // The single entry is still T1's, so the tag-456 trade reached no callback.
        Assert.Single(got);
    }

    [Fact]
    public void S07PushesCreditTradeThatArrivedBeforeItsOrder()
    {
        var got = new List<string>();
        var s07 = new cS07Order();
        // The callback records time, direction and volume only.
        s07.Subscribe(7, "600000.SH", "9", (c, t, d, p, v, z) => got.Add(t + d + v));

        // The credit trade comes first and is held until its order C1 shows up.
        s07.Credit_OnRtnTrade(new CTORATstpCreditTradeField { ExchangeID = '1', SecurityID = "600000", TradeID = "T5", Direction = 'i', OrderSysID = "C1",
            Price = 10.5, Volume = 400, TradeTime = "10:00:01" }, "n3");
        // Tag 9 at the end of the SInfo matches the subscription, which releases the held trade
        // T5.
        s07.Credit_OnRtnOrder(new CTORATstpCreditOrderField { Direction = 'i', SInfo = "sk.b.9", OrderSysID = "C1" }, "n3");

        Assert.Equal(new[] { "10:00,0,400," }, got);   // margin buy 'i' counts as a buy
    }

    [Fact]
    public void TimelineTakesVolumeChangeAgainstTheFilledGap()
    {
        // One frame from 09:30 to 09:35 gives five minute slots, 09:30 through 09:34.
        var data = new MarketData(new List<TradingTimeFrame> { new TradingTimeFrame("09:30", "09:35") });
        data.Add("09:31:10", new TimeItem { state = TimeItem.eState.Market, dPrice = 10, lVolume = 100 });
        // Volumes are cumulative here: 100 at 09:31, then 400 at 09:34.
        data.Add("09:34:20", new TimeItem { state = TimeItem.eState.Market, dPrice = 11, lVolume = 400 });   // 09:32 and 09:33 skipped

        var list = new List<TimeItem>();
        data.ToList(ref list);
        // The empty 09:30 slot and the filled 09:32 and 09:33 slots show no change. 09:34 measures
        // 400 against the 100 before it, giving 300.
        Assert.Equal(new long[] { 0, 100, 0, 0, 300 }, list.Select(t => t.lVolumeChange));
    }

    [Fact]
    public void BasedataLooksUpCodesSessionsAndTradingDays()
    {
        var b = new BasedataUtility();
        // A separate instance from the one in GCommon, loaded with the same data.
        b.Init(Data);

        string code = "";
        // Exchange '1' with 600000 finds the SSE row, whose sysCode is 600000.SH.
        Assert.True(b.GetSysCode_Stock("600000", '1', ref code));
        Assert.Equal("600000.SH", code);
        // No instrument 600000 is found for exchange '2', so the lookup returns false.
        Assert.False(b.GetSysCode_Credit("600000", '2', ref code));
        Assert.True(b.GetSysCode_Future("rb2501", "SHFE", ref code));

        // Time pairs from the $-separated segment become frames, morning then afternoon.
        Assert.Equal(new[] { "09:30-11:30", "13:00-15:00" }, b.GetTimeFrame("600000.SH").Select(f => f.StartTime + "-" + f.EndTime));
        // The raw lookup returns the stored string unchanged, night session first.
        Assert.Equal("21:00$23:00$09:00$15:00", b.GetTimeFrame_Raw("rb2501"));
        Assert.Equal("09:30$11:30$13:00$15:00", b.GetTimeFrame_Raw("x1.SZ"));   // odd segment: default sessions

        // ToString gives the trading day as yyyyMMdd: for SHFE that is 20250106, with 20250103 as
        // the previous day.
        var days = b.GetAllTradingDays("rb2501");
        Assert.Equal("20250106", days.ToString());
        Assert.Equal("20250103", days.preTradingday.Combine());
        Assert.Equal("20250103", b.GetAllTradingDays("600000.SH").tradingday.Combine());
    }

    /// <summary>
    /// Frame puts the 22-byte content header straight after the four-byte outer header, which is
    /// why the content handed to DataMain starts at offset 4.
    /// </summary>
    static void Feed(JsonUtility json, byte[] frame)
    {
        var head = new MarketLite.Network.FtdHeader(0);
        var list = frame.ToList();
        Assert.True(MsgFun.ParseHead(ref list, ref head));
        Assert.True(json.DataMain(ref head, list.GetRange(4, list.Count - 4)));
    }

    [Fact]
    public void JsonUtilityMergesQuoteUpdateIntoTheStringThePageGets()
    {
        var quotes = new List<string>();
        // TriggerPara takes the quote callback in its third slot, and each call hands over a JSON
        // string.
        var json = new JsonUtility(new TriggerPara(1, null, s => quotes.Add(s), null, eTriggerSource.Market));

        // Full quote: field 0x12 in transaction 0xF101, which supplies BidPrice1 10.4.
        Feed(json, Frame((byte)'S', 0xF101, 0, F(0x12, new FtdcDepthMarketDataField { InstrumentID = "600000.SH", LastPrice = 10.5, Volume = 100, BidPrice1 = 10.4 })));
        // Increment in transaction 0xF103: field 0x2439 names the instrument and time, and 0x2433
        // carries the new last price and volume.
        Feed(json, Frame((byte)'S', 0xF103, 0, F(0x2439, new FtdcMarketDataUpdateTimeField { InstrumentID = "600000.SH", UpdateTime = "09:31:05" }),
            F(0x2433, new FtdcMarketDataLastMatchField { LastPrice = 10.6, Volume = 300 })));

        Assert.Equal(2, quotes.Count);
        var q = FtdcDepthMarketDataField.Parser.ParseJson(quotes[1]);
        // Price, volume and time come from the increment, while BidPrice1 is kept from the full
        // quote.
        Assert.Equal(new object[] { 10.6, 300L, 10.4, "09:31:05" }, new object[] { q.LastPrice, q.Volume, q.BidPrice1, q.UpdateTime });
    }

    [Fact]
    public void JsonUtilityJoinsAChainedCandleReply()
    {
        var candles = new List<string>();
        var json = new JsonUtility(new TriggerPara(1, null, null, s => candles.Add(s), eTriggerSource.Market));
        // Registers request 42 so that reply parts carrying that id are matched and joined.
        json.AddQryRecord(42, "600000.SH", MarketLite.Network.eKDataType.KDATATYPE_ONE_DAY);

        // Chain 'F' opens the reply; field 0 carries a response info with no error.
        Feed(json, Frame((byte)'F', 0x5003, 42, F(0, new FtdcRspInfoField()),
            F(0x5003, new FtdcRspQryKDataField { InstrumentID = "600000.SH", KType = 12, Fields = { new FtdcKDataField { ActionDay = "20250102", LastPrice = 10.1 } } })));
        // Nothing is sent until the closing part arrives.
        Assert.Empty(candles);
        // The closing part 'L' has no InstrumentID, yet the joined reply still carries the code
        // from the first part.
        Feed(json, Frame((byte)'L', 0x5003, 42, F(0, new FtdcRspInfoField()),
            F(0x5003, new FtdcRspQryKDataField { Fields = { new FtdcKDataField { ActionDay = "20250103", LastPrice = 10.2 } } })));

        var k = FtdcRspQryKDataField.Parser.ParseJson(candles.Single());
        Assert.Equal("600000.SH", k.InstrumentID);
        // Bars keep their arrival order across parts.
        Assert.Equal(new[] { "20250102", "20250103" }, k.Fields.Select(f => f.ActionDay));
    }
}
