/*
 * Runs MarketLite.MarketLite end to end against MarketServer.Server on a loopback port the server
 * picks. xUnit builds a new instance for each test, so every test gets a fresh pair. Quotes and
 * candle replies are collected from callbacks under locks, and tests poll through WaitFor before
 * asserting. Dispose exits the client before stopping the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Com.Syvilor.Ftd.Fields;
using MarketLite;
using MarketLite.Network;
using Xunit;

/// <summary>
/// MarketLite.MarketLite against the market-data stand-in (stubs/MarketServer) on a free loopback port.
/// </summary>
public class MarketServerTests : IDisposable
{
    readonly MarketServer.Server server = new MarketServer.Server();
    readonly MarketLite.MarketLite lite = new MarketLite.MarketLite();
    readonly List<FtdcDepthMarketDataField> quotes = new List<FtdcDepthMarketDataField>();
    readonly List<FtdcRspQryKDataField> kdata = new List<FtdcRspQryKDataField>();

    public MarketServerTests()
    {
        // Both lists are locked because tests read them while callbacks fill them; candle replies
        // are cloned before they are stored.
        var funs = new stRtnFuns
        {
            rtn_MarketData = q => { lock (quotes) quotes.Add(q); },
            rsp_KData = k => { lock (kdata) kdata.Add(k.Clone()); }
        };
        // Start(0) returns the port actually bound, which the client then connects to.
        Assert.True(lite.Init(new stGlobalSetting { sIP = "127.0.0.1", iPort = server.Start(0) }, new BaseData(), funs));
    }

    public void Dispose()
    {
        lite.Exit();
        server.Stop();
    }

    static void WaitFor(Func<bool> done)
    {
        // Polls up to 100 times at 100 ms, about ten seconds, then returns either way so the
        // assertions report the outcome.
        for (int i = 0; i < 100 && !done(); i++)
            Thread.Sleep(100);
    }

    [Fact]
    public void SubscribedCodesGetAFullQuoteThenIncrements()
    {
        lite.Subscribe_M(new List<string> { "600000.SH", "rb2605" });
        Func<string, List<FtdcDepthMarketDataField>> of = code => { lock (quotes) return quotes.Where(q => q.InstrumentID == code).ToList(); };
        // Three quotes per code means a full quote plus at least two increments.
        WaitFor(() => of("600000.SH").Count >= 3 && of("rb2605").Count >= 3);
        var sh = of("600000.SH");
        Assert.True(sh.Count >= 3);
        // The pre-close comes with the full quote only and stays through the increments.
        Assert.Equal(10.0, sh.Last().PreClosePrice);
        // Increments move the update time forward.
        Assert.NotEqual(sh[0].UpdateTime, sh.Last().UpdateTime);
        Assert.Equal(3100.0, of("rb2605").Last().PreSettlementPrice);
    }

    [Fact]
    public void CandleQueryGetsTheChainedBarsOfItsInstrumentAndType()
    {
        // A count of -150 yields 150 five-minute bars, KType 10.
        lite.Subscribe_K("000001.SZ", eKDataType.KDATATYPE_FIVE_MIN, -150);
        WaitFor(() => { lock (kdata) return kdata.Count > 0; });
        var k = Assert.Single(kdata);
        Assert.Equal("000001.SZ", k.InstrumentID);
        Assert.Equal(10, k.KType);
        Assert.Equal(150, k.Fields.Count);
        var last = k.Fields.Last();
        // The last bar is dated today at UTC+8.
        Assert.Equal(DateTime.UtcNow.AddHours(8).ToString("yyyyMMdd"), last.ActionDay);
        // UpdateTime begins with the ActionDay followed by a no-break space.
        Assert.Equal(last.ActionDay + "\u00A0", last.UpdateTime.Substring(0, 9));
    }

    [Fact]
    public void UnknownInstrumentGetsNoDataAndTheErrorIsLogged()
    {
        lite.Subscribe_K("NOSUCH.SH", eKDataType.KDATATYPE_ONE_DAY, -10);
        // The log file is named after the local date. It is opened with FileShare.ReadWrite so the
        // logger can keep writing, and an IOException, such as a missing file, counts as not yet
        // logged.
        string log = Path.Combine(GCommon.GetDllPath(), "log", "MarketLite_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
        Func<bool> logged = () =>
        {
            try
            {
                using (var r = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    return r.ReadToEnd().Split('\n').Any(l => l.Contains("OnRspQryKData Error") && l.Contains("unknown instrument NOSUCH.SH"));
            }
            catch (IOException) { return false; }
        };
        WaitFor(logged);
        Assert.True(logged());
        // The error reply produced no candle callback.
        Assert.Empty(kdata);
    }
}
