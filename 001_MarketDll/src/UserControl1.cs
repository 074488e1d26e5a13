/*
 * Hosts a Chromium page loaded from a local index.html and connects it to market data and host
 * callbacks. The constructor starts two TelnetUtility connections and then calls Navigate, which
 * puts instrument lists, server settings, system nodes and display flags into the query string and
 * registers a Callback_UC1 holding this control as "window_external". Incoming data from the
 * connections, from GCommon and from cOrderMark goes through Triggerfun_* methods. Each one queues
 * a call to a global page function with BeginInvoke, and does nothing until m_bReady is set by the
 * first completed load. The Page_* methods take requests from the page side. They either change
 * quote subscriptions (index lists, portfolio, option chains, K-line and intraday history) or pass
 * the request to a delegate given to the constructor. Exit unsubscribes the current option chain,
 * shuts down both connections and the order marks, and drops the browser reference.
 */
using CefSharp;
using CefSharp.WinForms;
using MarketDll.Network;
using MarketLite.Network;
using Service;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using MarketDll.OrderMark;
using Newtonsoft.Json;
namespace MarketDll
{
    /// <summary>
    /// 封装网页，注册WINDOWS精灵
    /// </summary>

    public class UserControl1 : UserControl
    {

        /// <summary>
        /// False until the first LoadingStateChanged that reports loading finished. Nearly every
        /// push method returns at once while it is false, so data arriving earlier is dropped
        /// rather than queued. Navigate clears it again before it creates the browser.
        /// </summary>
        private bool                                        m_bReady;
        /// <summary>
        /// Identifier of this control, given by the host. It is passed to m_OrderMark.Init and
        /// m_OrderMark.Exit and shows up in log lines.
        /// </summary>
        private int                                         m_ID;
        private Market                                      m_parent = null;
        private stMarketPara                                m_para;
        private stConfig                                    m_Config;
        private ChromiumWebBrowser                          webBrowser1;
        private readonly TelnetUtility                      m_telnetutil = new TelnetUtility();
        private readonly TelnetUtility                      m_telnetutilPortfolio = new TelnetUtility();
        /// <summary>
        /// Static, so it is one lock shared by all instances. Only Triggerfun_M2 takes it, and it
        /// covers the ready check and the queueing, not the script run.
        /// </summary>
        private readonly static object                      m_lockM2 = new object();
        /// <summary>
        /// Host delegates, all set once in the constructor. Any of them may be null; every place
        /// that calls one first checks for null.
        /// </summary>
        private Rtn_ClickPrice                              m_RtnClickPrice = null;
        private Rtn_CancelOrder                             m_RtnCancelOrder = null;
        private Rtn_CancelOrderAll                          m_RtnCancelOrderAll = null;
        private Rtn_ChangeOrder                             m_RtnChangeOrder = null;
        private Rtn_OrderToTradeAll                         m_RtnOrderToTradeAll = null;

        private Rtn_OrderToTrade                            m_RtnOrderToTrade = null;
        private Rtn_Market_Ready                            m_RtnMarketReady = null;
        private Rtn_KeyDown                                 m_RtnKeyDown = null;
        private Rtn_Setting                                 m_RtnSetting = null;
        private Rtn_SetShow                                 m_RtnSetShow = null;
        private Rtn_Market_SendMsg                          m_RtnSendMsg = null;
        private Rtn_Market_QryHistoryTrade                  m_RtnQryHistoryTrade = null;
        private Rtn_Market_SubPosition                      m_RtnSubPosition = null;
        private Rtn_Market_UnSubPosition                    m_RtnUnSubPosition = null;
        private Rtn_Market_CQCReq                           m_RtnMarket_CQCReq = null;
        /// <summary>
        /// Order and trade mark store. The load handler calls Init with this control's ID and the
        /// three mark push methods. SwitchSubscribe_OrderTrade moves its subscription from one
        /// syscode to the next, and Exit releases it.
        /// </summary>
        private cOrderMark                                  m_OrderMark = null;
        /// <summary>
        /// Parsed from para.sIndex_InstrumentIDArray by splitting on ','. The four Get*Array
        /// helpers emit one entry per element in this order, so the arrays they build line up index
        /// by index.
        /// </summary>
        private List<string>                                m_IndexInstrumentList = new List<string>();
        /// <summary>
        /// Underlying ids for the option pages, parsed from para.sOption_InstrumentIDArray. The
        /// load handler skips any entry without a '.' after its first character.
        /// </summary>
        private List<string>                                m_OptionStockList = new List<string>();
        /// <summary>
        /// Maps each underlying in m_OptionStockList to the set of option sysCodes found for it at
        /// page load. The whole set is subscribed or unsubscribed when the page switches
        /// underlyings. Because it is a HashSet, a repeated sysCode is stored once.
        /// </summary>
        private Dictionary<string, HashSet<string>>                m_OptionTemplateMap = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// Underlying whose option chain is currently subscribed on m_telnetutil. It stays empty
        /// until Page_OptionChangeStock accepts one.
        /// </summary>
        private string m_OptionLastStock = "";
        /// <summary>
        /// Syscodes subscribed through Page_Subscribe. The next request is compared against this
        /// list.
        /// </summary>
        private List<string> m_LastSubList = new List<string>();
        /// <summary>
        /// Scratch lists for Page_Subscribe, cleared at the start of each call.
        /// </summary>
        private List<string> m_s_newlist = new List<string>();
        private List<string> m_s_sublist = new List<string>();
        private List<string> m_s_unsublist = new List<string>();
        /// <summary>
        /// Syscode whose order marks are subscribed in m_OrderMark. It starts empty, so the first
        /// switch passes an empty string to Unsubscribe.
        /// </summary>
        private string m_LastSelectSyscode = "";
        /// <summary>
        /// Scratch lists for the portfolio subscribe and unsubscribe requests. They are cleared
        /// before each parse.
        /// </summary>
        private List<string> m_portfolio_list = new List<string>();
        private List<string> m_portfolio_unlist = new List<string>();
        /// <summary>
        /// Module name from the previous Page_ModuleChange. It is used to notice when the page
        /// leaves "optionlist".
        /// </summary>
        private string m_LastModule = "";
        /// <summary>
        /// Set when a user id is known, either by the constructor or by UserLogin. Navigate then
        /// adds sUserID to the URL, and the load handler replays the login to the page.
        /// </summary>
        private bool m_bUserID = false;
        private Int32 m_iUserID = 0;
        /// <summary>
        /// Order matters here. m_parent must be set before the connections read its server config.
        /// m_para, m_Config, the user id and m_IndexInstrumentList must all be filled before
        /// Navigate, because Navigate builds the URL from them. Navigate therefore comes last.
        /// </summary>
        public UserControl1(stMarketPara para, stConfig config, int id, Rtn_ClickPrice rtn_clickprice, cOrderMark mark,Market parent,Rtn_CancelOrder rtn_cancelorder,Rtn_ChangeOrder rtn_changeorder,Rtn_KeyDown rtn_keydown,Rtn_Setting rtn_setting, Rtn_CancelOrderAll rtn_CancelOrderAll, Rtn_OrderToTradeAll rtn_OrderToTradeAll, Rtn_OrderToTrade rtn_OrderToTrade,Rtn_SetShow rtn_SetShow, Rtn_Market_Ready rtn_Market_Ready, Rtn_Market_SendMsg rtn_SendMsg, Rtn_Market_QryHistoryTrade rtn_QryHistoryTrade, Rtn_Market_SubPosition rtn_Market_SubPosition, Rtn_Market_UnSubPosition rtn_Market_UnSubPosition, Rtn_Market_CQCReq rtn_Market_CQCReq,bool bUserID,int iUserID)
        {
            LOG("初始化开始");
            m_parent = parent;

            // m_telnetutil carries history, M2 and K data; m_telnetutilPortfolio carries only portfolio M2
            // updates, so subscriptions on one never touch the other. Both take the id argument,
            // because m_ID is not yet assigned.
            m_telnetutil.Init(m_parent.GetMarketServerConfig(), new TriggerPara(0, Triggerfun_M_History, Triggerfun_M2, Triggerfun_K, eTriggerSource.Market),id);
            m_telnetutilPortfolio.Init(m_parent.GetMarketServerConfig(), new TriggerPara(0, null, Triggerfun_M2_Portfolio, null, eTriggerSource.Market), id);
            LOG("[数据接口" + m_telnetutilPortfolio.GetID().ToString()+"]用于自选股");

            m_ID = id;
            m_para = para;
            m_Config = config;

            m_RtnCancelOrderAll = rtn_CancelOrderAll;
            m_RtnOrderToTradeAll = rtn_OrderToTradeAll;
            m_RtnOrderToTrade = rtn_OrderToTrade;
            m_RtnSetShow = rtn_SetShow;
            m_RtnMarketReady = rtn_Market_Ready;
            m_RtnSendMsg = rtn_SendMsg;
            m_RtnQryHistoryTrade = rtn_QryHistoryTrade;
            m_RtnSubPosition = rtn_Market_SubPosition;
            m_RtnUnSubPosition = rtn_Market_UnSubPosition;
            m_RtnMarket_CQCReq = rtn_Market_CQCReq;

            m_RtnClickPrice = rtn_clickprice;
            m_RtnCancelOrder = rtn_cancelorder;
            m_RtnChangeOrder = rtn_changeorder;
            m_RtnKeyDown = rtn_keydown;
            m_RtnSetting = rtn_setting;

            m_OrderMark = mark;

            // When bUserID is false, the fields keep false and 0 and iUserID is ignored.
            if(bUserID)
            {
                m_bUserID = bUserID;
                m_iUserID = iUserID;
            }

            // No push reaches the page before Navigate's browser has loaded.
            m_bReady = false;

         

            InitializeComponent();

            // Must run before Navigate, since GetTimeFrameArray and the other array helpers read
            // this list.
            GCommon.StringToList(para.sIndex_InstrumentIDArray, ref m_IndexInstrumentList, ',');

            GCommon.StringToList(m_para.sOption_InstrumentIDArray, ref m_OptionStockList, ',');

            LOG("OptionArray:" + m_para.sOption_InstrumentIDArray);

            // If the HTML file is missing, Navigate returns without a browser. m_bReady then never
            // becomes true, so every push is dropped for this control's lifetime.
            Navigate();

            LOG("初始化结束");
        }

        /// <summary>
        /// Re-reads the parent's current server config and gives the same value to both
        /// connections. Existing subscriptions are left to TelnetUtility.ModifyConfig.
        /// </summary>
        public void ModifyMarketServer()
        {
            m_telnetutil.ModifyConfig(m_parent.GetMarketServerConfig());
            m_telnetutilPortfolio.ModifyConfig(m_parent.GetMarketServerConfig());
        }

        /// <summary>
        /// Builds a comma-joined list of reference prices, one slot per index instrument. It tries
        /// the stock previous close first and then the futures pre-settlement price. If both fail,
        /// the slot is left empty and a log line is written, so later slots keep their positions.
        /// Example: for [A, B] where A has a previous close of 3.5 and B has neither price, i=1
        /// appends "3.5" and then ","; i=2 appends nothing, so the result is "3.5,".
        /// </summary>
        private string GetPrePriceArray()
        {
            StringBuilder prices = new StringBuilder();
            string price = "";
            for (int i = 1; i <= m_IndexInstrumentList.Count; i++ )
            {
                price = "";
                if (GCommon.BaseData_GetStockPreClosePrice(m_IndexInstrumentList[i-1], ref price))
                    prices.Append(price);
                else if (GCommon.BaseData_GetFuturePreSettlementPrice(m_IndexInstrumentList[i-1], ref price))
                    prices.Append(price);
                else
                    LOG("GetPrePriceArray Error:"+m_IndexInstrumentList[i-1]);
                // The loop counts from 1, so i < Count is true for every entry but the last, and
                // the separator goes only between entries. An empty list returns "".
                if (i < m_IndexInstrumentList.Count)
                    prices.Append(",");
            }
            return prices.ToString();
        }

        /// <summary>
        /// Same 1-based join as GetPrePriceArray, using each instrument's price decimal count.
        /// Decimals 2 and 3 give "2,3".
        /// </summary>
        private string GetPriceDecimalArray()
        {
            StringBuilder array = new StringBuilder();
            for (int i = 1; i <= m_IndexInstrumentList.Count; i++)
            {
                array.Append(GCommon.BaseData_GetPriceDecimal(m_IndexInstrumentList[i - 1]));
                if (i < m_IndexInstrumentList.Count)
                    array.Append(",");
            }
            return array.ToString();
        }
        /// <summary>
        /// Comma-joined raw time frames, one per index instrument, in list order.
        /// </summary>
        private string GetTimeFrameArray()
        {
            StringBuilder array = new StringBuilder();
            for (int i = 1; i <= m_IndexInstrumentList.Count; i++)
            {
                array.Append(GCommon.BaseData_GetTimeFrame_Raw(m_IndexInstrumentList[i - 1]));
                if (i < m_IndexInstrumentList.Count)
                    array.Append(",");
            }
            return array.ToString();
        }
        /// <summary>
        /// Comma-joined product ids, one per index instrument, in list order.
        /// </summary>
        private string GetProductIDArray()
        {
            StringBuilder array = new StringBuilder();
            for (int i = 1; i <= m_IndexInstrumentList.Count; i++)
            {
                array.Append(GCommon.BaseData_GetProductId(m_IndexInstrumentList[i - 1]));
                if (i < m_IndexInstrumentList.Count)
                    array.Append(",");
            }
            return array.ToString();
        }
        /// <summary>
        /// Builds a file path under the DLL directory followed by a query string for the page. Ids,
        /// system nodes and bools are appended as they are. Names, the server path and every sURLn
        /// setting go through UrlEncode. The method then creates the browser, docks it, and
        /// registers the page-facing callback object.
        /// </summary>
        private void Navigate()
        {
            StringBuilder path = new StringBuilder(GCommon.GetDllPath());
            path.Append("\\html\\index\\index.html");

            // Without the file no browser is created, so webBrowser1 stays null and the control
            // shows nothing.
            if (!System.IO.File.Exists(path.ToString()))
            {
                LOG("File Error: " + path.ToString());
                return;
            }

            path.Append("?");
            path.Append("sIndex_InstrumentIDArray=" + m_para.sIndex_InstrumentIDArray);
            path.Append("&sIndex_InstrumentNameArray=" + HttpUtility.UrlEncode(m_para.sIndex_InstrumentNameArray));
            path.Append("&sIndex_Timeframe=" + GetTimeFrameArray());
            path.Append("&sIndex_ProductId=" + GetProductIDArray());
            path.Append("&sIndex_Preprice=" + GetPrePriceArray());
            path.Append("&sIndex_PriceDecimal=" + GetPriceDecimalArray());
            path.Append("&sOption_InstrumentIDArray=" + m_para.sOption_InstrumentIDArray);
            path.Append("&sOption_InstrumentNameArray=" + HttpUtility.UrlEncode(m_para.sOption_InstrumentNameArray));
            path.Append("&sUserDefault_InstrumentIDArray=" + m_para.sUserDefault_InstrumentIDArray);
            path.Append("&sUserDefault_InstrumentNameArray=" + HttpUtility.UrlEncode(m_para.sUserDefault_InstrumentNameArray));

            path.Append("&sServerPath=" + HttpUtility.UrlEncode(m_parent.GetSetting().sServerPath));

            path.Append("&sStockSysNode=" + m_parent.GetSysNode(eSysType.eStock).ToString());
            path.Append("&sCreditSysNode=" + m_parent.GetSysNode(eSysType.eCredit).ToString());
            path.Append("&sCtpSysNode=" + m_parent.GetSysNode(eSysType.eCtp).ToString());

            path.Append("&sURL1=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL1));
            path.Append("&sURL2=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL2));
            path.Append("&sURL3=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL3));
            path.Append("&sURL4=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL4));
            path.Append("&sURL5=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL5));
            path.Append("&sURL6=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL6));
            path.Append("&sURL7=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL7));
            path.Append("&sURL8=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL8));
            path.Append("&sURL9=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL9));
            path.Append("&sURL10=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL10));
            path.Append("&sURL11=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL11));
            path.Append("&sURL12=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL12));
            path.Append("&sURL13=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL13));
            path.Append("&sURL14=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL14));
            path.Append("&sURL15=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL15));
            path.Append("&sURL16=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL16));
            path.Append("&sURL17=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL17));
            path.Append("&sURL18=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL18));
            path.Append("&sURL19=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL19));
            path.Append("&sURL20=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL20));
            path.Append("&sURL21=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL21));
            path.Append("&sURL22=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL22));
            path.Append("&sURL23=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL23));
            path.Append("&sURL24=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL24));
            path.Append("&sURL25=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL25));
            path.Append("&sURL27=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL27));

            // bool.ToString yields "True" or "False", so the page receives those words.
            path.Append("&sConfig_ShowOrderTrade_Stock=" + m_Config.bShowOrderTrade_Stock.ToString());
            path.Append("&sConfig_ShowOrderTrade_Ctp=" + m_Config.bShowOrderTrade_Ctp.ToString());
            path.Append("&sConfig_ShowOrderTrade_Credit=" + m_Config.bShowOrderTrade_Credit.ToString());
            path.Append("&sConfig_ShowOrderTrade_Option=" + m_Config.bShowOrderTrade_Option.ToString());

            path.Append("&sConfig_ShowPosition_Stock=" + m_Config.bShowPosition_Stock.ToString());
            path.Append("&sConfig_ShowPosition_Ctp=" + m_Config.bShowPosition_Ctp.ToString());
            path.Append("&sConfig_ShowPosition_Credit=" + m_Config.bShowPosition_Credit.ToString());
            path.Append("&sConfig_ShowPosition_Option=" + m_Config.bShowPosition_Option.ToString());

            path.Append("&sURL29=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL29));

            path.Append("&sURL30=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL30));
            path.Append("&sURL31=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL31));
            path.Append("&sURL32=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL32));
            path.Append("&sURL33=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL33));
            path.Append("&sURL36=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL36));
            path.Append("&sURL37=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL37));
            path.Append("&sURL38=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL38));
            path.Append("&sURL39=" + HttpUtility.UrlEncode(m_parent.GetSetting().sURL39));
            // The parameter is present only when a user id is known; otherwise the page gets no
            // sUserID at all.
            if (m_bUserID)
            {
                path.Append("&sUserID=" + m_iUserID.ToString());
                LOG("用户预存UserID=" + m_iUserID.ToString());
            }

            // Reset before the new browser exists, so pushes are dropped until this browser's
            // first load completes.
            m_bReady = false;
            webBrowser1 = new ChromiumWebBrowser(path.ToString());

            this.Controls.Add(webBrowser1);

            webBrowser1.Dock = DockStyle.Fill;

            webBrowser1.LoadingStateChanged += webBrowser1_LoadingStateChanged;
            BrowserSettings browserSettings = new BrowserSettings();
            browserSettings.FileAccessFromFileUrls = CefState.Enabled;
            browserSettings.UniversalAccessFromFileUrls = CefState.Enabled;

            webBrowser1.BrowserSettings = browserSettings;
            webBrowser1.DownloadHandler = new DownloadHandler();

            // CamelCaseJavascriptNames false keeps C# member names unchanged in script. The third
            // argument, true, registers the object for async binding, so page calls into
            // Callback_UC1 return promises.
            BindingOptions bo = new BindingOptions();
            bo.CamelCaseJavascriptNames = false;
            webBrowser1.JavascriptObjectRepository.Register("window_external", new Callback_UC1(webBrowser1, this),true,bo);
        }

        /// <summary>
        /// Handles only the first completed load. m_bReady is set before anything else because
        /// every Triggerfun_* called below returns early otherwise. Any later reload finds m_bReady
        /// already true and skips all of this. The steps run in order: replay the login, push
        /// config differences, start order marks, push the option templates and a terminator, then
        /// raise the ready callback.
        /// </summary>
        private void webBrowser1_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if(!e.IsLoading && !m_bReady)
            {
                m_bReady = true;

                LOG("页面加载完成:" + m_ID);

                // UserLogin may have run before the page was ready and been dropped; this is where
                // that id reaches the page.
                if(m_bUserID)
                {
                    Triggerfun_UserLogin(m_iUserID);

                    LOG("加载时设置UserLogin:" + m_iUserID);
                }


                // Triggerfun_ChangeConfig compares against m_Config, which is already in the URL.
                // So only flags that changed since construction are sent, and m_Config is then
                // replaced.
                Triggerfun_ChangeConfig(m_parent.GetConfig());

               

                m_OrderMark.Init(m_ID,Triggerfun_TradeMark,Triggerfun_AddOrderMark,Triggerfun_RemoveOrderMark);

                // tt is reused for every option. Its fields are overwritten per option, and
                // stockid changes per underlying.
                stOptionTT tt = default(stOptionTT);
                BaseData_instrument inst = default(BaseData_instrument);
                List<BaseData_futures_options> futuresOptions = new List<BaseData_futures_options>();
                List<BaseData_etf_options> etfOptions = new List<BaseData_etf_options>();
                int optionCount = 0;
                foreach (var stock in m_OptionStockList)
                {
                    // IndexOf <= 0 rejects both a missing '.' and a leading '.'. For "ABC.SH",
                    // contractId below becomes "ABC".
                    if (stock.IndexOf('.') <= 0)
                    {
                        LOG("IndexOf Error:" + m_para.sOption_InstrumentIDArray + ";" + stock);
                        continue;
                    }

                    string contractId = stock.Substring(0, stock.IndexOf('.'));
                    tt.stockid = stock;
                    futuresOptions.Clear();
                    etfOptions.Clear();
                    // The entry is created even if no options are found, so Page_OptionChangeStock
                    // will still accept this underlying and subscribe an empty set.
                    if (!m_OptionTemplateMap.ContainsKey(stock))
                        m_OptionTemplateMap.Add(stock, new HashSet<string>());

                    //股指期权按品种取模板，其余按ETF合约取模板
                    string product = null;
                    // These three underlyings take their option list from futures options on
                    // exchange "CFFEX", filtered by the product code chosen here. Every other
                    // underlying uses ETF options looked up by contractId.
                    if (stock == "000300.SH")
                        product = "IO_o";
                    else if (stock == "000016.SH")
                        product = "HO_o";
                    else if (stock == "000852.SH")
                        product = "MO_o";

                    if (product != null)
                    {
                        GCommon.BaseData_GetFuturesOptionsByExchangeId("CFFEX", ref futuresOptions, product);
                        foreach (var option in futuresOptions)
                        {
                            tt.expiredate = option.expireDate;
                            tt.strikePrice = option.strikePrice;
                            tt.optionstype = option.optionsType;
                            tt.optionid = option.sysCode;
                            // The name falls back to the sysCode when no instrument record exists.
                            if (GCommon.BaseData_GetInstrumentRecordbySysCode(tt.optionid, ref inst))
                                tt.optionname = inst.instrumentName;
                            else
                                tt.optionname = tt.optionid;
                            // Each option is queued to the page as soon as it is read. optionCount
                            // totals all options over all underlyings.
                            Triggerfun_TT(tt);
                            optionCount++;
                            m_OptionTemplateMap[stock].Add(tt.optionid);
                        }
                    }
                    else
                    {
                        GCommon.BaseData_GetEtfOptionsByContractId(contractId, ref etfOptions);
                        foreach (var option in etfOptions)
                        {
                            tt.expiredate = option.expireDate;
                            tt.strikePrice = option.strikePrice;
                            tt.optionstype = option.optionsType;
                            tt.optionid = option.sysCode;
                            if (GCommon.BaseData_GetInstrumentRecordbySysCode(tt.optionid, ref inst))
                                tt.optionname = inst.instrumentName;
                            else
                                tt.optionname = tt.optionid;
                            Triggerfun_TT(tt);
                            optionCount++;
                            m_OptionTemplateMap[stock].Add(tt.optionid);
                        }
                    }
                }
                // Logs the total option count over the number of configured underlyings.
                LOG("期权配置参数共" + optionCount + "/" + m_OptionStockList.Count.ToString() + "条");

                // A final Trigger_TT with an empty stockid follows all templates. Its other fields
                // still hold the last option's values, or the defaults if none was found.
                tt.stockid = "";
                Triggerfun_TT(tt);

                // Triggerfun_TT only queues scripts with BeginInvoke, so this callback can run
                // before the page has received them.
                if (null != m_RtnMarketReady)
                    m_RtnMarketReady();
            }
        }

        /// <summary>
        /// Sends a table one row per script call. The third argument is '1' for the last row and
        /// '0' otherwise. All queued delegates share the captured counter i; they run one at a time
        /// in queue order on the UI thread, and each increments i, so only the last one sees i ==
        /// iCount. For 3 rows the flags are '0', '0', '1'. An empty list queues nothing, so the
        /// page gets no '1' for that table.
        /// </summary>
        private void Triggerfun_BaseData(string table, ref List<string> list)
        {
            if (!m_bReady)
                return;
            // A null list returns without a log line.
            if (list == null)
                return;

            int iCount = list.Count();
            int i = 0;
            foreach (var item in list)
            {
                // Each delegate captures its own item string, so callers may clear or reuse their
                // list after this returns.
                BeginInvoke(new EventHandler(delegate
                {
                    string script;
                    i++;

                    if (i== iCount)
                        script = "Trigger_BaseData('" + JsArg(table) + "','" + JsArg(item) + "','1')";
                    else
                        script = "Trigger_BaseData('" + JsArg(table) + "','" + JsArg(item) + "','0')";
       
                    ExecuteScript(ref script);
                }));
            }
            LOG("基础数据推送:" + table + ";" + iCount.ToString());
        }

        /// <summary>
        /// The numbers are written with ToString and not escaped. The char exchange id and the text
        /// fields go through JsArg.
        /// </summary>
        public void Triggerfun_VAOnRtnEffectPriceMarketData(char ExchangeID, string SecurityID, double LastPrice, Int64 TradeVol, double TradeTurnover, string UpdateTime, Int32 UpdateMillisec)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script;

                script = "Trigger_VAOnRtnEffectPriceMarketData('" + JsArg(ExchangeID) 
                    + "','" + JsArg(SecurityID) 
                    + "','" + LastPrice.ToString() 
                    + "','" + TradeVol.ToString() 
                    + "','" + TradeTurnover.ToString() 
                    + "','" + JsArg(UpdateTime) 
                    + "','" + UpdateMillisec.ToString() + "')";
                ExecuteScript(ref script);
            }));
        }

        /// <summary>
        /// Same argument order and encoding as the price variant; only the page function differs.
        /// </summary>
        public void Triggerfun_VAOnRtnEffectVolumeMarketData(char ExchangeID, string SecurityID, double LastPrice, Int64 TradeVol, double TradeTurnover, string UpdateTime, Int32 UpdateMillisec)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script;

                script = "Trigger_VAOnRtnEffectVolumeMarketData('" + JsArg(ExchangeID)
                    + "','" + JsArg(SecurityID)
                    + "','" + LastPrice.ToString()
                    + "','" + TradeVol.ToString()
                    + "','" + TradeTurnover.ToString()
                    + "','" + JsArg(UpdateTime)
                    + "','" + UpdateMillisec.ToString() + "')";
                ExecuteScript(ref script);
            }));
        }
        /// <summary>
        /// Receives K-line data from m_telnetutil's trigger and passes it whole as one escaped
        /// string.
        /// </summary>
        public void Triggerfun_K(string data)
        {
            if (!m_bReady)
                return;

            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_K('" + JsArg(data) + "')";

                ExecuteScript(ref script);

            }));
        }

        /// <summary>
        /// Receives intraday history from m_telnetutil, including replies to
        /// Page_QueryTodayMHistory, and passes it whole.
        /// </summary>
        public void Triggerfun_M_History(string data)
        {
            if (!m_bReady)
                return;

            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_M_History('" + JsArg(data) + "')";

                ExecuteScript(ref script);
            }));
        }
        /// <summary>
        /// Receives market snapshots from m_telnetutil, unlike Triggerfun_M2_Portfolio, which is
        /// fed by the portfolio connection.
        /// </summary>
        public void Triggerfun_M2(string marketdata)
        {
            lock (m_lockM2)
            {
                if (!m_bReady)
                    return;
                BeginInvoke(new EventHandler(delegate
                {
                    string script = "Trigger_M2('" + JsArg(marketdata) + "')";

                    ExecuteScript(ref script);
                }));
            }
        }

        /// <summary>
        /// Fed only by m_telnetutilPortfolio, so portfolio quotes reach the page through a separate
        /// page function. Unlike Triggerfun_M2, it takes no lock.
        /// </summary>
        public void Triggerfun_M2_Portfolio(string marketdata)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_M2_Portfolio('" + JsArg(marketdata) + "')";

                ExecuteScript(ref script);
            }));
        }

        /// <summary>
        /// The id is stored before it is pushed. If the page is not ready yet, the push is dropped,
        /// but the load handler later replays it because m_bUserID is now true.
        /// </summary>
        public void UserLogin(int id)
        {
            LOG("UserLogin:" + id);
            m_bUserID = true;
            m_iUserID = id;
            Triggerfun_UserLogin(id);
        }

        /// <summary>
        /// When the page is not ready, this logs and returns. It does not retry; the load handler
        /// covers the replay.
        /// </summary>
        public void Triggerfun_UserLogin(int id)
        {
            if(!m_bReady)
            {
                LOG("Triggerfun_UserLogin Fail");
                return;
            }
                
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_UserLogin('" + id.ToString() + "')";

                ExecuteScript(ref script);
            }));
        }

        /// <summary>
        /// Pushes only the logout call; the stored user id fields are left as they are.
        /// </summary>
        public void Triggerfun_UserLogout()
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_UserLogout()";

                ExecuteScript(ref script);
            }));
        }

        /// <summary>
        /// Sends a script only for the flags that differ from m_Config. Order-trade flags go to
        /// Trigger_ChangeConfig and position flags to Trigger_ChangeConfig2, each with the eSysType
        /// name as first argument. Example: if only the stock order-trade flag went from True to
        /// False, one call Trigger_ChangeConfig('eStock','False') is queued. When the page is not
        /// ready, config is not stored, so the next call still compares against the old value.
        /// </summary>
        public void Triggerfun_ChangeConfig(stConfig config)
        {
            if (!m_bReady)
                return;

            if(config.bShowOrderTrade_Stock != m_Config.bShowOrderTrade_Stock)
                BeginInvoke(new EventHandler(delegate
                {
                    string script = "Trigger_ChangeConfig('"+eSysType.eStock.ToString()+"','" + config.bShowOrderTrade_Stock.ToString() + "')";

                    ExecuteScript(ref script);
                }));


            if (config.bShowOrderTrade_Ctp != m_Config.bShowOrderTrade_Ctp)
                BeginInvoke(new EventHandler(delegate
                {
                    string script = "Trigger_ChangeConfig('"+eSysType.eCtp.ToString()+"','" + config.bShowOrderTrade_Ctp.ToString() + "')";

                    ExecuteScript(ref script);
                }));

            if (config.bShowOrderTrade_Credit != m_Config.bShowOrderTrade_Credit)
                BeginInvoke(new EventHandler(delegate
                {
                    string script = "Trigger_ChangeConfig('" + eSysType.eCredit.ToString() + "','" + config.bShowOrderTrade_Credit.ToString() + "')";

                    ExecuteScript(ref script);
                }));

            if (config.bShowOrderTrade_Option != m_Config.bShowOrderTrade_Option)
                BeginInvoke(new EventHandler(delegate
                {
                    string script = "Trigger_ChangeConfig('" + eSysType.eOption.ToString() + "','" + config.bShowOrderTrade_Option.ToString() + "')";

                    ExecuteScript(ref script);
                }));

            if (config.bShowPosition_Stock != m_Config.bShowPosition_Stock)
                BeginInvoke(new EventHandler(delegate
                {
                    string script = "Trigger_ChangeConfig2('" + eSysType.eStock.ToString() + "','" + config.bShowPosition_Stock.ToString() + "')";

                    ExecuteScript(ref script);
                }));


            if (config.bShowPosition_Ctp != m_Config.bShowPosition_Ctp)
                BeginInvoke(new EventHandler(delegate
                {
                    string script = "Trigger_ChangeConfig2('" + eSysType.eCtp.ToString() + "','" + config.bShowPosition_Ctp.ToString() + "')";

                    ExecuteScript(ref script);
                }));

            if (config.bShowPosition_Credit != m_Config.bShowPosition_Credit)
                BeginInvoke(new EventHandler(delegate
                {
                    string script = "Trigger_ChangeConfig2('" + eSysType.eCredit.ToString() + "','" + config.bShowPosition_Credit.ToString() + "')";

                    ExecuteScript(ref script);
                }));

            if (config.bShowPosition_Option != m_Config.bShowPosition_Option)
                BeginInvoke(new EventHandler(delegate
                {
                    string script = "Trigger_ChangeConfig2('" + eSysType.eOption.ToString() + "','" + config.bShowPosition_Option.ToString() + "')";

                    ExecuteScript(ref script);
                }));

            // Stored after the comparisons, so the next call compares against what was just sent.
            m_Config = config;
        }

        /// <summary>
        /// Every field is escaped. An empty stockid is the terminator the load handler sends after
        /// the last template.
        /// </summary>
        public void Triggerfun_TT(stOptionTT tt)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_TT('"+JsArg(tt.stockid) + "','" + JsArg(tt.expiredate) + "','" + JsArg(tt.strikePrice) + "','" + JsArg(tt.optionstype) + "','" + JsArg(tt.optionid) + "','" + JsArg(tt.optionname) +"')";

                ExecuteScript(ref script);

            }));
        }


        ~UserControl1()
        {

        }

        /// <summary>
        /// Prefixes the module tag and logs at level 0 through GCommon.
        /// </summary>
        private void LOG(string str)
        {
            GCommon.LOG("{行情模块}" + str, 0);
        }

        public int GetID()
        {
            return m_ID;
        }

        /// <summary>
        /// The current option chain is unsubscribed before m_telnetutil.Exit, since the connection
        /// is closed afterwards. Index and portfolio subscriptions are not unsubscribed here; they
        /// end when their connections exit. m_bReady stays true, but ExecuteScript's null check
        /// turns any later push into a no-op.
        /// </summary>
        public void Exit()
        {
            
            if(!string.IsNullOrEmpty(m_OptionLastStock) && m_OptionTemplateMap.ContainsKey(m_OptionLastStock))
                m_telnetutil.UnSubscribe_M(m_OptionTemplateMap[m_OptionLastStock].ToList());
            m_telnetutil.Exit();

            m_telnetutilPortfolio.Exit();
            m_OrderMark.Exit(m_ID);

            if (null != webBrowser1)
            {
                try
                {
                    webBrowser1 = null;
                }
                catch(Exception ex)
                {
                    LOG("退出异常:" + ex.Message);
                }

            }
            LOG("退出");
        }

        private void ExecuteScript(ref string cmd)
        {
            // Fire-and-forget: the page's result and any script error are not returned. Every
            // caller first checks m_bReady, which becomes true only after webBrowser1 was created;
            // a script still queued when Exit clears webBrowser1 is dropped.
            webBrowser1?.ExecuteScriptAsync(cmd);
        }

        /// <summary>
        /// Turns null into an empty string and escapes quotes, backslashes and control characters,
        /// so the value fits inside the single-quoted script literals built here. StringBuilder
        /// arguments pass through ToString.
        /// </summary>
        private static string JsArg(object value)
        {
            return HttpUtility.JavaScriptStringEncode(value == null ? string.Empty : value.ToString());
        }

        /// <summary>
        /// Blocks the calling thread until the script has been evaluated. The result value is
        /// discarded; a failure is only logged. It throws if the browser is disposed, and it needs
        /// webBrowser1 to be non-null.
        /// </summary>
        private void ExecuteScriptSync(ref string script)
        {
            if (webBrowser1.IsDisposed)
                throw new InvalidOperationException("浏览器已释放");

            var task = webBrowser1.EvaluateScriptAsync(script); // 非阻塞启动
            task.Wait(); // 阻塞等待
            var response = task.Result;
            if (response.Success)
            {
                // 执行成功
            }
            else
            {
                LOG("脚本执行失败: " + response.Message);
            }
        }

        /*************************************GCommon回调********************************************/
        public void Triggerfun_SetCtpCombo(ref CtpCombo data)
        {
            // Pushes the combo rows as they are, using the caller's list directly.
            Triggerfun_BaseData("ctp_combo", ref data.t_data);
        }

        /// <summary>
        /// CTP records are first turned into strings by GCommon, then sent as the "ctp_data" table.
        /// </summary>
        public void Triggerfun_SetCtpData(ref CtpData data)
        {
            List<string> list = new List<string>();
            GCommon.ToraData_CtpData_ToStringList(ref data.t_ctp,ref list);

            Triggerfun_BaseData("ctp_data", ref list);
        }

        /// <summary>
        /// Sends the ETF rows as the "etf_data" table.
        /// </summary>
        public void Triggerfun_SetETFData(ref ETFData data)
        {
            Triggerfun_BaseData("etf_data", ref data.t_etf);
            
        }

        /// <summary>
        /// The page function called here is named Triggerfun_AddPortfolio, not Trigger_ like the
        /// others.
        /// </summary>
        public void Triggerfun_AddPortfolio(string syscodelist)
        {
            if (!m_bReady)
                return;

            BeginInvoke(new EventHandler(delegate
            {
                string script = "Triggerfun_AddPortfolio('" + JsArg(syscodelist) + "')";

                ExecuteScript(ref script);
            }));
        }

        /// <summary>
        /// Each of the four methods from here passes a key or syscode and a data string, both
        /// escaped, to its page function.
        /// </summary>
        public void Triggerfun_OnQryHistoryTrade(string syscode,string data)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_OnQryHistoryTrade('" + JsArg(syscode) + "','" + JsArg(data) + "')";

                ExecuteScript(ref script);
            }));
        }

        public void Triggerfun_RtnPosition(string key,string data)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_RtnPosition('"+JsArg(key)+"','" + JsArg(data) + "')";

                ExecuteScript(ref script);
            }));
        }

        public void Triggerfun_CQCRsp(string key, string data)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_CQCRsp('" + JsArg(key) + "','" + JsArg(data) + "')";

                ExecuteScript(ref script);
            }));
        }

        public void Triggerfun_CQCRtn(string key, string data)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_CQCRtn('" + JsArg(key) + "','" + JsArg(data) + "')";

                ExecuteScript(ref script);
            }));
        }

        /// <summary>
        /// Security records are turned into strings first and then sent as the "tora_security"
        /// table.
        /// </summary>
        public void Triggerfun_SetToraData(ref ToraData data)
        {
            List<string> list = new List<string>();
            GCommon.ToraData_ToraSecurity_ToStringList(ref data.t_security, ref list);

            Triggerfun_BaseData("tora_security", ref list);
        }

        /// <summary>
        /// Sends ten base-data tables in a fixed order, each ending with its own '1' flag. One list
        /// is reused and cleared between tables. This does not affect queued scripts, because each
        /// queued delegate holds its own row string. When the page is not ready, the GCommon
        /// conversions still run but nothing is queued.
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
            GCommon.BaseData_InstrumentExtend_ToStringList(ref list);
            Triggerfun_BaseData("instrument_extend", ref list);

            list.Clear();
            GCommon.BaseData_InstrumentSecuritiesExtend_ToStringList(ref list);
            Triggerfun_BaseData("instrument_securities_extend", ref list);

            list.Clear();
            GCommon.BaseData_InstrumentSzhkExtend_ToStringList(ref list);
            Triggerfun_BaseData("instrument_szhk_extend", ref list);

            list.Clear();
            GCommon.BaseData_InstrumentFuturesMain_ToStringList(ref list);
            Triggerfun_BaseData("instrument_futures_main", ref list);

            list.Clear();
            GCommon.BaseData_EtfOptions_ToStringList(ref list);
            Triggerfun_BaseData("etf_options", ref list);

            list.Clear();
            GCommon.BaseData_FuturesOptions_ToStringList(ref list);
            Triggerfun_BaseData("futures_options", ref list);
            list.Clear();
            GCommon.BaseData_SpreadInstrument_ToStringList(ref list);
            Triggerfun_BaseData("spread_instrument", ref list);
            list.Clear();
            GCommon.BaseData_TradingDay_ToStringList(ref list);
            Triggerfun_BaseData("tradingday", ref list);

        }

        /// <summary>
        /// The next three methods each pass one escaped string to their page function.
        /// </summary>
        public void Triggerfun_Jump(string syscode)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_Jump('"+JsArg(syscode)+"')";

                ExecuteScript(ref script);
            }));
        }

        public void Triggerfun_ShowModule(string module)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_ShowModule('" + JsArg(module) + "')";

                ExecuteScript(ref script);
            }));
        }

        public void Triggerfun_SetWhiteList(string info)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_SetWhiteList('" + JsArg(info) + "')";

                ExecuteScript(ref script);
            }));
        }

        

        /// <summary>
        /// Serializes the node to JSON with Newtonsoft, then escapes the whole JSON text as one
        /// string argument.
        /// </summary>
        public void Triggerfun_SysLogOut(stSysNode sysnode)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_SysLogOut('" + JsArg(JsonConvert.SerializeObject(sysnode)) + "')";

                ExecuteScript(ref script);
            }));
        }

        /// <summary>
        /// Same JSON-then-escape encoding as Triggerfun_SysLogOut.
        /// </summary>
        public void Triggerfun_SetCurrentSysNode(stSysNode sysnode)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_SetCurrentSysNode('" + JsArg(JsonConvert.SerializeObject(sysnode)) + "')";

                ExecuteScript(ref script);
            }));
        }

        /// <summary>
        /// Given to m_OrderMark.Init as its add callback. The arguments are parallel comma-joined
        /// lists with size entries, the same layout SwitchSubscribe_OrderTrade builds for its
        /// batch.
        /// </summary>
        public void Triggerfun_AddOrderMark(string syscode, string sys, string node, string keys, string prices, string times, string directions, string volumes, int size)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_AddOrderMark('"+JsArg(syscode) + "','" + JsArg(sys) + "','" + JsArg(node) + "','" + JsArg(keys) + "','" + JsArg(prices) + "','" + JsArg(times) + "','" + JsArg(directions) + "','" + JsArg(volumes) + "','" + size.ToString() + "')";
                ExecuteScript(ref script);
            }));
        }


        /// <summary>
        /// Removal counterpart of Triggerfun_AddOrderMark, with the same argument layout.
        /// </summary>
        public void Triggerfun_RemoveOrderMark(string syscode, string sys, string node, string keys, string prices, string times, string directions, string volumes, int size)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_RemoveOrderMark('"+JsArg(syscode) + "','" + JsArg(sys) + "','" + JsArg(node)+ "','"+JsArg(keys) + "','" + JsArg(prices) + "','"+JsArg(times)+"','"+JsArg(directions)+"','"+JsArg(volumes)+"','" + size.ToString() + "')";
                ExecuteScript(ref script);

            }));
        }

        /// <summary>
        /// Trade mark push with the same parallel-list layout. size is appended through string
        /// concatenation.
        /// </summary>
        public void Triggerfun_TradeMark(string syscode, string sys, string node, string time, string direction, string price, string volume, int size)
        {
            if (!m_bReady)
                return;
            BeginInvoke(new EventHandler(delegate
            {
                string script = "Trigger_TradeMark('" + JsArg(syscode) + "','" + JsArg(sys) + "','" + JsArg(node) + "','" + JsArg(time) + "','" + JsArg(direction) + "','" + JsArg(price) + "','" + JsArg(volume) + "','" + size + "')";
                ExecuteScript(ref script);
            }));
        }

        /// <summary>
        /// Appends one info string per syscode in the instrument table to the caller's list without
        /// clearing it first, logging the counts before and after.
        /// </summary>
        private void GenerateInstInfoList(ref List<string> list)
        {
            LOG("GenerateInstInfoList:" + list.Count().ToString());
            List<string> syscodes = new List<string>();
            GCommon.BaseData_TblInstrument_GetAllSyscode(ref syscodes);
            LOG("GenerateInstInfoList2:" + syscodes.Count().ToString());
            foreach(var syscode in syscodes)
            {
                list.Add(GenerateInstrumentInfo(syscode));
            }

            LOG("GenerateInstInfoList3:"+list.Count().ToString());
        }

        /// <summary>
        /// Returns five comma-separated fields: time frame, price decimals, product type, bid/ask
        /// max rows, and reference price. Because || short-circuits, the futures pre-settlement
        /// lookup runs only when the stock previous close is not found. If neither is found, price
        /// stays "" and the string ends with a comma.
        /// </summary>
        private string GenerateInstrumentInfo(string syscode)
        {
            string price = "";
            if (GCommon.BaseData_GetStockPreClosePrice(syscode, ref price) 
                || GCommon.BaseData_GetFuturePreSettlementPrice(syscode, ref price))
            {
               
            }
            else
            {
                
            }

            //format TimeFrame; PriceDecimal; ProductType; TradeRow; PrePrice
            StringBuilder info = new StringBuilder();
            info.Append(GCommon.BaseData_GetTimeFrame_Raw(syscode));
            info.Append(",");

            info.Append(GCommon.BaseData_GetPriceDecimal(syscode));
            info.Append(",");

            info.Append(GCommon.BaseData_GetProductType(syscode));
            info.Append(",");

            info.Append(GCommon.GetBidAskMaxRow(syscode));
            info.Append(",");

            info.Append(price);
            return info.ToString();
        }

        /// <summary>
        /// Returns the info string synchronously to the page.
        /// </summary>
        public string Page_QueryInstrumentInfo(string syscode)
        {
            return GenerateInstrumentInfo(syscode);
        }

        /// <summary>
        /// Unknown syscodes are logged and dropped. An unparsable price leaves TryParse's out value
        /// at 0, and that 0 is still forwarded to the host.
        /// </summary>
        public void Page_Click(string syscode,string sPrice,string sOther)
        {
            LOG("用户点击:" + syscode + ";" + sPrice+";"+sOther);
            if (!GCommon.BaseData_IsValidSyscode(syscode))
            {
                LOG("Page_Click Error:"+syscode);
                return;
            }
            double price;
            double.TryParse(sPrice, out price);

            if (null != m_RtnClickPrice)
                m_RtnClickPrice(syscode, price, sOther);

        }

        /// <summary>
        /// Moves the order-mark focus to syscode. The previous syscode is unsubscribed, the current
        /// orders and trades are pushed as one batch each, and then the new syscode is subscribed
        /// so later changes arrive through the mark callbacks. An invalid syscode returns before
        /// anything changes, so the old subscription stays. This method does not check m_bReady;
        /// before the browser exists, the queued script is a no-op.
        /// </summary>
        private void SwitchSubscribe_OrderTrade(string syscode)
        {
            if(!GCommon.BaseData_IsValidSyscode(syscode))
            {
                LOG("Subscribe_OrderTrade Error:"+syscode);
                return;
            }
            m_OrderMark.Unsubscribe(m_LastSelectSyscode);

            List<OrderMarkItem> orderlist = new List<OrderMarkItem>();
            m_OrderMark.GetMark_Order(syscode, ref orderlist);
            List<TradeMarkItem> tradelist = new List<TradeMarkItem>();
            m_OrderMark.GetMark_Trade(syscode, ref tradelist);

            // Nothing is pushed when there are no orders.
            if (orderlist.Count > 0)
            {
                StringBuilder syscodes = new StringBuilder();
                StringBuilder sys = new StringBuilder();
                StringBuilder node = new StringBuilder();
                StringBuilder keys = new StringBuilder();
                StringBuilder prices = new StringBuilder();
                StringBuilder times = new StringBuilder();
                StringBuilder directions = new StringBuilder();
                StringBuilder volumes = new StringBuilder();
                foreach (var item in orderlist)
                {
                    // Every entry is followed by a comma, so the lists end with one. Two orders at
                    // 10.5 and 10.6 give prices "10.5,10.6," and size 2.
                    syscodes.Append(item.sysCode + ",");
                    sys.Append(((Int32)item.sys).ToString() + ",");
                    node.Append(item.node + ",");
                    keys.Append(item.ExKey.ToString() + ",");
                    prices.Append(item.price.ToString() + ",");
                    // Each time must have at least five characters; only the first five are kept.
                    times.Append(item.time.Substring(0, 5) + ",");
                    directions.Append(item.direction.ToString() + ",");
                    volumes.Append(item.VolumeTotal.ToString() + ",");
                }
                BeginInvoke(new EventHandler(delegate
                {
                    string script = "Trigger_AddOrderMark('" + JsArg(syscodes) + "','" + JsArg(sys) + "','" + JsArg(node) + "','" + JsArg(keys) 
                    + "','" + JsArg(prices) + "','" + JsArg(times) + "','" + JsArg(directions)+"','"+JsArg(volumes) + "','" + orderlist.Count.ToString() + "')";
                    
                    ExecuteScript(ref script);
                }));
            }
            LOG("{下单标识}展示" + syscode + ",数量:" + orderlist.Count);

            // Trade batch with the same trailing-comma layout; the trade volume goes in the
            // volumes list.
            if (tradelist.Count > 0)
            {
                StringBuilder syscodes = new StringBuilder();
                StringBuilder sys = new StringBuilder();
                StringBuilder node = new StringBuilder();
                StringBuilder times = new StringBuilder();
                StringBuilder directions = new StringBuilder();
                StringBuilder prices = new StringBuilder();
                StringBuilder volumes = new StringBuilder();
                foreach (var item in tradelist)
                {
                    syscodes.Append(item.sysCode + ",");
                    sys.Append(((Int32)item.sys).ToString() + ",");
                    node.Append(item.node + ",");
                    times.Append(item.time.Substring(0, 5) + ",");
                    directions.Append(item.direction + ",");
                    prices.Append(item.price + ",");
                    volumes.Append(item.VolumeTraded + ",");
                }
                BeginInvoke(new EventHandler(delegate
                {
                    string script = "Trigger_TradeMark('" + JsArg(syscodes) + "','" + JsArg(sys) + "','" + JsArg(node) + "','" + JsArg(times)
                    + "','" + JsArg(directions) + "','" + JsArg(prices) + "','"+JsArg(volumes)+"','" + tradelist.Count.ToString() + "')";

                    ExecuteScript(ref script);
                }));
            }
            LOG("{成交标识}展示" + syscode + ",数量:" + tradelist.Count);

            // Subscribing after the snapshot lets later changes come through
            // Triggerfun_AddOrderMark, Triggerfun_RemoveOrderMark and Triggerfun_TradeMark.
            m_OrderMark.Subscribe(syscode);
            m_LastSelectSyscode = syscode;
        }

        /// <summary>
        /// Leaving "optionlist" for another module unsubscribes the current option chain. Only
        /// "portfolio" and "singlepage" take further action, treating info as the syscode for order
        /// marks. An unknown module is logged but still recorded as the last module.
        /// </summary>
        public void Page_ModuleChange(string module,string info)
        {
            LOG("模块切换:" + module+";"+info);

            //切出操作
            if(m_LastModule == "optionlist")
            {
                //如果切换到不同的模块，进行取消订阅,如果是切换到不同的期权股票，会在切换方法里面退订，不用这里退订。
                if(module != m_LastModule)
                    Unsubscribe_Option(m_OptionLastStock);
            }


            switch (module)
            {
                case "index":
                    break;
                case "portfolio":
                    SwitchSubscribe_OrderTrade(info);
                    break;
                case "stocklist":
                    break;
                case "futurelist":
                    break;
                case "optionlist":
                    break;
                case "optionlist2":
                    break;
                case "goldlist":
                    break;
                case "combolist":
                    break;
                case "singlepage":
                    SwitchSubscribe_OrderTrade(info);
                    break;
                default:
                    LOG("模块切换错误:" + module);
                    break;
            }

            // Recorded after the switch, so the next call can tell which module the page is
            // leaving.
            m_LastModule = module;
        }

        /// <summary>
        /// Subscribes the given syscodes on the portfolio connection without comparing them to
        /// earlier requests. Earlier subscriptions stay until Page_Portfolio_UnSubscribe names
        /// them. An empty or unparsable list only logs.
        /// </summary>
        public void Page_Portfolio_Subscribe(string syscodelist)
        {
            LOG("Page_Portfolio_Subscribe:" + syscodelist);
            m_portfolio_list.Clear();
            GCommon.StringToList(syscodelist, ref m_portfolio_list, ',');
            if (m_portfolio_list.Count() > 0)
            {
                m_telnetutilPortfolio.Subscribe_M(m_portfolio_list);
            }
            else
                LOG("Page_Portfolio_Subscribe Error!");
        }

        /// <summary>
        /// Unsubscribes the given syscodes on the portfolio connection; an empty list only logs.
        /// </summary>
        public void Page_Portfolio_UnSubscribe(string syscodelist)
        {
            LOG("Page_Portfolio_UnSubscribe:" + syscodelist);
            m_portfolio_unlist.Clear();
            GCommon.StringToList(syscodelist, ref m_portfolio_unlist, ',');
            if (m_portfolio_unlist.Count() > 0)
            {
                m_telnetutilPortfolio.UnSubscribe_M(m_portfolio_unlist);
            }
            else
                LOG("Page_Portfolio_UnSubscribe Error!");
        }

        /// <summary>
        /// Keeps m_telnetutil's index subscriptions in step with the page's list. A single syscode
        /// replaces everything: all previous codes are unsubscribed, the thread sleeps 100 ms, and
        /// the new code is subscribed. Several syscodes are compared against the last list instead.
        /// Example: last [A,B,C] and new [B,D] unsubscribe [A,C], subscribe [D], and leave [B,D] as
        /// the last list. A single request for a code already subscribed still unsubscribes it and
        /// subscribes it again.
        /// </summary>
        public void Page_Subscribe(string syscodelist)
        {
            LOG("Page_Subscribe:" + syscodelist);
            m_s_newlist.Clear();
            m_s_sublist.Clear();
            m_s_unsublist.Clear();

            GCommon.StringToList(syscodelist, ref m_s_newlist, ',');
            int AutoCount = m_s_newlist.Count();
            if(AutoCount == 0)
            {
                LOG("Page_Subscribe Error");
                return;
            }
            else if(1 == AutoCount)
            {
                m_telnetutil.UnSubscribe_M(m_LastSubList);
                m_LastSubList.Clear();
                Thread.Sleep(100);
                m_LastSubList.Add(m_s_newlist[0]);

                m_telnetutil.Subscribe_M(m_s_newlist);
            }
            else
            {
                foreach(var item in m_s_newlist)
                {
                    if(!m_LastSubList.Contains(item))
                        m_s_sublist.Add(item);
                }

                foreach (var item in m_LastSubList)
                {
                    if (!m_s_newlist.Contains(item))
                        m_s_unsublist.Add(item);
                }
                // Both calls run even when a difference list is empty.
                m_telnetutil.UnSubscribe_M(m_s_unsublist);
                m_telnetutil.Subscribe_M(m_s_sublist);

                
                m_LastSubList.Clear();
                foreach (var item in m_s_newlist)
                    m_LastSubList.Add(item);
            }
        }

        /// <summary>
        /// subtype is cast to eKDataType without a range check. The results come back through
        /// Triggerfun_K.
        /// </summary>
        public void Page_QueryKHistory(string syscode,int subtype,int count)
        {
            m_telnetutil.Subscribe_K(syscode, (eKDataType)subtype,count);
        }
        /// <summary>
        /// Today's intraday history comes back through Triggerfun_M_History.
        /// </summary>
        public void Page_QueryTodayMHistory(string syscode)
        {
            m_telnetutil.Subscribe_TodayMHistory(syscode);
        }

        /// <summary>
        /// An underlying without a template entry is rejected before any subscription changes, so
        /// the current chain stays subscribed. On the first accepted switch, m_OptionLastStock is
        /// empty, and Unsubscribe_Option only logs. Choosing the same underlying again unsubscribes
        /// and resubscribes its whole set.
        /// </summary>
        public void Page_OptionChangeStock(string stockid)
        {
            if(!m_OptionTemplateMap.ContainsKey(stockid))
            {
                LOG("期权切换股票模板错误:" + stockid);
                return;
            }
            LOG("期权切换股票模板:" + stockid);
            Unsubscribe_Option(m_OptionLastStock);

            m_OptionLastStock = stockid;

            m_telnetutil.Subscribe_M(m_OptionTemplateMap[stockid].ToList());
        }

        /// <summary>
        /// An empty or unknown stockid only logs.
        /// </summary>
        private void Unsubscribe_Option(string stockid)
        {
            if (!string.IsNullOrEmpty(stockid) && m_OptionTemplateMap.ContainsKey(stockid))
                m_telnetutil.UnSubscribe_M(m_OptionTemplateMap[stockid].ToList());
            else
                LOG("Unscribe_Option Error:"+ stockid);
        }

        /// <summary>
        /// sys is cast to eSysType without a range check, and key is passed through unchanged.
        /// </summary>
        public void Page_CancelOrder(string syscode,int sys,string key)
        {
            if (!GCommon.BaseData_IsValidSyscode(syscode))
            {
                LOG("Page_CancelOrder Error:" + syscode);
                return;
            }
            LOG("用户撤单:" + syscode+";"+sys.ToString()+";"+key);
            if (null != m_RtnCancelOrder)
                m_RtnCancelOrder(syscode,(eSysType)sys, key);
        }

        /// <summary>
        /// Same checks as Page_CancelOrder; the new price stays a string for the host to parse.
        /// </summary>
        public void Page_ChangeOrder(string syscode, int sys, string key, string price)
        {
            if (!GCommon.BaseData_IsValidSyscode(syscode))
            {
                LOG("Page_ChangeOrder Error:" + syscode);
                return;
            }
            LOG("用户改单:" + syscode + ";" + sys.ToString() + ";" + key+";"+price);
            if (null != m_RtnChangeOrder)
                m_RtnChangeOrder(syscode, (eSysType)sys, key, price);
        }

        /// <summary>
        /// Only keys that pass GCommon.IsNumeric are parsed to Int32 and forwarded; others are
        /// logged and dropped.
        /// </summary>
        public void Page_KeyDown(string key)
        {
            if(!GCommon.IsNumeric(key))
            {
                LOG("Page_KeyDown Error:"+key);
                return;
            }
            if(null != m_RtnKeyDown)
                m_RtnKeyDown(Int32.Parse(key));
        }

        public void Page_Setting()
        {
            if (null == m_RtnSetting)
            {
                LOG("Page_Setting Null!");
                return;
            }
            LOG("点击设置");
            m_RtnSetting();
        }

        /// <summary>
        /// There is no syscode check here. syscode and the cast sys go to the host as given.
        /// </summary>
        public void Page_CancelOrderAll(string syscode,int sys)
        {
            LOG("撤单所有:"+syscode+";"+((eSysType)sys).ToString());

            if (null != m_RtnCancelOrderAll)
                m_RtnCancelOrderAll(syscode, (eSysType)sys);
        }
        /// <summary>
        /// Same unchecked forwarding as Page_CancelOrderAll.
        /// </summary>
        public void Page_OrderToTradeAll(string syscode, int sys)
        {
            LOG("马上成交所有:" + syscode + ";" + ((eSysType)sys).ToString());

            if (null != m_RtnOrderToTradeAll)
                m_RtnOrderToTradeAll(syscode, (eSysType)sys);
        }

        public void Page_OrderToTrade(string syscode, int sys, string key)
        {
            LOG("马上成交:" + syscode + ";" + ((eSysType)sys).ToString()+";Key="+key);

            if (null != m_RtnOrderToTrade)
                m_RtnOrderToTrade(syscode, (eSysType)sys,key);
        }

        /// <summary>
        /// Any nonzero b means true. For example, 0 gives false, and 1 or -1 gives true.
        /// </summary>
        public void Page_SetShow(Int32 sys, Int32 b)
        {
            bool bValue = b == 0 ? false : true;
            LOG("点击设置显示:"+((eSysType)sys).ToString()+";"+bValue.ToString());

            if (null != m_RtnSetShow)
                m_RtnSetShow((eSysType)sys, bValue);
        }

        /// <summary>
        /// This and the methods below forward their arguments unchanged to the matching host
        /// delegate, and do nothing when it is null.
        /// </summary>
        public void Page_SendMsg(string msg)
        {
            if (null != m_RtnSendMsg)
                m_RtnSendMsg(msg);
        }

        public void Page_CQCReq(string key, string value)
        {
            if (null != m_RtnMarket_CQCReq)
                m_RtnMarket_CQCReq(key, value);
        }

        public void Page_QryHistoryTrade(string syscode)
        {
            if (null != m_RtnQryHistoryTrade)
                m_RtnQryHistoryTrade(syscode);
        }

        public void Page_SubPosition(string key)
        {
            if (null != m_RtnSubPosition)
                m_RtnSubPosition(key);
        }

        public void Page_UnSubPosition(string key)
        {
            if (null != m_RtnUnSubPosition)
                m_RtnUnSubPosition(key);
        }

        //
        // 摘要:
        //     必需的设计器变量。
        private IContainer components = null;

        //
        // 摘要:
        //     清理所有正在使用的资源。
        //
        // 参数:
        //   disposing:
        //     如果应释放托管资源，为 true；否则为 false。
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. webBrowser1 stays in Controls even
            // after Exit clears the field, so base.Dispose still disposes it as a child control.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //
        // 摘要:
        //     设计器支持所需的方法 - 不要修改
        //     使用代码编辑器修改此方法的内容。
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UserControl1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(27)))), ((int)(((byte)(31)))));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "UserControl1";
            this.Size = new System.Drawing.Size(1112, 453);
            this.ResumeLayout(false);

        }
    }
}
