/*
 * Hosts a Chromium page that backtests a grid-trading strategy. The page calls into the control
 * through the registered callback object. The control gets price bars either from a telnet K-line
 * subscription or by downloading and unzipping a bar file, and Calculate replays those bars to
 * simulate orders and fills. Results go back to the page as JavaScript calls run through
 * ExecuteScript. m_bReady holds back base-data, result and K-line pushes until the page's first
 * load has finished, and m_GTpara, m_GTOrders and m_GTAllOrders carry the state of the current
 * run, which each new request replaces.
 */
using Com.Syvilor.Ftd.Fields;
using CefSharp;
using CefSharp.WinForms;
using MarketDll.Network;
using MarketLite.Network;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Linq;
using System.IO;

namespace MarketDll
{
    public partial class UserControl16 : UserControl
    {
        /// <summary>
        /// Set only on the first completed load after Navigate; pushes that check it are dropped
        /// while it is false.
        /// </summary>
        bool m_bReady;
        int m_ID;
        private ChromiumWebBrowser webBrowser1;
        eSysType m_SysType;

        private Market m_parent = null;
        /// <summary>
        /// A private copy filled element by element in the constructor, so later additions to or
        /// removals from the caller's list are not seen here.
        /// </summary>
        List<Tora_Security> m_ToraDatas = new List<Tora_Security>();
        TelnetUtility m_telnetutil = new TelnetUtility();
        /// <summary>
        /// Parameters of the current run; Calculate reads every price range, volume, limit and mode
        /// from this value.
        /// </summary>
        stNewGridTrade m_GTpara = new stNewGridTrade();
        /// <summary>
        /// Orders still working in the simulation: at most one sell and one buy, added in that
        /// order, and emptied after any fill.
        /// </summary>
        List<stSimOrder> m_GTOrders = new List<stSimOrder>();
        /// <summary>
        /// Every order created in the run, with trade or cancel time and end day filled in once it
        /// finishes; pushed to the page after the replay.
        /// </summary>
        List<stSimOrder> m_GTAllOrders = new List<stSimOrder>();     //用于计算所有委托
        Rtn_GT_CopyParameter m_RtnGT_CopyParameter = null;

        /// <summary>
        /// Relative to the process working directory; downloaded zips and their unpacked folders
        /// are placed here.
        /// </summary>
        const string m_sFileFolder = "./RemoteData/UC16/";

        /// <summary>
        /// The telnet helper is wired to Triggerfun_K before anything else, the data folder is
        /// created if absent, and Navigate runs after InitializeComponent so the browser joins an
        /// initialised control.
        /// </summary>
        public UserControl16(ref List<Tora_Security> toraDatas, eSysType sys, int id, Market parent, Rtn_GT_CopyParameter rtn_GT_CopyParameter)
        {
            m_parent = parent;
            m_telnetutil.Init(m_parent.GetMarketServerConfig(), new TriggerPara(0, null, null, Triggerfun_K, eTriggerSource.Market), id);
             
            m_ID = id;
            m_SysType = sys;
            m_bReady = false;
            // The ref list is only read here, never reassigned.
            foreach(var i in toraDatas)
            {
                m_ToraDatas.Add(i);
            }
            m_RtnGT_CopyParameter = rtn_GT_CopyParameter;

            if (!Directory.Exists(m_sFileFolder)) 
            {
                Directory.CreateDirectory(m_sFileFolder);
            }

            InitializeComponent();

            LOG("新建网格交易回测:" + sys.ToString()+";ToraDatas:"+ toraDatas.Count.ToString());

            Navigate();
        }

        /// <summary>
        /// Passes the parent's current server settings to the existing telnet helper instead of
        /// recreating it.
        /// </summary>
        public void ModifyMarketServer()
        {
            m_telnetutil.ModifyConfig(m_parent.GetMarketServerConfig());
        }

        /// <summary>
        /// Builds the local page path, with credit systems getting the WGJYHC2 variant, appends
        /// query parameters, then creates the browser and registers the callback object.
        /// </summary>
        private void Navigate()
        {
            StringBuilder strB = new StringBuilder(GCommon.GetDllPath());

            if (eSysType.eCredit == m_SysType)
                strB.Append("\\html\\WGJYHC2\\index.html");
            else
                strB.Append("\\html\\WGJYHC\\index.html");

            // If the page file is missing the browser is never created, webBrowser1 stays null and
            // every later ExecuteScript call does nothing.
            if (!File.Exists(strB.ToString()))
            {
                LOG("File Error: "+ strB.ToString());
                return;
            }

            // Gives a query such as "?&SysType=eCredit&sURL34=<encoded>"; only sURL34 is
            // URL-encoded, and SysType is the enum name.
            strB.Append("?");
            strB.Append("&SysType=");
            strB.Append(m_SysType.ToString());
            strB.Append("&sURL34=");
            strB.Append(HttpUtility.UrlEncode(m_parent.GetSetting().sURL34));

            // Cleared so that the next finished load triggers exactly one base-data push.
            m_bReady = false;
            webBrowser1 = new ChromiumWebBrowser(strB.ToString());
            this.Controls.Add(webBrowser1);
            webBrowser1.Dock = DockStyle.Fill;
            webBrowser1.LoadingStateChanged += webBrowser1_LoadingStateChanged;
            BrowserSettings browserSettings = new BrowserSettings();
            // Lets the page, loaded from a file URL, read other file URLs and reach other origins.
            browserSettings.FileAccessFromFileUrls = CefState.Enabled;
            browserSettings.UniversalAccessFromFileUrls = CefState.Enabled;
            webBrowser1.BrowserSettings = browserSettings;

            BindingOptions bo = new BindingOptions();
            // Keeps JavaScript member names identical to the C# ones, so the page calls
            // window_external.Page_NewGridTrade exactly as spelled; the third argument registers
            // the object for asynchronous binding.
            bo.CamelCaseJavascriptNames = false;
            webBrowser1.JavascriptObjectRepository.Register("window_external", new Callback_UC16(webBrowser1, this), true, bo);
        }

        private void LOG(string str)
        {
            // Every line is tagged with the control's ID so entries from several instances can be
            // told apart.
            GCommon.LOG("{GTT" + m_ID.ToString() + "}" + str);
        }

        private void LOG_Debug(string str)
        {
            GCommon.LOG("{GTT" + m_ID.ToString() + "}" + str);
        }

        public int GetID()
        {
            return m_ID;
        }

        /// <summary>
        /// Stops the telnet helper first, then detaches and disposes the browser; an exception
        /// during removal or disposal is logged and not rethrown.
        /// </summary>
        public void Exit()
        {
            m_telnetutil.Exit();

            if (webBrowser1 != null)
            {
                try
                {
                    this.Controls.Remove(webBrowser1);
                    webBrowser1.Dispose();
                    webBrowser1 = null;
                }
                catch (Exception ee)
                {
                    LOG("退出异常:" + ee.Message);
                }
            }
            LOG("退出");
        }

        private void webBrowser1_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Only the first completed load acts; later loads find m_bReady already true and push
            // nothing.
            if (!e.IsLoading && !m_bReady)
            {
                m_bReady = true;

                LOG("页面加载完成:" + m_ID);

                //refresh local data
                Triggerfun_RefreshBaseData();
            }
        }

        /// <summary>
        /// Pushes five tables in a fixed order, reusing one list that is cleared between tables.
        /// </summary>
        public void Triggerfun_RefreshBaseData()
        {
            List<string> list = new List<string>();

            GCommon.BaseData_Product_ToStringList(ref list);
            Triggerfun_BaseData("product", ref list);
            list.Clear();
            GCommon.BaseData_Instrument_ToStringList(ref list);
            Triggerfun_BaseData("instrument", ref list);
            list.Clear();
            GCommon.BaseData_InstrumentSecuritiesExtend_ToStringList(ref list);
            Triggerfun_BaseData("instrument_securities_extend", ref list);
            list.Clear();
            GCommon.BaseData_TradingDay_ToStringList(ref list);
            Triggerfun_BaseData("tradingday", ref list);
            list.Clear();
            GCommon.ToraData_ToraSecurity_ToStringList(ref m_ToraDatas, ref list);
            Triggerfun_BaseData("tora_security", ref list);
        }

        /// <summary>
        /// Queues one Trigger_BaseData call per row with BeginInvoke, so the caller does not wait;
        /// the third argument is '1' only for the final row.
        /// </summary>
        private void Triggerfun_BaseData(string table, ref List<string> list)
        {
            string cmd;
            if (!m_bReady)
                return;
            int iCount = list.Count();
            int i = 0;
            foreach (var s in list)
            {
                // The counter is incremented inside each queued delegate, so it counts rows as
                // they run on the control's thread: with three rows the runs see 1, 2, 3, and only
                // the third sends '1'. An empty list queues nothing, so that table gets no end
                // marker.
                this.BeginInvoke(new EventHandler(delegate
                {
                    i++;
                    if (i == iCount)
                        cmd = "Trigger_BaseData('" + table + "','" + HttpUtility.JavaScriptStringEncode(s) + "','1')";
                    else
                        cmd = "Trigger_BaseData('" + table + "','" + HttpUtility.JavaScriptStringEncode(s) + "','0')";
                    ExecuteScript(ref cmd);
                }));
            }
            // Logged once the rows are queued, which can be before they have run.
            LOG("基础数据推送:" + table + ";" + iCount.ToString());
        }

        private void ExecuteScript(ref string cmd)
        {
            // Does nothing when the browser was never created or Exit has already disposed it.
            this.webBrowser1?.ExecuteScriptAsync(cmd);
        }

        /// <summary>
        /// Serializes the message to JSON, escapes it for a single-quoted JavaScript string and
        /// runs Trigger_Result through a blocking Invoke; messages are dropped before the page is
        /// ready.
        /// </summary>
        public void Triggerfun_Result(stResultMsg msg)
        {
            if (!m_bReady)
                return;

            this.Invoke(new EventHandler(delegate
            {
                string cmd = "Trigger_Result('" + HttpUtility.JavaScriptStringEncode(JsonConvert.SerializeObject(msg)) + "')";
                ExecuteScript(ref cmd);
            }));
        }

        #region for J

        /// <summary>
        /// Hands the page's raw string to the delegate given to the constructor; nothing happens
        /// when that delegate is null.
        /// </summary>
        public void Page_CopyParameter(string str)
        {
            m_RtnGT_CopyParameter?.Invoke(str);
        }
        #endregion

        /// <summary>
        /// Sends a fixed error text to the page. Each failure branch of Page_NewGridTrade2 ends
        /// here, while Page_NewGridTrade only logs.
        /// </summary>
        private void Triggerfun_PushError()
        {
            this.Invoke(new EventHandler(delegate
            {
                string cmd = "Trigger_Error('执行过程错误')";
                ExecuteScript(ref cmd);
            }));
        }

        /// <summary>
        /// Bar-file path: validates the request, downloads a zip, unpacks it, and reads its single
        /// file as bars for para.sSyscode. Each matching line is streamed to the page before
        /// Calculate runs on the collected bars. A failing step logs a numbered error, sends
        /// Trigger_Error and returns.
        /// </summary>
        public void Page_NewGridTrade2(stNewGridTrade para, string weburl)
        {
            //input para check
            if (!GCommon.BaseData_IsValidSyscode(para.sSyscode))
            {
                LOG("Page_NewGridTrade2 Error1:" + para.sSyscode);
                Triggerfun_PushError();
                return;
            }
            // Plain string comparison orders fixed-width YYYYMMDD dates correctly: 20200701 to
            // 20200922 passes, and the reverse pair fails.
            if (!GCommon.IsStandardDayYYYYMMDD(para.sStartDate) || !GCommon.IsStandardDayYYYYMMDD(para.sEndDate) || string.Compare(para.sStartDate, para.sEndDate) > 0)
            {
                LOG("Page_NewGridTrade2 Error2:" + para.sStartDate + ";" + para.sEndDate);
                Triggerfun_PushError();
                return;
            }



            // cDaily chooses end-of-day handling in Calculate: 'a' flattens the net position on
            // each day's last bar, and 'b' leaves it open.
            if (para.cDaily != 'a' && para.cDaily != 'b')
            {
                LOG("Page_NewGridTrade2 Error1:" + para.cDaily);
                Triggerfun_PushError();
                return;
            }


            weburl = weburl.Trim();
            // Compared in lower case, so an upper-case ".ZIP" also passes.
            if (weburl.Length <= 0 || weburl.ToLower().Substring(weburl.Length - 4) != ".zip")            //".zip".Length = 4
            {
                LOG("Page_NewGridTrade2 Error3:" + weburl);
                Triggerfun_PushError();
                return;
            }

            // Keeps the leading slash, because the name is cut at the last '/'.
            string sFileZipUrl = weburl.Substring(weburl.LastIndexOf('/'));             //    = /SZ002338_20200701_20200922.zip
            string sFileDirUrl = sFileZipUrl.Substring(0, sFileZipUrl.LastIndexOf('.'));    // = /SZ002338_20200701_20200922
            // Rejects a trailing segment of four characters or fewer.
            if (sFileZipUrl.Length <= 4)
            {
                LOG("Page_NewGridTrade2 Error4:" + weburl + ";" + sFileZipUrl);
                Triggerfun_PushError();
                return;
            }

            // The previous run's state is replaced only after every parameter check has passed.
            m_GTpara = para;
            m_GTOrders.Clear();

            // The zip is saved under its own name inside the fixed folder and unpacked into a
            // folder of the same name without the extension.
            string localurl = m_sFileFolder + sFileZipUrl;

            LOG("Page_NewGridTrade2:" + para.sSyscode + ";" + para.sStartDate + ";" + para.sEndDate + ";" + para.dLowerRange + "~" + para.dUpperRange + ";url=[" + weburl + "]localurl=[" + localurl + "]");

            //download to local file
            if (!GCommon.DownloadFile(weburl, localurl))
            {
                LOG("Page_NewGridTrade2 Error5:" + weburl + ";" + localurl);
                Triggerfun_PushError();
                return;
            }

            //unzip to local
            string localDestinationDir = m_sFileFolder + sFileDirUrl;

            if (!GCommon.DecompressZip(localurl, localDestinationDir))
            {
                LOG("Page_NewGridTrade2 Error6:" + localurl + ";" + localDestinationDir);
                Triggerfun_PushError();
                return;
            }

            string sFileName;
            try
            {
                DirectoryInfo folder = new DirectoryInfo(localDestinationDir);
                var files = folder.GetFiles();
                // The archive must produce exactly one non-empty file; no file, several files or
                // an empty file ends the request.
                if (files.Count() != 1 || files[0].Length <= 0)
                {
                    LOG("Page_NewGridTrade2 Error7:" + files.Count().ToString());
                    Triggerfun_PushError();
                    return;
                }
                sFileName = files[0].Name;
            }
            catch (Exception ee)
            {
                LOG("Page_NewGridTrade2 Error8:" + localDestinationDir + ";" + ee.Message);
                Triggerfun_PushError();
                return;
            }

            string localfile = localDestinationDir + "/" + sFileName;

            // Bars are tagged as day-type K data here; Calculate itself never reads KType.
            FtdcRspQryKDataField kData = new FtdcRspQryKDataField();
            kData.InstrumentID = para.sSyscode;

            kData.KType = (int)eKDataType.KDATATYPE_DAY;
            int alllines=0;
            int validlines = 0;
            try
            {
                string cmd;
                string sLine;
                FileStream fs = new FileStream(localfile, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);
                List<string> array = new List<string>();
                // Disposing the reader also closes the file stream, whether the loop finishes or
                // throws.
                using (sr)
                while ((sLine = sr.ReadLine()) != null)
                {
                    alllines++;
                    array.Clear();
                    GCommon.StringToList(sLine, ref array);
                    // Lines with fewer than 13 fields, or with another instrument in field 0,
                    // count toward alllines but are skipped.
                    if (array.Count < 13)
                        continue;

                    if (kData.InstrumentID != array[0])
                        continue;

                    validlines++;

                    // Each accepted raw line reaches the page through a blocking Invoke before it
                    // is converted.
                    this.Invoke(new EventHandler(delegate
                    {
                        cmd = "Trigger_K2('" + HttpUtility.JavaScriptStringEncode(sLine) + "')";
                        ExecuteScript(ref cmd);
                    }));
                      

                    // Field 1 is the day, field 2 the time left-padded to six digits (for example
                    // 93000 becomes 093000), and field 7 the price. A non-numeric price throws,
                    // and the catch below ends the request.
                    FtdcKDataField field = new FtdcKDataField();
                    field.ActionDay = array[1];
                    field.UpdateTime = array[2].PadLeft(6, '0');
                    field.LastPrice = Convert.ToDouble(array[7]);
                    // Limits are left wide open, so only dPriceMax and dPriceMin restrict order
                    // prices for bars read from a file.
                    field.UpperlimitPrice = double.MaxValue;
                    field.LowerlimitPrice = 0;
                    kData.Fields.Add(field);
                }
                // The END marker tells the page the bar stream is complete.
                this.Invoke(new EventHandler(delegate
                {
                    cmd = "Trigger_K2('END')";
                    ExecuteScript(ref cmd);
                }));
            }
            catch (Exception ee)
            {
                LOG("Page_NewGridTrade2 Error10:" + localfile + ";" + ee.Message);
                Triggerfun_PushError();
                return;
            }

            // Counts are logged as stored bars / matching lines / all lines read.
            LOG("Page_NewGridTrade2:" + localfile + "[" + kData.Fields.Count().ToString() + "/" + validlines.ToString() + "/" + alllines.ToString() + "]");

            // With no matching bar there is nothing to replay.
            if (kData.Fields.Count() <= 0)
            {
                LOG("Page_NewGridTrade2 Error11:" + kData.InstrumentID + ";" + kData.Fields.Count());
                Triggerfun_PushError();
                return;
            }

            Calculate(ref kData);
        }

        /// <summary>
        /// Subscription path: validates the request, resets run state and asks the telnet helper
        /// for one-minute K data over the date range. Replies arrive later through Triggerfun_K.
        /// Invalid input is only logged, and no error reaches the page.
        /// </summary>
        public void Page_NewGridTrade(stNewGridTrade para)
        {
            //input para check
            if (!GCommon.BaseData_IsValidSyscode(para.sSyscode))
            {
                LOG("Page_NewGridTrade Error1:" + para.sSyscode);
                return;
            }
            if (!GCommon.IsStandardDayYYYYMMDD(para.sStartDate) || !GCommon.IsStandardDayYYYYMMDD(para.sEndDate) || string.Compare(para.sStartDate, para.sEndDate) > 0)
            {
                LOG("Page_NewGridTrade Error2:" + para.sStartDate + ";" + para.sEndDate);
                return;
            }

            m_GTpara = para;
            m_GTOrders.Clear();

            m_telnetutil.Subscribe_K(para.sSyscode, eKDataType.KDATATYPE_ONE_MIN, para.sStartDate, para.sEndDate);
            LOG("Page_NewGridTrade:" + para.sSyscode + ";" + para.sStartDate + ";" + para.sEndDate + ";" + para.dLowerRange + "~"+ para.dUpperRange );
        }

        /// <summary>
        /// Telnet callback wired in the constructor. It parses the JSON reply, ignores data for
        /// other instruments and forwards the raw packet to the page. Calculate runs only for
        /// day-type data with at least two bars.
        /// </summary>
        public void Triggerfun_K(string data)
        {
            if (!m_bReady)
                return;

            FtdcRspQryKDataField kData = FtdcRspQryKDataField.Parser.ParseJson(data);
            if (kData.InstrumentID != m_GTpara.sSyscode)
            {
                LOG("Triggerfun_K Error:" + kData.InstrumentID + ";" + m_GTpara.sSyscode);
                return;
            }

            //推送给前端显示日K数据
            this.Invoke(new EventHandler(delegate
            {
                string cmd = "Trigger_K('" + HttpUtility.JavaScriptStringEncode(data) + "')";
                ExecuteScript(ref cmd);
            }));

            if ((int)eKDataType.KDATATYPE_DAY != kData.KType)   //日K条件判断
                return;

            if (kData.Fields.Count() <= 1)
                return;

            Calculate(ref kData);
        }

        /// <summary>
        /// Replays the bars in order as a grid strategy. While no order is working, it places a
        /// sell at the upper grid line and a buy at the lower one around dInitPrice. The first one
        /// the price reaches fills and the other is cancelled, then dInitPrice moves to the fill
        /// price and the grid is rebuilt on the next bar. The run stops early on a grid that is too
        /// narrow or when net volume reaches its limit; all trades and then all orders are pushed
        /// to the page, each followed by an END marker.
        /// </summary>
        private void Calculate(ref FtdcRspQryKDataField kData)
        {
            stSimOrder order = new stSimOrder();
            string cmd;
            m_GTOrders.Clear();
            m_GTAllOrders.Clear();

            //开始计算
            double dInitPrice = GCommon.IsZero(m_GTpara.dBasePrice) ? kData.Fields[0].LastPrice : m_GTpara.dBasePrice;
            // dInitPrice starts at dBasePrice, or at the first bar's price when dBasePrice is
            // zero, and later follows each fill price.
            double dPriceUpperLimit = 0;
            double dPriceLowerLimit = 0;
            // iPosCounter is net volume bought minus sold in this run and is checked against
            // iNetBuyVolume and iNetSellVolume. iPos adds the initial position and decides whether
            // a non-credit sell may be placed.
            int iPosCounter = 0;
            int iPos = m_GTpara.iInitPos;
            bool bTrade;
            bool bEnd = false;
            // Grid prices are rounded to the instrument's price precision.
            int iPriceDecimal = GCommon.BaseData_GetPriceDecimal(kData.InstrumentID);

            int iOrder = 0;
            int iTrade = 0;

            for (int i = 0; i < kData.Fields.Count(); ++i)
            {
                FtdcKDataField kfield = kData.Fields[i];
                bTrade = false;
                if (m_GTOrders.Count == 0)           //生成初始委托
                {
                    // order is reused as a template. Because it is a struct, each Add stores its
                    // own copy, and the sell and buy copies differ only in direction and
                    // limitprice.
                    order.syscode = kData.InstrumentID;
                    order.volume = m_GTpara.iVolume;
                    order.ordertime = kfield.UpdateTime;
                    order.tradetime = "";
                    order.canceltime = "";
                    order.actionday = kfield.ActionDay;
                    order.endday = "";

                    // 'a' treats the ranges as fractions and any other value as price offsets.
                    // With base 10.00 and ranges +0.05/-0.05, 'a' gives 10.50 and 9.50; with
                    // ranges +0.30/-0.30 the offset mode gives 10.30 and 9.70.
                    if (m_GTpara.cPriceType == 'a')
                    {
                        dPriceUpperLimit = Math.Round(dInitPrice * (1 + m_GTpara.dUpperRange), iPriceDecimal);
                        dPriceLowerLimit = Math.Round(dInitPrice * (1 + m_GTpara.dLowerRange), iPriceDecimal);
                    }
                    else
                    {
                        dPriceUpperLimit = Math.Round(dInitPrice + m_GTpara.dUpperRange, iPriceDecimal);
                        dPriceLowerLimit = Math.Round(dInitPrice + m_GTpara.dLowerRange, iPriceDecimal);
                    }

                    // If a rounded grid line equals the base price, or the two lines are equal, no
                    // grid move is possible, so the run stops with a message.
                    if (GCommon.IsEqual(dInitPrice, dPriceLowerLimit) || GCommon.IsEqual(dPriceUpperLimit, dInitPrice) || GCommon.IsEqual(dPriceUpperLimit, dPriceLowerLimit))
                    {
                        //区间太小,无法交易
                        stResultMsg msg;
                        msg.actionday = kfield.ActionDay;
                        msg.time = kfield.UpdateTime;
                        msg.msg = "区间设置过小,网格交易结束";
                        Triggerfun_Result(msg);

                        break;
                    }

                    // Credit accounts may place the sell whatever they hold; other accounts need
                    // iPos to cover one lot of iVolume.
                    if (eSysType.eCredit == m_SysType)
                    {
                        // Strict bounds against dPriceMax and dPriceMin; the bar's upper limit is
                        // inclusive and its lower limit exclusive.
                        if (dPriceUpperLimit < m_GTpara.dPriceMax
                            && dPriceUpperLimit > m_GTpara.dPriceMin
                            && dPriceUpperLimit <= kfield.UpperlimitPrice
                            && dPriceUpperLimit > kfield.LowerlimitPrice
                            )
                        {
                            //price in range
                            order.direction = false;
                            order.limitprice = dPriceUpperLimit;
                            m_GTOrders.Add(order);
                            m_GTAllOrders.Add(order);
                        }
                    }
                    else
                    {
                        if (order.volume <= iPos)
                        {
                            //仓位允许情况下卖
                            if (dPriceUpperLimit < m_GTpara.dPriceMax
                                && dPriceUpperLimit > m_GTpara.dPriceMin
                                && dPriceUpperLimit <= kfield.UpperlimitPrice
                                && dPriceUpperLimit > kfield.LowerlimitPrice
                                )
                            {
                                //price in range
                                order.direction = false;
                                order.limitprice = dPriceUpperLimit;
                                m_GTOrders.Add(order);
                                m_GTAllOrders.Add(order);
                            }
                        }
                    }


                    // The buy side is tried for both account types. If neither side is in range
                    // the list stays empty and a new grid is tried on the next bar.
                    if (dPriceLowerLimit < m_GTpara.dPriceMax 
                        && dPriceLowerLimit > m_GTpara.dPriceMin 
                        && dPriceLowerLimit <= kfield.UpperlimitPrice
                        && dPriceLowerLimit > kfield.LowerlimitPrice
                        )
                    {
                        //price in range
                        order.direction = true;
                        order.limitprice = dPriceLowerLimit;
                        m_GTOrders.Add(order);
                        m_GTAllOrders.Add(order);
                    }
                }

                // Walking backwards visits the buy, which was added last, before the sell. The
                // loop breaks after the first fill, so each bar produces at most one grid trade.
                for (int j = m_GTOrders.Count - 1; j >= 0; --j)
                {
                    order = m_GTOrders[j];

                    if (order.syscode != kData.InstrumentID)
                        continue;

                    // A buy fills when the price falls to or below its limit, and a sell when the
                    // price rises to or above it. The trade is recorded at the limit price, not at
                    // the bar price.
                    if ((order.direction && kfield.LastPrice <= order.limitprice)      //买
                        || (!order.direction && kfield.LastPrice >= order.limitprice)) //卖
                    {
                        bTrade = true;

                        //生成成交
                        stSimTrade trade;
                        trade.orderday = order.actionday;
                        trade.actionday = kfield.ActionDay;
                        trade.direction = order.direction;
                        trade.limitprice = order.limitprice;      //dPriceUpperLimit
                        trade.syscode = order.syscode;
                        trade.ordertime = order.ordertime;
                        trade.tradetime = kfield.UpdateTime;
                        trade.volume = order.volume;

                        //PUSH TO FRONT
                        this.Invoke(new EventHandler(delegate
                        {
                            cmd = "Trigger_Trade('" + HttpUtility.JavaScriptStringEncode(JsonConvert.SerializeObject(trade)) + "')";
                            ExecuteScript(ref cmd);
                            iTrade++;
                        }));

                        // Remove drops the first equal value, and the updated copy with trade time
                        // and end day is appended, so finished orders move to the end of the
                        // history.
                        m_GTOrders.Remove(order);
                        m_GTAllOrders.Remove(order);
                        order.tradetime = kfield.UpdateTime;
                        order.endday = kfield.ActionDay;
                        m_GTAllOrders.Add(order);

                        // The next grid is centred on the fill price. For example, a buy filled at
                        // 9.50 with ranges +0.10/-0.10 in mode 'a' gives 10.45 and 8.55.
                        dInitPrice = trade.limitprice;

                        //生成新委托
                        if(trade.direction)
                        {
                            iPosCounter += trade.volume;
                            iPos += trade.volume;
                            // With iVolume 100 and iNetBuyVolume 300, the third net buy fill ends
                            // the run; that fill has already been pushed to the page.
                            if (iPosCounter >= m_GTpara.iNetBuyVolume)
                            {
                                stResultMsg msg;
                                msg.actionday = kfield.ActionDay;
                                msg.time = kfield.UpdateTime;
                                msg.msg = "累计净买量大于等于设置的最大净买量,网格交易结束";
                                Triggerfun_Result(msg);

                                bEnd = true;
                                break;
                            }
                        }
                        else
                        {
                            iPosCounter -= trade.volume;
                            iPos -= trade.volume;
                            // Sells count as negative, so with lots of 100 and iNetSellVolume 200
                            // the run ends when the counter reaches -200.
                            if (iPosCounter <= -m_GTpara.iNetSellVolume)
                            {
                                stResultMsg msg;
                                msg.actionday = kfield.ActionDay;
                                msg.time = kfield.UpdateTime;
                                msg.msg = "累计净卖量大于等于设置的最大净卖量,网格交易结束";
                                Triggerfun_Result(msg);

                                bEnd = true;
                                break;
                            }
                        }
                    }
                    if (bTrade)
                        break; //三个迭代赋值没有考虑一日多次交易,或一日一买一卖,优先级为买
                }

                // bEnd leaves the outer loop after the limit message, and the closing pushes below
                // still run.
                if (bEnd)
                    break;

                // After a fill, the surviving opposite order is recorded as cancelled at this bar
                // and the working list is emptied, so the next bar rebuilds the grid.
                if (bTrade)
                {
                    if (m_GTOrders.Count() > 0)
                    {
                        stSimOrder od = m_GTOrders[0];
                        m_GTAllOrders.Remove(od);
                        od.canceltime = kfield.UpdateTime;
                        od.endday = kfield.ActionDay;
                        m_GTAllOrders.Add(od);
                        m_GTOrders.Clear();
                    }
                }

                //判断持仓
                if (m_GTpara.cDaily == 'a')     //1)当天结束的时候只要持仓不是0,就以最后一分钟这个点位以当前价格平仓,
                                                            //2)如果当日结束的时候持仓还是0 ,就随意挂一买一卖, 不成交撤销
                {
                    // Acts only on a day's last bar, meaning the final bar overall or one whose
                    // next bar has a different ActionDay.
                    if (iPosCounter != 0)
                    {
                        if (i == kData.Fields.Count() - 1 || kfield.ActionDay != kData.Fields[i + 1].ActionDay)
                        {
                            // Closes the whole net counter at the bar's last price. The order goes
                            // into history already filled, and the counter returns to zero; a
                            // counter of +200 gives a sell of 200.
                            if (iPosCounter > 0)   //市价卖出
                            {
                                stSimTrade trade;

                                stSimOrder od;
                                od.syscode = kData.InstrumentID;
                                od.direction = false;
                                od.limitprice = kfield.LastPrice;
                                od.volume = iPosCounter;
                                od.ordertime = kfield.UpdateTime;
                                od.canceltime = "";
                                od.actionday = kfield.ActionDay;
                                od.tradetime = kfield.UpdateTime;
                                od.endday = kfield.ActionDay;
                                m_GTAllOrders.Add(od);

                                trade.orderday = od.actionday;
                                trade.actionday = od.actionday;
                                trade.direction = od.direction;
                                trade.limitprice = od.limitprice;
                                trade.syscode = od.syscode;
                                trade.ordertime = od.ordertime;
                                trade.tradetime = od.ordertime;
                                trade.volume = od.volume;

                                //PUSH TO FRONT
                                this.Invoke(new EventHandler(delegate
                                {
                                    cmd = "Trigger_Trade('" + HttpUtility.JavaScriptStringEncode(JsonConvert.SerializeObject(trade)) + "')";
                                    ExecuteScript(ref cmd);
                                    iTrade++;
                                }));

                                iPosCounter -= trade.volume;
                                iPos -= trade.volume;
                            }
                            else //市价买入
                            {
                                // Mirror case: a counter of -100 gives a buy of 100 at the bar's
                                // price.
                                stSimTrade trade;

                                stSimOrder od;
                                od.syscode = kData.InstrumentID;
                                od.direction = true;
                                od.limitprice = kfield.LastPrice;
                                od.volume = -iPosCounter;
                                od.ordertime = kfield.UpdateTime;
                                od.canceltime = "";
                                od.actionday = kfield.ActionDay;
                                od.tradetime = kfield.UpdateTime;
                                od.endday = kfield.ActionDay;
                                m_GTAllOrders.Add(od);

                                trade.orderday = od.actionday;
                                trade.actionday = od.actionday;
                                trade.direction = od.direction;
                                trade.limitprice = od.limitprice;
                                trade.syscode = od.syscode;
                                trade.ordertime = od.ordertime;
                                trade.tradetime = od.ordertime;
                                trade.volume = od.volume;

                                //PUSH TO FRONT
                                this.Invoke(new EventHandler(delegate
                                {
                                    cmd = "Trigger_Trade('" + HttpUtility.JavaScriptStringEncode(JsonConvert.SerializeObject(trade)) + "')";
                                    ExecuteScript(ref cmd);
                                    iTrade++;
                                }));

                                iPosCounter += trade.volume;
                                iPos += trade.volume;
                            }
                        }
                    }
                }
            }

            //trade end
            cmd = "Trigger_Trade('END')";
            // Trade pushes use blocking Invoke, so iTrade is complete when it is logged after this
            // END marker.
            ExecuteScript(ref cmd);
            LOG(cmd+";"+iTrade.ToString());

            //insert all orders
            m_GTAllOrders.ForEach(od =>
            {
                // Orders are sent in history order, which puts finished orders in the order they
                // ended, after those still untouched.
                this.Invoke(new EventHandler(delegate
                {
                    cmd = "Trigger_Order('" + HttpUtility.JavaScriptStringEncode(JsonConvert.SerializeObject(od)) + "')";
                    ExecuteScript(ref cmd);
                    iOrder++;
                }));
            });

            //order end
            cmd = "Trigger_Order('END')";
            // Closing marker for the order list, sent after every Trigger_Order call has
            // completed.
            ExecuteScript(ref cmd);
            LOG(cmd+";"+iOrder.ToString());
        }
    }


    /// <summary>
    /// Object exposed to the page as window_external. Each public method can be called from
    /// JavaScript and forwards to the owning control, deserializing stNewGridTrade from JSON text
    /// where needed.
    /// </summary>
    class Callback_UC16
    {
        CefSharp.WinForms.ChromiumWebBrowser _instanceBrowser = null;
        UserControl16 _instanceMainForm = null;

        public Callback_UC16(CefSharp.WinForms.ChromiumWebBrowser originalBrowser, UserControl16 mainForm)
        {
            _instanceBrowser = originalBrowser;
            _instanceMainForm = mainForm;
        }

        /// <summary>
        /// Starts the subscription-based backtest; its results arrive later through Triggerfun_K.
        /// </summary>
        public void Page_NewGridTrade(string jsonstr)
        {
            stNewGridTrade para = JsonConvert.DeserializeObject<stNewGridTrade>(jsonstr);
            _instanceMainForm.Page_NewGridTrade(para);
        }


        public void Page_CopyParameter(string jsonstr)
        {
            _instanceMainForm.Page_CopyParameter(jsonstr);
        }

        /// <summary>
        /// Starts the bar-file backtest; weburl is passed on unchanged, and the control validates
        /// it.
        /// </summary>
        public void Page_NewGridTrade2(string jsonstr, string weburl)
        {
            stNewGridTrade para = JsonConvert.DeserializeObject<stNewGridTrade>(jsonstr);
            _instanceMainForm.Page_NewGridTrade2(para, weburl);
        }
    }
}
