/*
 * Tests the MarketLite protocol code. Request builders are checked by parsing their output back,
 * and JsonUtility is checked for joining chained candle replies, rejecting damaged frames and
 * merging incremental quotes. ConnUtility must reassemble a frame split over two socket reads, and
 * a telnet login exchange and base-data lookups with the time-line query window are covered too.
 * Frame builds server frames byte by byte, so replies can be fed to JsonUtility without a server.
 * Parse undoes the framing step by step: outer header, content header, validation, then fields.
 * BaseDataLookups changes the global base data and resets it to null when done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Com.Syvilor.Ftd.Fields;
using Google.Protobuf;
using MarketLite;
using MarketLite.Network;
using Xunit;

public class MarketLiteTests
{
    /// <summary>
    /// A server-side frame: content header then (fieldId, message) fields, as the server sends it.
    /// </summary>
    internal static byte[] Frame(byte chain, int transactionId, int requestId, params Tuple<short, IMessage>[] fields)
    {
        // Each field is written as a 16-bit id, a 16-bit length and the serialized message.
        // Lengths are cast to short, so a field or body must stay within short range.
        var body = new List<byte>();
        foreach (var f in fields)
        {
            byte[] data = f.Item2.ToByteArray();
            body.AddRange(Endian.Short16ToNet(f.Item1));
            body.AddRange(Endian.Short16ToNet((short)data.Length));
            body.AddRange(data);
        }
        // Outer header: two zero bytes, then the content length, which counts the 22-byte content
        // header plus the body.
        var frame = new List<byte> { 0, 0 };
        frame.AddRange(Endian.Short16ToNet((short)(22 + body.Count)));
        // The content header starts with six bytes, the chain marker fourth, so in a whole frame
        // the chain byte sits at offset 7.
        frame.AddRange(new byte[] { 1, 0, 0, chain, 0, 0 });
        frame.AddRange(Endian.Int32ToNet(transactionId));
        frame.AddRange(Endian.Int32ToNet(0));
        // Field count and body length come next, then the request id that replies are matched on
        // through AddQryRecord.
        frame.AddRange(Endian.Short16ToNet((short)fields.Length));
        frame.AddRange(Endian.Short16ToNet((short)body.Count));
        frame.AddRange(Endian.Int32ToNet(requestId));
        frame.AddRange(body);
        return frame.ToArray();
    }

    /// <summary>
    /// Pairs a field id with its message for Frame.
    /// </summary>
    internal static Tuple<short, IMessage> F(int id, IMessage m) { return Tuple.Create((short)id, m); }

    /// <summary>
    /// Unlike the MarketDll Feed, the ParseHead result is not asserted here. A damaged frame
    /// therefore still reaches DataMain, and the test sees DataMain's answer.
    /// </summary>
    static bool Feed(JsonUtility json, byte[] frame)
    {
        var list = frame.ToList();
        var head = new FtdHeader(0);
        MsgFun.ParseHead(ref list, ref head);
        return json.DataMain(ref head, list.GetRange(4, list.Count - 4));
    }

    /// <summary>
    /// Strips the outer header and any extended header, parses and validates the 22-byte content
    /// header and removes it, then splits the remaining bytes into fields. The parsed content
    /// header comes back through cHeader.
    /// </summary>
    static List<FtdContentField> Parse(byte[] frame, out FtdContentHeader cHeader)
    {
        var list = frame.ToList();
        var head = new FtdHeader(0);
        cHeader = new FtdContentHeader();
        Assert.True(MsgFun.ParseHead(ref list, ref head));
        list.RemoveRange(0, 4 + head.exHeaderLength);
        Assert.True(MsgFun.ParseFTDCHead(ref list, ref head, ref cHeader));
        Assert.True(MsgFun.ValidFTDCHead(ref cHeader, ref head));
        list.RemoveRange(0, 22);
        var fields = new List<FtdContentField>();
        Assert.True(MsgFun.ParseContentFields(ref cHeader, ref list, ref fields));
        return fields;
    }

    /// <summary>
    /// Minimal bar whose price identifies it after joining.
    /// </summary>
    static FtdcKDataField Bar(string time, double price)
    {
        return new FtdcKDataField { UpdateTime = time, LastPrice = price, ActionDay = "20261211" };
    }

    [Fact]
    public void RequestFramesParseBack()
    {
        FtdContentHeader h;
        // Login is transaction 0x3000, carries the request id given, and has field 0x1002 first.
        var login = Parse(MsgFun.Build_UserLogin(3), out h);
        Assert.Equal(0x3000, h.transactionId);
        Assert.Equal(3, h.requestId);
        Assert.Equal(0x1002, login[0].fieldId);

        // Subscribe puts one specific-instrument field per code, in list order.
        var sub = Parse(MsgFun.Build_Subscribe(7, new List<string> { "600000.SH", "rb2605" }), out h);
        Assert.Equal(0x4401, h.transactionId);
        Assert.Equal(new[] { "600000.SH", "rb2605" }, sub.Select(x => FtdcSpecificInstrumentField.Parser.ParseFrom(x.data).InstrumentID));

        // The count passes through as given (-300 here), and ONE_DAY becomes KType 12.
        var qry = Parse(MsgFun.Build_QryKDataByCount(9, "600000.SH", eKDataType.KDATATYPE_ONE_DAY, -300), out h);
        Assert.Equal(0x5002, h.transactionId);
        var req = FtdcReqQryKdataByCountField.Parser.ParseFrom(qry[0].data);
        Assert.Equal(new object[] { "600000.SH", 12, -300 }, new object[] { req.InstrumentID, req.KType, req.Count });
        // FromTime is read from the clock when the request is built, so it only has to lie within
        // 60000 of a fresh time stamp.
        Assert.True(Math.Abs(GCommon.GetTimeStamp() - req.FromTime) < 60000);

        // Heartbeat is a fixed six-byte frame whose content length, bytes two and three as in
        // Frame, is zero.
        Assert.Equal(new byte[] { 0, 2, 0, 0, 4, 0 }, MsgFun.Build_HeartBeat());
        // An empty code list builds no frame at all, rather than one with zero fields.
        Assert.Empty(MsgFun.Build_Subscribe(1, new List<string>()));
    }

    [Fact]
    public void ChainedCandleReplyReachesCallbackOnceWithAllBars()
    {
        var got = new List<FtdcRspQryKDataField>();
        // Clone keeps the stored reply independent of the object handed to the callback.
        var json = new JsonUtility(new stRtnFuns { rsp_KData = k => got.Add(k.Clone()) }, 1);
        // Registering request 5 with its code and type lets the parts be matched and joined.
        json.AddQryRecord(5, "600000.SH", eKDataType.KDATATYPE_ONE_DAY);
        var ok = new FtdcRspInfoField();
        // Each part carries an empty response info in field 0 and its bars in field 0x5003.
        Func<byte, FtdcKDataField[], byte[]> part = (chain, bars) =>
        {
            var r = new FtdcRspQryKDataField { InstrumentID = "600000.SH", KType = 12 };
            r.Fields.AddRange(bars);
            return Frame(chain, 0x5003, 5, F(0, ok), F(0x5003, r));
        };
        Assert.True(Feed(json, part(eFtdcHeadChain.First, new[] { Bar("1", 10), Bar("2", 11) })));
        Assert.True(Feed(json, part(eFtdcHeadChain.Middle, new[] { Bar("3", 12) })));
        // The first and middle parts are only gathered; nothing is delivered yet.
        Assert.Empty(got);
        Assert.True(Feed(json, part(eFtdcHeadChain.Last, new[] { Bar("4", 13) })));
        Assert.Single(got);
        // All four bars arrive in one reply, in their original order.
        Assert.Equal(new[] { 10.0, 11, 12, 13 }, got[0].Fields.Select(x => x.LastPrice));
        Assert.Equal("600000.SH", got[0].InstrumentID);

        // An error reply on the last part reaches no callback.
        json.AddQryRecord(6, "XX", eKDataType.KDATATYPE_ONE_DAY);
        // An error reply with no data field still makes Feed return true, but no callback is
        // called.
        Assert.True(Feed(json, Frame(eFtdcHeadChain.Last, 0x5003, 6, F(0, new FtdcRspInfoField { ErrorID = 1, ErrorMsg = "no" }))));
        Assert.Single(got);
    }

    [Fact]
    public void BadFramesAreRejected()
    {
        int calls = 0;
        var json = new JsonUtility(new stRtnFuns { rtn_MarketData = m => calls++ }, 1);
        // A valid single-part quote frame, used as the base for both damaged copies.
        var quote = Frame(eFtdcHeadChain.Last, 0xF101, 0, F(0x12, new FtdcDepthMarketDataField { InstrumentID = "600000.SH" }));
        var badChain = (byte[])quote.Clone();
        // Overwrites the chain byte at offset 7 (four outer header bytes plus its third-index
        // place in the content header) with a value DataMain refuses.
        badChain[7] = 0x58;
        Assert.False(Feed(json, badChain));
        // One byte short, so the declared lengths exceed the data present.
        var badLength = quote.Take(quote.Length - 1).ToArray();
        Assert.False(Feed(json, badLength));
        // Neither damaged frame reached the callback.
        Assert.Equal(0, calls);
        Assert.True(Feed(json, quote));
        Assert.Equal(1, calls);
    }

    [Fact]
    public void IncrementalQuoteMergesOntoFullOne()
    {
        var got = new List<FtdcDepthMarketDataField>();
        var json = new JsonUtility(new stRtnFuns { rtn_MarketData = q => got.Add(q) }, 1);
        // The time field names the instrument; the match field carries no code.
        var time = new FtdcMarketDataUpdateTimeField { InstrumentID = "600000.SH", UpdateTime = "09:31:00", ActionDay = "20261211" };
        var match = new FtdcMarketDataLastMatchField { LastPrice = 10.5, Volume = 300 };
        // An increment before any full quote has nothing to merge onto.
        Assert.True(Feed(json, Frame(eFtdcHeadChain.Last, 0xF103, 0, F(0x2439, time), F(0x2433, match))));
        Assert.Empty(got);

        var full = new FtdcDepthMarketDataField { InstrumentID = "600000.SH", PreClosePrice = 10, LastPrice = 10.1, Volume = 100, BidPrice1 = 10.09, UpdateTime = "09:30:00" };
        Assert.True(Feed(json, Frame(eFtdcHeadChain.Last, 0xF101, 0, F(0x12, full))));
        Assert.True(Feed(json, Frame(eFtdcHeadChain.Last, 0xF103, 0, F(0x2439, time), F(0x2433, match))));
        var m = got.Last();
        // Price, volume and time come from the increment; pre-close and bid survive from the full
        // quote.
        Assert.Equal(new object[] { 10.5, 300L, "09:31:00", 10.0, 10.09 }, new object[] { m.LastPrice, m.Volume, m.UpdateTime, m.PreClosePrice, m.BidPrice1 });
    }

    [Fact]
    public void FrameSplitAcrossTwoReadsIsJoined()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var quotes = new List<FtdcDepthMarketDataField>();
        var conn = new ConnUtility();
        try
        {
            // The list is locked because the test thread polls it while the connection delivers
            // quotes.
            Assert.True(conn.Init(new stGlobalSetting { sIP = "127.0.0.1", iPort = port }, new stRtnFuns { rtn_MarketData = q => { lock (quotes) quotes.Add(q); } }));
            using (var client = listener.AcceptTcpClient())
            {
                var ns = client.GetStream();
                var quote = Frame(eFtdcHeadChain.Last, 0xF101, 0, F(0x12, new FtdcDepthMarketDataField { InstrumentID = "000001.SZ", LastPrice = 12.3 }));
                // The first ten bytes hold the outer header and only part of the content header,
                // so no quote can be built yet.
                ns.Write(quote, 0, 10);
                Thread.Sleep(400);
                Assert.Empty(quotes);
                ns.Write(quote, 10, quote.Length - 10);
                // Polls for up to about five seconds for the joined frame.
                for (int i = 0; i < 50 && quotes.Count == 0; i++) Thread.Sleep(100);
                Assert.Equal(12.3, Assert.Single(quotes).LastPrice);
            }
        }
        finally
        {
            // Exit runs even after a failed assertion, so the connection does not outlive the
            // test.
            conn.Exit();
            listener.Stop();
        }
    }

    [Fact]
    public void TelnetLoginSendsUserAndPassword()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var got = new List<string>();
        // The server thread plays the remote side. It sends each prompt and reads one reply line
        // after the login and password prompts.
        var server = new Thread(() =>
        {
            using (var c = listener.AcceptTcpClient())
            {
                var ns = c.GetStream();
                // Bounds each read so a silent client cannot hang the thread.
                ns.ReadTimeout = 5000;
                var reader = new System.IO.StreamReader(ns);
                foreach (var prompt in new[] { "login: ", "Password: ", "$ " })
                {
                    Thread.Sleep(50);
                    var b = System.Text.Encoding.ASCII.GetBytes(prompt);
                    ns.Write(b, 0, b.Length);
                    if (prompt != "$ ") got.Add(reader.ReadLine());
                }
                // Keeps the socket open briefly after the shell prompt so the client can read it.
                Thread.Sleep(500);
            }
        }) { IsBackground = true };
        server.Start();
        try
        {
            // Connect returns the final prompt without its trailing space once the login exchange
            // completes.
            Assert.Equal("$", new TelnetClient().Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, "user", "pw", 300));
            Assert.Equal(new[] { "user", "pw" }, got);
        }
        finally
        {
            listener.Stop();
        }
    }

    [Fact]
    public void BaseDataLookups()
    {
        // Loads the global base data directly; only SSE and SHFE have trading days.
        var data = new BaseData();
        data.t_tradingday.Add(new BaseData_tradingday { exchangeId = "SSE", tradingday = "20261211", preTradingday = "20261210", preTradingdayNextDay = "20261211" });
        data.t_tradingday.Add(new BaseData_tradingday { exchangeId = "SHFE", tradingday = "20261214", preTradingday = "20261211", preTradingdayNextDay = "20261212" });
        data.t_instrument.Add(new BaseData_instrument { sysCode = "rb2605", instrumentId = "rb2605", exchangeId = "SHFE", productId = "rb" });
        data.t_instrument.Add(new BaseData_instrument { sysCode = "ag2606", instrumentId = "ag2606", exchangeId = "SHFE", productId = "ag" });
        data.t_product.Add(new BaseData_product { productId = "rb", segment = "21:00$23:00$09:00$10:15$10:30$11:30$13:30$15:00" });
        data.t_product.Add(new BaseData_product { productId = "ag", segment = "21:00$23:00$09:00" });
        GCommon.BaseData_Init(data);

        var sh = GCommon.BaseData_GetAllTradingDay("600000.SH");
        // 600000.SH has no instrument row here, yet it gets the SSE days: trading day 2026-12-11,
        // previous day the 10th.
        Assert.Equal(new[] { 2026, 12, 11, 10 }, new[] { sh.tradingday.Year, sh.tradingday.Month, sh.tradingday.Day, sh.preTradingday.Day });
        // rb2605 belongs to SHFE, so its trading day is the 14th.
        Assert.Equal(14, GCommon.BaseData_GetAllTradingDay("rb2605").tradingday.Day);
        Assert.Equal("21:00$23:00$09:00$10:15$10:30$11:30$13:30$15:00", GCommon.BaseData_GetTimeFrame_Raw("rb2605"));
        // ag's segment has three times, an odd count, so the default stock sessions come back, as
        // they do for an unknown code.
        Assert.Equal("09:30$11:30$13:00$15:00", GCommon.BaseData_GetTimeFrame_Raw("ag2606"));
        Assert.Equal("09:30$11:30$13:00$15:00", GCommon.BaseData_GetTimeFrame_Raw("unknown"));

        // A night session starts on the previous trading day; the window ends a second past the close.
        FtdContentHeader h;
        var tl = FtdcReqQryTimeLineField.Parser.ParseFrom(Parse(MsgFun.Build_QryTimeLine(1, "rb2605"), out h)[0].data);
        // rb opens at 21:00 on the previous trading day 20261211, which at UTC+8 is 13:00 UTC. It
        // closes at 15:00 on 20261214, which is 07:00 UTC, plus one second.
        Assert.Equal(new DateTimeOffset(2026, 12, 11, 13, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds(), tl.FromTime);
        Assert.Equal(new DateTimeOffset(2026, 12, 14, 7, 0, 1, TimeSpan.Zero).ToUnixTimeMilliseconds(), tl.ToTime);
        var st = FtdcReqQryTimeLineField.Parser.ParseFrom(Parse(MsgFun.Build_QryTimeLine(1, "600000.SH"), out h)[0].data);
        // A day-only stock starts at 09:30 on its own trading day, which is 01:30 UTC.
        Assert.Equal(new DateTimeOffset(2026, 12, 11, 1, 30, 0, TimeSpan.Zero).ToUnixTimeMilliseconds(), st.FromTime);
        // Clears the global base data so later tests do not inherit these rows.
        GCommon.BaseData_Init(null);
    }
}
