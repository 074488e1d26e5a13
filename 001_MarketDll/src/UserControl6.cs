/*
 * Hosts a Chromium page (html/MonitorIndex/index.html under the DLL folder) in a WinForms control
 * and pushes market data into it. The constructor wires a TelnetUtility whose callbacks feed
 * Triggerfun_M_History and Triggerfun_M2. Navigate then builds the page URL and registers
 * Callback_UC6 so the page can call back through window_external. When the first load finishes,
 * m_bReady becomes true and the base-data tables are pushed; until then the Triggerfun methods
 * return without effect. Each push is queued with BeginInvoke and sent as a JavaScript call such
 * as Trigger_M2('...'), with its arguments escaped by JsStr.
 */
using CefSharp;
using CefSharp.WinForms;
using MarketDll.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace MarketDll
{
    /// <summary>
    /// Each instance is identified by m_ID, which is also passed to TelnetUtility.Init and to
    /// cOrderMark.Exit.
    /// </summary>
    public class UserControl6 : UserControl
    {
        /// <summary>
        /// Becomes true once, after the page first reports that loading has finished; it gates the
        /// Triggerfun methods.
        /// </summary>
        private bool m_bReady;
        int m_ID;
        ChromiumWebBrowser webBrowser1;
        stMonitorIndexPara m_para;

        #region 参数
        Market m_parent = null;
        Network.TelnetUtility m_telnetutil = new Network.TelnetUtility();

        OrderMark.cOrderMark m_OrderMark = null;
        /// <summary>
        /// Code currently subscribed in cOrderMark. It starts empty, and that empty value is what
        /// the first Unsubscribe call receives.
        /// </summary>
        string m_LastSelectSyscode = "";

        /// <summary>
        /// Holds the codes last sent to Subscribe_M; it is cleared and refilled on each
        /// Page_Portfolio_Subscribe.
        /// </summary>
        List<string> m_portfolio_list = new List<string>();
        /// <summary>
        /// Kept separate from m_portfolio_list so that an unsubscribe request does not overwrite
        /// the subscribed set.
        /// </summary>
        List<string> m_portfolio_unlist = new List<string>();

        bool m_bUserID = false;
        int m_iUserID = 0;
        #endregion

        private System.ComponentModel.IContainer components = null;

        #region 构造、导航

        public UserControl6(int id, Market parent, OrderMark.cOrderMark mark, stMonitorIndexPara para, bool bUserID, int iUserID)
        {
            m_parent = parent;
            // Passes Triggerfun_M_History and Triggerfun_M2 as callbacks, so data from the market
            // server arrives in this control's push methods; m_parent must already be set because
            // its server config is read here.
            m_telnetutil.Init(m_parent.GetMarketServerConfig(), new TriggerPara(0, Triggerfun_M_History, Triggerfun_M2, null, eTriggerSource.Market),id);

            m_ID = id;
            m_para = para;
            m_OrderMark = mark;
            m_bReady = false;

            m_bUserID = bUserID;
            m_iUserID = iUserID;

            InitializeComponent();
            // Runs last because it reads m_parent and m_para, which are assigned above.
            Navigate();
        }
        private void Navigate()
        {
            StringBuilder str = new StringBuilder(GCommon.GetDllPath());
            str.Append("\\html\\MonitorIndex\\index.html");

            // If the page file is missing, the method returns before the browser is created.
            // webBrowser1 stays null and m_bReady never turns true, so every push is dropped.
            if (!System.IO.File.Exists(str.ToString()))
            { LOG("File Error: " + str.ToString()); return; }

            // Parameters follow as "?&name=value" pairs. Names and URL settings go through
            // UrlEncode so that spaces, ampersands and non-ASCII text survive; the instrument ID
            // array is appended as is.
            str.Append("?");
            str.Append("&sUserDefault_InstrumentIDArray=" + m_para.sUserDefault_InstrumentIDArray);
            str.Append("&sUserDefault_InstrumentNameArray=" + System.Web.HttpUtility.UrlEncode(m_para.sUserDefault_InstrumentNameArray));

            #region 用于R studio
            str.Append("&sURL1=" + System.Web.HttpUtility.UrlEncode(m_parent.GetSetting().sURL1));
            str.Append("&sURL18=" + System.Web.HttpUtility.UrlEncode(m_parent.GetSetting().sURL18));
            str.Append("&sURL21=" + System.Web.HttpUtility.UrlEncode(m_parent.GetSetting().sURL21));
            #endregion

            // The user ID is added only when bUserID was passed true.
            if (m_bUserID)
            {
                str.Append("&sUserID=" + m_iUserID.ToString());
                LOG("用户预存UserID=" + m_iUserID.ToString());
            }


            // Reset here as well, so that the next finished load is treated as the first one.
            m_bReady = false;
            webBrowser1 = new ChromiumWebBrowser(str.ToString());
            this.Controls.Add(webBrowser1);
            webBrowser1.Dock = DockStyle.Fill;
            // The handler is attached straight after the browser is created so that the first
            // finished load is caught.
            webBrowser1.LoadingStateChanged += webBrowser1_LoadingStateChanged;

            CefSharp.BrowserSettings bSettings = new CefSharp.BrowserSettings();
            // These two switches let the page, which is loaded from a local file, read other local
            // files and reach remote addresses such as the sURL settings.
            bSettings.FileAccessFromFileUrls = CefState.Enabled;
            bSettings.UniversalAccessFromFileUrls = CefState.Enabled;
            webBrowser1.BrowserSettings = bSettings;

            CefSharp.BindingOptions o = new CefSharp.BindingOptions();
            // With camel-casing off, bound method names stay as declared, so the page calls
            // window_external.Page_SubOrderTrade rather than page_SubOrderTrade.
            o.CamelCaseJavascriptNames = false;
            // The true argument registers the object for asynchronous binding, so calls from the
            // page return promises.
            webBrowser1.JavascriptObjectRepository.Register("window_external", new Callback_UC6(webBrowser1, this), true, o);
        }
        void webBrowser1_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // LoadingStateChanged fires on every change of load state; the m_bReady check limits
            // the base-data push to the first finished load.
            if (!e.IsLoading && !m_bReady)
            {
                // Must be set before the pushes below, because Triggerfun_BaseData returns at once
                // while m_bReady is false.
                m_bReady = true;
                LOG("页面加载完成:" + m_ID);

                //数据推送                
                List<string> list = new List<string>();

                // One list is reused and cleared between tables. This is harmless because the
                // queued delegates capture each row string, not the list. Tables reach the page in
                // the order posted here.
                GCommon.BaseData_Product_ToStringList(ref list);
                Triggerfun_BaseData("product", ref list);
                list.Clear();

                GCommon.BaseData_Instrument_ToStringList(ref list);
                Triggerfun_BaseData("instrument", ref list);
                list.Clear();

                GCommon.BaseData_InstrumentExtend_ToStringList(ref list);
                Triggerfun_BaseData("instrument_extend", ref list);
                list.Clear();

                GCommon.BaseData_InstrumentSecuritiesExtend_ToStringList(ref list);
                Triggerfun_BaseData("instrument_securities_extend", ref list);
                list.Clear();

                GCommon.BaseData_InstrumentFuturesMain_ToStringList(ref list);
                Triggerfun_BaseData("instrument_futures_main", ref list);
            }
        }
        /// <summary>
        /// Stops the telnet connection, releases this control's order marks by ID and drops the
        /// browser reference. Pushes still queued after this reach ExecuteScript with webBrowser1
        /// null and are skipped.
        /// </summary>
        public void Exit()
        {
            m_telnetutil.Exit();
            m_OrderMark.Exit(m_ID);

            if (webBrowser1 != null)
            {
                try
                {
                    webBrowser1 = null;
                }
                catch (System.Exception e)
                {
                    LOG("退出异常:" + e.Message);
                }
            }
            LOG("退出");
        }
        private void LOG(string str)
        {
            GCommon.LOG("{监控首页}" + str, 0);
        }

        #endregion

        #region 函数

        public int GetID()
        {
            return m_ID;
        }
        #region 切换
        /// <summary>
        /// Called when the page selects a code. It validates the code, moves the cOrderMark
        /// subscription from the previous code to this one, and sends the current trade marks in
        /// one Trigger_TradeMark call. On an invalid code it returns early, and the previous
        /// subscription and m_LastSelectSyscode stay unchanged.
        /// </summary>
        private void SwitchSubscribe_OrderTrade(string syscode)
        {
            //1、校验有效性
            if (!GCommon.BaseData_IsValidSyscode(syscode))
            { LOG("Subscribe_OrderTrade Error:" + syscode); return; }

            //2、取消之前的订阅
            m_OrderMark.Unsubscribe(m_LastSelectSyscode);

            //3、推送
            List<OrderMark.TradeMarkItem> tradelist = new List<OrderMark.TradeMarkItem>();
            // The snapshot is taken before subscribing. If it is empty, nothing is sent to the
            // page, but the subscription below still happens.
            m_OrderMark.GetMark_Trade(syscode, ref tradelist);

            if (tradelist.Count > 0)
            {
                // The six builders form parallel comma-separated columns, each value followed by a
                // comma. For trades on codes A and B, syscodes becomes "A,B," and the count
                // argument is '2', so the page matches values by index.
                StringBuilder syscodes = new StringBuilder();
                StringBuilder sys = new StringBuilder();
                StringBuilder times = new StringBuilder();
                StringBuilder directions = new StringBuilder();
                StringBuilder prices = new StringBuilder();
                StringBuilder volumes = new StringBuilder();
                
                //序列化
                foreach (OrderMark.TradeMarkItem item in tradelist)
                {
                    syscodes.Append(item.sysCode + ",");
                    // sys is sent as its integer enum value, not its name.
                    sys.Append(((int)item.sys).ToString() + ",");
                    // Keeps the first five characters of the time, e.g. "09:31:05" becomes
                    // "09:31".
                    times.Append(item.time.Substring(0, 5) + ",");
                    directions.Append(item.direction + ",");
                    prices.Append(item.price + ",");
                    volumes.Append(item.VolumeTraded + ",");
                }
                // BeginInvoke queues the script call on the UI thread; the builders are read only
                // when the delegate runs.
                this.BeginInvoke(new EventHandler(delegate
                {
                    string cmd = "Trigger_TradeMark('" + JsStr(syscodes.ToString()) + "','" + JsStr(sys.ToString()) + "','"
                     + JsStr(times.ToString()) + "','" + JsStr(directions.ToString())
                     + "','" + JsStr(prices.ToString()) + "','" + JsStr(volumes.ToString()) + "','"
                     + tradelist.Count + "')";
                    ExecuteScript(ref cmd);
                }));
            }
            LOG("{成交标识}展示" + syscode + ",数量:" + tradelist.Count);

            //订阅
            m_OrderMark.Subscribe(syscode);
            // Recorded after Subscribe so that the next switch unsubscribes this code.
            m_LastSelectSyscode = syscode;
        }
        #endregion

        #region 触发
        //外部交互
        public void Triggerfun_UserLogin(int id)
        {
            // As in every Triggerfun method, a call made before the page is ready is dropped;
            // nothing queues it for later.
            if (!m_bReady) return;

            this.BeginInvoke(new EventHandler(delegate
            {
                string cmd = "Trigger_UserLogin('" + id.ToString() + "')";
                ExecuteScript(ref cmd);
            }));
        }
        public void Triggerfun_UserLogout()
        {
            if (!m_bReady) return;

            this.BeginInvoke(new EventHandler(delegate
            {
                string cmd = "Trigger_UserLogout()";
                ExecuteScript(ref cmd);
            }));
        }

        #region 系统切换
        public void Triggerfun_SysLogOut(eSysType type)
        {
            if (!m_bReady) return;

            this.BeginInvoke(new EventHandler(delegate
            {
                // Sends the enum member's name, not its number.
                string cmd = "Trigger_SysLogOut('" + type.ToString() + "')";
                ExecuteScript(ref cmd);
            }));
        }
        #endregion
        #region 基础数据

        //推送基础数据
        private void Triggerfun_BaseData(string table, ref List<string> list)
        {
            // Sends one Trigger_BaseData call per row. The third argument is '1' only on the last
            // row, which tells the page the table is complete.
            if (!m_bReady) return;
            int iCount = list.Count();
            // iCalc is a single local shared by all the queued delegates. They run in the order
            // they were posted, so each increments it in turn, and the one that reaches iCount is
            // the last row. Three rows give the flags '0', '0', '1'; an empty list posts nothing,
            // so that table never gets a '1'.
            int iCalc = 0;
            foreach (string iStr in list)
            {
                this.BeginInvoke(new EventHandler(delegate
                {
                    iCalc++;

                    String cmd;
                    if (iCalc == iCount)
                        cmd = "Trigger_BaseData('" + JsStr(table) + "','" + JsStr(iStr) + "','1')";
                    else
                        cmd = "Trigger_BaseData('" + JsStr(table) + "','" + JsStr(iStr) + "','0')";

                    ExecuteScript(ref cmd);
                }));
            }
            // Logged when the rows are queued, before they reach the page.
            LOG("基础数据推送:" + table + ";" + iCount.ToString());
        }
        #endregion

        #region 成交标识
        public void Triggerfun_AddOrderMark(string syscode, string sys, string keys, string prices, string times, string directions, string volumes, int size)
        {

        }
        public void Triggerfun_RemoveOrderMark(string syscode, string sys, string keys, string prices, string times, string directions, string volumes, int size)
        {

        }
        /// <summary>
        /// Pushes trade marks in the same column layout as the snapshot in
        /// SwitchSubscribe_OrderTrade; size is appended without escaping because it is an int.
        /// </summary>
        public void Triggerfun_TradeMark(string syscode, string sys, string time, string direction, string price, string volume, int size)
        {
            if (!m_bReady) return;

            this.BeginInvoke(new EventHandler(delegate
            {
                string cmd = "Trigger_TradeMark('" + JsStr(syscode) + "','"
                    + JsStr(sys) + "','" + JsStr(time) + "','" + JsStr(direction)
                    + "','" + JsStr(price) + "','" + JsStr(volume) + "','"
                    + size + "')";
                ExecuteScript(ref cmd);
            }));
        }
        #endregion

        #region 行情
        //推送K线
        public void Triggerfun_K(string data)
        {
            // Triggerfun_K, Triggerfun_M_History and Triggerfun_M2 pass their data string through
            // unchanged; parsing is left to the page's Trigger_ function.
            if (!m_bReady) return;

            this.BeginInvoke(new EventHandler(delegate
            {
                //执行回调
                string cmd = "Trigger_K('" + JsStr(data) + "')";
                ExecuteScript(ref cmd);
            }));
        }
        public void Triggerfun_M_History(string data)
        {
            // BeginInvoke moves the script call onto the UI thread, whichever thread the
            // TelnetUtility callback arrives on.
            if (!m_bReady) return;

            this.BeginInvoke(new EventHandler(delegate
            {
                //执行回调
                string cmd = "Trigger_M_History('" + JsStr(data) + "')";
                ExecuteScript(ref cmd);
            }));
        }
        public void Triggerfun_M2(string marketdata)
        {
            if (!m_bReady) return;

            this.BeginInvoke(new EventHandler(delegate
            {
                //执行回调
                string cmd = "Trigger_M2('" + JsStr(marketdata) + "')";
                ExecuteScript(ref cmd);
            }));
        }
        #endregion

        #region 脚本调用
        private void ExecuteScript(ref string cmd)
        {
            // The null check covers a missing page file and calls made after Exit.
            // ExecuteScriptAsync does not wait for the script or return its result.
            webBrowser1?.ExecuteScriptAsync(cmd);
        }
        private static string JsStr(string s)
        {
            // Escapes quotes, backslashes and control characters so a value can sit between the
            // single quotes of the generated call without ending the literal.
            return System.Web.HttpUtility.JavaScriptStringEncode(s);
        }
        #endregion
        #endregion
        #region 按钮
        public void Page_SubOrderTrade(string syscode)
        {
            SwitchSubscribe_OrderTrade(syscode);
        }
        public void Page_QueryTodayMHistory(string syscode)
        {
            // Returns nothing here; any reply comes back through TelnetUtility's callbacks.
            m_telnetutil.Subscribe_TodayMHistory(syscode);
        }
        #endregion
        #region 组合管理
        /// <summary>
        /// Splits a comma-separated list such as "A,B,C" into m_portfolio_list and subscribes to
        /// all of them in one call. The list is cleared first so codes do not pile up; an empty
        /// result is logged and nothing is sent.
        /// </summary>
        public void Page_Portfolio_Subscribe(string syscodelist)
        {
            LOG("Page_Portfolio_Subscribe:" + syscodelist);

            m_portfolio_list.Clear();
            GCommon.StringToList(syscodelist, ref m_portfolio_list, ',');

            if (m_portfolio_list.Count() > 0)
            {
                //推送
                m_telnetutil.Subscribe_M(m_portfolio_list);
            }
            else LOG("Page_Portfolio_Subscribe Error!");
        }
        /// <summary>
        /// Mirrors Page_Portfolio_Subscribe for removal, using its own list.
        /// </summary>
        public void Page_Portfolio_UnSubscribe(string syscodelist)
        {
            LOG("Page_Portfolio_UnSubscribe:" + syscodelist);

            m_portfolio_unlist.Clear();
            GCommon.StringToList(syscodelist, ref m_portfolio_unlist, ',');

            if (m_portfolio_unlist.Count() > 0)
            {
                //推送
                m_telnetutil.UnSubscribe_M(m_portfolio_unlist);
            }
            else LOG("Page_Portfolio_UnSubscribe Error!");
        }
        #endregion

        #endregion

        #region vsual
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            // UserControl6
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(25,27,31);
            this.Margin = new Padding(0);
            this.Name = "UserControl6";
            this.Size = new System.Drawing.Size(967, 415);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }

    #region 回调--与Main Form交互
    /// <summary>
    /// The object the page sees as window_external. Each public method forwards a page request
    /// straight to the owning UserControl6 and does no thread marshalling of its own.
    /// </summary>
    class Callback_UC6
    {
        private ChromiumWebBrowser _instanceBrowser = null;
        private UserControl6 _instanceMainForm = null;

        public Callback_UC6(ChromiumWebBrowser originalBrowser, UserControl6 mainForm)
        {
            _instanceBrowser = originalBrowser;
            _instanceMainForm = mainForm;
        }

        public void Page_SubOrderTrade(string syscode)
        {
            _instanceMainForm.Page_SubOrderTrade(syscode);
        }
        public void Page_Portfolio_Subscribe(string syscodelist)
        {
            _instanceMainForm.Page_Portfolio_Subscribe(syscodelist);
        }
        public void Page_Portfolio_UnSubscribe(string syscodelist)
        {
            _instanceMainForm.Page_Portfolio_UnSubscribe(syscodelist);
        }
        public void Page_QueryTodayMHistory(string syscode)
        {
            _instanceMainForm.Page_QueryTodayMHistory(syscode);
        }
    }
    #endregion
}
