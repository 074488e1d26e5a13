/*
 * Shows the local S07 page for one instrument and combined order in an embedded Chromium browser,
 * and pushes live data to it as script calls. Navigate puts the parameters and instrument base
 * data into the page URL. While m_bReady is false, data pushes are dropped and SetOrderVolume
 * buffers volumes under a lock. The first completed load flushes the buffer, subscribes history
 * and live quotes, sends the order's known trade marks and subscribes to later ones. Exit drops
 * those subscriptions and then closes and disposes the browser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MarketDll.Network;
using MarketDll.OrderMark;
using CefSharp;
using CefSharp.WinForms;
using System.Web;
using System.IO;


namespace MarketDll
{
    public partial class UserControl5 : UserControl
    {
        private int m_ID;
        private stS07Para m_para;
        /// <summary>
        /// Set only by the first completed load and never cleared, so a later reload does not
        /// repeat the load work.
        /// </summary>
        private bool m_bReady;
        /// <summary>
        /// Becomes true once volumes have reached the page, either through the load flush or
        /// through a SetOrderVolume call made after the page is ready.
        /// </summary>
        private bool m_bordervolume;
        /// <summary>
        /// Collects volumes received before the page is ready, in arrival order, for the single
        /// flush in the load handler.
        /// </summary>
        private List<stS07OrderVolume> m_ordervolumelist = null;
        private TelnetUtility m_telnetutil = new TelnetUtility();
        private cS07Order m_OrderMark = null;
        private Market m_parent = null;

        /// <summary>
        /// Static, so it is shared by every UserControl5. It is separate from UserControl2's lock,
        /// because each class has its own static field.
        /// </summary>
        private static readonly object m_ordervolumelock = new object();

        public UserControl5(stS07Para para, int id, cS07Order mark, Market parent)
        {
            m_parent = parent;
            // History and quotes come back through Triggerfun_M_History and Triggerfun_M2, with no
            // K-line handler. Callbacks that arrive before the page loads are dropped.
            m_telnetutil.Init(m_parent.GetMarketServerConfig(), new TriggerPara(0, new triggerfun_M(Triggerfun_M_History), new triggerfun_M2(Triggerfun_M2), null, eTriggerSource.S07), id);
            m_OrderMark = mark;
            m_para = para;
            m_ID = id;
            InitializeComponent();
            m_bReady = false;
            m_ordervolumelist = new List<stS07OrderVolume>();
            m_bordervolume = false;
            // Runs last, because it reads m_para and adds the browser to the control built by
            // InitializeComponent.
            Navigate();
        }

        private void LOG(string str)
        {
            GCommon.LOG("{S07}" + str);
        }

        public void Exit()
        {
            m_telnetutil.Exit();
            m_OrderMark.UnSubscribe(m_ID);
            if (webBrowser1 != null)
            {
                try
                {
                    // Closes dev tools, force-closes the browser and disposes the control before
                    // clearing the field. One catch covers all four steps, so a throw part way is
                    // only logged and leaves the field set.
                    webBrowser1.CloseDevTools();
                    webBrowser1.GetBrowser().CloseBrowser(true);
                    this.webBrowser1.Dispose();
                    this.webBrowser1 = null;
                }
                catch (Exception ex)
                {
                    LOG("退出异常:" + ex.Message);
                }
            }
            LOG("退出");
        }
        private void Navigate()
        {
            // If the lookup fails, the page still opens with an empty preClosePrice value.
            string preClosePrice = "";
            if (!GCommon.BaseData_GetStockPreClosePrice(m_para.sInstrumentID, ref preClosePrice))
            {
                LOG("GetStockPreClosePrice Error!");
            }

            StringBuilder sbUrl = new StringBuilder(GCommon.GetDllPath());
            sbUrl.Append(@"\html\S07\S07.html");
            // When the page file is missing, no browser exists and no load event ever fires.
            // Pushes are then dropped and volumes stay buffered.
            if (!File.Exists(sbUrl.ToString()))
            {
                LOG("File Error: " + sbUrl.ToString());
                return;
            }
            sbUrl.Append("?");
            sbUrl.Append("combOrderID=" + m_para.sCombOrderID);
            sbUrl.Append("&instrumentID=" + m_para.sInstrumentID);
            // Only the name is URL-encoded; the order ID, instrument ID and the rest go in as they
            // are.
            sbUrl.Append("&insturmentName=" + HttpUtility.UrlEncode(m_para.sInstrumentName));
            sbUrl.Append("&timeframe=" + GCommon.BaseData_GetTimeFrame_Raw(m_para.sInstrumentID));
            sbUrl.Append("&priceDecimal=" + GCommon.BaseData_GetPriceDecimal(m_para.sInstrumentID));
            sbUrl.Append("&productId=" + GCommon.BaseData_GetProductId(m_para.sInstrumentID));
            sbUrl.Append("&starttime=" + m_para.sStartTime);
            sbUrl.Append("&endtime=" + m_para.sEndTime);
            sbUrl.Append("&type=" + m_para.iType);
            sbUrl.Append("&ordertype=" + m_para.iOrderType);
            sbUrl.Append("&preClosePrice=" + preClosePrice);
            m_bReady = false;
            webBrowser1 = new ChromiumWebBrowser(sbUrl.ToString());
            // Docking is set before the browser joins the control's children.
            webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(webBrowser1);
            webBrowser1.LoadingStateChanged += webBrowser1_LoadingStateChanged;
            BrowserSettings browserSettings = new BrowserSettings();
            // Allows the file-URL page to read other local files and make requests to other
            // origins.
            browserSettings.FileAccessFromFileUrls = CefSharp.CefState.Enabled;
            browserSettings.UniversalAccessFromFileUrls = CefSharp.CefState.Enabled;
            webBrowser1.BrowserSettings = browserSettings;
        }
        public int GetID()
        {
            return m_ID;
        }
        /// <summary>
        /// The lock makes the ready check and the buffer-or-send choice atomic with respect to the
        /// load handler. Example: 4 items before load, then 1 more, are flushed together with count
        /// 5; after load, each call sends only its own list.
        /// </summary>
        public void SetOrderVolume(List<stS07OrderVolume> list)
        {
            LOG("设置成交量:" + m_ID + ";总数" + list.Count());
            lock (m_ordervolumelock)
            {
                if (!m_bReady)
                {
                    foreach (stS07OrderVolume iter in list)
                    {
                        m_ordervolumelist.Add(iter);
                    }

                    return;
                }
                m_bordervolume = true;

                Triggerfun_OrderVolume(list);
            }
        }
        private void ExecuteScript(ref string cmd)
        {
            // A null browser, before creation or after Exit, turns the call into a no-op. The
            // script runs without the caller waiting for it.
            webBrowser1?.ExecuteScriptAsync(cmd);
        }
        private void Triggerfun_OrderVolume(List<stS07OrderVolume> list)
        {
            // Nothing is sent for an empty list.
            if (list.Count > 0)
            {
                StringBuilder sbTime = new StringBuilder();
                StringBuilder sbVolume = new StringBuilder();
                foreach (stS07OrderVolume iter in list)
                {
                    // Values end with a comma each: volumes 5 and 7 give "5,7," alongside the
                    // count "2".
                    sbTime.Append(iter.sTime.ToString() + ",");
                    sbVolume.Append(iter.iVolume.ToString() + ",");
                }
                this.BeginInvoke(new EventHandler((a, b) =>
                {
                    // JavaScriptStringEncode keeps quotes and backslashes in the values from
                    // ending the single-quoted literals early.
                    string cmd = "Trigger_OrderVolume('" + HttpUtility.JavaScriptStringEncode(sbTime.ToString()) + "','" + HttpUtility.JavaScriptStringEncode(sbVolume.ToString()) + "','" + list.Count.ToString() + "')";
                    ExecuteScript(ref cmd);
                }));
            }
        }
        public void Triggerfun_K(string data)
        {
            // Before the first load completes, incoming data is discarded rather than buffered.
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
        public void Triggerfun_TradeMark(string syscode, string time, string direction, string price, string volume, int size)
        {
            if (!m_bReady)
                return;
            this.BeginInvoke(new EventHandler((a, b) =>
            {
                // The int size is written unencoded, and syscode is not passed to the script.
                string cmd = "Trigger_TradeMark('" + HttpUtility.JavaScriptStringEncode(time) + "','" + HttpUtility.JavaScriptStringEncode(direction) + "','" + HttpUtility.JavaScriptStringEncode(price) + "','" + HttpUtility.JavaScriptStringEncode(volume) + "','" + size + "')";
                ExecuteScript(ref cmd);
            }));
        }
        void webBrowser1_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // The event is raised off the WinForms UI thread, which is why the pushes it leads to
            // go through BeginInvoke.
            if (!e.IsLoading && !m_bReady)
            {
                // Holding the lock while setting m_bReady and flushing stops a concurrent
                // SetOrderVolume from buffering items after the flush.
                lock (m_ordervolumelock)
                {
                    m_bReady = true;
                    LOG("页面加载完成:" + m_ID + ";" + m_para.sInstrumentID);
                    if (!m_bordervolume)
                    {
                        m_bordervolume = true;
                        Triggerfun_OrderVolume(m_ordervolumelist);
                    }
                }
                // History for today is subscribed before live quotes.
                m_telnetutil.Subscribe_TodayMHistory(m_para.sInstrumentID);
                List<string> sub = new List<string>();
                sub.Add(m_para.sInstrumentID);
                m_telnetutil.Subscribe_M(sub);

                List<TradeMarkItem> listitem = new List<TradeMarkItem>();
                // Existing marks for this order go to the page in one batch, after which Subscribe
                // routes new marks to Triggerfun_TradeMark.
                m_OrderMark.Get_Trade(m_para.sInstrumentID, m_para.sCombOrderID, ref listitem);
                if (listitem.Count  > 0)
                {
                    StringBuilder sbTime = new StringBuilder();
                    StringBuilder sbDirection = new StringBuilder();
                    StringBuilder sbPrice = new StringBuilder();
                    StringBuilder sbVolume = new StringBuilder();
                    foreach (TradeMarkItem iter in listitem)

                        {
                        // Cuts each time to its first five characters, so "14:05:59" becomes
                        // "14:05". Shorter strings make Substring throw.
                        sbTime.Append(iter.time.Substring(0, 5) + ",");
                        sbDirection.Append(iter.direction + ",");
                        sbPrice.Append(iter.price + ",");
                        sbVolume.Append(iter.VolumeTraded + ",");
                    }
                    // Passes the m_bReady check because m_bReady was set above.
                    Triggerfun_TradeMark(m_para.sInstrumentID, sbTime.ToString(), sbDirection.ToString(), sbPrice.ToString(), sbVolume.ToString(), listitem.Count);
                }
                LOG("{成交标识}展示" + m_para.sInstrumentID + "," + m_para.sCombOrderID + ",数量:" + listitem.Count);
                m_OrderMark.Subscribe(m_ID, m_para.sInstrumentID, m_para.sCombOrderID, Triggerfun_TradeMark);
            }
        }
    }
}
