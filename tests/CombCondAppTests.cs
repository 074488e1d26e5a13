/*
 * Runs CombCondApp's monitors and MarketLiteManager against an in-process market server and checks
 * their results against values recomputed from the same data file. The shared Feed writes the file
 * and starts the server on the configured port. It also loads a separate Market from that file, so
 * the tests can read the expected candles directly instead of over the network. The tests cover a
 * price condition written back to shared memory, the MA, MACD, KDJ and change values, the cross
 * conditions, and the volumes of bars built from ticks. WaitFor, Set, Bars and Ema are the helpers
 * these tests share.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CombCondApp;
using Com.Syvilor.Ftd.Fields;
using Jallazo.Common;
using MarketLite.Network;
using MarketServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Starway.Common.MetaData;
using Starway.Common.Utility;
using Xunit;

/// <summary>
/// CombCondApp against the market-data stand-in, started in-process on the port of the program's
/// settings file with a stopped clock, so the candle series is known: 30 past closes, then today
/// standing at its opening tick of 10.25.
/// </summary>
public class CombCondAppTests : IClassFixture<CombCondAppTests.Feed>
{
    /// <summary>
    /// xUnit creates this once for the test class and shares it across all its tests; Dispose stops
    /// the server and deletes the temporary file.
    /// </summary>
    public class Feed : IDisposable
    {
        public readonly string File = Path.GetTempFileName();
        public readonly Server Server;
        public readonly Market Market;
        public readonly Instrument Inst;

        public Feed()
        {
            var closes = Enumerable.Range(0, 30).Select(i => Math.Round(9 + 0.05 * i + 0.3 * Math.Sin(i / 3.0), 2)).ToList();
            // Forcing the last past close to 10.0 makes today's move exact: (10.25 − 10.00) /
            // 10.00 × 100 = 2.5.
            closes[29] = 10.0;
            System.IO.File.WriteAllText(File, new JObject
            {
                ["ClockStartSecond"] = 0, ["ClockSpeed"] = 0,
                ["Instruments"] = new JArray(new JObject
                {
                    ["InstrumentID"] = "600000.SH", ["ExchangeID"] = "SSE", ["InstrumentName"] = "SPD Bank", ["PriceTick"] = 0.01,
                    ["LimitRate"] = 0.1, ["LotSize"] = 100, ["Sessions"] = "09:30$11:30$13:00$15:00", ["Closes"] = new JArray(closes),
                    ["Ticks"] = new JArray("09:30:00 10.25 100000", "15:00:00 10.40 2000000")
                })
            }.ToString());
            Server = new Server(File);
            // The tests send this same settings port in their messages; TcpListener.Start throws
            // if another process already holds it.
            Server.Start(SwBaseDataHelper.LoadSwBaseCfg().SwMarketPort);
            Market = Market.Load(File);
            Inst = Market.Find("600000.SH");
        }

        public void Dispose()
        {
            Server.Stop();
            System.IO.File.Delete(File);
        }
    }

    readonly Feed feed;

    public CombCondAppTests(Feed feed)
    {
        this.feed = feed;
    }

    /// <summary>
    /// Polls every 100 ms, up to seconds × 10 times (200 by default), then calls done once more so
    /// the result reflects the final state; done may capture values as a side effect.
    /// </summary>
    static bool WaitFor(Func<bool> done, int seconds = 20)
    {
        for (int i = 0; i < seconds * 10 && !done(); i++)
            Thread.Sleep(100);
        return done();
    }

    /// <summary>
    /// conds is pasted verbatim as the array body, so callers pass comma-separated objects without
    /// brackets.
    /// </summary>
    static string Set(string code, int port, string conds)
    {
        return "{\"MessageCode\":\"" + code + "\",\"MarketIp\":\"127.0.0.1\",\"MarketPort\":" + port + ",\"CombCondDatas\":[{\"SysCode\":\"600000.SH\","
            + "\"SecurityID\":\"600000\",\"ProductId\":\"1\",\"PriceTickNum\":2,\"IsRunning\":true,\"MACDParam\":[12,26,9],\"KDJParam\":[9,3,3],\"Conds\":[" + conds + "]}]}";
    }

    [Fact]
    public void PushedPriceConditionFiresAndIsWrittenBack()
    {
        var output = new StringWriter();
        var stdout = Console.Out;
        // A synchronized writer is used because the output is written from other threads; the
        // original writer is restored before asserting on it.
        Console.SetOut(TextWriter.Synchronized(output));
        Global.CurrentProcessId = 700001;
        File.Delete("SMMessage_700001.dat");
        int port = SwBaseDataHelper.LoadSwBaseCfg().SwMarketPort;
        // Both conditions use the threshold 10.2 and differ only in RealTimeCond; at 10.25 the
        // asserts expect the "0" one to fire and the "1" one not to.
        SMMemory.Write(SMMemory.HostSets, "[" + Set("STK_COMB_COND", port,
            "{\"CondType\":\"0\",\"RealTimeCond\":\"0\",\"RealTimeCondParam\":\"10.2\"},{\"CondType\":\"0\",\"RealTimeCond\":\"1\",\"RealTimeCondParam\":\"10.2\"}") + "]");
        new CombCondManager();
        JToken conds = null;
        Assert.True(WaitFor(() =>
        {
            int seq;
            string text = SMMemory.Read(SMMemory.StkResult, out seq);
            // Until a result has been written (seq > 0), conds stays null and the wait continues;
            // the last parsed value is kept for the asserts that follow.
            conds = seq > 0 ? JObject.Parse(text)["CombCondDatas"][0]["Conds"] : null;
            return conds != null && (string)conds[0]["CondValue"] == "10.25";
        }));
        Assert.True((bool)conds[0]["IsTrigger"]);
        Assert.False((bool)conds[1]["IsTrigger"]);
        // the set already notified is not notified again by the polls that follow
        Thread.Sleep(1200);
        Console.SetOut(stdout);
        // Assert.Single with a predicate requires exactly one matching line among all the captured
        // output.
        Assert.Single(output.ToString().Split('\n'), l => l.Contains("监控到消息推送"));
        File.Delete("SMMessage_700001.dat");
    }

    [Fact]
    public void ChangeMaMacdAndKdjComeFromTheCandleSeries()
    {
        var mgr = new MarketLiteManager();
        try
        {
            bool isc;
            // double.MinValue is treated as "not yet computed", so the wait lasts until the day
            // ('3'), 15-minute ('6') and hour ('1') series have all loaded.
            Assert.True(WaitFor(() => mgr.CalcMACD("600000.SH", eKDataType.KDATA_COMBDAY, '3', new[] { 12, 26, 9 }, out isc)[0] > double.MinValue
                && mgr.CalcKDJ("600000.SH", eKDataType.KDATA_COMBMINUTE, '6', new[] { 9, 3, 3 }, out isc)[0] > double.MinValue
                && mgr.CalcUpdownper("600000.SH", eKDataType.KDATA_COMBSIXTYMINUTE, '1') > double.MinValue));
            // Today's hourly bar stands at 10.25 against yesterday's last hour closing at 10.00.
            Assert.Equal(2.5, mgr.CalcUpdownper("600000.SH", eKDataType.KDATA_COMBSIXTYMINUTE, '1'));

            var days = feed.Market.Candles(feed.Inst, 12).Select(k => k.LastPrice).ToArray();
            // Expected: the 5-bar average ending today, then the same average one bar earlier,
            // each rounded to 2 places; with 30 past days plus today, Skip(26) leaves exactly
            // five.
            var ma = mgr.CalcMA("600000.SH", eKDataType.KDATA_COMBDAY, '3', 5, 2);
            Assert.Equal(new[] { Math.Round(days.Skip(26).Average(), 2), Math.Round(days.Skip(25).Take(5).Average(), 2), 10.0 }, ma);

            // DIF is EMA12 − EMA26 and DEA is the EMA9 of DIF; the third value is 2 × (DIF − DEA),
            // compared to 3 decimal places.
            var dif = Ema(days, 12).Zip(Ema(days, 26), (s, l) => s - l).ToArray();
            var dea = Ema(dif, 9);
            var macd = mgr.CalcMACD("600000.SH", eKDataType.KDATA_COMBDAY, '3', new[] { 12, 26, 9 }, out isc);
            Assert.Equal(dif.Last(), macd[0], 3);
            Assert.Equal(dea.Last(), macd[1], 3);
            Assert.Equal(2 * (dif.Last() - dea.Last()), macd[2], 3);

            // Level '6' reads 15-minute bars made of three 5-minute bars each.
            var m15 = feed.Market.Candles(feed.Inst, 10).Select((k, i) => new { k, i }).GroupBy(x => x.i / 3, x => x.k)
                .Select(g => new { High = g.Max(k => k.HighestPrice), Low = g.Min(k => k.LowestPrice), Close = g.Last().LastPrice }).ToArray();
            var rsv = new double[m15.Length];
            var kk = new double[m15.Length];
            var dd = new double[m15.Length];
            for (int i = 0; i < m15.Length; i++)
            {
                // The window holds up to 9 bars ending at i: i = 3 gives bars 0..3, and i = 12
                // gives Skip(4).Take(9), bars 4..12.
                var win = m15.Skip(Math.Max(0, i - 8)).Take(Math.Min(i + 1, 9)).ToArray();
                double hhv = win.Max(x => x.High), llv = win.Min(x => x.Low);
                // A flat window would divide by zero, so it reuses the previous RSV (100 at the
                // start).
                rsv[i] = hhv == llv ? (i == 0 ? 100 : rsv[i - 1]) : (m15[i].Close - llv) / (hhv - llv) * 100;
                // K and D start at 100, and each new value weighs the input 1/3 against the
                // previous value 2/3; J is 3K − 2D.
                kk[i] = i == 0 ? 100 : (rsv[i] + 2 * kk[i - 1]) / 3;
                dd[i] = i == 0 ? 100 : (kk[i] + 2 * dd[i - 1]) / 3;
            }
            var kdj = mgr.CalcKDJ("600000.SH", eKDataType.KDATA_COMBMINUTE, '6', new[] { 9, 3, 3 }, out isc);
            Assert.Equal(kk.Last(), kdj[0], 3);
            Assert.Equal(dd.Last(), kdj[1], 3);
            Assert.Equal(3 * kk.Last() - 2 * dd.Last(), kdj[2], 3);
        }
        finally
        {
            mgr.Dispose();
        }
    }

    [Fact]
    public void CrossConditionsFireInTheirConfiguredDirection()
    {
        // Code 0 is the downward (death) cross, 1 the upward (golden) one: MA5 of hours, MACD of
        // days, KDJ of 15 minutes.
        string conds = "";
        // Each indicator adds a "0" entry then a "1" entry, giving the pairs 0/1, 2/3 and 4/5;
        // Substring(1) drops the leading comma.
        foreach (var c in new[] { "\"CondType\":\"6\",\"IndexLevel\":\"0\",\"MALevel\":\"0\",\"MAParam\":\"0\",\"MACond\":",
            "\"CondType\":\"7\",\"IndexLevel\":\"3\",\"IndexLocation\":\"0\",\"IndexCond\":", "\"CondType\":\"8\",\"IndexLevel\":\"6\",\"IndexCond\":" })
            conds += ",{" + c + "\"0\"},{" + c + "\"1\"}";
        var msg = JsonConvert.DeserializeObject<CombCondMessage>(Set("STK_COMB_COND", SwBaseDataHelper.LoadSwBaseCfg().SwMarketPort, conds.Substring(1)));
        var monitor = new CombCondMonitor();
        monitor.UpdateStkCombCond(msg);
        // The monitor fills CondValue and IsTrigger on these same objects, so x shows its results.
        var x = msg.CombCondDatas[0].Conds;
        Assert.True(WaitFor(() => x.All(c => c.CondValue != null)));
        Thread.Sleep(1200);
        monitor.Dispose();
        // Yesterday's last hour closed at 10.00 under its average; today's 10.25 stands above it.
        Assert.False(x[0].IsTrigger);
        Assert.True(x[1].IsTrigger);
        for (int i = 2; i < 6; i += 2)
        {
            // CondValue is read as space-separated name:value pairs. The "0" entry must fire
            // exactly when the first value is below the second. Because one of the pair must fire,
            // equal values would fail the test.
            var v = x[i].CondValue.Split(' ').Select(s => double.Parse(s.Split(':')[1])).ToArray();
            Assert.True(x[i].IsTrigger || x[i + 1].IsTrigger);
            Assert.Equal(v[0] < v[1], x[i].IsTrigger);
            Assert.Equal(v[0] > v[1], x[i + 1].IsTrigger);
        }
    }

    [Fact]
    public void BarsBuiltFromTicksAddUpToTheDayVolume()
    {
        var mgr = new MarketLiteManager();
        string file = Path.GetTempFileName();
        Server server = null;
        try
        {
            // The stand-in's clock stands still, so the week's bar keeps its volume however many
            // ticks arrive.
            Assert.True(WaitFor(() => mgr.CalcUpdownper("600000.SH", eKDataType.KDATA_COMBWEEK, '4') > double.MinValue));
            Thread.Sleep(2500);
            Assert.Equal(feed.Market.Candles(feed.Inst, 13).Last().Volume, Bars(mgr, "600000.SH_13").Last().Volume);

            // A stand-in running 300 times faster from 11:00 on builds one-minute, 5-minute and
            // hourly bars up to past 13:00 from its ticks.
            var data = JObject.Parse(File.ReadAllText(feed.File));
            data["ClockStartSecond"] = 5400;
            data["ClockSpeed"] = 300;
            File.WriteAllText(file, data.ToString());
            server = new Server(file);
            // Start(0) binds a free port, and ModifyMarketServer switches the manager over to it.
            mgr.ModifyMarketServer("127.0.0.1", server.Start(0));
            var types = new[] { eKDataType.KTYPE_TradeMinute1, eKDataType.KTYPE_TradeMinute, eKDataType.KTYPE_TradeMinute60 };
            Assert.True(WaitFor(() => types.All(t => mgr.CalcUpdownper("600000.SH", t, '1') > double.MinValue)));
            Thread.Sleep(8000);
            server.Stop();
            // After the stop, no further ticks change the volumes being compared.
            Thread.Sleep(2500);
            var tick = mgr.GetRtMarket("600000.SH");
            // Ordinal comparison works on zero-padded HH:mm:ss strings, so "13:00:05" > "13:00".
            Assert.True(string.CompareOrdinal(tick.UpdateTime, "13:00") > 0);
            foreach (var t in types)
                Assert.Equal(tick.Volume, Bars(mgr, "600000.SH_" + (int)t).Where(k => k.ActionDay == tick.ActionDay).Sum(k => k.Volume));
        }
        finally
        {
            mgr.Dispose();
            server?.Stop();
            File.Delete(file);
        }
    }

    /// <summary>
    /// Reads the private candleMarket dictionary by reflection; keys look like "600000.SH_13", and
    /// a missing key throws KeyNotFoundException.
    /// </summary>
    static List<FtdcKDataField> Bars(MarketLiteManager mgr, string key)
    {
        var field = typeof(MarketLiteManager).GetField("candleMarket", BindingFlags.NonPublic | BindingFlags.Instance);
        return ((ConcurrentDictionary<string, List<FtdcKDataField>>)field.GetValue(mgr))[key];
    }

    /// <summary>
    /// Seeded with the first value, with weight 2/(n+1) on each new one; for n = 12, e = (2x +
    /// 11·e_prev) / 13.
    /// </summary>
    static double[] Ema(double[] x, int n)
    {
        var e = new double[x.Length];
        for (int i = 0; i < x.Length; i++)
            e[i] = i == 0 ? x[0] : (2 * x[i] + (n - 1) * e[i - 1]) / (n + 1);
        return e;
    }
}
