using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CefSharp.WinForms;
using MarketDll;
using Newtonsoft.Json;
using Service;

namespace MarketDllExample
{
    /// <summary>
    /// Usage: MarketDllExample.exe [host] [port]. A host window: Market.Init against the market-data
    /// server with BaseData.json beside the exe, then the main market panel (Market_Create) in a form.
    /// The host's callbacks print what the panel reports.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "127.0.0.1";
            int port = args.Length > 1 ? int.Parse(args[1]) : 19001;
            var data = JsonConvert.DeserializeObject<BaseData>(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BaseData.json")));
            Action<string> say = Console.WriteLine;
            var form = new Form { Text = "MarketDll example - " + host + ":" + port, Width = 1200, Height = 760 };
            var market = new Market();
            Control panel = null;

            // The page makes its first requests once loaded; the Chromium stand-in runs no script, so
            // here the host makes them through the object the panel bound as window_external.
            Rtn_Market_Ready ready = () =>
            {
                say("market ready");
                var page = panel.Controls.OfType<ChromiumWebBrowser>().First().JavascriptObjectRepository;
                page.Invoke("window_external", "Page_Subscribe", "600000.SH,000001.SZ");
                page.Invoke("window_external", "Page_QueryKHistory", "600000.SH", 12, -5);
                page.Invoke("window_external", "Page_QueryTodayMHistory", "000001.SZ");
            };
            market.Init(new stMarketServer { sIP = host, iPort = port }, new stGlobalSetting(), new stConfig { bShowOrderTrade_Stock = true }, data,
                (code, price, other) => say("click " + code + " " + price + " " + other),
                (code, sys, key) => say("cancel " + code + " " + key), (code, sys, key, price) => say("change " + code + " " + key + " " + price),
                key => say("key " + key), () => say("setting"), null, (code, sys) => say("cancel all " + code),
                (code, sys) => say("trade all " + code), (code, sys, key) => say("trade " + code + " " + key), (sys, show) => say("show " + sys + " " + show),
                ready, msg => say("message " + msg), code => say("history trades " + code),
                null, null, null, key => say("sub position " + key), key => say("unsub position " + key),
                null, (key, value) => say("CQC " + key + " " + value), null, null, null);

            panel = market.Market_Create(new stMarketPara { sIndex_InstrumentIDArray = "600000.SH,000001.SZ,rb2605", sIndex_InstrumentNameArray = "SPD Bank,Ping An Bank,Rebar 2605" });
            panel.Dock = DockStyle.Fill;
            form.Controls.Add(panel);
            form.FormClosed += (s, e) =>
            {
                market.Market_Destroy();
                market.Exit();
            };
            Application.Run(form);
        }
    }
}
