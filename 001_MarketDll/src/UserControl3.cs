/*
 * Shows the local HLX3 page in an embedded Chromium browser, switches it between instruments and
 * streams the current instrument's data to it. The page calls back through a Callback_UC3 object
 * bound as window_external, which reaches Page_SendMsg and Page_QueryKHistory. K-line, history and
 * quote data from the TelnetUtility return through the Triggerfun methods as script calls on the
 * UI thread. SetPara records the previous and new parameters, and Sub moves the subscriptions and
 * informs the page. The first completed load runs Sub for the constructor's parameters; until then
 * m_bReady causes data to be dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MarketDll.Network;
using MarketLite.Network;
using CefSharp;
using CefSharp.WinForms;
using System.Web;
using System.IO;
namespace MarketDll
{
    public partial class UserControl3 : UserControl
    {
        private bool m_bReady;
        private Market m_parent = null;
        private int m_ID;
        private TelnetUtility m_telnetutil = new TelnetUtility();
        private Rtn_HLX3_SendMsg m_RtnHLXSendMsg = null;
        private stHLXPara m_para;
        /// <summary>
        /// Holds the parameters shown before the latest SetPara. Sub uses its instrument ID to drop
        /// the old live-quote subscription.
        /// </summary>
        private stHLXPara m_lastpara;

        public UserControl3(int id, Market parent,stHLXPara para, Rtn_HLX3_SendMsg rtn_HLX_SendMsg)
        {
            m_parent = parent;
            // Unlike the S05 and S07 controls, this one registers a K-line handler, so K data is
            // delivered to Triggerfun_K.
            m_telnetutil.Init(m_parent.GetMarketServerConfig(), new TriggerPara(0, new triggerfun_M(Triggerfun_M_History), new triggerfun_M2(Triggerfun_M2), new triggerfun(Triggerfun_K), eTriggerSource.Market), id);
            
            m_ID = id;
            m_bReady = false;
            m_para = para;
            m_RtnHLXSendMsg = rtn_HLX_SendMsg;
            InitializeComponent();
            LOG("新建火流星3模块");
            Navigate();
        }

        public void ModifyMarketServer()
        {
            // Passes the parent's current market server settings to the telnet utility;
            // subscriptions are not redone here.
            m_telnetutil.ModifyConfig(m_parent.GetMarketServerConfig());
        }

        private void Navigate()
        {
            StringBuilder sbUrl = new StringBuilder(GCommon.GetDllPath());
            sbUrl.Append(@"\html\HLX3\index.html");
            if (!File.Exists(sbUrl.ToString()))
            {
                LOG("File Error: " + sbUrl.ToString());
                return;
            }
            sbUrl.Append("?"); 
            // sURL1 is the only query value. Instrument details reach the page later through
            // Trigger_SetPara, not through the URL.
            sbUrl.Append("&sURL1=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL1));
            m_bReady = false;
            webBrowser1 = new ChromiumWebBrowser(sbUrl.ToString());
            this.Controls.Add(webBrowser1);
            webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            webBrowser1.LoadingStateChanged += webBrowser1_LoadingStateChanged;

            BrowserSettings browserSettings = new BrowserSettings();
            browserSettings.FileAccessFromFileUrls = CefSharp.CefState.Enabled;
            browserSettings.UniversalAccessFromFileUrls = CefSharp.CefState.Enabled;
            webBrowser1.BrowserSettings = browserSettings;

            //js callback
            BindingOptions bindingoption = new BindingOptions();
            // Keeps the C# method names as they are, so the page must call Page_SendMsg and
            // Page_QueryKHistory with this exact casing.
            bindingoption.CamelCaseJavascriptNames = false;
            // Uses asynchronous binding, so the page's calls return promises and the methods run
            // off the WinForms UI thread.
            webBrowser1.JavascriptObjectRepository.Register("window_external", new Callback_UC3(webBrowser1,this), true, bindingoption);
        }

        private void LOG(string str)
        {
            GCommon.LOG("{HLX3}" + str);
        }

        public void Exit()
        {
            // The telnet feed is stopped first. The browser reference is then cleared, so any
            // script calls still queued become no-ops.
            m_telnetutil.Exit();
            if (webBrowser1 != null)
            {
                try
                {
                    this.webBrowser1 = null;
                }
                catch (Exception ex)
                {
                    LOG("退出异常:" + ex.Message);
                }
            }
            LOG("退出");
        }

        public void SetPara(stHLXPara para)
        {
            // An empty ID is rejected before any state changes. Example: while A is shown,
            // SetPara(B) stores A in m_lastpara and B in m_para. Sub then drops A's quotes, sends
            // B to the page and subscribes B's history and quotes.
            if (string.IsNullOrEmpty(para.sInstrumentID))
            {
                LOG("参数为空 SetPara设置错误");
                return;
            }
            LOG("展示新行情:" + para.sInstrumentID + ";" + para.sInstrumentName);
            m_lastpara = m_para;
            m_para = para;
            // Before the page has loaded, Sub still moves the subscriptions but Triggerfun_SetPara
            // only logs. The load handler's Sub later sends m_para to the page.
            Sub();
        }
        private void Sub()
        {
            // This guard matters for the load handler, which runs Sub even when the constructor's
            // parameters carry no ID.
            if (string.IsNullOrEmpty(m_para.sInstrumentID))
            {
                LOG("参数为空 不订阅");
                return;
            }
            m_telnetutil.UnSubscribe_M(m_lastpara.sInstrumentID);
            // The new instrument is queued to the page before its history subscription is made.
            Triggerfun_SetPara(m_para);
            m_telnetutil.Subscribe_TodayMHistory(m_para.sInstrumentID);
            List<string> sub = new List<string>();
            sub.Add(m_para.sInstrumentID);
            m_telnetutil.Subscribe_M(sub);
        }
        public int GetID()
        {
            return m_ID;
        }
        public void Page_SendMsg(string msg)
        {
            if (m_RtnHLXSendMsg != null)
                m_RtnHLXSendMsg(msg);
        }
        public void Page_QueryKHistory(string syscode,int subtype,int count)
        {
            // subtype is cast to eKDataType without a range check; the resulting data arrives
            // through Triggerfun_K.
            m_telnetutil.Subscribe_K(syscode, (eKDataType)subtype, count);
        }
        public void Triggerfun_K(string data)
        {
            if (!m_bReady)
                return;
            this.BeginInvoke(new EventHandler((a, b) =>
            {
                string cmd = "Trigger_K('" + HttpUtility.JavaScriptStringEncode(data) + "')";
                ExecuteScript(ref cmd);
            }));
        }
        public void Triggerfun_M_History(string data)
        {
            if (!m_bReady)
                return;
            this.BeginInvoke(new EventHandler((a, b) =>
            {
                string cmd = "Trigger_M_History('" + HttpUtility.JavaScriptStringEncode(data) + "')";
                ExecuteScript(ref cmd);
            }));
        }
        public void Triggerfun_M2(string marketdata)
        {
            if (!m_bReady)
                return;
            this.BeginInvoke(new EventHandler((a, b) =>
            {
                string cmd = "Trigger_M2('" + HttpUtility.JavaScriptStringEncode(marketdata) + "')";
                ExecuteScript(ref cmd);
            }));
        }
        public void Triggerfun_SendMsg(string syscode,string msg)
        {
            // Unlike the data pushes, a call made before the page is ready is logged.
            if (!m_bReady)
            {
                LOG("Triggerfun_SendMsg Error");
                return;
            }
            this.BeginInvoke(new EventHandler((a, b) =>
            {
                string cmd = "Triggerfun_SendMsg('"+HttpUtility.JavaScriptStringEncode(syscode)+"','"+HttpUtility.JavaScriptStringEncode(msg)+"')";
                ExecuteScript(ref cmd);
            }));
        }
        public void Triggerfun_SetPara(stHLXPara para)
        {
            if (!m_bReady)
            {
                LOG("Triggerfun_SetPara Error");
                return;
            }
            // Looked up on the calling thread, while the other base-data lookups run inside the
            // lambda on the UI thread.
            string preClosePrice = "";
            if (!GCommon.BaseData_GetStockPreClosePrice(para.sInstrumentID, ref preClosePrice))
            {
                LOG("GetStockPreClosePrice Error!");
            }
            this.BeginInvoke(new EventHandler((a, b) =>
            {
                // The ID and name, timeframe, decimals, product and trading days all come from
                // para.
                string cmd = "Trigger_SetPara('" + HttpUtility.JavaScriptStringEncode(para.sInstrumentID) + "','" + HttpUtility.JavaScriptStringEncode(para.sInstrumentName) + "','" + GCommon.BaseData_GetTimeFrame_Raw(para.sInstrumentID) + "','" + GCommon.BaseData_GetPriceDecimal(para.sInstrumentID).ToString() + "','" + GCommon.BaseData_GetProductId(para.sInstrumentID) + "','" + GCommon.BaseData_GetAllTradingDay(para.sInstrumentID).tradingday.Combine() + "','" + HttpUtility.JavaScriptStringEncode(preClosePrice) + "')";
                ExecuteScript(ref cmd);
            }));
        }
        private void ExecuteScript(ref string cmd)
        {
            webBrowser1?.ExecuteScriptAsync(cmd);
        }
        void webBrowser1_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Only the first completed load runs Sub. m_bReady is set before the call because
            // Triggerfun_SetPara inside Sub checks it.
            if (!e.IsLoading && !m_bReady)
            {
                m_bReady = true;
                LOG("页面加载完成:" + m_ID);

                Sub();

            }
        }
    }
}
