using System;
using System.IO;
using System.Linq;
using System.Threading;
using CombCondApp;
using Jallazo.Common;
using MarketLite.Network;
using MarketServer;
using Newtonsoft.Json.Linq;
using Starway.Common.Utility;
using Xunit;

/// <summary>
/// CombCondApp against the market-data stand-in, started in-process on the port of the program's
/// settings file with a stopped clock, so the candle series is known: 30 past closes, then today
/// standing at its opening tick of 10.25.
/// </summary>
public class CombCondAppTests : IClassFixture<CombCondAppTests.Feed>
{
    public class Feed : IDisposable
    {
        public readonly string File = Path.GetTempFileName();
        public readonly Server Server;
        public readonly Market Market;
        public readonly Instrument Inst;

        public Feed()
        {
            var closes = Enumerable.Range(0, 30).Select(i => Math.Round(9 + 0.05 * i + 0.3 * Math.Sin(i / 3.0), 2)).ToList();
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

    static bool WaitFor(Func<bool> done, int seconds = 20)
    {
        for (int i = 0; i < seconds * 10 && !done(); i++)
            Thread.Sleep(100);
        return done();
    }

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
        Console.SetOut(TextWriter.Synchronized(output));
        Global.CurrentProcessId = 700001;
        File.Delete("SMMessage_700001.dat");
        int port = SwBaseDataHelper.LoadSwBaseCfg().SwMarketPort;
        SMMemory.Write(SMMemory.HostSets, "[" + Set("STK_COMB_COND", port,
            "{\"CondType\":\"0\",\"RealTimeCond\":\"0\",\"RealTimeCondParam\":\"10.2\"},{\"CondType\":\"0\",\"RealTimeCond\":\"1\",\"RealTimeCondParam\":\"10.2\"}") + "]");
        new CombCondManager();
        JToken conds = null;
        Assert.True(WaitFor(() =>
        {
            int seq;
            string text = SMMemory.Read(SMMemory.StkResult, out seq);
            conds = seq > 0 ? JObject.Parse(text)["CombCondDatas"][0]["Conds"] : null;
            return conds != null && (string)conds[0]["CondValue"] == "10.25";
        }));
        Assert.True((bool)conds[0]["IsTrigger"]);
        Assert.False((bool)conds[1]["IsTrigger"]);
        // the set already notified is not notified again by the polls that follow
        Thread.Sleep(1200);
        Console.SetOut(stdout);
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
            Assert.True(WaitFor(() => mgr.CalcMACD("600000.SH", eKDataType.KDATA_COMBDAY, '3', new[] { 12, 26, 9 }, out isc)[0] > double.MinValue
                && mgr.CalcKDJ("600000.SH", eKDataType.KDATA_COMBMINUTE, '6', new[] { 9, 3, 3 }, out isc)[0] > double.MinValue
                && mgr.CalcUpdownper("600000.SH", eKDataType.KDATA_COMBSIXTYMINUTE, '1') > double.MinValue));
            // Today's hourly bar stands at 10.25 against yesterday's last hour closing at 10.00.
            Assert.Equal(2.5, mgr.CalcUpdownper("600000.SH", eKDataType.KDATA_COMBSIXTYMINUTE, '1'));

            var days = feed.Market.Candles(feed.Inst, 12).Select(k => k.LastPrice).ToArray();
            var ma = mgr.CalcMA("600000.SH", eKDataType.KDATA_COMBDAY, '3', 5, 2);
            Assert.Equal(new[] { Math.Round(days.Skip(26).Average(), 2), Math.Round(days.Skip(25).Take(5).Average(), 2), 10.0 }, ma);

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
                var win = m15.Skip(Math.Max(0, i - 8)).Take(Math.Min(i + 1, 9)).ToArray();
                double hhv = win.Max(x => x.High), llv = win.Min(x => x.Low);
                rsv[i] = hhv == llv ? (i == 0 ? 100 : rsv[i - 1]) : (m15[i].Close - llv) / (hhv - llv) * 100;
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

    static double[] Ema(double[] x, int n)
    {
        var e = new double[x.Length];
        for (int i = 0; i < x.Length; i++)
            e[i] = i == 0 ? x[0] : (2 * x[i] + (n - 1) * e[i - 1]) / (n + 1);
        return e;
    }
}
