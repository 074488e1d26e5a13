/*
 * Shows one S07 strategy's market chart in an embedded Chromium page loaded from the DLL folder,
 * pushing it parameters, market data, trade marks and predicted order volumes through the page's
 * JavaScript Trigger_ functions. Data is held back by m_bReady until the page first finishes
 * loading; the load handler then runs Sub and flushes any order volumes that SetOrderVolume
 * buffered meanwhile. Sub switches subscriptions on TelnetUtility and the cS07Order marker from
 * m_lastpara to m_para, and both deliver through the Triggerfun_ methods. Every script is quoted
 * with ToJsString and posted to the UI thread with BeginInvoke. Volume edits made on the page
 * return through Callback_UC9, registered as window_external, to the Rtn delegate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using MarketDll.Network;
using MarketDll.OrderMark;
using CefSharp;
using CefSharp.WinForms;
using Newtonsoft.Json;
using System.Web;

namespace MarketDll
{
    public partial class UserControl9 : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Key this control uses with TelnetUtility and cS07Order; Exit unsubscribes every trade
        /// mark registered under it.
        /// </summary>
        int m_ID = 0;
        stS07Para m_para;
        /// <summary>
        /// Holds default values until SetPara replaces a non-empty m_para, so the first Sub passes
        /// null IDs to the unsubscribe calls.
        /// </summary>
        stS07Para m_lastpara;
        /// <summary>
        /// Becomes true once, when the page's first load ends; before that the Triggerfun_ methods
        /// discard what they are given.
        /// </summary>
        private bool m_bReady = false;

        /// <summary>
        /// Static, so every UserControl9 instance locks the same object; it orders SetOrderVolume
        /// against the load handler's flush.
        /// </summary>
        private static readonly object m_ordervolumelock = new object();
        /// <summary>
        /// True once volumes have gone to the page, which stops the load handler from flushing a
        /// second time.
        /// </summary>
        private bool m_bordervolume = false;
        /// <summary>
        /// Latest volume list received while the page was still loading.
        /// </summary>
        List<stS07OrderVolume> m_ordervolumelist = null;

        /// <summary>
        /// Market feed connection; it calls back into Triggerfun_M_History and Triggerfun_M2.
        /// </summary>
        TelnetUtility m_telnetutil = new TelnetUtility();

        cS07Order m_OrderMark = null;
        Market m_parent = null;

        /// <summary>
        /// Target for volume edits reported by the page; a null delegate means edits are validated
        /// and then discarded.
        /// </summary>
        Rtn_S07_UptTWAPOrderVolumeDetail m_RtnS07UptTwapVolume = null;
        //ctrl
        private ChromiumWebBrowser webBrowser1;

        /// <summary>
        /// Navigate comes after the feed, marker, m_para and delegate are set, because the load it
        /// starts ends by calling Sub and needs all of them.
        /// </summary>
        public UserControl9(stS07Para para, int id, MarketDll.OrderMark.cS07Order mark, Market parent, Rtn_S07_UptTWAPOrderVolumeDetail rtn)
        {
            LOG("初始化:" + para.sCombOrderID + ";" + para.sInstrumentID);

            m_parent = parent;
            m_telnetutil.Init(m_parent.GetMarketServerConfig(), 
                new TriggerPara(0,
                Triggerfun_M_History,
                Triggerfun_M2,
                null,
                eTriggerSource.S07),
                id);

            m_OrderMark = mark;
            m_ID = id;
            m_para = para;
            m_RtnS07UptTwapVolume = rtn;
            InitializeComponent();
            m_bReady = false;
            m_ordervolumelist = new List<stS07OrderVolume>();
            m_bordervolume = false;
            Navigate();
        }

        public void ModifyMarketServer()
        {
            m_telnetutil.ModifyConfig(m_parent.GetMarketServerConfig());
        }

        //供CS端调用的回调接口
        public void SetPara(stS07Para para)
        {
            // A repeat of the shown comb order and instrument leaves every subscription as it is.
            if (para.sCombOrderID == m_para.sCombOrderID && para.sInstrumentID == m_para.sInstrumentID)
            {
                LOG("重复设置策略:" + para.sCombOrderID);
                return;
            }

            LOG("展示新策略:" + para.sCombOrderID + ";" + para.sInstrumentID);
            // Sub unsubscribes using m_lastpara, so it must take the old values before m_para
            // changes. An empty instrument subscribed nothing, so m_lastpara keeps the one before
            // it, which is still subscribed.
            if (!string.IsNullOrEmpty(m_para.sInstrumentID))
                m_lastpara = m_para;
            m_para = para;
            // If the page is still loading, subscriptions switch now but the parameters are
            // dropped until the load handler calls Sub again.
            Sub();
        }
        /// <summary>
        /// Unsubscribes m_lastpara, posts m_para to the page and subscribes its history and live
        /// data; with a comb order ID it also sends that order's recorded trades and subscribes for
        /// new marks. An empty instrument returns at once, keeping the old subscriptions.
        /// </summary>
        private void Sub()
        {
            if (string.IsNullOrEmpty(m_para.sInstrumentID))
            {
                LOG("参数为空 不订阅");
                return;
            }

            if (!string.IsNullOrEmpty(m_para.sCombOrderID))
            {//调用成交标识
                // Both sources drop the previous instrument before anything is requested for the
                // new one.
                m_OrderMark.UnSubscribe(m_ID, m_lastpara.sInstrumentID, m_lastpara.sCombOrderID);
                m_telnetutil.UnSubscribe_M(m_lastpara.sInstrumentID);

                // Queued before data is requested, so Trigger_SetPara reaches the page ahead of
                // data callbacks that BeginInvoke queues later.
                Triggerfun_SetPara(m_para);
                m_telnetutil.Subscribe_TodayMHistory(m_para.sInstrumentID);

                List<string> list = new List<string>();
                list.Add(m_para.sInstrumentID);
                m_telnetutil.Subscribe_M(list);

                List<TradeMarkItem> list_tmitem = new List<TradeMarkItem>();
                // Recorded trades for this order are sent in one batch before live marks are
                // subscribed.
                m_OrderMark.Get_Trade(m_para.sInstrumentID, m_para.sCombOrderID, ref list_tmitem);
                if (list_tmitem.Count > 0)
                {
                    StringBuilder sbTime = new StringBuilder();
                    StringBuilder sbDirection = new StringBuilder();
                    StringBuilder sbPrice = new StringBuilder();
                    StringBuilder sbVolume = new StringBuilder();
                    // Each field becomes a comma-terminated list; times keep their first five
                    // characters, so 14:05:33 becomes "14:05,". Every time must be at least five
                    // characters long.
                    foreach (TradeMarkItem item in list_tmitem)
                    {
                        sbTime.Append(item.time.Substring(0, 5) + ",");
                        sbDirection.Append(item.direction + ",");
                        sbPrice.Append(item.price + ",");
                        sbVolume.Append(item.VolumeTraded + ",");
                    }
                    // Same argument layout as live marks: instrument ID as syscode and the trade
                    // count as size.
                    Triggerfun_TradeMark(m_para.sInstrumentID, sbTime.ToString(), sbDirection.ToString(), sbPrice.ToString(), sbVolume.ToString(), list_tmitem.Count);
                }
                LOG("{成交标识}展示" + m_para.sInstrumentID + "," + m_para.sCombOrderID + ",数量:" + list_tmitem.Count.ToString());
                // New marks for this order arrive through Triggerfun_TradeMark.
                m_OrderMark.Subscribe(m_ID, m_para.sInstrumentID, m_para.sCombOrderID, Triggerfun_TradeMark);

                return;
            }

            // Without a comb order ID only market data moves to the new instrument, while the
            // previous order's marks are still unsubscribed.
            m_OrderMark.UnSubscribe(m_ID, m_lastpara.sInstrumentID, m_lastpara.sCombOrderID);
            m_telnetutil.UnSubscribe_M(m_lastpara.sInstrumentID);
            Triggerfun_SetPara(m_para);
            m_telnetutil.Subscribe_TodayMHistory(m_para.sInstrumentID);

            List<string> list1 = new List<string>();
            list1.Add(m_para.sInstrumentID);
            m_telnetutil.Subscribe_M(list1);

        }
        public int GetID()
        {
            return m_ID;
        }
        /// <summary>
        /// Stops the feed, unsubscribes every mark under m_ID, then nulls the browser reference so
        /// queued scripts reach ExecuteScript and do nothing.
        /// </summary>
        public void Exit()
        {
            m_telnetutil.Exit();

            m_OrderMark.UnSubscribe(m_ID);
            if (webBrowser1 != null)
            {
                try
                {
                    webBrowser1 = null;
                }
                catch (Exception e)
                {
                    LOG("退出异常:" + e.Message);
                }

                
            }

            LOG("退出");
        }
        /// <summary>
        /// Tags this control's log lines with {S07N}.
        /// </summary>
        void LOG(string str)
        {
            GCommon.LOG("{S07N}" + str, 0);
        }

        /// <summary>
        /// A missing page file leaves webBrowser1 null and m_bReady false, so the page receives
        /// nothing for the life of the control.
        /// </summary>
        private void Navigate()
        {
            StringBuilder sb = new StringBuilder(GCommon.GetDllPath());
            sb.Append("\\html\\S07\\S07.html");

            if (!System.IO.File.Exists(sb.ToString()))
            {
                LOG("File Error: " + sb.ToString());
                return;
            }
            m_bReady = false;

            webBrowser1 = new ChromiumWebBrowser(sb.ToString());

            this.Controls.Add(webBrowser1);
            webBrowser1.Dock = DockStyle.Fill;

            webBrowser1.LoadingStateChanged += webBrowser1_LoadingStateChanged;
            // Lets the local page read other local files through file URLs.
            BrowserSettings bs = new BrowserSettings
            {
                FileAccessFromFileUrls = CefState.Enabled,
                UniversalAccessFromFileUrls = CefState.Enabled
            };
            webBrowser1.BrowserSettings = bs;

            BindingOptions options = new BindingOptions();
            // Method names stay as in C#, so the page calls
            // window_external.Page_S07_UptTwapVolume.
            options.CamelCaseJavascriptNames = false;

            // Passing true registers Callback_UC9 for asynchronous binding.
            webBrowser1.JavascriptObjectRepository.Register("window_external", new Callback_UC9(webBrowser1, this),true,options);
        }
        /// <summary>
        /// Handles only the first completed load: marks the page ready, runs Sub for the current
        /// m_para and sends volumes buffered before load. Any later load sees m_bReady already
        /// true.
        /// </summary>
        private void webBrowser1_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (!e.IsLoading)
            {
                if (!m_bReady)
                {
                    // Without the lock a SetOrderVolume could read m_bReady as false and buffer
                    // after this flush has run, and its list would never be sent.
                    lock (m_ordervolumelock)
                    {
                        m_bReady = true;
                        LOG("页面加载完成:" + m_ID.ToString() + ";" + m_para.sInstrumentID);
                        Sub();

                        // Even an empty buffer sets the flag; Triggerfun_OrderVolume simply
                        // returns on it.
                        if (m_bordervolume == false)
                        {
                            m_bordervolume = true;
                            Triggerfun_OrderVolume(m_ordervolumelist);
                        }
                    }
                }
            }
        }
               
        /// <summary>
        /// Does nothing when webBrowser1 is null, after Exit or when no page file was found.
        /// Fire-and-forget: no result or error comes back.
        /// </summary>
        private void ExecuteScript(ref string cmd)
        {
            webBrowser1?.ExecuteScriptAsync(cmd);
        }

        /// <summary>
        /// Wraps the value as a single-quoted JavaScript literal with escaping, turning null into
        /// ''; x'y becomes 'x\'y'.
        /// </summary>
        private static string ToJsString(string value)
        {
            return JsonConvert.ToString(value ?? string.Empty, '\'');
        }

        /// <summary>
        /// true only means the script was queued; false means the page was not ready yet.
        /// </summary>
        public bool CanModifyVolume(string sOrderID, bool b)
        {
            LOG("可以修改预计成交量:" + sOrderID + ";" + b.ToString());
            return Triggerfun_CanModifyVolume(sOrderID, b);
        }

        public void SetSingleOrderVolume(stS07OrderVolume para)
        {
            LOG("设置成交量:" + para.sOrderID + ";" + para.sTime + ";" + para.iVolume.ToString());
            Triggerfun_SingleOrderVolume(para);
        }

        public void SetOrderVolume(List<stS07OrderVolume> list)
        {
            // An empty list returns before locking, so the buffer and the page are left untouched.
            if (list.Count() == 0)
            {
                LOG("设置预测成交量出错");
                return;
            }
            LOG("设置成交量:" + list[0].sOrderID + ";总数" + list.Count());
            lock(m_ordervolumelock)
            { 
                // Only the latest list delivered before load survives, because each call clears
                // the buffer first.
                m_ordervolumelist.Clear();
                if (m_bReady == false)
                {//DLL页面未加载完
                    foreach (stS07OrderVolume item in list)
                    {
                        m_ordervolumelist.Add(item);
                    }
                    return;
                }
                m_bordervolume = true;
                Triggerfun_OrderVolume(list);
            }
        }

        private bool Triggerfun_CanModifyVolume(string sOrderID, bool b)
        {
            if (m_bReady == false) return false;

            this.BeginInvoke(new EventHandler(delegate
            {
                // The flag reaches the page as the text True or False.
                string sScript = "Trigger_CanModifyVolume(" + ToJsString(sOrderID) + "," + ToJsString(b.ToString()) + ")";

                ExecuteScript(ref sScript);
            }));
            return true;
        }

        /// <summary>
        /// Does nothing but log while the page is loading. If the pre-close price lookup fails, the
        /// call still goes out with an empty pre-close price.
        /// </summary>
        private void Triggerfun_SetPara(stS07Para para)
        {
            if (m_bReady == false)
            {
                LOG("Triggerfun_SetPara Error");
                return;
            }

            string preClosePrice= "";
            if (!GCommon.BaseData_GetStockPreClosePrice(para.sInstrumentID,ref preClosePrice))
            {
                LOG("GetStockPreClosePrice Error!");
            }
            //参数传递
            this.BeginInvoke(new EventHandler(delegate
            {
                // para fields and the base-data lookups both come from the argument.
                string sScript = "Trigger_SetPara(" + ToJsString(para.sCombOrderID) + "," + ToJsString(para.sInstrumentID) + "," + ToJsString(para.sInstrumentName) + "," + ToJsString(para.iType.ToString()) + ","
                    + ToJsString(para.iOrderType.ToString()) + "," + ToJsString(para.sStartTime) + "," + ToJsString(para.sEndTime) + "," + ToJsString(para.iTarget.ToString()) + ","
                    + ToJsString(para.MarketBuyTradingUnit.ToString()) + "," + ToJsString(Convert.ToString(para.MarketSellTradingUnit)) + ","
                    + ToJsString(para.MinMarketOrderBuyVolume.ToString()) + "," + ToJsString(para.MinMarketOrderSellVolume.ToString()) + ","
                    + ToJsString(GCommon.BaseData_GetTimeFrame_Raw(para.sInstrumentID)) + "," + ToJsString(GCommon.BaseData_GetPriceDecimal(para.sInstrumentID).ToString()) 
                    + "," + ToJsString(GCommon.BaseData_GetProductId(para.sInstrumentID)) + "," + ToJsString(preClosePrice) + ")";

                ExecuteScript(ref sScript);
            }));
        }

        private void Triggerfun_SingleOrderVolume(stS07OrderVolume para)
        {
            if (m_bReady == false) return;

            this.BeginInvoke(new EventHandler(delegate
            {
                string sScript = "Trigger_SingleOrderVolume(" + ToJsString(para.sOrderID) + "," + ToJsString(para.sTime) + "," + ToJsString(para.iVolume.ToString()) + ")";
                ExecuteScript(ref sScript);
            }));
        }

        /// <summary>
        /// Strings are built before BeginInvoke, so clearing the passed list afterwards cannot
        /// alter a queued script. Every entry is sent under the first entry's order ID; entries
        /// 10:00/50 and 10:05/70 become '10:00,10:05,', '50,70,' and '2'.
        /// </summary>
        private void Triggerfun_OrderVolume(List<stS07OrderVolume> list)
        {
            if (m_bReady == false) return;
            if (list.Count <= 0) return;

            StringBuilder sbTime = new StringBuilder();
            StringBuilder sbVolume = new StringBuilder();

            string sOrderID = list[0].sOrderID;
            int iCount = list.Count;
            foreach (stS07OrderVolume s in list)
            {
                sbTime.Append(s.sTime.ToString() + ",");
                sbVolume.Append(s.iVolume.ToString() + ",");
            }


            this.BeginInvoke(new EventHandler(delegate
            {
                string sScript = "Trigger_OrderVolume(" + ToJsString(sOrderID) + "," + ToJsString(sbTime.ToString()) + "," + ToJsString(sbVolume.ToString()) + "," + ToJsString(iCount.ToString()) + ")";
                 ExecuteScript(ref sScript);
            }));
        }

        /// <summary>
        /// Quotes data and forwards it to Trigger_K.
        /// </summary>
        public void Triggerfun_K(string data)
        {
            if (m_bReady == false) return;

            this.BeginInvoke(new EventHandler(delegate
            {
                string sScript = "Trigger_K(" + ToJsString(data) + ")";
                ExecuteScript(ref sScript);
            }));
        }
        /// <summary>
        /// History callback from TelnetUtility; ignored until the page is ready.
        /// </summary>
        public void Triggerfun_M_History(string data)
        {
            if (m_bReady == false) return;
            this.BeginInvoke(new EventHandler(delegate
            {
                string sScript = "Trigger_M_History(" + ToJsString(data) + ")";
                ExecuteScript(ref sScript);
            }));

        }

        /// <summary>
        /// Live market callback from TelnetUtility, passed on to Trigger_M2.
        /// </summary>
        public void Triggerfun_M2(string marketdata)
        {
            if (m_bReady == false) return;
            this.BeginInvoke(new EventHandler(delegate
            {
                string sScript = "Trigger_M2(" + ToJsString(marketdata) + ")";
                ExecuteScript(ref sScript);
            }));
        }

        /// <summary>
        /// Also used as the cS07Order callback; marks arriving before load are lost, but the load
        /// handler's Sub resends recorded trades.
        /// </summary>
        public void Triggerfun_TradeMark(string syscode, string time, string direction, string price, string volume, int size)
        {
            if (m_bReady == false) return;


            this.BeginInvoke(new EventHandler(delegate
            {
                string sScript = "Trigger_TradeMark(" + ToJsString(syscode) + "," + ToJsString(time) + "," + ToJsString(direction) + "," + ToJsString(price) +
                    "," + ToJsString(volume) + "," + ToJsString(size.ToString()) + ")";
                ExecuteScript(ref sScript);
            }));
        }

        /// <summary>
        /// Reached from JavaScript via Callback_UC9. Any empty argument is logged and ignored; a
        /// volume that is not an integer string makes int.Parse throw. The edit goes to the Rtn
        /// delegate only and is not sent back to the page here.
        /// </summary>
        public void Page_S07_UptTwapVolume(string orderID, string time, string volume)
        {
            if ( string.IsNullOrEmpty(orderID) || string.IsNullOrEmpty(time) || string.IsNullOrEmpty(volume))
            {
                LOG("Page_S07_UptTwapVolume Error:" + orderID + ";" + time + ";" + volume);
                return;
            }
            if (m_RtnS07UptTwapVolume != null)
            {
                stS07OrderVolume stD;
                stD.sOrderID = orderID;
                stD.sTime = time;
                stD.iVolume = int.Parse(volume);
                m_RtnS07UptTwapVolume(stD);
            }
        }
    }

    /// <summary>
    /// Bound as window_external; the page calls its public methods and each one forwards to the
    /// owning UserControl9.
    /// </summary>
    class Callback_UC9
    {
        ChromiumWebBrowser _instanceBrowser = null;
        UserControl9 _instanceMainForm = null;
        public Callback_UC9(ChromiumWebBrowser originalBrowser, UserControl9 mainForm)
        {
            _instanceBrowser = originalBrowser;
            _instanceMainForm = mainForm;
        }


        public void Page_S07_UptTwapVolume(string orderID, string time, string volume)
        {
            _instanceMainForm.Page_S07_UptTwapVolume(orderID, time, volume);
        }


    }
}
