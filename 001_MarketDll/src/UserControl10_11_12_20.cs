/*
 * Hosts local HTML pages inside WinForms user controls through embedded Chromium browsers, with
 * traffic in both directions. Each control builds a file path under the DLL folder and appends
 * configured server addresses as query parameters. It then creates the browser and registers a
 * Callback_UC* object as window_external, so page script can call back into the control. In the
 * two chart controls, a TelnetUtility connection feeds K-line and intraday data into trigger
 * methods, which post onto the UI thread and run JavaScript functions in the page. m_bReady gates
 * these pushes until the first finished load, and that load replays the current instrument's
 * subscription.
 */
using CefSharp.WinForms;
using MarketDll.Network;
using MarketLite.Network;
using MarketDll.ServiceProto;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Web;
using System.Windows.Forms;
using CefSharp;
using System.Collections.Concurrent;

namespace MarketDll
{
    /// <summary>
    /// Bridge object for a page hosted by UserControl1: each public method is a one-line forward to
    /// the method of the same name on the stored control, passing the page's arguments unchanged.
    /// </summary>
    internal class Callback_UC1
    {
        private ChromiumWebBrowser _instanceBrowser;
        private UserControl1 _instanceMainForm;

        public Callback_UC1(ChromiumWebBrowser originalBrowser, UserControl1 mainForm)
        {
            _instanceBrowser = originalBrowser;
            _instanceMainForm = mainForm;
        }

        public void Page_OptionChangeStock(string stockid) { _instanceMainForm.Page_OptionChangeStock(stockid); }

        /// <summary>
        /// The only method in this bridge that hands a value back to its caller; the control's
        /// string is returned unchanged.
        /// </summary>
        public string Page_QueryInstrumentInfo(string syscode)
        {
            return _instanceMainForm.Page_QueryInstrumentInfo(syscode);
        }

        public void Page_ModuleChange(string module, string info) { _instanceMainForm.Page_ModuleChange(module, info); }

        public void Page_Portfolio_Subscribe(string syscodelist) { _instanceMainForm.Page_Portfolio_Subscribe(syscodelist); }

        public void Page_Portfolio_UnSubscribe(string syscodelist) { _instanceMainForm.Page_Portfolio_UnSubscribe(syscodelist); }

        public void Page_Subscribe(string syscodelist) { _instanceMainForm.Page_Subscribe(syscodelist); }

        /// <summary>
        /// subtype and count pass through as plain integers; this bridge applies no range check.
        /// </summary>
        public void Page_QueryKHistory(string syscode, int subtype, int count) { _instanceMainForm.Page_QueryKHistory(syscode, subtype, count); }

        public void Page_QueryTodayMHistory(string syscode) { _instanceMainForm.Page_QueryTodayMHistory(syscode); }

        public void Page_Click(string syscode, string sPrice, string sOther) { _instanceMainForm.Page_Click(syscode, sPrice, sOther); }

        public void Page_CancelOrder(string syscode, int sys, string key) { _instanceMainForm.Page_CancelOrder(syscode, sys, key); }

        /// <summary>
        /// Same shape as Page_CancelOrder plus a price, which stays a string here.
        /// </summary>
        public void Page_ChangeOrder(string syscode, int sys, string key, string price) { _instanceMainForm.Page_ChangeOrder(syscode, sys, key, price); }

        public void Page_KeyDown(string key) { _instanceMainForm.Page_KeyDown(key); }

        public void Page_Setting() { _instanceMainForm.Page_Setting(); }

        public void Page_CancelOrderAll(string syscode, int sys) { _instanceMainForm.Page_CancelOrderAll(syscode, sys); }

        public void Page_OrderToTradeAll(string syscode, int sys) { _instanceMainForm.Page_OrderToTradeAll(syscode, sys); }

        public void Page_OrderToTrade(string syscode, int sys, string key) { _instanceMainForm.Page_OrderToTrade(syscode, sys, key); }

        public void Page_SetShow(int sys, int b) { _instanceMainForm.Page_SetShow(sys, b); }

        public void Page_SendMsg(string msg) { _instanceMainForm.Page_SendMsg(msg); }

        //供前端请求调用
        public void Page_CQCReq(string key, string value) { _instanceMainForm.Page_CQCReq(key, value); }

        public void Page_QryHistoryTrade(string syscode) { _instanceMainForm.Page_QryHistoryTrade(syscode); }

        public void Page_SubPosition(string key) { _instanceMainForm.Page_SubPosition(key); }

        public void Page_UnSubPosition(string key) { _instanceMainForm.Page_UnSubPosition(key); }

    }

    /// <summary>
    /// Chart control for the HLX2 page. It owns one browser and one TelnetUtility and keeps the
    /// shown instrument in m_para and the previous one in m_lastpara. Market data from the
    /// connection is relayed into the page. Callers switch instruments with SetPara, and the page
    /// requests K-line history through Callback_UC20.
    /// </summary>
    public class UserControl20 : UserControl
    {
        /// <summary>
        /// False until the browser first reports that loading stopped. Every Triggerfun method
        /// checks it, so no script reaches a page that has not defined its functions yet. Nothing
        /// sets it back to false after that first load, so later reloads do not replay the
        /// subscription.
        /// </summary>
        private bool m_bReady;
        private ChromiumWebBrowser webBrowser1;
        private int m_ID;
        /// <summary>
        /// m_lastpara holds the instrument shown before the latest SetPara, so Sub can drop that
        /// instrument's intraday feed before subscribing the new one.
        /// </summary>
        private stHLXPara m_para, m_lastpara;
        private Market m_parent = null;
        private TelnetUtility m_telnetutil = new TelnetUtility();
        /// <summary>
        /// Receives every message the page sends through Page_SendMsg; may be null, in which case
        /// messages are discarded.
        /// </summary>
        private Rtn_HLX2_SendMsg m_RtnHLXSendMsg = null;
        // SetPara runs on the UI thread and the load handler's Sub on a CEF thread: one at a time.
        private readonly object m_paralock = new object();

        /// <summary>
        /// m_parent must be set first because Init reads the server config from it. Init wires the
        /// three trigger methods as data callbacks before any page exists, which is why they gate
        /// on m_bReady. The initial para is only stored; it is subscribed when the page first
        /// finishes loading.
        /// </summary>
        public UserControl20(int id, Market parent, stHLXPara para, Rtn_HLX2_SendMsg rtn_HLX_SendMsg)
        {
            m_parent = parent;
            m_telnetutil.Init(m_parent.GetMarketServerConfig(), new TriggerPara(0, Triggerfun_M_History, Triggerfun_M2, Triggerfun_K, eTriggerSource.Market), id);
            m_ID = id;
            m_bReady = false;
            m_para = para;
            m_RtnHLXSendMsg = rtn_HLX_SendMsg;
            InitializeComponent();
            LOG("新建两融火流星模块");
            Navigate();
        }

        /// <summary>
        /// Pushes the parent's current server configuration into the existing connection instead of
        /// creating a new TelnetUtility, so the trigger wiring from the constructor is kept.
        /// </summary>
        public void ModifyMarketServer()
        {
            m_telnetutil.ModifyConfig(m_parent.GetMarketServerConfig());
        }

       

        /// <summary>
        /// If index.html is missing, this returns before a browser exists: webBrowser1 stays null,
        /// m_bReady never turns true, and every later push is dropped. Otherwise the URL is the
        /// file path plus a query string, e.g. &lt;dll
        /// folder&gt;\html\HLX2\index.html?&amp;sURL1=&lt;encoded address&gt;.
        /// </summary>
        private void Navigate()
        {
            StringBuilder url = new StringBuilder(GCommon.GetDllPath());
            url.Append(@"\html\HLX2\index.html");
            if (!File.Exists(url.ToString()))
            {
                LOG(@"File Error: " + url.ToString());
                return;
            }
            url.Append(@"?");
            // UrlEncode keeps characters such as & or = inside the address from splitting the
            // query string.
            url.Append(@"&sURL1=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL1));

            m_bReady = false;

            webBrowser1 = new ChromiumWebBrowser(url.ToString());
            Controls.Add(webBrowser1);
            webBrowser1.Dock = DockStyle.Fill;
            webBrowser1.LoadingStateChanged += webBrowser1_LoadingStateChanged;

            BrowserSettings settings = new BrowserSettings();
            settings.FileAccessFromFileUrls = CefState.Enabled;
            settings.UniversalAccessFromFileUrls = CefState.Enabled;
            webBrowser1.BrowserSettings = settings;
            BindingOptions bdOption = new BindingOptions();
            // Keeps method names exactly as declared, so page script calls
            // window_external.Page_SendMsg rather than a camel-cased name.
            bdOption.CamelCaseJavascriptNames = false;
            // The true flag registers the bridge for async binding, so each call from page script
            // returns a promise instead of a direct value.
            webBrowser1.JavascriptObjectRepository.Register("window_external", new Callback_UC20(webBrowser1, this), true, bdOption);
        }

        private void LOG(string str)
        {
            GCommon.LOG(@"{HLX2}" + str);
        }

        /// <summary>
        /// Stops the market connection, then clears the browser field. Script delegates already
        /// posted by BeginInvoke then reach ExecuteScript with a null browser and do nothing.
        /// </summary>
        public void Exit()
        {
            m_telnetutil.Exit();
            if (webBrowser1 != null)
            {
                try
                {
                    webBrowser1 = null;
                }
                catch (Exception e) { LOG("退出异常:" + e.Message); }
            }
            LOG(@"退出");
        }

        /// <summary>
        /// An empty instrument ID is rejected before anything changes, so both para fields keep
        /// their values. Otherwise the swap and Sub run under m_paralock. This keeps a load
        /// finishing at the same moment from running Sub between the two assignments and
        /// unsubscribing the wrong instrument.
        /// </summary>
        public void SetPara(stHLXPara para)
        {
            if (String.IsNullOrEmpty(para.sInstrumentID))
            {
                LOG("参数为空 SetPara设置错误");
                return;
            }

            LOG("展示新行情:" + para.sInstrumentID + ";" + para.sInstrumentName);
            lock (m_paralock)
            {
                m_lastpara = m_para;
                m_para = para;
                Sub();
            }
        }

        /// <summary>
        /// Callers hold m_paralock. If the page is not ready, Triggerfun_SetPara only logs, but
        /// both subscriptions still go out; data they yield is dropped by the trigger gates.
        /// Example: SetPara(A) then SetPara(B) before load leaves m_lastpara A and m_para B. The
        /// first load then unsubscribes A again, sends B's parameters and subscribes B.
        /// </summary>
        private void Sub()
        {
            if (String.IsNullOrEmpty(m_para.sInstrumentID))
            {
                LOG("参数为空 不订阅");
                return;
            }
            // Uses whatever m_lastpara holds; on a replay before any SetPara call, that is the
            // field's initial value.
            m_telnetutil.UnSubscribe_M(m_lastpara.sInstrumentID);
            // Posted before the data requests below, so the page's parameter script is queued
            // ahead of any data those requests produce.
            Triggerfun_SetPara(m_para);
            m_telnetutil.Subscribe_TodayMHistory(m_para.sInstrumentID);
            List<string> list = new List<string>();
            list.Add(m_para.sInstrumentID);
            m_telnetutil.Subscribe_M(list);
        }

        public int GetID() { return m_ID; }

        #region html页面调用触发
        //模块调用
        public void Page_SendMsg(string msg)
        {
            // Reached from page script through Callback_UC20, on the thread CefSharp uses for
            // bound calls rather than necessarily the UI thread.
            m_RtnHLXSendMsg?.Invoke(msg);
        }

        public void Page_QueryKHistory(string syscode, int subtype, int count)
        {
            // subtype is cast straight to eKDataType. Nothing is returned to the page here;
            // Triggerfun_K is this control's only path that delivers K-line data to the page.
            m_telnetutil.Subscribe_K(syscode, (eKDataType)subtype, count);
        }

        #endregion

        #region 触发回调函数
        //触发器-K线数据
        public void Triggerfun_K(string data)
        {
            if (!m_bReady) return;
            this.BeginInvoke(new EventHandler(delegate
            {
                string cmd = "Trigger_K('" + HttpUtility.JavaScriptStringEncode(data) + "')";
                ExecuteScript(ref cmd);
            }));
        }
        //触发器-历史分时数据
        public void Triggerfun_M_History(string data)
        {
            // Same gate and encoding as Triggerfun_K; only the page function name differs.
            if (!m_bReady) return;
            this.BeginInvoke(new EventHandler(delegate
            {
                string cmd = "Trigger_M_History('" + HttpUtility.JavaScriptStringEncode(data) + "')";
                ExecuteScript(ref cmd);
            }));
        }
        //触发器-分时数据
        public void Triggerfun_M2(string marketdata)
        {
            // Live intraday updates; dropped silently while m_bReady is false, unlike SetPara and
            // SendMsg which log.
            if (!m_bReady) return;
            this.BeginInvoke(new EventHandler(delegate
            {
                string cmd = "Trigger_M2('" + HttpUtility.JavaScriptStringEncode(marketdata) + "')";
                ExecuteScript(ref cmd);
            }));
        }

        public void Triggerfun_SendMsg(string syscode, string msg)
        {
            if (!m_bReady)
            {
                LOG("Triggerfun_SendMsg Error");
                return;
            }
            // Both arguments are escaped separately and passed as two single-quoted parameters to
            // a page function named Triggerfun_SendMsg.
            this.BeginInvoke(new EventHandler(delegate {
                string cmd = "Triggerfun_SendMsg('" + HttpUtility.JavaScriptStringEncode(syscode) + "','" + HttpUtility.JavaScriptStringEncode(msg) + "')";
                ExecuteScript(ref cmd);
            }));
        }

        /// <summary>
        /// The pre-close lookup runs on the calling thread; a failure is only logged, and the
        /// script still goes out with whatever preClosePrice holds. The other base-data lookups run
        /// later inside the delegate on the UI thread.
        /// </summary>
        public void Triggerfun_SetPara(stHLXPara para)
        {
            if (!m_bReady)
            {
                LOG("Triggerfun_SetPara Error");
                return;
            }
            string preClosePrice = "";
            if (!GCommon.BaseData_GetStockPreClosePrice(para.sInstrumentID, ref preClosePrice))
            {
                LOG("GetStockPreClosePrice Error!");
            }
            this.BeginInvoke(new EventHandler(delegate
            {
                // Seven positional arguments: ID, name, time frame, price decimals, product ID,
                // combined trading days, pre-close price; the page function must take them in this
                // order. Only ID and name pass through JavaScriptStringEncode.
                string cmd = "Trigger_SetPara('" + HttpUtility.JavaScriptStringEncode(para.sInstrumentID) + "','" + HttpUtility.JavaScriptStringEncode(para.sInstrumentName) + "','"+ GCommon.BaseData_GetTimeFrame_Raw(para.sInstrumentID) + "','"+ GCommon.BaseData_GetPriceDecimal(para.sInstrumentID) + "','" + GCommon.BaseData_GetProductId(para.sInstrumentID) + "','"+ GCommon.BaseData_GetAllTradingDay(para.sInstrumentID).tradingday.Combine() + "','"+ preClosePrice + "')";
                ExecuteScript(ref cmd);
            }));
        }
        /// <summary>
        /// The null-conditional call turns every push into a no-op once Exit has cleared the field,
        /// or when Navigate never created a browser. ExecuteScriptAsync does not wait for the
        /// script's result; the ref parameter is only read.
        /// </summary>
        private void ExecuteScript(ref string cmd)
        {
            webBrowser1?.ExecuteScriptAsync(cmd);
        }
        #endregion

        /// <summary>
        /// Fires on a CEF thread whenever loading starts or stops, and only the first stop is acted
        /// on. m_bReady must be set before Sub, because Sub's Triggerfun_SetPara checks it and
        /// would otherwise drop the parameters again.
        /// </summary>
        private void webBrowser1_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (!e.IsLoading)
            {
                if (!m_bReady)
                {
                    m_bReady = true;
                    LOG("页面加载完成:" + m_ID);
                    lock (m_paralock)
                        Sub();
                }
            }
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // base.Dispose also disposes the child controls in Controls, which includes the
            // browser Navigate added even after Exit has set webBrowser1 to null.
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UserControl10
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(27)))), ((int)(((byte)(31)))));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "UserControl10";
            this.Size = new System.Drawing.Size(755, 447);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }


    /// <summary>
    /// The page-callable surface of UserControl20: two methods that forward to the control with
    /// unchanged arguments, registered as window_external in Navigate.
    /// </summary>
    internal class Callback_UC20
    {
        private ChromiumWebBrowser _instanceBrowser;
        private UserControl20 _instanceMainForm;

        public Callback_UC20(ChromiumWebBrowser originalBrowser, UserControl20 mainForm)
        {
            _instanceBrowser = originalBrowser;
            _instanceMainForm = mainForm;
        }

        public void Page_SendMsg(string msg) { _instanceMainForm.Page_SendMsg(msg); }

        public void Page_QueryKHistory(string syscode, int subtype, int count) { _instanceMainForm.Page_QueryKHistory(syscode, subtype, count); }
    }

    /// <summary>
    /// Same flow as UserControl20, but it loads html\HLX, reports page messages to an
    /// Rtn_HLX_SendMsg delegate, and tags its log lines {HLX}.
    /// </summary>
    public class UserControl10 : UserControl
    {
        private bool m_bReady;
        private ChromiumWebBrowser webBrowser1;
        private int m_ID;
        private stHLXPara m_para, m_lastpara;
        private Market m_parent = null;
        private TelnetUtility m_telnetutil = new TelnetUtility();
        private Rtn_HLX_SendMsg m_RtnHLXSendMsg = null;
        /// <summary>
        /// Serializes SetPara with the load handler's replay so Sub always sees a consistent m_para
        /// and m_lastpara pair.
        /// </summary>
        private readonly object m_paralock = new object();

        public UserControl10(int id, Market parent, stHLXPara para, Rtn_HLX_SendMsg rtn_HLX_SendMsg)
        {
            m_parent = parent;
            // The three trigger methods become the connection's callbacks here, before the page
            // exists; their m_bReady gate covers that window.
            m_telnetutil.Init(m_parent.GetMarketServerConfig(), new TriggerPara(0, Triggerfun_M_History, Triggerfun_M2, Triggerfun_K, eTriggerSource.Market), id);
            m_ID = id;
            m_bReady = false;
            m_para = para;
            m_RtnHLXSendMsg = rtn_HLX_SendMsg;
            InitializeComponent();
            LOG("新建火流星模块");
            Navigate();
        }

        public void ModifyMarketServer()
        {
            m_telnetutil.ModifyConfig(m_parent.GetMarketServerConfig());
        }

       

        private void Navigate()
        {
            StringBuilder url = new StringBuilder(GCommon.GetDllPath());
            // The existence check below runs before the query string is appended, so it tests the
            // bare file path.
            url.Append(@"\html\HLX\index.html");
            if (!File.Exists(url.ToString()))
            {
                LOG(@"File Error: " + url.ToString());
                return;
            }
            url.Append(@"?");
            url.Append(@"&sURL1=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL1));

            m_bReady = false;

            webBrowser1 = new ChromiumWebBrowser(url.ToString());
            Controls.Add(webBrowser1);
            webBrowser1.Dock = DockStyle.Fill;
            webBrowser1.LoadingStateChanged += webBrowser1_LoadingStateChanged;

            BrowserSettings settings = new BrowserSettings();
            settings.FileAccessFromFileUrls = CefState.Enabled;
            settings.UniversalAccessFromFileUrls = CefState.Enabled;
            webBrowser1.BrowserSettings = settings;
            BindingOptions bdOption = new BindingOptions();
            bdOption.CamelCaseJavascriptNames = false;
            // Async registration under the same global name as the other controls; each browser
            // has its own repository, so the names do not collide.
            webBrowser1.JavascriptObjectRepository.Register("window_external", new Callback_UC10(webBrowser1, this), true, bdOption);
        }

        private void LOG(string str)
        {
            GCommon.LOG(@"{HLX}" + str);
        }

        /// <summary>
        /// After this, the connection is stopped and pushes reach a null browser; the control
        /// itself is not removed or disposed here.
        /// </summary>
        public void Exit()
        {
            m_telnetutil.Exit();
            if (webBrowser1 != null)
            {
                try
                {
                    webBrowser1 = null;
                }
                catch(Exception e) { LOG("退出异常:" + e.Message); }
            }
            LOG(@"退出");
        }

        /// <summary>
        /// The lock is taken only after the empty-ID check and the log call, so rejected parameters
        /// never touch shared state.
        /// </summary>
        public void SetPara(stHLXPara para)
        {
            if (String.IsNullOrEmpty(para.sInstrumentID))
            {
                LOG("参数为空 SetPara设置错误");
                return;
            }

            LOG("展示新行情:" + para.sInstrumentID + ";" + para.sInstrumentName);
            lock (m_paralock)
            {
                m_lastpara = m_para;
                m_para = para;
                Sub();
            }
        }

        /// <summary>
        /// Same order as UserControl20.Sub: unsubscribe old, send parameters, request today's
        /// history, then subscribe live intraday data for a one-element list.
        /// </summary>
        private void Sub()
        {
            if (String.IsNullOrEmpty(m_para.sInstrumentID))
            {
                LOG("参数为空 不订阅");
                return;
            }
            m_telnetutil.UnSubscribe_M(m_lastpara.sInstrumentID);
            Triggerfun_SetPara(m_para);
            m_telnetutil.Subscribe_TodayMHistory(m_para.sInstrumentID);
            List<string> list = new List<string>();
            list.Add(m_para.sInstrumentID);
            m_telnetutil.Subscribe_M(list);
        }

        public int GetID() { return m_ID; }

        #region html页面调用触发
        //模块调用
        public void Page_SendMsg(string msg)
        {
            m_RtnHLXSendMsg?.Invoke(msg);
        }

        public void Page_QueryKHistory(string syscode, int subtype, int count)
        {
            // No validation of subtype or count; whatever TelnetUtility makes of them decides the
            // reply.
            m_telnetutil.Subscribe_K(syscode, (eKDataType)subtype, count);
        }
        #endregion

        #region 触发回调函数
        //触发器-K线数据
        public void Triggerfun_K(string data)
        {
            // Returns before posting anything when the page is not ready, so data that arrives
            // during loading is lost, not buffered.
            if (!m_bReady) return;
            this.BeginInvoke(new EventHandler(delegate
            {
                string cmd = "Trigger_K('" + HttpUtility.JavaScriptStringEncode(data) + "')";
                ExecuteScript(ref cmd);
            }));
        }
        //触发器-历史分时数据
        public void Triggerfun_M_History(string data)
        {
            if (!m_bReady) return;
            this.BeginInvoke(new EventHandler(delegate
            {
                string cmd = "Trigger_M_History('" + HttpUtility.JavaScriptStringEncode(data) + "')";
                ExecuteScript(ref cmd);
            }));
        }
        //触发器-分时数据
        public void Triggerfun_M2(string marketdata)
        {
            if (!m_bReady) return;
            this.BeginInvoke(new EventHandler(delegate
            {
                string cmd = "Trigger_M2('" + HttpUtility.JavaScriptStringEncode(marketdata) + "')";
                ExecuteScript(ref cmd);
            }));
        }

        public void Triggerfun_SendMsg(string syscode, string msg)
        {
            if (!m_bReady)
            {
                LOG("Triggerfun_SendMsg Error");
                return;
            }
            this.BeginInvoke(new EventHandler(delegate {
                string cmd = "Triggerfun_SendMsg('" + HttpUtility.JavaScriptStringEncode(syscode) + "','" + HttpUtility.JavaScriptStringEncode(msg) + "')";
                ExecuteScript(ref cmd);
            }));
        }

        /// <summary>
        /// Reached both from Sub and directly by callers; in both cases the page must already be
        /// ready or only a log line results.
        /// </summary>
        public void Triggerfun_SetPara(stHLXPara para)
        {
            if (!m_bReady)
            {
                LOG("Triggerfun_SetPara Error");
                return;
            }
            string preClosePrice = "";
            // preClosePrice keeps its starting value unless the lookup fills it; the script is
            // sent either way.
            if (!GCommon.BaseData_GetStockPreClosePrice(para.sInstrumentID, ref preClosePrice))
            {
                LOG("GetStockPreClosePrice Error!");
            }
            this.BeginInvoke(new EventHandler(delegate
            {
                string cmd = "Trigger_SetPara('" + HttpUtility.JavaScriptStringEncode(para.sInstrumentID) + "','" + HttpUtility.JavaScriptStringEncode(para.sInstrumentName) + "','"+ GCommon.BaseData_GetTimeFrame_Raw(para.sInstrumentID) + "','"+ GCommon.BaseData_GetPriceDecimal(para.sInstrumentID) + "','" + GCommon.BaseData_GetProductId(para.sInstrumentID)  + "','"+ GCommon.BaseData_GetAllTradingDay(para.sInstrumentID).tradingday.Combine() + "','"+ preClosePrice + "')";
                ExecuteScript(ref cmd);
            }));
        }
        private void ExecuteScript(ref string cmd)
        {
            webBrowser1?.ExecuteScriptAsync(cmd);
        }
        #endregion

        /// <summary>
        /// Only the transition to not-loading matters; a later reload finds m_bReady already true
        /// and skips the replay.
        /// </summary>
        private void webBrowser1_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (!e.IsLoading)
            {
                if (!m_bReady)
                {
                    m_bReady = true;
                    LOG("页面加载完成:" + m_ID);
                    // Takes the same lock as SetPara so the replay cannot interleave with an
                    // instrument switch on the UI thread.
                    lock (m_paralock)
                        Sub();
                }
            }
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Disposing the control also disposes its child browser through the base
            // implementation.
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UserControl10
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(27)))), ((int)(((byte)(31)))));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "UserControl10";
            this.Size = new System.Drawing.Size(755, 447);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }


    /// <summary>
    /// Bridge for UserControl10's page: the same two forwards as Callback_UC20, bound to the HLX
    /// control type.
    /// </summary>
    internal class Callback_UC10
    {
        private ChromiumWebBrowser _instanceBrowser;
        private UserControl10 _instanceMainForm;

        public Callback_UC10(ChromiumWebBrowser originalBrowser, UserControl10 mainForm)
        {
            _instanceBrowser = originalBrowser;
            _instanceMainForm = mainForm;
        }


        public void Page_SendMsg(string msg) { _instanceMainForm.Page_SendMsg(msg); }

        public void Page_QueryKHistory(string syscode, int subtype, int count) { _instanceMainForm.Page_QueryKHistory(syscode, subtype, count); }
    }

    /// <summary>
    /// Message-tip page host with no market connection and no instrument state. Text goes into the
    /// page through Triggerfun_SendMsg, and the page's replies leave through Page_SendMsg to the
    /// Rtn_Tip_SendMsg delegate.
    /// </summary>
    public class UserControl11 : UserControl
    {
        private bool m_bReady;
        private ChromiumWebBrowser webBrowser1;
        private int m_ID;
        private Market m_parent = null;
        private Rtn_Tip_SendMsg m_RtnMsg = null;

        public UserControl11(int id, Market parent, Rtn_Tip_SendMsg rtn)
        {
            m_parent = parent;
            m_ID = id;
            m_bReady = false;
            m_RtnMsg = rtn;
            InitializeComponent();
            LOG("新建消息提示模块");
            Navigate();
        }
        
        /// <summary>
        /// Five settings are passed to the page, each URL-encoded, e.g.
        /// ...\html\TIP\index.html?&amp;sURL4=..&amp;sURL5=..&amp;sURL6=..&amp;sURL20=..&amp;sURL35=..
        /// in that order.
        /// </summary>
        private void Navigate()
        {
            StringBuilder url = new StringBuilder(GCommon.GetDllPath());
            url.Append(@"\html\TIP\index.html");
            if (!File.Exists(url.ToString()))
            {
                LOG(@"File Error: " + url.ToString());
                return;
            }
            url.Append(@"?");
            url.Append(@"&sURL4=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL4));
            url.Append(@"&sURL5=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL5));
            url.Append(@"&sURL6=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL6));
            url.Append(@"&sURL20=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL20));
            url.Append(@"&sURL35=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL35));

            m_bReady = false;

            webBrowser1 = new ChromiumWebBrowser(url.ToString());
            Controls.Add(webBrowser1);
            webBrowser1.Dock = DockStyle.Fill;
            webBrowser1.LoadingStateChanged += webBrowser1_LoadingStateChanged;

            BrowserSettings settings = new BrowserSettings();
            settings.FileAccessFromFileUrls = CefState.Enabled;
            settings.UniversalAccessFromFileUrls = CefState.Enabled;
            webBrowser1.BrowserSettings = settings;
            BindingOptions bdOption = new BindingOptions();
            bdOption.CamelCaseJavascriptNames = false;
            webBrowser1.JavascriptObjectRepository.Register("window_external", new Callback_UC11(webBrowser1, this), true, bdOption);
        }

        private void LOG(string str)
        {
            GCommon.LOG(@"{TIP}" + str);
        }

        public int GetID() { return m_ID; }

        /// <summary>
        /// Only clears the browser field; there is no connection to stop in this control.
        /// </summary>
        public void Exit()
        {
            if (webBrowser1 != null)
            {
                try
                {
                    webBrowser1 = null;
                }
                catch(Exception e) { LOG("退出异常:" + e.Message); }
            }
            LOG(@"退出");
        }

        

        /// <summary>
        /// Only flips the readiness flag. Nothing is replayed, so messages sent before the first
        /// load finished are gone.
        /// </summary>
        private void webBrowser1_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (!e.IsLoading)
            {
                if (!m_bReady)
                {
                    m_bReady = true;
                    LOG("页面加载完成:" + m_ID);
                }
            }
        }

        //回应消息 此处知识界面返回
        public void Page_SendMsg(string msg)
        {
            // Reached from page script via Callback_UC11; a null delegate makes this a no-op.
            m_RtnMsg?.Invoke(msg);
        }

        #region 触发

        private void ExecuteScript(ref string cmd)
        {
            webBrowser1?.ExecuteScriptAsync(cmd);
        }

        /// <summary>
        /// Uses Invoke, not BeginInvoke, so a background caller waits until the UI thread has
        /// queued the script; called on the UI thread, the delegate runs directly. The wait ends
        /// once ExecuteScriptAsync queues the script, without waiting for it to run.
        /// </summary>
        public void Triggerfun_SendMsg(string msg)
        {
            if (!m_bReady) return;
            this.Invoke(new EventHandler(delegate {
                string cmd = "Trigger_SendMsg('" + HttpUtility.JavaScriptStringEncode(msg) + "')";
                ExecuteScript(ref cmd);
            }));
        }

        #endregion

        #region 组件设计器生成的代码

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UserControl11
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "UserControl11";
            this.Size = new System.Drawing.Size(621, 456);
            this.ResumeLayout(false);
        }

        #endregion

        #endregion
    }


    /// <summary>
    /// Single forward from page script to UserControl11.Page_SendMsg.
    /// </summary>
    internal class Callback_UC11
    {
        private ChromiumWebBrowser _instanceBrowser;
        private UserControl11 _instanceMainForm;

        public Callback_UC11(ChromiumWebBrowser originalBrowser, UserControl11 mainForm)
        {
            _instanceBrowser = originalBrowser;
            _instanceMainForm = mainForm;
        }

        public void Page_SendMsg(string msg) { _instanceMainForm.Page_SendMsg(msg); }
    }


    /// <summary>
    /// Hosts one of three pages chosen by m_type, passing account and start time in the URL. It
    /// pushes nothing into the page afterward, so the page works only from its query string and its
    /// own requests. It is the only control here that attaches DownloadHandler.
    /// </summary>
    public class UserControl12 : UserControl
    {
        private bool m_bReady;
        private ChromiumWebBrowser webBrowser1;
        private int m_ID;
        private Market m_parent = null;
        /// <summary>
        /// Read once, in Navigate, for the account ID and start time placed in the URL.
        /// </summary>
        private stZCFXPara m_para;
        //1 现货 2 两融 3 期权
        int m_type = 1;

        /// <summary>
        /// m_para and m_type are assigned before Navigate because the URL depends on both. A type
        /// outside 1–3 leaves stype empty: type 4 logs an empty type but still loads ZCFX3.
        /// </summary>
        public UserControl12(int id, Market parent, stZCFXPara para, int type)
        {
            m_parent = parent;
            m_ID = id;
            m_bReady = false;
            m_para = para;
            m_type = type;
            InitializeComponent();
            string stype = "";
            switch (type)
            {
                case 1:stype = "现货";break;
                case 2:stype = "两融";break;
                case 3:stype = "期权";break;
            }
            LOG("新建资产分析模块,类型:"+ stype);
            Navigate();
        }

        private void Navigate()
        {
            StringBuilder url = new StringBuilder(GCommon.GetDllPath());
            // Any value other than 1 or 2 selects ZCFX3, including zero and negative values.
            if (1 == m_type)
                url.Append(@"\html\ZCFX\index.html");
            else if(2 == m_type)
                url.Append(@"\html\ZCFX2\index.html");
            else
                url.Append(@"\html\ZCFX3\index.html");
            if (!File.Exists(url.ToString()))
            {
                LOG(@"File Error: " + url.ToString());
                return;
            }
            url.Append(@"?");
            // Resulting query, e.g. ...?&sURL26=<encoded
            // address>&sAccountID=<id>&sStartTime=<time>.
            url.Append(@"&sURL26=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL26));
            url.Append(@"&sAccountID=" + m_para.sAccountID);
            url.Append(@"&sStartTime=" + m_para.sStartTime);

            m_bReady = false;

            webBrowser1 = new ChromiumWebBrowser(url.ToString());
            Controls.Add(webBrowser1);
            webBrowser1.Dock = DockStyle.Fill;
            webBrowser1.LoadingStateChanged += webBrowser1_LoadingStateChanged;

            BrowserSettings settings = new BrowserSettings();
            settings.FileAccessFromFileUrls = CefState.Enabled;
            settings.UniversalAccessFromFileUrls = CefState.Enabled;
            webBrowser1.BrowserSettings = settings;
            // Downloads started by this page go through DownloadHandler, which proposes the target
            // path.
            webBrowser1.DownloadHandler = new DownloadHandler();
            BindingOptions bdOption = new BindingOptions();
            bdOption.CamelCaseJavascriptNames = false;
            // Callback_UC12 declares no methods, so window_external exists for this page but
            // offers nothing to call.
            webBrowser1.JavascriptObjectRepository.Register("window_external", new Callback_UC12(webBrowser1, this), true, bdOption);
        }

        private void LOG(string str)
        {
            GCommon.LOG(@"{ZCFX}" + str);
        }

        public int GetID() { return m_ID; }

        public void Exit()
        {
            if (webBrowser1 != null)
            {
                try
                {
                    webBrowser1 = null;
                }
                catch(Exception e) { LOG("退出异常:" + e.Message); }
            }
            LOG(@"退出");
        }

        

        /// <summary>
        /// Records the first completed load in the log; m_bReady is set, but no state follows it
        /// into the page.
        /// </summary>
        private void webBrowser1_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (!e.IsLoading)
            {
                if (!m_bReady)
                {
                    m_bReady = true;
                    LOG("页面加载完成:" + m_ID);
                }
            }
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UserControl12
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "UserControl12";
            this.Size = new System.Drawing.Size(749, 500);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }

    /// <summary>
    /// CefSharp download callbacks for the UserControl12 browser: one proposes a target file in the
    /// user's Downloads folder, the other logs progress.
    /// </summary>
    internal class DownloadHandler : IDownloadHandler
    {
        /// <summary>
        /// Logs, then returns early if the callback is already disposed. Otherwise it proposes
        /// &lt;profile&gt;\Downloads\&lt;suggested name&gt;, e.g. a suggested report.xlsx becomes
        /// &lt;profile&gt;\Downloads\report.xlsx. Passing true asks Chromium to show the Save As
        /// dialog with that path filled in, and the using block disposes the callback after
        /// Continue.
        /// </summary>
        public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            LOG("OnBeforeDownload:" + downloadItem.FullPath + ";" + downloadItem.SuggestedFileName);
            if (callback.IsDisposed) return;
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads", downloadItem.SuggestedFileName);
            using (callback)
            {
                callback.Continue(path, true);
            }
        }

        /// <summary>
        /// Called as the download's status or progress changes; it only logs, so nothing here
        /// cancels a download or reacts to completion.
        /// </summary>
        public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
            LOG("OnDownloadUpdated:" + downloadItem.FullPath + ";" + downloadItem.SuggestedFileName);
        }

        private void LOG(string str)
        {
            GCommon.LOG(@"{IDownloadHandler}" + str);
        }
    }

    /// <summary>
    /// Holds the browser and control references and declares no methods, so page script has nothing
    /// to call on this bridge.
    /// </summary>
    internal class Callback_UC12
    {
        private ChromiumWebBrowser _instanceBrowser;
        private UserControl12 _instanceMainForm;

        public Callback_UC12(ChromiumWebBrowser originalBrowser, UserControl12 mainForm)
        {
            _instanceBrowser = originalBrowser;
            _instanceMainForm = mainForm;
        }
    }
}
