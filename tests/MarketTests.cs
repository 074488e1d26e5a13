/*
 * Runs each job of Market the way a host would, against a market-data server started in this
 * process on a port the OS picks. Each test builds panels through Market, shows them in real forms
 * through Show, and then acts from both sides. The host side calls Market's methods and waits with
 * Sees for the scripts the panel's browser got. The page side calls the panel's bound object
 * through Call and compares the host callbacks recorded in got. The constructor must run Init
 * before any panel is made, and Dispose tears everything down in reverse: panels first, then
 * forms, then Market.Exit, and the server last.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using CefSharp.WinForms;
using MarketDll;
using MarketDll.Library.APICreditStructs;
using MarketDll.Library.APIStockStruct;
using Service;
using Xunit;

/// <summary>
/// The jobs of MarketDll's public class Market as a host runs them: each panel in a shown form, the
/// Chromium stand-in recording the scripts the page gets, the page's calls made through the object
/// the panel bound, and the market-data stand-in in-process on a free loopback port.
/// </summary>
public class MarketTests : IDisposable
{
    /// <summary>
    /// Today's date as yyyyMMdd on a clock eight hours ahead of UTC. It fills every trading-day
    /// record in Data and is built into expected scripts, so those expectations follow the same
    /// date the base data carries.
    /// </summary>
    static readonly string Today = DateTime.UtcNow.AddHours(8).ToString("yyyyMMdd");
    /// <summary>
    /// Three exchanges all trade on Today, and the two products share one segment string with price
    /// decimal 2. Only 600000.SH has a pre-close price, which is why expected strings show "10.0"
    /// for it and an empty slot for 000001.SZ, as in "sIndex_Preprice=10.0,".
    /// </summary>
    static readonly BaseData Data = new BaseData
    {
        t_tradingday = new[] { "SSE", "SZSE", "SHFE" }.Select(x => new BaseData_tradingday { exchangeId = x, tradingday = Today, preTradingday = Today, preTradingdayNextDay = Today }).ToList(),
        t_product = new List<BaseData_product>
        {
            new BaseData_product { exchangeId = "SSE", productId = "SHA", productType = "1a", priceDecimal = "2", segment = "09:30$11:30$13:00$15:00" },
            new BaseData_product { exchangeId = "SZSE", productId = "SZA", productType = "1a", priceDecimal = "2", segment = "09:30$11:30$13:00$15:00" },
        },
        t_instrument = new List<BaseData_instrument>
        {
            new BaseData_instrument { sysCode = "600000.SH", exchangeId = "SSE", productId = "SHA", instrumentId = "600000", instrumentName = "SPD Bank" },
            new BaseData_instrument { sysCode = "000001.SZ", exchangeId = "SZSE", productId = "SZA", instrumentId = "000001", instrumentName = "Ping An Bank" },
        },
        t_instrument_securities_extend = new List<BaseData_instrument_securities_extend>
        {
            new BaseData_instrument_securities_extend { sysCode = "600000.SH", preClosePrice = "10.0" },
        },
    };

    /// <summary>
    /// Started on port 0 in the constructor so each test instance gets its own free port; stopped
    /// last in Dispose.
    /// </summary>
    readonly MarketServer.Server server = new MarketServer.Server();
    readonly int port;
    /// <summary>
    /// xUnit makes a new MarketTests for every test, so each test gets a fresh Market that Init has
    /// already set up.
    /// </summary>
    readonly Market market = new Market();
    /// <summary>
    /// Every host callback given to Init appends one line here through Got. Tests compare it as a
    /// whole, so an extra or missing callback fails the exact-list asserts.
    /// </summary>
    readonly List<string> got = new List<string>();
    /// <summary>
    /// Forms made by Show or by hand are kept so Dispose can free them after the panels are
    /// destroyed.
    /// </summary>
    readonly List<Form> forms = new List<Form>();

    /// <summary>
    /// Init must return true here; InitRunsOnceAndExitShutsTheBrowserDown depends on this first
    /// call having happened when it calls Init again.
    /// </summary>
    public MarketTests()
    {
        port = server.Start(0);
        Assert.True(Init());
    }

    public void Dispose()
    {
        // Calls every destroy and exit whether or not the test made that panel, and ignores the
        // results, since the tests show these return false once there is nothing to destroy. They
        // run before the forms are disposed and before Exit, which shuts the browser engine down.
        foreach (Func<bool> d in new Func<bool>[] { market.Market_Destroy, market.S05_Exit, market.S07_Exit, market.S15_Exit, market.S16_Exit,
            market.GTStock_Destroy, market.GTCredit_Destroy, market.GTFuture_Destroy, market.MonitorIndex_Destroy, market.MonitorSingle_Destroy,
            market.HLX_Destroy, market.HLX2_Destroy, market.HLX3_Destroy })
            d();
        forms.ForEach(f => f.Dispose());
        market.Exit();
        server.Stop();
    }

    /// <summary>
    /// The lock serialises adds in case a callback arrives off the test thread; reads in asserts
    /// take no lock.
    /// </summary>
    void Got(string s) { lock (got) got.Add(s); }

    /// <summary>
    /// Gives the loopback server address, empty setting and config, Data, and one lambda for each
    /// host callback. Each lambda writes a fixed prefix plus its arguments separated by spaces. For
    /// example, a page click on 600000.SH at 10.5 with "o" becomes "click 600000.SH 10.5 o". The
    /// lambda order must match the parameter order Market.Init declares.
    /// </summary>
    bool Init()
    {
        return market.Init(new stMarketServer { sIP = "127.0.0.1", iPort = port }, new stGlobalSetting(), new stConfig(), Data,
            (c, p, o) => Got("click " + c + " " + p + " " + o), (c, s, k) => Got("cancel " + c + " " + s + " " + k),
            (c, s, k, p) => Got("change " + c + " " + s + " " + k + " " + p), k => Got("key " + k), () => Got("setting"),
            v => Got("S05 " + v.sOrderID + " " + v.sTime + " " + v.iVolume), (c, s) => Got("cancel all " + c + " " + s),
            (c, s) => Got("trade all " + c + " " + s), (c, s, k) => Got("trade " + c + " " + s + " " + k), (s, b) => Got("show " + s + " " + b),
            () => Got("ready"), m => Got("msg " + m), c => Got("history " + c),
            p => Got("GTStock " + p), p => Got("GTCredit " + p), p => Got("GTFuture " + p), k => Got("sub " + k), k => Got("unsub " + k),
            m => Got("JRRL " + m), (k, v) => Got("CQC " + k + " " + v), m => Got("HLX " + m), m => Got("HLX2 " + m), m => Got("HLX3 " + m),
            v => Got("S07 " + v.sOrderID + " " + v.sTime + " " + v.iVolume));
    }

    /// <summary>
    /// Docks the panel in a 900 by 600 form, shows it and pumps messages once, so the panel's
    /// handle exists and its browser can start loading before the test goes on.
    /// </summary>
    T Show<T>(T panel) where T : Control
    {
        var form = new Form { Width = 900, Height = 600 };
        panel.Dock = DockStyle.Fill;
        form.Controls.Add(panel);
        forms.Add(form);
        form.Show();
        Application.DoEvents();
        return panel;
    }

    /// <summary>
    /// Single throws unless the panel holds exactly one ChromiumWebBrowser among its direct child
    /// controls.
    /// </summary>
    static ChromiumWebBrowser Page(Control panel) { return panel.Controls.OfType<ChromiumWebBrowser>().Single(); }

    /// <summary>Calls the bound object as the page's script would.</summary>
    static object Call(Control panel, string method, params object[] args)
    {
        // Invokes the method by name on the object registered as "window_external". This is the
        // same path a page script's call takes into the panel.
        return Page(panel).JavascriptObjectRepository.Invoke("window_external", method, args);
    }

    static void Until(Func<bool> done)
    {
        // Pumps the UI message loop every 20 ms until done is true or 15 seconds pass. It never
        // fails by itself; callers assert afterwards so a timeout reports what was actually seen.
        for (var sw = Stopwatch.StartNew(); !done() && sw.ElapsedMilliseconds < 15000; Thread.Sleep(20))
            Application.DoEvents();
    }

    /// <summary>A loopback port where nothing listens.</summary>
    static int FreePort()
    {
        // Binding port 0 lets the OS choose a port; reading it and stopping leaves a port with no
        // listener for the calling test to use.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>
    /// Counts the scripts sent to the panel's page that begin with the given prefix; matching is by
    /// prefix only.
    /// </summary>
    static int Count(Control panel, string start) { return Page(panel).Scripts.Count(s => s.StartsWith(start)); }

    /// <summary>Waits until the page got a script starting with each of starts.</summary>
    static void Sees(Control panel, params string[] starts)
    {
        // Each prefix is waited for in turn, up to 15 seconds apiece. On failure the message lists
        // the first 20 scripts, each cut to 150 characters.
        foreach (var s in starts)
        {
            Until(() => Count(panel, s) > 0);
            Assert.True(Count(panel, s) > 0, "no script " + s + " in:\n" + string.Join("\n", Page(panel).Scripts.Take(20).Select(x => x.Substring(0, Math.Min(150, x.Length)))));
        }
    }

    /// <summary>
    /// 300 shares ordered and 100 traded, so the marks show 200 left. FrontID 1, SessionID 2 and
    /// OrderRef 3 appear in marks as the key "1_2_3", and InsertTime 09:31:05 is shown as 09:31.
    /// The strategy tests set sinfo to "sk.a." plus a combined-order ID to tie the order to a
    /// panel.
    /// </summary>
    static CTORATstpOrderField StockOrder(char status, string sinfo = "", string sysId = "O1")
    {
        return new CTORATstpOrderField { ExchangeID = '1', SecurityID = "600000", Direction = '0', OrderPriceType = '2', LimitPrice = 10.5, VolumeTotalOriginal = 300,
            VolumeTraded = 100, OrderStatus = status, FrontID = 1, SessionID = 2, OrderRef = 3, OrderSysID = sysId, InsertTime = "09:31:05", SInfo = sinfo };
    }

    /// <summary>
    /// Tied to its order through OrderSysID; the default "O1" matches StockOrder's default.
    /// </summary>
    static CTORATstpTradeField StockTrade(string sysId = "O1")
    {
        return new CTORATstpTradeField { ExchangeID = '1', SecurityID = "600000", TradeID = "T1", Direction = '0', OrderSysID = sysId, Price = 10.5, Volume = 100, TradeTime = "09:31:05" };
    }

    /// <summary>
    /// The sysId must equal a credit order's OrderSysID sent before it for a strategy panel to
    /// claim the trade.
    /// </summary>
    static CTORATstpCreditTradeField CreditTrade(string sysId)
    {
        return new CTORATstpCreditTradeField { ExchangeID = '1', SecurityID = "600000", TradeID = "T2", Direction = 'i', OrderSysID = sysId, Price = 10.6, Volume = 200, TradeTime = "10:00:01" };
    }

    [Fact]
    public void InitRunsOnceAndExitShutsTheBrowserDown()
    {
        // The constructor already ran Init, so a second call returns false.
        Assert.False(Init());
        // Exit is expected to turn the engine off, so Dispose's later Exit runs after that.
        Assert.True(CefSharp.Cef.IsInitialized);
        market.Exit();
        Assert.False(CefSharp.Cef.IsInitialized);
    }

    [Fact]
    public void MainPanelGetsTheQuotesCandlesAndTimelineThePageAsksFor()
    {
        // Two codes and two names are passed; the comma inside the names list separates entries.
        var panel = Show(market.Market_Create(new stMarketPara { sIndex_InstrumentIDArray = "600000.SH,000001.SZ", sIndex_InstrumentNameArray = "SPD Bank,Ping An" }));
        Until(() => got.Contains("ready"));
        // The address is built from the para and Data. Names are URL-encoded, with space as "+"
        // and comma as "%2c". The timeframes, product IDs, pre-close prices and price decimals are
        // each looked up per code and joined by commas.
        Assert.Contains("index\\index.html?sIndex_InstrumentIDArray=600000.SH,000001.SZ&sIndex_InstrumentNameArray=SPD+Bank%2cPing+An&sIndex_Timeframe=09:30$11:30$13:00$15:00,09:30$11:30$13:00$15:00&sIndex_ProductId=SHA,SZA&sIndex_Preprice=10.0,&sIndex_PriceDecimal=2,2", Page(panel).Address);
        // Loading the page makes no host callback besides "ready".
        Assert.Equal(new[] { "ready" }, got);
        // Comma-joined: segment, price decimal, product type, 5, pre-close price, all read from
        // Data for 600000.SH.
        Assert.Equal("09:30$11:30$13:00$15:00,2,1a,5,10.0", Call(panel, "Page_QueryInstrumentInfo", "600000.SH"));

        // Each page request below is answered by its own Trigger script, waited for together in
        // the next Sees.
        Call(panel, "Page_Subscribe", "600000.SH");
        Call(panel, "Page_QueryKHistory", "600000.SH", 12, -5);
        Call(panel, "Page_QueryTodayMHistory", "600000.SH");
        Call(panel, "Page_Portfolio_Subscribe", "000001.SZ");
        // Quotes for the subscribed and portfolio codes both carry Today as TradingDay.
        Sees(panel, "Trigger_M2('{ \\\"TradingDay\\\": \\\"" + Today + "\\\", \\\"InstrumentID\\\": \\\"600000.SH\\\"", "Trigger_K('{ \\\"Fields\\\"",
            "Trigger_M_History('{ \\\"Fields\\\"", "Trigger_M2_Portfolio('{ \\\"TradingDay\\\": \\\"" + Today + "\\\", \\\"InstrumentID\\\": \\\"000001.SZ\\\"");
        var k = Page(panel).Scripts.First(s => s.StartsWith("Trigger_K("));
        Assert.Contains("\\\"InstrumentID\\\": \\\"600000.SH\\\", \\\"KType\\\": 12", k);
        // Splitting on "lastPrice" gives one more piece than it has occurrences. Five candles
        // therefore match the -5 count asked for at the Page_QueryKHistory call.
        Assert.Equal(5, k.Split(new[] { "lastPrice" }, StringSplitOptions.None).Length - 1);
    }

    [Fact]
    public void ModifyMarketServerMovesTheOpenPanelsToTheNewServer()
    {
        // Two kinds of panel are open so the move is checked for both the main page's subscription
        // and the HLX3 panel's own one.
        var panel = Show(market.Market_Create(new stMarketPara()));
        var hlx3 = Show(market.HLX3_Create(new stHLXPara { sInstrumentID = "000001.SZ", sInstrumentName = "Ping An" }));
        Until(() => got.Contains("ready"));
        Call(panel, "Page_Subscribe", "600000.SH");
        Sees(panel, "Trigger_M2(");
        Sees(hlx3, "Trigger_M2(");

        // Logs are read under the same lock the server's Log callback writes with.
        var second = new MarketServer.Server();
        var log = new List<string>();
        second.Log = s => { lock (log) log.Add(s); };
        try
        {
            // first to a port where nothing listens: the links' retries, due 10 s later, must not
            // take over the links made by the move that follows
            var moved = Stopwatch.StartNew();
            market.ModifyMarketServer(new stMarketServer { sIP = "127.0.0.1", iPort = FreePort() });
            market.ModifyMarketServer(new stMarketServer { sIP = "127.0.0.1", iPort = second.Start(0) });
            Func<string, bool> logged = end => { lock (log) return log.Any(l => l.EndsWith(end)); };
            // After the move the new server must see both codes subscribed again without the pages
            // asking.
            Until(() => logged("subscribe 600000.SH") && logged("subscribe 000001.SZ"));
            Assert.True(logged("subscribe 600000.SH"));
            Assert.True(logged("subscribe 000001.SZ"));
            // Waits past the 10 second retry point mentioned above. After it the login count must
            // still be three, so the retries aimed at the dead port added no logins here.
            Until(() => moved.ElapsedMilliseconds > 11500);
            lock (log)
                Assert.Equal(3, log.Count(l => l.Contains("login req")));
        }
        finally
        {
            // Destroyed before the second server stops, so its links close first. Dispose's later
            // calls then return false and are ignored.
            market.Market_Destroy();
            market.HLX3_Destroy();
            second.Stop();
        }
    }

    [Fact]
    public void HostCallsReachTheMainPanelsPage()
    {
        var panel = Show(market.Market_Create(new stMarketPara()));
        Until(() => got.Contains("ready"));
        // Each step pairs a host call with the script prefix it must cause; steps run in order and
        // each waits for its own script before the next.
        var steps = new List<KeyValuePair<Action, string>>();
        Action<Action, string> step = (a, s) => steps.Add(new KeyValuePair<Action, string>(a, s));
        step(() => market.UserLogin(7), "Trigger_UserLogin('7')");
        step(market.UserLogout, "Trigger_UserLogout()");
        // The later ChangeConfig leaves bShowOrderTrade_Stock at false, so the check after the
        // loop expects 'eStock','False' to be sent as well.
        step(() => market.ChangeConfig(new stConfig { bShowOrderTrade_Stock = true }), "Trigger_ChangeConfig('eStock','True')");
        step(() => market.ChangeConfig(new stConfig { bShowPosition_Ctp = true }), "Trigger_ChangeConfig2('eCtp','True')");
        // The system goes into the JSON as the number 2 for eCredit, and eStock as 0 in the step
        // below.
        step(() => market.SetCurrentSysNode(new stSysNode(eSysType.eCredit, "n2")), "Trigger_SetCurrentSysNode('{\\\"sys\\\":2,\\\"node\\\":\\\"n2\\\"}')");
        step(() => market.SetWhiteList("w1"), "Trigger_SetWhiteList('w1')");
        step(() => market.LogOutSysNode(new stSysNode(eSysType.eStock, "n1")), "Trigger_SysLogOut('{\\\"sys\\\":0,\\\"node\\\":\\\"n1\\\"}')");
        step(() => market.Market_Jump("600000.SH"), "Trigger_Jump('600000.SH')");
        step(() => market.Market_ShowModule("stocklist"), "Trigger_ShowModule('stocklist')");
        step(() => market.Market_AddPortfolio("600000.SH;000001.SZ"), "Triggerfun_AddPortfolio('600000.SH;000001.SZ')");
        step(() => market.Market_OnQryHistoryTrade("600000.SH", "[]"), "Trigger_OnQryHistoryTrade('600000.SH','[]')");
        step(() => market.Market_RtnPosition("k1", "p1"), "Trigger_RtnPosition('k1','p1')");
        step(() => market.Market_CQCRsp("k2", "r2"), "Trigger_CQCRsp('k2','r2')");
        step(() => market.Market_CQCRtn("k3", "r3"), "Trigger_CQCRtn('k3','r3')");
        step(() => market.Market_SetCtpCombo(new CtpCombo { t_data = new List<string> { "c1", "c2" } }), "Trigger_BaseData('ctp_combo','c2','1')");
        // One CTP row is sent as ID, exchange, name, price tick and multiple, joined by commas.
        step(() => market.Market_SetCtpData(new CtpData { t_ctp = new List<Ctp_Instrument> { new Ctp_Instrument { InstrumentID = "rb2605", ExchangeID = "SHFE", InstrumentName = "Rebar", PriceTick = 1, VolumeMultiple = 10 } } }),
            "Trigger_BaseData('ctp_data','rb2605,SHFE,Rebar,1,10','1')");
        step(() => market.Market_SetETFData(new ETFData { t_etf = new List<string> { "e1" } }), "Trigger_BaseData('etf_data','e1','1')");
        step(() => market.Market_SetToraData(new ToraData { t_security = new List<Tora_Security> { new Tora_Security { SecurityID = "600000", ExchangeID = '1', SecurityName = "SPD", PriceTick = 0.01 } } }),
            "Trigger_BaseData('tora_security','600000,1,SPD,0.01','1')");
        // Only the prefix up to the SHFE trading day is checked.
        step(() => market.RefreshBaseData(Data), "Trigger_BaseData('tradingday','SHFE," + Today);
        // Prices and volumes arrive as default number strings. The volume-data step below leaves
        // UpdateMillisec unset and expects '0'.
        step(() => market.VA_OnRtnEffectPriceMarketData(new CQCVDEffectPriceMarketDataField { ExchangeID = '1', SecurityID = "600000", LastPrice = 10.5, TradeVol = 100, TradeTurnover = 1050, UpdateTime = "09:31:00", UpdateMillisec = 5 }),
            "Trigger_VAOnRtnEffectPriceMarketData('1','600000','10.5','100','1050','09:31:00','5')");
        step(() => market.VA_OnRtnEffectVolumeMarketData(new CQCVDEffectVolumeMarketDataField { ExchangeID = '2', SecurityID = "000001", LastPrice = 11.5, TradeVol = 9, TradeTurnover = 103.5, UpdateTime = "09:32:00" }),
            "Trigger_VAOnRtnEffectVolumeMarketData('2','000001','11.5','9','103.5','09:32:00','0')");
        foreach (var s in steps)
        {
            s.Key();
            Sees(panel, s.Value);
        }
        Sees(panel, "Trigger_ChangeConfig('eStock','False')");
        // The node set through SetCurrentSysNode is kept by Market and read back.
        Assert.Equal("n2", market.GetSysNode(eSysType.eCredit).node);
    }

    [Fact]
    public void MainPanelsPageCallsReachTheHost()
    {
        var panel = Show(market.Market_Create(new stMarketPara()));
        Until(() => got.Contains("ready"));
        // Cleared so only the page calls below are compared.
        got.Clear();
        Call(panel, "Page_Click", "600000.SH", "10.5", "o");
        // An unknown code reaches no host callback: the expected list has a single click.
        Call(panel, "Page_Click", "NOSUCH.SH", "10.5", "o");
        // The system argument is an int the callbacks show by name: 0 eStock, 2 eCredit, 1 eCtp, 3
        // eOption.
        Call(panel, "Page_CancelOrder", "600000.SH", 0, "k1");
        Call(panel, "Page_ChangeOrder", "600000.SH", 2, "k2", "10.6");
        Call(panel, "Page_KeyDown", "3");
        // Only "3" is forwarded; "x" makes no key callback.
        Call(panel, "Page_KeyDown", "x");
        Call(panel, "Page_Setting");
        Call(panel, "Page_CancelOrderAll", "600000.SH", 1);
        Call(panel, "Page_OrderToTradeAll", "600000.SH", 0);
        Call(panel, "Page_OrderToTrade", "600000.SH", 3, "k3");
        // Shown as "eCtp True": the second argument 2 arrives as True.
        Call(panel, "Page_SetShow", 1, 2);
        Call(panel, "Page_SendMsg", "m1");
        Call(panel, "Page_CQCReq", "q", "v");
        Call(panel, "Page_QryHistoryTrade", "600000.SH");
        Call(panel, "Page_SubPosition", "p1");
        Call(panel, "Page_UnSubPosition", "p1");
        Assert.Equal(new[] { "click 600000.SH 10.5 o", "cancel 600000.SH eStock k1", "change 600000.SH eCredit k2 10.6", "key 3", "setting",
            "cancel all 600000.SH eCtp", "trade all 600000.SH eStock", "trade 600000.SH eOption k3", "show eCtp True", "msg m1", "CQC q v",
            "history 600000.SH", "sub p1", "unsub p1" }, got);

        // The second destroy finds no panel and returns false.
        Assert.True(market.Market_Destroy());
        Assert.False(market.Market_Destroy());
    }

    [Fact]
    public void HostOrdersAndTradesBecomeMarksOnTheMainPanel()
    {
        var panel = Show(market.Market_Create(new stMarketPara()));
        Until(() => got.Contains("ready"));
        market.Stock_OnRtnTrade(StockTrade("O9"), "n1");         // before the page shows the code: kept only
        Call(panel, "Page_ModuleChange", "singlepage", "600000.SH");
        // Each field is a comma-terminated list so several marks fit one script; the trailing '1'
        // matches the number of marks.
        Sees(panel, "Trigger_TradeMark('600000.SH,','0,','n1,','09:31,','0,','10.5,','100,','1')");

        market.Stock_OnRtnOrder(StockOrder('2'), "n1");
        // Key "1_2_3" and 200 shares left, from StockOrder's defaults.
        Sees(panel, "Trigger_AddOrderMark('600000.SH,','0,','n1,','1_2_3,','10.5,','09:31,','0,','200,','1')");
        market.Stock_OnRtnOrder(StockOrder('5'), "n1");           // cancelled
        Sees(panel, "Trigger_RemoveOrderMark('600000.SH,','0,','n1,','1_2_3,'");
        market.Credit_OnRtnTrade(CreditTrade("C9"), "n2");
        // The second field is 2 for a credit trade and 0 for a stock one.
        Sees(panel, "Trigger_TradeMark('600000.SH,','2,','n2,','10:00,','0,','10.6,','200,','1')");

        Call(panel, "Page_ModuleChange", "portfolio", "000001.SZ");
        Call(panel, "Page_ModuleChange", "singlepage", "600000.SH");   // back: the marks kept are sent again
        // Both kept trades come back merged into one script, in the order they arrived.
        Sees(panel, "Trigger_TradeMark('600000.SH,600000.SH,','0,2,','n1,n2,'");
        // The cancelled order was removed, so no order mark is sent again on return.
        Assert.Equal(1, Count(panel, "Trigger_AddOrderMark("));
    }

    [Fact]
    public void S05AndS07PanelsShowTheStrategyAndSendVolumeEditsBack()
    {
        // With no S05 panel yet, volumes are refused.
        Assert.False(market.S05_SetOrderVolume(new List<stS05OrderVolume>()));
        var s05 = market.S05_Init(new stS05Para { sCombOrderID = "123", sInstrumentID = "600000.SH", sInstrumentName = "SPD" });
        // Two entries for the same order are later joined into one script, with times and volumes
        // comma-joined and a count of 2.
        Assert.True(market.S05_SetOrderVolume(new List<stS05OrderVolume> { new stS05OrderVolume { sOrderID = "o1", sTime = "09:31", iVolume = 100 },
            new stS05OrderVolume { sOrderID = "o1", sTime = "09:32", iVolume = 200 } }));   // before the page is ready: held
        Show(s05);
        // Para fields come first, defaults for the fields not set, then segment, decimal, product
        // and pre-close from Data for 600000.SH.
        Sees(s05, "Trigger_SetPara('123','600000.SH','SPD','0','0','','','0','0','0','0','0','09:30$11:30$13:00$15:00','2','SHA','10.0')",
            "Trigger_OrderVolume('o1','09:31,09:32,','100,200,','2')", "Trigger_M_History(", "Trigger_M2(");
        Assert.True(market.S05_SetSingleOrderVolume(new stS05OrderVolume { sOrderID = "o1", sTime = "09:33", iVolume = 300 }));
        Assert.True(market.S05_CanModifyVolume("o1", true));
        Sees(s05, "Trigger_SingleOrderVolume('o1','09:33','300')", "Trigger_CanModifyVolume('o1','True')");
        Call(s05, "Page_S05_UptTwapVolume", "o1", "09:31", "150");
        // An edit with an empty time reaches no host callback; got ends up with a single S05
        // entry.
        Call(s05, "Page_S05_UptTwapVolume", "o1", "", "150");
        // The SInfo "sk.a.123" ties this order to combined order 123, so its trade O1 is drawn on
        // the S05 page.
        market.Stock_OnRtnOrder(StockOrder('2', "sk.a.123"), "n1");
        market.Stock_OnRtnTrade(StockTrade(), "n1");
        Sees(s05, "Trigger_TradeMark('600000.SH','09:31,','0,','10.5,','100,','1')");
        Assert.True(market.S05_SetPara(new stS05Para { sCombOrderID = "124", sInstrumentID = "600000.SH" }));
        Sees(s05, "Trigger_SetPara('124'");
        // The para sets no combined order ID, which leaves the panel with none to match.
        Assert.True(market.S05_SetPara(new stS05Para { sInstrumentID = "000001.SZ" }));     // no order: 124's trades are not shown
        market.Stock_OnRtnOrder(StockOrder('2', "sk.a.124", "O2"), "n1");
        var trade = StockTrade("O2");
        trade.TradeID = "T2";
        market.Stock_OnRtnTrade(trade, "n1");
        Assert.True(market.S05_CanModifyVolume("o1", false));
        Sees(s05, "Trigger_CanModifyVolume('o1','False')");
        // Still one trade mark: the trade of order 124 was sent after the para change and is not
        // drawn.
        Assert.Equal(1, Count(s05, "Trigger_TradeMark("));

        // Added to a plain form rather than through Show, so the panel is not docked and no
        // message pump runs before the next call.
        var s07 = market.S07_Init(new stS07Para { sCombOrderID = "9", sInstrumentID = "600000.SH" });
        Assert.True(market.S07_SetOrderVolume(new List<stS07OrderVolume> { new stS07OrderVolume { sOrderID = "o2", sTime = "10:00", iVolume = 50 } }));
        var form = new Form();
        form.Controls.Add(s07);
        forms.Add(form);
        form.Show();        // the page loads and queues the held volumes; new ones come before that script runs
        Assert.True(market.S07_SetOrderVolume(new List<stS07OrderVolume> { new stS07OrderVolume { sOrderID = "o3", sTime = "10:01", iVolume = 70 } }));
        Sees(s07, "Trigger_SetPara('9','600000.SH'", "Trigger_OrderVolume('o2','10:00,','50,','1')", "Trigger_OrderVolume('o3','10:01,','70,','1')");
        Assert.True(market.S07_CanModifyVolume("o2", false));
        Sees(s07, "Trigger_CanModifyVolume('o2','False')");
        Call(s07, "Page_S07_UptTwapVolume", "o2", "10:00", "60");
        // "sk.b.9" ties this credit order to S07's combined order 9, so the credit trade C1 that
        // follows is drawn there.
        market.Credit_OnRtnOrder(new CTORATstpCreditOrderField { Direction = 'i', SInfo = "sk.b.9", OrderSysID = "C1" }, "n2");
        market.Credit_OnRtnTrade(CreditTrade("C1"), "n2");
        Sees(s07, "Trigger_TradeMark('600000.SH','10:00,','0,','10.6,','200,','1')");

        // Only the two page edits that carried a time reached the host.
        Assert.Equal(new[] { "S05 o1 09:31 150", "S07 o2 10:00 60" }, got);
        Assert.True(market.S05_Exit());
        Assert.False(market.S05_Exit());
        Assert.True(market.S07_Exit());
    }

    [Fact]
    public void S15AndS16PanelsShowTheirStrategyAndClearOnTheirSystemsLogout()
    {
        var s15 = Show(market.S15_Init(new stS15Para { sCombOrderID = "g1", sInstrumentID = "600000.SH", sInstrumentName = "SPD", sCustomPara = "{}" }));
        var s16para = new stS16Para { sCombOrderID = "g2", sInstrumentID = "600000.SH", sInstrumentName = "SPD", sCustomPara = "{}" };
        var s16 = Show(market.S16_Init(s16para));
        Sees(s15, "Trigger_SetPara('g1','600000.SH','SPD','{}','09:30$11:30$13:00$15:00','2','SHA','10.0')", "Trigger_M_History(", "Trigger_M2(");
        Sees(s16, "Trigger_SetPara('g2','600000.SH'", "Trigger_M2(");
        // A config change reaches every open strategy panel, not only the main one.
        market.ChangeConfig(new stConfig { bShowOrderTrade_Credit = true });
        Sees(s15, "Trigger_ChangeConfig('eCredit','True')");
        Sees(s16, "Trigger_ChangeConfig('eCredit','True')");

        // S15 is tied through a stock order "sk.a.g1" and S16 through a credit order "sk.b.g2", so
        // each is cleared by a different system's logout.
        market.Stock_OnRtnOrder(StockOrder('2', "sk.a.g1"), "n1");
        market.Stock_OnRtnTrade(StockTrade(), "n1");
        market.Credit_OnRtnOrder(new CTORATstpCreditOrderField { Direction = '0', SInfo = "sk.b.g2", OrderSysID = "C2" }, "n2");
        market.Credit_OnRtnTrade(CreditTrade("C2"), "n2");
        Sees(s15, "Trigger_TradeMark('600000.SH','09:31,','0,','10.5,','100,','1')");
        Sees(s16, "Trigger_TradeMark('600000.SH','10:00,','0,','10.6,','200,','1')");

        // Stock logout clears S15, whose order came from stock; the CTP logout right after clears
        // neither panel.
        market.LogOutSysNode(new stSysNode(eSysType.eStock, "n1"));
        market.LogOutSysNode(new stSysNode(eSysType.eCtp, "n3"));
        Sees(s15, "Triggerfun_ClearData('')");
        Assert.Equal(0, Count(s16, "Triggerfun_ClearData("));
        var cleared = Stopwatch.StartNew();     // quotes sent before the unsubscribe took effect may still arrive
        Until(() => cleared.ElapsedMilliseconds > 1000);
        int quotes = Count(s15, "Trigger_M2(");
        Until(() => cleared.ElapsedMilliseconds > 2500);
        // Counted once at 1 s and again at 2.5 s; the counts must stay equal.
        Assert.Equal(quotes, Count(s15, "Trigger_M2("));   // the cleared page gets no more quotes
        // Credit logout clears S16, whose order came from the credit system.
        market.LogOutSysNode(new stSysNode(eSysType.eCredit, "n2"));
        Sees(s16, "Triggerfun_ClearData('')");
        Assert.True(market.S16_SetPara(s16para));      // the same strategy again after the clear
        // The second SetPara for g2 must show up as a second script, making two in all.
        Until(() => Count(s16, "Trigger_SetPara('g2'") == 2);
        Assert.Equal(2, Count(s16, "Trigger_SetPara('g2'"));
        Assert.True(market.S15_Exit());
        Assert.True(market.S16_Exit());
    }

    /// <summary>
    /// JSON grid settings for 600000.SH in which only the start and end dates vary between callers.
    /// </summary>
    static string GridPara(string from, string to)
    {
        return "{\"sSyscode\":\"600000.SH\",\"sStartDate\":\"" + from + "\",\"sEndDate\":\"" + to + "\",\"dBasePrice\":0,\"cPriceType\":\"a\",\"dUpperRange\":0.005," +
            "\"dLowerRange\":-0.005,\"dPriceMax\":100,\"dPriceMin\":1,\"iVolume\":100,\"iInitPos\":1000,\"iNetBuyVolume\":100000,\"iNetSellVolume\":100000,\"cDaily\":\"a\"}";
    }

    [Fact]
    public void GridBackTestPanelsRunThePagesRequestOnCandlesOrTheZipItNames()
    {
        var tora = new ToraData { t_security = new List<Tora_Security> { new Tora_Security { SecurityID = "600000", ExchangeID = '1', SecurityName = "SPD", PriceTick = 0.01 } } };
        var stock = Show(market.GTStock_Create(tora));
        // The instrument row ends with flag '0' and the tora security row with '1'.
        Sees(stock, "Trigger_BaseData('instrument','600000.SH,SSE,SHA,600000,SPD Bank,','0')", "Trigger_BaseData('tora_security','600000,1,SPD,0.01','1')");
        Call(stock, "Page_CopyParameter", "{p}");
        // got is empty at the start of this test, so the copy callback is the only entry.
        Assert.Equal(new[] { "GTStock {p}" }, got);
        // The range is the past seven days up to yesterday, on the same UTC+8 clock as Today.
        Call(stock, "Page_NewGridTrade", GridPara(DateTime.UtcNow.AddHours(8).AddDays(-7).ToString("yyyyMMdd"), DateTime.UtcNow.AddHours(8).AddDays(-1).ToString("yyyyMMdd")));
        Sees(stock, "Trigger_K('{ \\\"Fields\\\"", "Trigger_Trade('{\\\"syscode\\\":\\\"600000.SH\\\"", "Trigger_Trade('END')",
            "Trigger_Order('{\\\"syscode\\\":\\\"600000.SH\\\"", "Trigger_Order('END')");
        // Candles for the grid run are asked for with KType 19, unlike the 12 used on the main
        // panel.
        Assert.Contains("\\\"InstrumentID\\\": \\\"600000.SH\\\", \\\"KType\\\": 19", Page(stock).Scripts.First(x => x.StartsWith("Trigger_K(")));

        int webPort = FreePort();
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        // Walks up from the test's base directory until it finds stubs/GridData/griddata.py.
        while (!File.Exists(Path.Combine(dir, "stubs", "GridData", "griddata.py")))
            dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
        // Starts the Python script on the free port with its output redirected, so the test can
        // wait on that output.
        var web = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(dir, "stubs", "GridData", "griddata.py") + "\" " + webPort) { UseShellExecute = false, RedirectStandardOutput = true });
        try
        {
            // Waits for the script's first output line before any panel uses its port.
            web.StandardOutput.ReadLine();
            var credit = Show(market.GTCredit_Create(tora));
            Assert.Contains("WGJYHC2\\index.html?&SysType=eCredit&sURL34=", Page(credit).Address);
            // The named zip is fetched from the local web server. Its rows come back as K2
            // scripts, and then the trades and orders.
            Call(credit, "Page_NewGridTrade2", GridPara("20240102", "20240104"), "http://127.0.0.1:" + webPort + "/SH600000_20240102_20240103.zip");
            Sees(credit, "Trigger_K2('600000.SH,20240102,93000,10.0,10.02,", "Trigger_K2('END')", "Trigger_Trade('{", "Trigger_Trade('END')", "Trigger_Order('END')");
            // The count of K2 rows is checked as it stands for that zip.
            Assert.Equal(480, Count(credit, "Trigger_K2('600000.SH,"));
            // A zip name for another code makes the page get an error script instead.
            Call(credit, "Page_NewGridTrade2", GridPara("20240102", "20240104"), "http://127.0.0.1:" + webPort + "/SH600001_20240102_20240103.zip");
            Sees(credit, "Trigger_Error(");
        }
        finally
        {
            // Killed in finally so a failed assert does not leave the server process running.
            web.Kill();
        }
        var future = Show(market.GTFuture_Create(tora));
        Assert.Contains("WGJYHC\\index.html?&SysType=eCtp&sURL34=", Page(future).Address);
        Assert.True(market.GTStock_Destroy());
        Assert.True(market.GTCredit_Destroy());
        Assert.True(market.GTFuture_Destroy());
        Assert.False(market.GTFuture_Destroy());
    }

    [Fact]
    public void MonitorPanelsShowBaseDataQuotesAndTheLoggedInUser()
    {
        // Logged in before the panel exists, so the user ID goes into the panel's address.
        market.UserLogin(5);
        var index = Show(market.MonitorIndex_Create(new stMonitorIndexPara { sUserDefault_InstrumentIDArray = "600000.SH" }));
        Assert.EndsWith("&sUserID=5", Page(index).Address);
        // Base data rows are sent field by field, with empty slots for fields Data leaves unset.
        Sees(index, "Trigger_BaseData('product','SSE,SHA,,1a,,,2,,09:30$11:30$13:00$15:00','0')", "Trigger_BaseData('instrument','000001.SZ,SZSE,SZA,000001,Ping An Bank,','1')");
        market.UserLogin(6);
        market.UserLogout();
        Call(index, "Page_Portfolio_Subscribe", "600000.SH");
        Call(index, "Page_QueryTodayMHistory", "600000.SH");
        market.LogOutSysNode(new stSysNode(eSysType.eCredit, "n2"));
        // Logging out a system shows here as Trigger_SysLogOut('eCredit'), not as the JSON node
        // form the main panel gets.
        Sees(index, "Trigger_UserLogin('6')", "Trigger_UserLogout()", "Trigger_M2('{ \\\"TradingDay\\\": \\\"" + Today + "\\\", \\\"InstrumentID\\\": \\\"600000.SH\\\"",
            "Trigger_M_History('{ \\\"Fields\\\"", "Trigger_SysLogOut('eCredit')");

        // False with no monitor panel yet, and later false for a code missing from Data.
        Assert.False(market.MonitorSingle_SetStock("600000.SH"));
        var single = Show(market.MonitorSingle_Create());
        Assert.True(market.MonitorSingle_SetStock("600000.SH"));
        Assert.False(market.MonitorSingle_SetStock("NOSUCH.SH"));
        // The extend row carries the code, its pre-close and two empty fields.
        Sees(single, "Trigger_SetStockID('600000.SH')", "Trigger_BaseData('instrument_securities_extend','600000.SH,10.0,,','1')", "Trigger_M2(");
        Assert.True(market.MonitorIndex_Destroy());
        Assert.True(market.MonitorSingle_Destroy());
        Assert.False(market.MonitorSingle_Destroy());
    }

    [Fact]
    public void HlxPanelsFollowTheirInstrumentAndPassMessages()
    {
        // Each tuple holds create, send, change-para and destroy for one HLX kind, plus its page
        // folder name.
        var kinds = new[]
        {
            Tuple.Create<Func<stHLXPara, Control>, Action<string, string>, Func<stHLXPara, bool>, Func<bool>, string>(market.HLX_Create, market.HLX_SendMsg, market.HLX_ChangePara, market.HLX_Destroy, "HLX"),
            Tuple.Create<Func<stHLXPara, Control>, Action<string, string>, Func<stHLXPara, bool>, Func<bool>, string>(market.HLX2_Create, market.HLX2_SendMsg, market.HLX2_ChangePara, market.HLX2_Destroy, "HLX2"),
            Tuple.Create<Func<stHLXPara, Control>, Action<string, string>, Func<stHLXPara, bool>, Func<bool>, string>(market.HLX3_Create, market.HLX3_SendMsg, market.HLX3_ChangePara, market.HLX3_Destroy, "HLX3"),
        };
        foreach (var k in kinds)
        {
            var panel = Show(k.Item1(new stHLXPara { sInstrumentID = "600000.SH", sInstrumentName = "SPD" }));
            Assert.Contains("\\html\\" + k.Item5 + "\\index.html?&sURL1=", Page(panel).Address);
            // SetPara includes Today from the trading-day data and the pre-close 10.0.
            Sees(panel, "Trigger_SetPara('600000.SH','SPD','09:30$11:30$13:00$15:00','2','SHA','" + Today + "','10.0')", "Trigger_M_History(", "Trigger_M2(");
            Call(panel, "Page_QueryKHistory", "600000.SH", 11, -3);
            k.Item2("600000.SH", "hi");
            Call(panel, "Page_SendMsg", "m");
            // A code missing from Data is refused; only the known code's SetPara is then expected.
            Assert.False(k.Item3(new stHLXPara { sInstrumentID = "NOSUCH.SH" }));
            Assert.True(k.Item3(new stHLXPara { sInstrumentID = "000001.SZ", sInstrumentName = "Ping An" }));
            Sees(panel, "Trigger_K('{ \\\"Fields\\\"", "Triggerfun_SendMsg('600000.SH','hi')", "Trigger_SetPara('000001.SZ','Ping An'");
            Assert.True(k.Item4());
            Assert.False(k.Item4());
        }
        // One Page_SendMsg per kind, tagged by the callback Init gave that kind.
        Assert.Equal(new[] { "HLX m", "HLX2 m", "HLX3 m" }, got);
    }

    [Fact]
    public void PlainPagesOpenAndPassTheirMessages()
    {
        foreach (var z in new[] { Tuple.Create<Func<stZCFXPara, Control>, Func<bool>, string>(market.ZCFX_Create, market.ZCFX_Destroy, "ZCFX"),
            Tuple.Create<Func<stZCFXPara, Control>, Func<bool>, string>(market.ZCFX2_Create, market.ZCFX2_Destroy, "ZCFX2"),
            Tuple.Create<Func<stZCFXPara, Control>, Func<bool>, string>(market.ZCFX3_Create, market.ZCFX3_Destroy, "ZCFX3") })
        {
            // Each page's address carries the account ID and start time from the para.
            Assert.Contains("\\html\\" + z.Item3 + "\\index.html?&sURL26=&sAccountID=a1&sStartTime=20240101", Page(Show(z.Item1(new stZCFXPara { sAccountID = "a1", sStartTime = "20240101" }))).Address);
            Assert.True(z.Item2());
            Assert.False(z.Item2());
        }
        Assert.Contains("\\html\\TZBT\\index.html?&sURL28=&sClientId=c1", Page(Show(market.TZBT_Create(new stTZBTPara { sClientId = "c1" }))).Address);
        Assert.True(market.TZBT_Destroy());

        var jrrl = Show(market.JRRL_Create());
        // TIP gets its callback here at creation instead of from Init.
        var tip = Show(market.TIP_Create(m => Got("TIP " + m)));
        int zdyId, zncdId;
        // The out ID names this panel in the ID-based destroy and send calls below.
        var zdy = Show(market.ZDY_CreateUserControl(new stUserDefinedPage { sURL = "http://127.0.0.1/page" }, out zdyId));
        var zncd = Show(market.ZNCD_CreateUserControl(out zncdId));
        Assert.True(market.JRRL_SendMsg("j1"));
        Assert.True(market.TIP_SendMsg("t1"));
        Assert.True(market.ZNCD_SendMsg(zncdId, "z1"));
        // An ID with no panel is refused.
        Assert.False(market.ZNCD_SendMsg(zncdId + 100, "z1"));
        Call(jrrl, "Page_RtnMsg", "j2");
        Call(tip, "Page_SendMsg", "t2");
        Sees(jrrl, "Trigger_SendMsg('j1')");
        Sees(tip, "Trigger_SendMsg('t1')");
        Sees(zncd, "Triggerfun_SendMsg('z1')");
        // The user-defined page loads the given URL with no query added.
        Assert.Equal("http://127.0.0.1/page", Page(zdy).Address);
        // Only the JRRL and TIP page calls reached the host, each through its own callback.
        Assert.Equal(new[] { "JRRL j2", "TIP t2" }, got);
        Assert.True(market.JRRL_Destroy());
        Assert.True(market.TIP_Destroy());
        Assert.True(market.ZDY_DestroyUserControl(zdyId));
        // The second destroy of the same ID finds nothing and returns false.
        Assert.False(market.ZDY_DestroyUserControl(zdyId));
        Assert.True(market.ZNCD_DestroyUserControl(zncdId));
    }
}
