/*
 * Shows a local S05 HTML page for one instrument and combined order in an embedded Chromium
 * browser, and feeds it live data by calling the page's script functions. Navigate builds the page
 * URL from the parameters and instrument base data. Until the first load completes, m_bReady is
 * false: every Triggerfun push drops its data, while SetOrderVolume buffers volumes under a lock.
 * The load handler then flushes that buffer, subscribes history and live quotes, sends the trade
 * marks already known for the order and subscribes to later ones. Exit stops the feed and drops
 * the trade-mark subscription.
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
    public partial class UserControl2 : UserControl
    {
        private int m_ID;
        private stS05Para m_para;
        /// <summary>
        /// Set once, by the first completed load. Every push to the page checks it, and
        /// SetOrderVolume reads it under m_ordervolumelock, so a volume list is either buffered
        /// before the flush or sent directly after it.
        /// </summary>
        private bool m_bReady;
        /// <summary>
        /// Becomes true once volumes have gone to the page, either through the load handler's flush
        /// or through a SetOrderVolume call made after the page is ready.
        /// </summary>
        private bool m_bordervolume;
        /// <summary>
        /// Holds order volumes received before the page is ready, in arrival order, for the single
        /// flush done by the load handler.
        /// </summary>
        private List<stS05OrderVolume> m_ordervolumelist = null;
        private TelnetUtility m_telnetutil = new TelnetUtility();
        private cS05Order m_OrderMark = null;
        private Market m_parent = null;

        /// <summary>
        /// Static, so one lock object is shared by every UserControl2 instance, not just this one.
        /// </summary>
        private static readonly object m_ordervolumelock = new object();

        public UserControl2(stS05Para para, int id, cS05Order mark,Market parent)
        {
            m_parent = parent;
            // The telnet utility delivers history to Triggerfun_M_History and quotes to
            // Triggerfun_M2; no K-line handler is given. Callbacks that arrive before the page
            // loads are dropped because m_bReady is still false.
            m_telnetutil.Init(m_parent.GetMarketServerConfig(), new TriggerPara(0, new triggerfun_M(Triggerfun_M_History), new triggerfun_M2(Triggerfun_M2), null, eTriggerSource.S05), id);
            m_OrderMark = mark;
            m_para = para;
            m_ID = id;
            // Navigate has to come after InitializeComponent and after m_para is stored, because
            // it reads m_para and adds the browser to this control.
            InitializeComponent();
            m_bReady = false;
            m_ordervolumelist = new List<stS05OrderVolume>();
            m_bordervolume = false;
            Navigate();
        }

        private void LOG(string str)
        {
            GCommon.LOG("{S05}" + str);
        }

        public void Exit()
        {
            // The network feed and the trade-mark subscription are stopped before the browser
            // reference is cleared.
            m_telnetutil.Exit();
            m_OrderMark.UnSubscribe(m_ID);
            if (webBrowser1 != null)
            {
                try
                {
                    // Only the reference is cleared. With it null, ExecuteScript turns any script
                    // call still queued by BeginInvoke into a no-op, and the load handler skips
                    // its work.
                    this.webBrowser1 = null;
                }
                catch (Exception ex)
                {
                    LOG("退出异常:"+ex.Message);
                }
            }
            LOG("退出");
        }
        private void Navigate()
        {
            // Stays empty if the lookup fails; the page is still opened, with an empty
            // preClosePrice value.
            string preClosePrice = "";
            if (!GCommon.BaseData_GetStockPreClosePrice(m_para.sInstrumentID, ref preClosePrice))
            {
                LOG("GetStockPreClosePrice Error!");
            }

            StringBuilder sbUrl = new StringBuilder(GCommon.GetDllPath());
            sbUrl.Append(@"\html\S05\S05.html");
            // If the page file is missing, no browser is created and no load event fires. m_bReady
            // then stays false, every Triggerfun call is dropped and SetOrderVolume keeps
            // buffering.
            if (!File.Exists(sbUrl.ToString()))
            {
                LOG("File Error: " + sbUrl.ToString());
                return;
            }
            sbUrl.Append("?");
            sbUrl.Append("combOrderID=" + m_para.sCombOrderID);
            sbUrl.Append("&instrumentID=" + m_para.sInstrumentID);
            // Only the instrument name is URL-encoded; the other values are appended as they are.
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
            this.Controls.Add(webBrowser1);
            webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            webBrowser1.LoadingStateChanged += webBrowser1_LoadingStateChanged;
            BrowserSettings browserSettings = new BrowserSettings();
            // These let the page, opened from a file URL, read other local files and make requests
            // to other origins.
            browserSettings.FileAccessFromFileUrls = CefSharp.CefState.Enabled;
            browserSettings.UniversalAccessFromFileUrls = CefSharp.CefState.Enabled;
            webBrowser1.BrowserSettings = browserSettings;
        }
        public int GetID()
        {
            return m_ID;
        }
        /// <summary>
        /// May be called from threads other than the UI thread. The lock makes the ready check and
        /// the buffer-or-send choice one step relative to the load handler. Example: calls with 3
        /// and then 2 items before load leave 5 buffered items, sent as one Trigger_OrderVolume
        /// call with count 5; a call after load sends only its own items.
        /// </summary>
        public void SetOrderVolume(List<stS05OrderVolume> list)
        {
            LOG("设置成交量:"+m_ID+";总数"+list.Count());
            lock (m_ordervolumelock)
            {
                if (!m_bReady)
                {
                    foreach (stS05OrderVolume iter in list)
                    {
                        m_ordervolumelist.Add(iter);
                    }

                    return;
                }
                m_bordervolume = true;

                // Runs while the lock is held, but the script itself executes later on the UI
                // thread through BeginInvoke.
                Triggerfun_OrderVolume(list);
            }
        }
        private void ExecuteScript(ref string cmd)
        {
            // The null check makes calls before Navigate created a browser, or after Exit, do
            // nothing. ExecuteScriptAsync does not wait for the script to finish.
            webBrowser1?.ExecuteScriptAsync(cmd);
        }
        private void Triggerfun_OrderVolume(List<stS05OrderVolume> list)
        {
            // An empty list sends nothing to the page.
            if (list.Count > 0)
            {
                StringBuilder sbTime = new StringBuilder();
                StringBuilder sbVolume = new StringBuilder();
                foreach (stS05OrderVolume iter in list)
                {
                    // Every value gets a trailing comma, so volumes 10 and 20 become "10,20," and
                    // are sent with a count of "2".
                    sbTime.Append(iter.sTime.ToString()+",");
                    sbVolume.Append(iter.iVolume.ToString() + ",");
                }
                this.BeginInvoke(new EventHandler((a, b) =>
                {
                    // JavaScriptStringEncode escapes quotes, backslashes and control characters,
                    // so each value stays inside its single-quoted JavaScript literal.
                    string cmd = "Trigger_OrderVolume('" + HttpUtility.JavaScriptStringEncode(sbTime.ToString()) + "','" + HttpUtility.JavaScriptStringEncode(sbVolume.ToString()) + "','" + list.Count.ToString() + "')";
                    ExecuteScript(ref cmd);
                }));
            }
        }
        public void Triggerfun_K(string data)
        {
            // Data arriving before the page has loaded is dropped, not queued.
            if (!m_bReady)
                return ;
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
        public void Triggerfun_TradeMark(string syscode, string time, string direction,string price,string volume,int size)
        {
            if (!m_bReady)
                return;
            this.BeginInvoke(new EventHandler((a, b) =>
            {
                // size is an int and goes into the script without encoding; syscode is not sent to
                // the page.
                string cmd = "Trigger_TradeMark('" + HttpUtility.JavaScriptStringEncode(time) + "','" + HttpUtility.JavaScriptStringEncode(direction) + "','" + HttpUtility.JavaScriptStringEncode(price) + "','" + HttpUtility.JavaScriptStringEncode(volume) + "','" + size + "')";
                ExecuteScript(ref cmd);
            }));
        }
        void webBrowser1_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Only the first completed load is handled. A later reload does not resubscribe or
            // resend volumes and marks, and a load that completes after Exit subscribes nothing.
            if (!e.IsLoading && !m_bReady && webBrowser1 != null)
            {
                // m_bReady is flipped and the buffer flushed under the lock, so no SetOrderVolume
                // call can add to the buffer after the flush.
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
                // Today's history is requested before the live-quote subscription.
                m_telnetutil.Subscribe_TodayMHistory(m_para.sInstrumentID);
                List<string> sub = new List<string>();
                sub.Add(m_para.sInstrumentID);
                m_telnetutil.Subscribe_M(sub);
                
                List<TradeMarkItem> listitem = new List<TradeMarkItem>();
                // Marks already recorded for this order are sent in one call; Subscribe then
                // delivers later marks through Triggerfun_TradeMark.
                m_OrderMark.Get_Trade(m_para.sInstrumentID, m_para.sCombOrderID, ref listitem);
                if (listitem.Count > 0)
                {
                    StringBuilder sbTime = new StringBuilder();
                    StringBuilder sbDirection = new StringBuilder();
                    StringBuilder sbPrice = new StringBuilder();
                    StringBuilder sbVolume= new StringBuilder();
                    foreach (TradeMarkItem iter in listitem)
                    {
                        // Keeps the first five characters of the time, so "09:31:05" becomes
                        // "09:31". A time shorter than five characters makes Substring throw.
                        sbTime.Append(iter.time.Substring(0,5) + ",");
                        sbDirection.Append(iter.direction + ",");
                        sbPrice.Append(iter.price + ",");
                        sbVolume.Append(iter.VolumeTraded + ",");
                    }
                    // Called directly, so it passes the m_bReady check set just above.
                    Triggerfun_TradeMark(m_para.sInstrumentID, sbTime.ToString(), sbDirection.ToString(), sbPrice.ToString(), sbVolume.ToString(),listitem.Count);
                }
                LOG("{成交标识}展示" + m_para.sInstrumentID+","+m_para.sCombOrderID+",数量:"+listitem.Count);
                m_OrderMark.Subscribe(m_ID, m_para.sInstrumentID, m_para.sCombOrderID, Triggerfun_TradeMark);
            }
        }
    }
}
