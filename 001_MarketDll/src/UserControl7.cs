/*
 * Hosts a single-instrument page (html/MonitorSingle/index.html) using the same pattern as
 * UserControl6. TelnetUtility feeds Triggerfun_M2, the first finished load sets m_bReady and
 * pushes four base-data tables, and every push goes through BeginInvoke and a Trigger_ script
 * call. SetStockID moves the market subscription to a new code and tells the page. The code is
 * kept in m_StockID so it can be replayed once the page has loaded.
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
    public class UserControl7 : UserControl
    {
        private bool m_bReady;
        int m_ID;
        ChromiumWebBrowser webBrowser1;

        #region 参数
        Market m_parent = null;
        Network.TelnetUtility m_telnetutil = new Network.TelnetUtility();
        #region 监控单
        /// <summary>
        /// The current code, empty until SetStockID is first called. It is read on load to replay
        /// the selection and by SetStockID to unsubscribe the old code.
        /// </summary>
        string m_StockID = "";
        #endregion
        #endregion

        private System.ComponentModel.IContainer components = null;

        #region 构造、导航

        public UserControl7(int id, Market parent)
        {
            m_parent = parent;
            // Only Triggerfun_M2 is registered; the slot that UserControl6 fills with
            // Triggerfun_M_History is null here.
            m_telnetutil.Init(m_parent.GetMarketServerConfig(), new TriggerPara(0, null, Triggerfun_M2, null, eTriggerSource.Market),id);

            m_ID = id;

            m_bReady = false;

            InitializeComponent();
            Navigate();
        }
        private void Navigate()
        {
            StringBuilder str = new StringBuilder(GCommon.GetDllPath());
            str.Append("\\html\\MonitorSingle\\index.html");

            // A missing page file leaves webBrowser1 null and m_bReady false, so every push is
            // dropped.
            if (!System.IO.File.Exists(str.ToString()))
            { LOG("File Error: " + str.ToString()); return; }

            // The query carries only the three URL settings.
            str.Append("?");

            #region 用于R studio
            str.Append("&sURL1=" + System.Web.HttpUtility.UrlEncode(m_parent.GetSetting().sURL1));
            str.Append("&sURL18=" + System.Web.HttpUtility.UrlEncode(m_parent.GetSetting().sURL18));
            str.Append("&sURL21=" + System.Web.HttpUtility.UrlEncode(m_parent.GetSetting().sURL21));
            #endregion

            m_bReady = false;
            webBrowser1 = new ChromiumWebBrowser(str.ToString());
            this.Controls.Add(webBrowser1);
            webBrowser1.Dock = DockStyle.Fill;
            webBrowser1.LoadingStateChanged += webBrowser1_LoadingStateChanged;

            CefSharp.BrowserSettings bSettings = new CefSharp.BrowserSettings();
            bSettings.FileAccessFromFileUrls = CefState.Enabled;
            bSettings.UniversalAccessFromFileUrls = CefState.Enabled;
            webBrowser1.BrowserSettings = bSettings;

            CefSharp.BindingOptions o = new CefSharp.BindingOptions();
            o.CamelCaseJavascriptNames = false;
            // Exposes a Callback_UC7 that holds references to the browser and this control.
            webBrowser1.JavascriptObjectRepository.Register("window_external", new Callback_UC7(webBrowser1, this), true,o);
        }
        void webBrowser1_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Runs its body only on the first finished load.
            if (!e.IsLoading && !m_bReady)
            {
                m_bReady = true;
                LOG("页面加载完成:" + m_ID);

                #region 监控单
                // Replays a code chosen before the page loaded, since Triggerfun_SetStockID
                // dropped it then. This works only because m_bReady was set just above.
                if (!string.IsNullOrEmpty(m_StockID))
                    Triggerfun_SetStockID(m_StockID);
                #endregion

                //数据推送                
                List<string> list = new List<string>();

                // Pushes four tables; instrument_futures_main, which UserControl6 sends, is not
                // sent here.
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
            }
        }

        #region monitor_single
        /// <summary>
        /// Unsubscribes the previous code only if there is one, then subscribes the new code and
        /// records it before telling the page. Calling it twice with the same code unsubscribes and
        /// then resubscribes that code. If the page is not ready, the notification is dropped and
        /// is replayed on load.
        /// </summary>
        public void SetStockID(string syscode)
        {
            if (!string.IsNullOrEmpty(m_StockID))
                m_telnetutil.UnSubscribe_M(m_StockID);

            //推送
            m_telnetutil.Subscribe_M(syscode);
            m_StockID = syscode;

            //通知页面
            Triggerfun_SetStockID(syscode);

            LOG("设置新股票:" + syscode);
        }
        #endregion

        /// <summary>
        /// Stops the telnet connection and drops the browser reference; unlike UserControl6, there
        /// are no order marks to release.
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
                catch (System.Exception e)
                {
                    LOG("退出异常:" + e.Message);
                }
            }
            LOG("退出");
        }
        private void LOG(string str)
        {
            GCommon.LOG("{监控单}" + str, 0);
        }
        #endregion

        #region 函数
        public int GetID()
        {
            return m_ID;
        }

        #region 触发
        //推送基础数据
        private void Triggerfun_BaseData(string table, ref List<string> list)
        {
            // Sends one Trigger_BaseData call per row, with '1' on the last row and '0' on the
            // others; nothing is sent before the page is ready.
            if (!m_bReady) return;
            int iCount = list.Count();
            // A single counter is shared by all queued delegates. They run in the order posted, so
            // for three rows the flags are '0', '0', '1'.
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
            LOG("基础数据推送:" + table + ";" + iCount.ToString());
        }

        //推送K线
        public void Triggerfun_K(string data)
        {
            // Triggerfun_K and Triggerfun_M_History are not passed to TelnetUtility in this class,
            // so they run only when called from elsewhere.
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

        #region monitor_single
        /// <summary>
        /// Tells the page which code to show. It is called by SetStockID and by the load handler.
        /// </summary>
        public void Triggerfun_SetStockID(string syscode)
        {
            if (!m_bReady) return;

            this.BeginInvoke(new EventHandler(delegate
            {
                //执行回调
                string cmd = "Trigger_SetStockID('" + JsStr(syscode) + "')";
                ExecuteScript(ref cmd);
            }));
        }
        #endregion

        #region 脚本调用
        private void ExecuteScript(ref string cmd)
        {
            // The null check covers a missing page file and calls made after Exit; the script runs
            // without waiting for a result.
            webBrowser1?.ExecuteScriptAsync(cmd);
        }
        private static string JsStr(string s)
        {
            // Escaped so the value cannot end the single-quoted literal in the generated call.
            return System.Web.HttpUtility.JavaScriptStringEncode(s);
        }
        #endregion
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
            // UserControl7
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(25, 27, 31);
            this.Margin = new Padding(0);
            this.Name = "UserControl7";
            this.Size = new System.Drawing.Size(579, 329);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }

    #region 回调--与Main Form交互
    /// <summary>
    /// The object the page sees as window_external; it holds the browser and the owning
    /// UserControl7.
    /// </summary>
    class Callback_UC7
    {
        private ChromiumWebBrowser _instanceBrowser = null;
        private UserControl7 _instanceMainForm = null;

        public Callback_UC7(ChromiumWebBrowser originalBrowser, UserControl7 mainForm)
        {
            _instanceBrowser = originalBrowser;
            _instanceMainForm = mainForm;
        }
    }
    #endregion
}
