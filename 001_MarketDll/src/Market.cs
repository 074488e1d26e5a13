/*
 * Starts an embedded Chromium browser, builds WinForms panels on request and routes market data,
 * order returns, settings and login events into them. Init must succeed first: it starts the
 * browser, loads base data and stores the config and callbacks that the creation methods later
 * hand to their panels. Most panel kinds live in one field each, where creation returns any
 * existing panel and destroy calls Exit, Dispose and clears the field; two kinds live in
 * dictionaries keyed by generated id. Forwarding methods drop a call whose panel is missing; order
 * and trade returns always reach the shared order trackers.
 */
using CefSharp;
using CefSharp.WinForms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Bson;

using MarketDll.OrderMark;
using MarketDll.Library;
using MarketDll.Library.APIStockStruct;
using MarketDll.Library.APICreditStructs;
using MarketDll.Library.APIFutureStruct;
using MarketDll.Library.APIOptionStruct;
using Service;


namespace MarketDll
{  
    /// <summary>
    /// Each panel field holds at most one panel, so a second creation call hands back the panel
    /// already built; only the two dictionaries can hold any number of panels of one kind.
    /// </summary>
    public class Market
    {
        /// <summary>
        /// These defaults stay in place until Init replaces them, so the three getters below return
        /// the default objects if they are called before Init.
        /// </summary>
        private stMarketServer m_ServerConfig = new stMarketServer();        
        private stGlobalSetting m_Setting = new stGlobalSetting();
        private stConfig m_Config = new stConfig();
        /// <summary>
        /// Set only at the end of a successful Init; a failed browser start leaves it false, so
        /// Init can be called again.
        /// </summary>
        private bool m_bInit = false;

        //主行情控件
        UserControl1 m_MarketUC = null;
        //监控首页控件
        UserControl6 m_MonitorIndex = null;
        //监控单页控件
        UserControl7 m_MonitorSingle = null;
        //S05控件
        UserControl8 m_S05UC = null;
        //S07控件
        UserControl9 m_S07UC = null;
        //火流星控件
        UserControl10 m_HLXUC = null;
        //两融火流星控件
        UserControl20 m_HLX2UC = null;
        //火流星控件v3
        UserControl3 m_HLX3UC = null;
        //消息提示控件
        UserControl11 m_TIPUC = null;
        //资产分析控件
        UserControl12 m_ZCFX = null;
        //资产分析控件2
        UserControl12 m_ZCFX2 = null;
        //资产分析控件3
        UserControl12 m_ZCFX3 = null;
        //投资版图控件
        UserControl13 m_TZBT = null;
        /// <summary>
        /// Order-splitting panels keyed by the id handed back from ZNCD_CreateUserControl; the next
        /// map does the same for user-defined pages. Entries leave a map only through the matching
        /// destroy method.
        /// </summary>
        Dictionary<int, UserControl14> m_mpUC14 = new Dictionary<int, UserControl14>();
        Dictionary<int, UserControl15> m_mpUC15 = new Dictionary<int, UserControl15>();
        //网格交易现货
        UserControl16 m_GTStock = null;
        //网格交易两融
        UserControl16 m_GTCredit = null;
        //网格交易期货
        UserControl16 m_GTFuture = null;
        //S15控件
        UserControl17 m_S15UC = null;
        //S16控件
        UserControl18 m_S16UC = null;

        //金融日历
        UserControl19 m_JRRL = null;


        //回调函数
        Rtn_ClickPrice m_RtnClickPrice = null;
        /// <summary>
        /// Filled only by Init and handed to panels when they are constructed; a panel created
        /// before Init receives the null defaults these fields start with.
        /// </summary>
        Rtn_CancelOrder m_RtnCancelOrder = null;
        Rtn_ChangeOrder m_RtnChangeOrder = null;
        Rtn_KeyDown m_RtnKeyDown = null;
        Rtn_Setting m_RtnSetting = null;
        Rtn_S05_UptTWAPOrderVolumeDetail m_RtnS05UptTwapVolume = null;
        Rtn_S07_UptTWAPOrderVolumeDetail m_RtnS07UptTwapVolume = null;
        Rtn_CancelOrderAll m_RtnCancelOrderAll = null;
        Rtn_OrderToTradeAll m_RtnOrderToTradeAll = null;
        Rtn_OrderToTrade m_RtnOrderToTrade = null;
        Rtn_SetShow m_RtnSetShow = null;
        Rtn_Market_Ready m_RtnMarketReady = null;
        Rtn_Market_SendMsg m_RtnMarketSendMsg = null;
        Rtn_Market_QryHistoryTrade m_RtnQryHistoryTrade = null;
        Rtn_Market_SubPosition m_RtnSubPosition = null;
        Rtn_Market_UnSubPosition m_RtnUnSubPosition = null;
        Rtn_Market_CQCReq m_RtnMarket_CQCReq = null;
        Rtn_GT_CopyParameter m_RtnGTStock_CopyParameter = null;
        Rtn_GT_CopyParameter m_RtnGTCredit_CopyParameter = null;
        Rtn_GT_CopyParameter m_RtnGTFuture_CopyParameter = null;

        Rtn_JRRL_SendMsg m_RtnJRRLSendMsg = null;

        /// <summary>
        /// Callbacks for the HLX, HLX2 and HLX3 panels; each is given only to its own panel at
        /// creation.
        /// </summary>
        Rtn_HLX_SendMsg m_RtnHLXSendMsg = null;
        Rtn_HLX2_SendMsg m_RtnHLX2SendMsg = null;
        Rtn_HLX3_SendMsg m_RtnHLX3SendMsg = null;

        /// <summary>
        /// Order tracker fed by every order and trade return method below, for stock, credit,
        /// future and option alike, and handed to the main panel when it is built.
        /// </summary>
        OrderMark.cOrderMark m_OrderMark = new OrderMark.cOrderMark();
        /// <summary>
        /// A separate tracker given only to the monitor index panel; none of the return methods
        /// below feed it, and LogOutSysNode does not touch it.
        /// </summary>
        OrderMark.cOrderMark m_MonitorOrderMark = new OrderMark.cOrderMark();
        /// <summary>
        /// Shared by the S05 and S15 panels and fed by the stock order and trade returns;
        /// m_S07Order below plays the same part for S07, S16 and the credit returns. Both also
        /// receive LogOutSysNode.
        /// </summary>
        OrderMark.cS05Order m_S05Order = new OrderMark.cS05Order();
        OrderMark.cS07Order m_S07Order = new OrderMark.cS07Order();

        /// <summary>
        /// Current node per system, created with its system type and an empty node name that
        /// SetCurrentSysNode replaces; GetSysNode reads them back.
        /// </summary>
        stSysNode m_StockNode = new stSysNode(eSysType.eStock, "");
        stSysNode m_CreditNode = new stSysNode(eSysType.eCredit, "");
        stSysNode m_CtpNode = new stSysNode(eSysType.eCtp, "");

        /// <summary>
        /// Login state kept even when no panel exists yet, so Market_Create and MonitorIndex_Create
        /// can pass it to a panel built after UserLogin. UserLogin sets both pairs to the same id.
        /// </summary>
        bool m_bUserID = false;
        int m_iUserID = 0;
        bool m_bUserID_Monitor = false;
        int m_iUserID_Monitor = 0;

        public stMarketServer GetMarketServerConfig()
        {
            return m_ServerConfig;
        }

        public stGlobalSetting GetSetting()
        {
            return m_Setting;
        }

        public stConfig GetConfig()
        {
            return m_Config;
        }

        /// <summary>
        /// Prefixes each entry with the main-window tag and writes it at level 0 through GCommon;
        /// LOG_DEBUG below goes through GCommon.LOG_Debug with its own tag instead.
        /// </summary>
        void LOG(string str)
        {
            GCommon.LOG("{主窗口}"+str, 0);
        }

        void LOG_DEBUG(string str)
        {
            GCommon.LOG_Debug("{主窗口Debug}"+str);
        }

        //初始化
        public bool Init(stMarketServer serverConfig, stGlobalSetting setting, stConfig config, BaseData baseData,
            Rtn_ClickPrice rtn_clickprice,
            Rtn_CancelOrder rtn_cancelorder, Rtn_ChangeOrder rtn_changeorder, Rtn_KeyDown rtn_keydown,
            Rtn_Setting rtn_setting, Rtn_S05_UptTWAPOrderVolumeDetail rtn_s05_upttwapvolume, Rtn_CancelOrderAll rtn_CancelOrderAll,
            Rtn_OrderToTradeAll rtn_OrderToTradeAll, Rtn_OrderToTrade rtn_OrderToTrade, Rtn_SetShow rtn_SetShow,
            Rtn_Market_Ready rtn_Market_Ready, Rtn_Market_SendMsg rtn_MarketSendMsg, Rtn_Market_QryHistoryTrade rtn_QryHistoryTrade,
            Rtn_GT_CopyParameter rtn_GTStock_CopyParameter, Rtn_GT_CopyParameter rtn_GTCredit_CopyParameter,
            Rtn_GT_CopyParameter rtn_GTFuture_CopyParameter,
            Rtn_Market_SubPosition rtn_Market_SubPosition, Rtn_Market_UnSubPosition rtn_Market_UnSubPosition,
            Rtn_JRRL_SendMsg rtn_JRRLSendMsg, Rtn_Market_CQCReq rtn_Market_CQCReq,
            Rtn_HLX_SendMsg rtn_HLX_SendMsg, Rtn_HLX2_SendMsg rtn_HLX2_SendMsg, Rtn_HLX3_SendMsg rtn_HLX3_SendMsg,
            Rtn_S07_UptTWAPOrderVolumeDetail rtn_s07_upttwapvolume = null)
        {
            // A second Init returns false without touching the browser, the base data or any
            // stored callback.
            if ( m_bInit)
            {
                LOG("无法重复初始化");
                return false;
            }

            // The embedded browser is started before anything else is stored, so the panels
            // created later can rely on it; this call also runs on a second Init, which is
            // rejected just above. If the browser fails to start, Init fails.
            if (!InitCef())
                return false;

            // Base data is loaded before the config and callbacks are stored; RefreshBaseData
            // reloads it later through the same GCommon call.
            GCommon.BaseData_Init(baseData);

            // Everything is stored as given with no null checks, including the optional S07
            // callback, which stays null when the caller omits it.
            m_ServerConfig = serverConfig;
            m_Setting = setting;
            m_Config = config;
            m_RtnClickPrice = rtn_clickprice;
            m_RtnCancelOrder = rtn_cancelorder;
            m_RtnChangeOrder = rtn_changeorder;
            m_RtnKeyDown = rtn_keydown;
            m_RtnSetting = rtn_setting;
            m_RtnS05UptTwapVolume = rtn_s05_upttwapvolume;
            m_RtnS07UptTwapVolume = rtn_s07_upttwapvolume;
            m_RtnCancelOrderAll = rtn_CancelOrderAll;
            m_RtnOrderToTradeAll = rtn_OrderToTradeAll;
            m_RtnOrderToTrade = rtn_OrderToTrade;
            m_RtnSetShow = rtn_SetShow;
            m_RtnMarketReady = rtn_Market_Ready;
            m_RtnMarketSendMsg = rtn_MarketSendMsg;
            m_RtnQryHistoryTrade = rtn_QryHistoryTrade;
            m_RtnSubPosition = rtn_Market_SubPosition;
            m_RtnUnSubPosition = rtn_Market_UnSubPosition;
            m_RtnGTStock_CopyParameter = rtn_GTStock_CopyParameter;
            m_RtnGTCredit_CopyParameter = rtn_GTCredit_CopyParameter;
            m_RtnGTFuture_CopyParameter = rtn_GTFuture_CopyParameter;
            m_RtnJRRLSendMsg = rtn_JRRLSendMsg;
            m_RtnMarket_CQCReq = rtn_Market_CQCReq;
            m_RtnHLXSendMsg = rtn_HLX_SendMsg;
            m_RtnHLX2SendMsg = rtn_HLX2_SendMsg;
            m_RtnHLX3SendMsg = rtn_HLX3_SendMsg;

            LOG("初始化成功");

            // The flag is raised only after every field is stored, so a true return means all
            // settings are in place.
            m_bInit = true;
            return m_bInit;
        }

        //服务器动态修改
        public void ModifyMarketServer(stMarketServer serverConfig)
        {
            // The log line shows the old address, then the new one, and is written even when the
            // change is rejected just below.
            LOG("修改行情服务器配置:" + m_ServerConfig.sIP + ":" + m_ServerConfig.iPort.ToString() + "-->>" + serverConfig.sIP + ":" + serverConfig.iPort.ToString());
            // A new config with the same IP and port is dropped whole, whatever else it carries,
            // and no panel is notified.
            if (m_ServerConfig.sIP == serverConfig.sIP && m_ServerConfig.iPort == serverConfig.iPort)
            {
                LOG("修改行情服务器配置失败");
                return;
            }

            // The new server is stored before the open panels are notified, so each panel's
            // ModifyMarketServer sees the new address; it presumably reads it back through
            // GetMarketServerConfig. The monitor, asset analysis, tip, calendar panels and the
            // user-defined and order-splitting panels are not notified here.
            m_ServerConfig = serverConfig;
            if (m_MarketUC != null)
            {
                m_MarketUC.ModifyMarketServer();
            }
            if (m_S05UC != null)
            {
                m_S05UC.ModifyMarketServer();
            }
            if (m_S07UC != null)
            {
                m_S07UC.ModifyMarketServer();
            }
            if (m_HLXUC != null)
            {
                m_HLXUC.ModifyMarketServer();
            }
            if (m_HLX2UC != null)
            {
                m_HLX2UC.ModifyMarketServer();
            }
            if (m_HLX3UC != null)
            {
                m_HLX3UC.ModifyMarketServer();
            }
            if (m_GTStock != null)
            {
                m_GTStock.ModifyMarketServer();
            }
            if (m_GTCredit != null)
            {
                m_GTCredit.ModifyMarketServer();
            }
            if (m_GTFuture != null)
            {
                m_GTFuture.ModifyMarketServer();
            }
            if (m_S15UC != null)
            {
                m_S15UC.ModifyMarketServer();
            }
            if (m_S16UC != null)
            {
                m_S16UC.ModifyMarketServer();
            }
        }

        //更新基础数据
        public void RefreshBaseData(BaseData baseData)
        {
            LOG("0-更新基础数据");

            // The base data is reloaded before any panel trigger runs, so every trigger below
            // comes after the new data is in place.
            GCommon.BaseData_Init(baseData);

            LOG("1-加载新基础数据完成");

            // The grid panels are refreshed only inside the else branch, so with no main panel
            // none of them gets the refresh; the futures grid panel is not refreshed in either
            // branch.
            if (m_MarketUC == null)
            {
                LOG("2-行情首页无效");
            }
            else
            {
                m_MarketUC.Triggerfun_RefreshBaseData();
                LOG("2-导入行情控件");

                if (m_GTStock != null)
                {
                    m_GTStock.Triggerfun_RefreshBaseData();
                    LOG("3-网格交易回测现货更新基础数据");
                }
                if (m_GTCredit != null)
                {
                    m_GTCredit.Triggerfun_RefreshBaseData();
                    LOG("4-网格交易回测两融更新基础数据");
                }
            }
        }

        //CEF
        bool InitCef()
        {
            // Settings for the browser process, applied once by Cef.Initialize below.
            var settings = new CefSharp.WinForms.CefSettings();

            // Cache and log paths both start from GCommon.GetDllPath(), joined with forward
            // slashes.
            settings.CachePath = GCommon.GetDllPath() + "/cache";

            // The log folder is created up front because the browser log file below is placed
            // inside it.
            if (!Directory.Exists(GCommon.GetDllPath() + "/log"))
                Directory.CreateDirectory(GCommon.GetDllPath() + "/log");

            // The file name carries the current date as year, month and day digits, so each new
            // day's start writes to a new file.
            settings.LogFile = GCommon.GetDllPath() + "/log/debug_" + DateTime.Now.ToString("yyyyMMdd") + ".log";

            // With automatic shutdown off, Cef.Shutdown runs only through ExitCef, which Exit
            // calls.
            CefSharpSettings.ShutdownOnExit = false;
            // Global CefSharp switches, which take effect only when set before Cef.Initialize
            // below.
            CefSharpSettings.LegacyJavascriptBindingEnabled = true;
            CefSharpSettings.WcfEnabled = true;

            // Opaque dark grey shown behind pages before they paint: alpha 255 with red 25, green
            // 27 and blue 31.
            settings.BackgroundColor = Cef.ColorSetARGB(255, 25, 27, 31);

            try
            {
                //Perform dependency check to make sure all relevant resources are in our output directory.
                return Cef.Initialize(settings, performDependencyCheck: true, browserProcessHandler: null);
            }
            catch (Exception ex)
            {
                // Any exception from initialization is logged and reported as false, so Init fails
                // with a false return instead of throwing.
                LOG("初始化异常:"+ex.Message);
                return false;
            }
        }

        void ExitCef()
        {
            try
            {
                // Errors during shutdown are logged and swallowed, so Exit still goes on to close
                // the log.
                Cef.Shutdown();
            }
            catch (Exception ex)
            {
                LOG("退出异常:"+ex.Message);
            }
        }

        public void ChangeConfig(stConfig config)
        {
            // Logs the show-order-trade flags, then the show-position flags, each for Stock, Ctp,
            // Credit and Option in that order, separated by semicolons.
            LOG("修改配置:"+config.bShowOrderTrade_Stock.ToString()+";"+config.bShowOrderTrade_Ctp.ToString()+";"+config.bShowOrderTrade_Credit.ToString()+";"+config.bShowOrderTrade_Option.ToString()+";"+
                config.bShowPosition_Stock.ToString()+";"+ config.bShowPosition_Ctp.ToString()+";"+ config.bShowPosition_Credit.ToString()+";"+ config.bShowPosition_Option.ToString());

            // The stored config is replaced before the panels are told, and Market_Create passes
            // this field to a new main panel, so a panel built after the change starts with the
            // new config.
            m_Config = config;
            if (m_MarketUC != null)
            {
                m_MarketUC.Triggerfun_ChangeConfig(m_Config);
            }

            if (m_S15UC != null)
            {
                m_S15UC.Triggerfun_ChangeConfig(m_Config);
            }

            if (m_S16UC != null)
            {
                m_S16UC.Triggerfun_ChangeConfig(m_Config);
            }
        }
        public void UserLogin(int id)
        {
            // Stored before the panel check so a main panel created later still starts logged in
            // with this id.
            m_bUserID = true;
            m_iUserID = id;
            LOG("自选股登陆:"+id.ToString());

            if (m_MarketUC == null)
                LOG("行情控件为空 已存储");
            else
                m_MarketUC.UserLogin(id);

            // The monitor side keeps its own copy of the same id, which MonitorIndex_Create passes
            // on when it builds that panel later.
            m_bUserID_Monitor = true;
            m_iUserID_Monitor = id;

            if (m_MonitorIndex == null)
            {
                LOG("监控首页控件为空 已存储");
            }
            else
                m_MonitorIndex.Triggerfun_UserLogin(id);
        }

        public void UserLogout()
        {
            LOG("自选股退出");
            // Forwards the logout only to panels that exist; a missing panel is logged as an error
            // and skipped.
            if (m_MarketUC == null)
                LOG("行情控件为空 退出错误");
            else
                m_MarketUC.Triggerfun_UserLogout();

            if (m_MonitorIndex == null)
                LOG("监控首页控件为空 退出错误");
            else
                m_MonitorIndex.Triggerfun_UserLogout();
        }

        //行情首页控件
        public UserControl Market_Create(stMarketPara para)
        {
            // A second call returns the existing panel and ignores the new para, so changed
            // parameters take effect only after Market_Destroy and a fresh create.
            if (m_MarketUC != null)
            {
                LOG("行情控件无需重复创建!");
                return m_MarketUC;
            }

            // Each panel gets an id from GID.GetNextID, which is logged here and read back through
            // GetID when the panel is destroyed.
            int id = GID.GetNextID();

            // Hands the panel the caller's para, the stored config, the shared order tracker, this
            // Market instance, the callbacks from Init and the stored login state.
            m_MarketUC = new UserControl1(para,m_Config, id, m_RtnClickPrice,m_OrderMark,this,m_RtnCancelOrder,m_RtnChangeOrder,
                m_RtnKeyDown,m_RtnSetting,m_RtnCancelOrderAll,m_RtnOrderToTradeAll,m_RtnOrderToTrade,m_RtnSetShow,
                m_RtnMarketReady, m_RtnMarketSendMsg, m_RtnQryHistoryTrade,
                m_RtnSubPosition, m_RtnUnSubPosition, m_RtnMarket_CQCReq,
                m_bUserID, m_iUserID);

            LOG("创建行情控件ID:" + id);

            return m_MarketUC;
        }

        /// <summary>
        /// 增加自选股
        /// </summary>
        /// <param name="syscodelist">以";"间隔的syscode</param>
        public void Market_AddPortfolio(string syscodelist)
        {
            // The list reaches the panel exactly as given, with no splitting or checking here.
            LOG("行情:增加自选股"+ syscodelist);
            if (m_MarketUC == null)
            {
                LOG("行情:增加自选股-行情首页无效");
            }
            else
            {
                m_MarketUC.Triggerfun_AddPortfolio(syscodelist);
            }
        }

        /// <summary>
        /// 响应查询历史成交
        /// </summary>
        /// <param name="syscode"></param>
        /// <param name="data"> [{"SendingTime": "2019-08-08 15:20:08", "code": 600000, "dir": "买入", "stock": "浦发银行", "prc": 9.44, "vol": 600, "val": 5664.0, "market": "SH" }, {}]
        /// </param>
        public void Market_OnQryHistoryTrade(string syscode, string data)
        {
            // The data string is passed through untouched; its JSON shape is set by the caller and
            // read only by the panel.
            LOG("行情:响应查询历史成交"+ syscode);
            if (m_MarketUC == null)
            {
                LOG("响应查询历史成交-行情首页无效");
            }
            else
            {
                m_MarketUC.Triggerfun_OnQryHistoryTrade(syscode, data);
            }
        }

        /// <summary>
        /// 推送持仓
        /// </summary>
        /// <param name="key"></param>
        /// <param name="data"></param>
        public void Market_RtnPosition(string key, string data)
        {
            // Position pushes return nothing; with no main panel the key and full data are written
            // to the log and the push is dropped.
            if (m_MarketUC == null)
            {
                LOG("推送持仓-行情首页无效:"+key+";"+data);
            }
            else
            {
                m_MarketUC.Triggerfun_RtnPosition(key, data);
            }
        }

        /// <summary>
        /// Both CQC messages follow the same pattern: forwarded as key and data strings to the main
        /// panel, or logged with their payload when it is missing.
        /// </summary>
        public void Market_CQCRsp(string key, string data)
        {
            if (m_MarketUC == null)
            {
                LOG("Market_CQCRsp-行情首页无效:" + key + ";" + data);
            }
            else
            {
                m_MarketUC.Triggerfun_CQCRsp(key, data);
            }
        }

        public void Market_CQCRtn(string key, string data)
        {
            if (m_MarketUC == null)
            {
                LOG("Market_CQCRtn-行情首页无效:" + key + ";" + data);
            }
            else
            {
                m_MarketUC.Triggerfun_CQCRtn(key, data);
            }
        }


        /// <summary>
        /// 设置CTP组合
        /// </summary>
        /// <param name="ctpCombo"></param>
        public void Market_SetCtpCombo(CtpCombo ctpCombo)
        {
            LOG("行情:准备设置CTP组合");
            if (m_MarketUC == null)
            {
                LOG("设置CTP组合-行情首页无效");
            }
            else
            {
                // Passing the parameter by ref means a reassignment inside the panel changes only
                // this method's parameter, never the caller's variable; the CTP data, ETF and Tora
                // setters below work the same way.
                m_MarketUC.Triggerfun_SetCtpCombo(ref ctpCombo);
                LOG("设置CTP组合");
            }
        }


        /// <summary>
        /// 设置CTP数据
        /// </summary>
        /// <param name="ctpData"></param>
        public void Market_SetCtpData(CtpData ctpData)
        {
            LOG("行情:准备设置CTP数据");
            if (m_MarketUC == null)
            {
                LOG("设置CTP数据-行情首页无效");
            }
            else
            {
                m_MarketUC.Triggerfun_SetCtpData(ref ctpData);
                LOG("设置CTP数据");
            }
        }

        /// <summary>
        /// 设置ETF数据
        /// </summary>
        /// <param name="eTFData"></param>
        public void Market_SetETFData(ETFData eTFData)
        {
            LOG("行情:准备设置ETF数据");
            if (m_MarketUC == null)
            {
                LOG("设置ETF数据-行情首页无效");
            }
            else
            {
                m_MarketUC.Triggerfun_SetETFData(ref eTFData);
                LOG("设置ETF数据");
            }
        }

        public void Market_SetToraData(ToraData toraData)
        {
            LOG("行情:准备设置奇点数据");
            if (m_MarketUC == null)
            {
                LOG("设置奇点数据-行情首页无效");
            }
            else
            {
                m_MarketUC.Triggerfun_SetToraData(ref toraData);
                LOG("设置奇点数据");
            }
        }

        public bool Market_Destroy()
        {
            if (m_MarketUC == null)
            {
                LOG("行情控件为空 无法再次退出");
                return false;
            }

            // Exit runs before Dispose, then the field is cleared so Market_Create builds a new
            // panel next time; most single-instance panels below are closed with the same three
            // steps.
            LOG("行情控件退出ID:" + m_MarketUC.GetID());
            m_MarketUC.Exit();
            m_MarketUC.Dispose();
            m_MarketUC = null;
            return true;
        }

        /// <summary>
        /// 跳转
        /// </summary>
        /// <param name="syscode"></param>
        public void Market_Jump(string syscode)
        {
            // The syscode is forwarded without any check here, unlike MonitorSingle_SetStock, and
            // is logged whether or not the main panel exists.
            if (m_MarketUC == null)
            {
                LOG("行情跳转错误:"+ syscode);
            }
            else
            {
                m_MarketUC.Triggerfun_Jump(syscode);
                LOG("行情跳转:"+ syscode);
            }
        }

        /// <summary>
        /// 显示模块
        /// </summary>
        /// <param name="module"></param>
        public void Market_ShowModule(string module)
        {
            // Same shape as Market_Jump: forwarded when the main panel exists and logged in both
            // cases.
            if (m_MarketUC == null)
            {
                LOG("模块显示错误:" + module);
            }
            else
            {
                m_MarketUC.Triggerfun_ShowModule(module);
                LOG("模块显示跳转:" + module);
            }
        }

        //S05控件
        /// <summary>
        /// S05初始化
        /// </summary>
        public UserControl S05_Init(stS05Para para)
        {
            // Returns the existing S05 panel unchanged; S05_SetPara is the way to change its
            // parameters.
            if (m_S05UC != null)
            {
                LOG("S05控件无需重复创建!");
                return m_S05UC;
            }

            LOG("S05初始化");
            
            int id = GID.GetNextID();

            // The S05 panel shares m_S05Order, which the stock order and trade returns keep
            // current, and receives the S05 TWAP volume callback stored by Init.
            m_S05UC = new UserControl8(para,id, m_S05Order, this, m_RtnS05UptTwapVolume);
    
            LOG("创建新S05控件ID:" + id);

            return m_S05UC;
        }

        public bool S05_SetPara(stS05Para para)
        {
            if (m_S05UC == null)
            {
                LOG("S05控件为空 无法设置");
                return false;
            }

            // Returns false only when no panel exists; the panel's SetPara gives no result back
            // here.
            m_S05UC.SetPara(para);
            return true;
        }

        /// <summary>
        /// The list goes to the panel as is; an empty list is still forwarded and true returned.
        /// </summary>
        public bool S05_SetOrderVolume(List<stS05OrderVolume> list)
        {
            if (m_S05UC == null)
            {
                LOG("S05控件为空 无法设置预测成交量");
                return false;
            }

            m_S05UC.SetOrderVolume(list);
            return true;
        }

        public bool S05_SetSingleOrderVolume(stS05OrderVolume volume)
        {
            if (m_S05UC == null)
            {
                LOG("S05控件为空 无法设置单笔预测成交量");
                return false;
            }

            m_S05UC.SetSingleOrderVolume(volume);
            return true;
        }

        public bool S05_CanModifyVolume(string sOrderID, bool b)
        {
            if (m_S05UC == null)
            {
                LOG("S05控件为空 无法设置修改成交量");
                return false;
            }

            // Returns the panel's own answer, so false means either that no panel exists or that
            // the panel refused; the caller cannot tell the two apart.
            return m_S05UC.CanModifyVolume(sOrderID, b);
        }

        public bool S05_Exit()
        {
            if (m_S05UC == null)
            {
                LOG("S05控件为空 无法再次退出");
                return false;
            }

            LOG("S05控件退出ID:" + m_S05UC.GetID());
            m_S05UC.Exit();
            m_S05UC.Dispose();
            m_S05UC = null;
            return true;
        }

        //S07控件
        /// <summary>
        /// S07初始化
        /// </summary>
        public UserControl S07_Init(stS07Para para)
        {
            if (m_S07UC != null)
            {
                LOG("S07控件无需重复创建!");
                return m_S07UC;
            }

            LOG("S07初始化");

            int id = GID.GetNextID();

            // Mirrors S05_Init but with m_S07Order and the optional S07 callback, which is null if
            // Init was called without it.
            m_S07UC = new UserControl9(para, id, m_S07Order, this, m_RtnS07UptTwapVolume);

            LOG("创建新S07控件ID:" + id);

            return m_S07UC;
        }

        public bool S07_SetPara(stS07Para para)
        {
            if (m_S07UC == null)
            {
                LOG("S07控件为空 无法设置");
                return false;
            }

            m_S07UC.SetPara(para);
            return true;
        }

        public bool S07_SetOrderVolume(List<stS07OrderVolume> list)
        {
            if (m_S07UC == null)
            {
                LOG("S07控件为空 无法设置预测成交量");
                return false;
            }

            m_S07UC.SetOrderVolume(list);
            return true;
        }

        public bool S07_SetSingleOrderVolume(stS07OrderVolume volume)
        {
            if (m_S07UC == null)
            {
                LOG("S07控件为空 无法设置单笔预测成交量");
                return false;
            }

            m_S07UC.SetSingleOrderVolume(volume);
            return true;
        }

        public bool S07_CanModifyVolume(string sOrderID, bool b)
        {
            if (m_S07UC == null)
            {
                LOG("S07控件为空 无法设置修改成交量");
                return false;
            }

            return m_S07UC.CanModifyVolume(sOrderID, b);
        }

        public bool S07_Exit()
        {
            if (m_S07UC == null)
            {
                LOG("S07控件为空 无法再次退出");
                return false;
            }

            LOG("S07控件退出ID:" + m_S07UC.GetID());
            m_S07UC.Exit();
            m_S07UC.Dispose();
            m_S07UC = null;
            return true;
        }

        /// <summary>
        /// 监控首页控件
        // 设置显示个数, 订阅代码列表
        /// </summary>
        public UserControl MonitorIndex_Create(stMonitorIndexPara para)
        {
            if (m_MonitorIndex != null)
            {
                LOG("监控首页控件无需重复创建!");
                return m_MonitorIndex;
            }

            int id = GID.GetNextID();

            // The monitor index panel gets its own order tracker rather than m_OrderMark, plus the
            // monitor login state stored by UserLogin.
            m_MonitorIndex = new UserControl6(id, this, m_MonitorOrderMark, para,m_bUserID_Monitor,m_iUserID_Monitor);

            LOG("创建监控首页控件ID:" + id);

            return m_MonitorIndex;
        }

        public bool MonitorIndex_Destroy()
        {
            if (m_MonitorIndex == null)
            {
                LOG("监控首页控件为空 无法再次退出");
                return false;
            }

            LOG("监控首页控件退出ID:" + m_MonitorIndex.GetID());
            m_MonitorIndex.Exit();
            m_MonitorIndex.Dispose();
            m_MonitorIndex = null;
            return true;
        }

        /// <summary>
        /// 监控单页控件
        // 设置股票代码
        /// </summary>
        public UserControl MonitorSingle_Create()
        {
            if (m_MonitorSingle != null)
            {
                LOG("监控单页控件无需重复创建!");
                return m_MonitorSingle;
            }

            int id = GID.GetNextID();

            // Built with no parameters or callbacks; the stock is set afterwards through
            // MonitorSingle_SetStock.
            m_MonitorSingle = new UserControl7(id,this);

            LOG("创建单页控件ID:" + id);

            return m_MonitorSingle;
        }

        public bool MonitorSingle_SetStock(string syscode)
        {
            // The syscode is checked by GCommon.BaseData_IsValidSyscode before the panel check, so
            // an unknown code returns false even when the panel exists and nothing is forwarded.
            if (!GCommon.BaseData_IsValidSyscode(syscode))
            {
                LOG("MonitorSingle_SetStock Error:"+syscode);
                return false;
            }

            if (m_MonitorSingle == null)
            {
                LOG("监控单页控件尚未创建!");
                return false;
            }

            m_MonitorSingle.SetStockID(syscode);

            return true;
        }

        public bool MonitorSingle_Destroy()
        {
            if (m_MonitorSingle == null)
            {
                LOG("监控单页控件为空 无法再次退出");
                return false;
            }

            LOG("监控单页控件退出ID:" + m_MonitorSingle.GetID());
            m_MonitorSingle.Exit();
            m_MonitorSingle.Dispose();
            m_MonitorSingle = null;
            return true;
        }

        /// <summary>
        /// 资产分析控件
        // 设置现金，初始持仓
        /// </summary>
        public UserControl ZCFX_Create(stZCFXPara para)
        {
            if (m_ZCFX != null)
            {
                LOG("资产分析控件无需重复创建!");
                return m_ZCFX;
            }

            int id = GID.GetNextID();

            // The three asset-analysis panels share UserControl12 and differ only in their field
            // and the last constructor argument, 1, 2 or 3; each can exist at the same time as the
            // other two.
            m_ZCFX = new UserControl12(id, this,para,1);

            LOG("创建资产分析控件ID:" + id);

            return m_ZCFX;
        }

        public bool ZCFX_Destroy()
        {
            if (m_ZCFX == null)
            {
                LOG("资产分析为空 无法再次退出");
                return false;
            }

            LOG("资产分析退出ID:" + m_ZCFX.GetID());
            m_ZCFX.Exit();
            m_ZCFX.Dispose();
            m_ZCFX = null;
            return true;
        }

        //资产分析控件2
        public UserControl ZCFX2_Create(stZCFXPara para)
        {
            if (m_ZCFX2 != null)
            {
                LOG("资产分析控件2无需重复创建!");
                return m_ZCFX2;
            }

            int id = GID.GetNextID();

            m_ZCFX2 = new UserControl12(id, this, para,2);

            LOG("创建资产分析控件2ID:" + id);

            return m_ZCFX2;
        }

        public bool ZCFX2_Destroy()
        {
            if (m_ZCFX2 == null)
            {
                LOG("资产分析2为空 无法再次退出");
                return false;
            }

            LOG("资产分析2退出ID:" + m_ZCFX2.GetID());
            m_ZCFX2.Exit();
            m_ZCFX2.Dispose();
            m_ZCFX2 = null;
            return true;
        }

        //资产分析控件3
        public UserControl ZCFX3_Create(stZCFXPara para)
        {
            if (m_ZCFX3 != null)
            {
                LOG("资产分析控件3无需重复创建!");
                return m_ZCFX3;
            }

            int id = GID.GetNextID();

            m_ZCFX3 = new UserControl12(id, this, para,3);

            LOG("创建资产分析控件3ID:" + id);

            return m_ZCFX3;
        }

        public bool ZCFX3_Destroy()
        {
            if (m_ZCFX3 == null)
            {
                LOG("资产分析3为空 无法再次退出");
                return false;
            }

            LOG("资产分析3退出ID:" + m_ZCFX3.GetID());
            m_ZCFX3.Exit();
            m_ZCFX3.Dispose();
            m_ZCFX3 = null;
            return true;
        }

        //投资版图控件
        public UserControl TZBT_Create(stTZBTPara para)
        {
            if (m_TZBT != null)
            {
                LOG("投资版图控件无需重复创建!");
                return m_TZBT;
            }

            int id = GID.GetNextID();

            m_TZBT = new UserControl13(id,this,para);

            LOG("投资版图控件ID:" + id);

            return m_TZBT;
        }

        public bool TZBT_Destroy()
        {
            if (m_TZBT == null)
            {
                LOG("投资版图为空 无法再次退出");
                return false;
            }

            LOG("投资版图退出ID:" + m_TZBT.GetID());
            m_TZBT.Exit();
            m_TZBT.Dispose();
            m_TZBT = null;
            return true;
        }

        public UserControl JRRL_Create()
        {
            if (m_JRRL != null)
            {
                LOG("金融日历控件无需重复创建!");
                return m_JRRL;
            }

            int id = GID.GetNextID();

            // The calendar panel gets the JRRL callback from Init; messages into it arrive through
            // JRRL_SendMsg.
            m_JRRL = new UserControl19(id, this,m_RtnJRRLSendMsg);

            LOG("创建金融日历控件ID:" + id);

            return m_JRRL;
        }


        public bool JRRL_Destroy()
        {
            if (m_JRRL == null)
            {
                LOG("金融日历为空 无法再次退出");
                return false;
            }

            LOG("金融日历退出ID:" + m_JRRL.GetID());
            m_JRRL.Exit();
            m_JRRL.Dispose();
            m_JRRL = null;
            return true;
        }

        public bool JRRL_SendMsg(string msg)
        {
            if (m_JRRL == null)
            {
                LOG("金融日历控件为空 无法发送消息");
                return false;
            }

            // True means only that the message was handed to the panel; no result from the panel
            // is reported.
            m_JRRL.Triggerfun_SendMsg(msg);
            return true;
        }

        public UserControl S15_Init(stS15Para para)
        {
            if (m_S15UC != null)
            {
                LOG("S15控件无需重复创建!");
                return m_S15UC;
            }

            LOG("S15初始化");

            int id = GID.GetNextID();

            // S15 reuses m_S05Order, so it sees the same stock order state as the S05 panel, and
            // gets no callback. It is cleared by LogOutSysNode on a stock logout and receives
            // ChangeConfig and server changes.
            m_S15UC = new UserControl17(para,id, m_S05Order, this);

            LOG("创建新S15网格交易现货控件ID:" + id);

            return m_S15UC;
        }

        public bool S15_SetPara(stS15Para para)
        {
            if (m_S15UC == null)
            {
                LOG("S15控件为空 无法设置");
                return false;
            }

            m_S15UC.SetPara(para);
            return true;
        }

        public bool S15_Exit()
        {
            if (m_S15UC == null)
            {
                LOG("S15控件为空 无法再次退出");
                return false;
            }

            LOG("S15网格交易现货控件退出ID:" + m_S15UC.GetID());
            m_S15UC.Exit();
            m_S15UC.Dispose();
            m_S15UC = null;
            return true;
        }

        public UserControl S16_Init(stS16Para para)
        {
            if (m_S16UC != null)
            {
                LOG("S16控件无需重复创建!");
                return m_S16UC;
            }

            LOG("S16初始化");

            int id = GID.GetNextID();

            // S16 pairs with m_S07Order in the same way, is cleared on a credit logout and also
            // receives ChangeConfig and server changes.
            m_S16UC = new UserControl18(para, id, m_S07Order, this);

            LOG("创建新S16网格交易两融控件ID:" + id);

            return m_S16UC;
        }

        public bool S16_SetPara(stS16Para para)
        {
            if (m_S16UC == null)
            {
                LOG("S16控件为空 无法设置");
                return false;
            }

            m_S16UC.SetPara(para);
            return true;
        }

        public bool S16_Exit()
        {
            if (m_S16UC == null)
            {
                LOG("S16控件为空 无法再次退出");
                return false;
            }

            LOG("S16网格交易两融控件退出ID:" + m_S16UC.GetID());
            m_S16UC.Exit();
            m_S16UC.Dispose();
            m_S16UC = null;
            return true;
        }

        
        /// <summary>
        /// Returns the concrete UserControl16 rather than the base type; the three grid panels
        /// share this class and differ in system type and copy-parameter callback.
        /// </summary>
        public UserControl16 GTStock_Create(ToraData toraData)
        {
            if (m_GTStock != null)
            {
                LOG("网格交易现货无需重复创建");
                return m_GTStock;
            }

            int id = GID.GetNextID();

            // Only the t_security field of the given ToraData is used, passed by ref from this
            // method's parameter; an existing panel is returned without looking at the new data.
            m_GTStock = new UserControl16(ref toraData.t_security, eSysType.eStock, id,this,m_RtnGTStock_CopyParameter);

            LOG("网格交易现货控件ID:" + id);

            return m_GTStock;
        }

        public bool GTStock_Destroy()
        {
            LOG("网格交易现货开始退出");

            if (m_GTStock == null)
            {
                LOG("网格交易现货为空 无法再次退出");
                return false;
            }

            // Exit runs outside the try, so an exception there reaches the caller; only Dispose
            // errors are caught below.
            m_GTStock.Exit();

            LOG("网格交易现货退出ID:" + m_GTStock.GetID());


            // A Dispose error is written with its stack trace to the debug log, and the method
            // still returns true.
            try
            {
                m_GTStock.Dispose();
                m_GTStock = null;
            }
            catch (Exception ex)
            {
                LOG_DEBUG("GTStock_Destroy Error:" + ex.Message + ";" + ex.StackTrace);
            }
            
            return true;

        }

        public UserControl16 GTCredit_Create(ToraData toraData)
        {
            if (m_GTCredit != null)
            {
                LOG("网格交易两融无需重复创建!");
                return m_GTCredit;
            }

            int id = GID.GetNextID();

            m_GTCredit = new UserControl16(ref toraData.t_security, eSysType.eCredit, id, this, m_RtnGTCredit_CopyParameter);

            LOG("网格交易两融控件ID:" + id);

            return m_GTCredit;
        }

        public bool GTCredit_Destroy()
        {
            LOG("网格交易两融开始退出");

            if (m_GTCredit == null)
            {
                LOG("网格交易两融为空 无法再次退出");
                return false;
            }           

            // Dispose here and in the futures destroy method is not wrapped in a try, so their
            // Dispose errors reach the caller.
            m_GTCredit.Exit();

            LOG("网格交易两融退出ID:" + m_GTCredit.GetID());

            m_GTCredit.Dispose();
            m_GTCredit = null;
            return true;

        }

        public UserControl16 GTFuture_Create(ToraData toraData)
        {
            if (m_GTFuture != null)
            {
                LOG("网格交易期货无需重复创建!");
                return m_GTFuture;
            }

            int id = GID.GetNextID();

            // The futures grid panel uses eCtp as its system type and the futures copy-parameter
            // callback.
            m_GTFuture = new UserControl16(ref toraData.t_security, eSysType.eCtp, id, this, m_RtnGTFuture_CopyParameter);

            LOG("网格期货两融控件ID:" + id);

            return m_GTFuture;
        }

        public bool GTFuture_Destroy()
        {
            LOG("网格交易期货开始退出");

            if (m_GTFuture == null)
            {
                LOG("网格交易期货为空 无法再次退出");
                return false;
            }

            m_GTFuture.Exit();

            LOG("网格交易期货退出ID:" + m_GTFuture.GetID());

            m_GTFuture.Dispose();
            m_GTFuture = null;
            return true;

        }

        public UserControl ZDY_CreateUserControl(stUserDefinedPage para,out int UserControlID)
        {
            LOG("准备创建自定义页面");
            // Every call builds a new page with no one-per-kind check, and the id goes back
            // through the out parameter for later destroy calls.
            int id = GID.GetNextID();

            UserControlID = id;

            UserControl15 UC = new UserControl15(para, id, this);

            // Dictionary.Add throws on a key already present, so this relies on GID.GetNextID not
            // repeating an id still held in the map.
            m_mpUC15.Add(UserControlID, UC);

            LOG("创建自定义页面ID:" + id);

            return UC;

        }

        public bool ZDY_DestroyUserControl(int UserControlID)
        {
            LOG("准备删除自定义页面:"+ UserControlID.ToString()+";总个数:"+m_mpUC15.Count());

            UserControl15 UC = null; bool bFind = false;
            foreach (var item in m_mpUC15)
            {
                if (item.Key == UserControlID)
                {
                    UC = item.Value;

                    UC.Exit();

                    // The entry is removed during enumeration and the loop breaks straight after,
                    // so the enumerator is never advanced past the change, which would throw
                    // InvalidOperationException. Exit runs before removal and Dispose after it.
                    m_mpUC15.Remove(UserControlID);
                    UC.Dispose();
                    UC = null;
                    bFind = true;
                    break;
                }
            }

            // Returns false for an id never created or already destroyed; the map is left
            // unchanged in that case.
            if (!bFind)
                LOG("删除自定义页面错误,无法找到ID:" + UserControlID);
            else
                LOG("删除自定义页面成功,ID:" + UserControlID);


            return bFind;
        }


        public UserControl ZNCD_CreateUserControl(out int UserControlID)
        {
            LOG("准备创建智能拆单");
            int id = GID.GetNextID();


            UserControlID = id;

            // Same pattern as the user-defined pages: a new order-splitting panel per call, keyed
            // by its generated id.
            UserControl14 UC = new UserControl14(id, this);

            m_mpUC14.Add(UserControlID, UC);

            LOG("创建新智能拆单ID:" + id);

            return UC;
        }

        public bool ZNCD_SendMsg(int UCId, string msg)
        {
            UserControl14 uc = null;
            bool bFound = false;
            foreach (var item in m_mpUC14)
            {
                if (item.Key == UCId)
                {
                    bFound = true;
                    uc = item.Value;
                    // An entry found with a null value still counts as found, so true is returned
                    // even though no message was sent.
                    if (uc != null)
                        uc.Triggerfun_SendMsg(msg);
                    break;
                }
            }

            return bFound;
        }

        public bool ZNCD_DestroyUserControl(int UserControlID)
        {
            LOG("准备删除智能拆单:" + UserControlID.ToString() + ";总个数:" + m_mpUC14.Count());

            UserControl14 UC = null; bool bFind = false;
            foreach (var item in m_mpUC14)
            {
                if (item.Key == UserControlID)
                {
                    UC = item.Value;

                    UC.Exit();

                    // Same remove-then-break order as ZDY_DestroyUserControl, for the same reason.
                    m_mpUC14.Remove(UserControlID);
                    UC.Dispose();
                    UC = null;
                    bFind = true;
                    break;
                }
            }

            if (!bFind)
                LOG("删除智能拆单错误,无法找到ID:" + UserControlID);
            else
                LOG("删除智能拆单成功,ID:" + UserControlID);


            return bFind;
        }

        public UserControl TIP_Create(Rtn_Tip_SendMsg rtn)
        {
            if (m_TIPUC != null)
            {
                LOG("消息提示控件无需重复创建!");
                return m_TIPUC;
            }

            int id = GID.GetNextID();

            // Unlike the other panels, the tip panel's callback comes from this call rather than
            // from Init, and a second call ignores the new callback and returns the existing
            // panel.
            m_TIPUC = new UserControl11(id,this,rtn);

            LOG("创建消息提示控件ID:" + id);

            return m_TIPUC;
        }

        /// <summary>
        /// Returns false only when the tip panel is missing; true means the message was handed
        /// over.
        /// </summary>
        public bool TIP_SendMsg(string msg)
        {
            if (m_TIPUC == null)
            {
                LOG("消息提示控件为空 无法发送消息");
                return false;
            }

            m_TIPUC.Triggerfun_SendMsg(msg);
            return true;
        }

        
        public bool TIP_Destroy()
        {
            if (m_TIPUC == null)
            {
                LOG("消息提示控件为空 无法再次退出");
                return false;
            }

            LOG("消息提示控件退出ID:" + m_TIPUC.GetID());
            m_TIPUC.Exit();
            m_TIPUC.Dispose();
            m_TIPUC = null;
            return true;
        }

        /// <summary>
        /// 火流星控件
        /// </summary>
        public UserControl HLX_Create(stHLXPara para)
        {
            if (m_HLXUC != null)
            {
                LOG("火流星控件无需重复创建!");
                return m_HLXUC;
            }

            int id = GID.GetNextID();

            // Built with the HLX callback from Init; HLX2 and HLX3 below use their own classes and
            // callbacks.
            m_HLXUC = new UserControl10(id, this,para, m_RtnHLXSendMsg);

            LOG("创建火流星控件ID:" + id);

            return m_HLXUC;
        }

        /// <summary>
        /// Returns nothing, so a caller cannot tell a dropped message from a delivered one;
        /// HLX2_SendMsg and HLX3_SendMsg behave the same.
        /// </summary>
        public void HLX_SendMsg(string sycode, string msg)
        {
            if (m_HLXUC == null)
            {
                LOG("火流星控件尚未创建!");
                return;
            }

            m_HLXUC.Triggerfun_SendMsg(sycode, msg);
        }

        public bool HLX_ChangePara(stHLXPara para)
        {
            // The instrument id in para is checked first; an unknown id returns false before the
            // panel is even looked at.
            if (!GCommon.BaseData_IsValidSyscode(para.sInstrumentID))
            {
                LOG("HLX_ChangeStock Error:" + para.sInstrumentID);
                return false;
            }

            if (m_HLXUC == null)
            {
                LOG("火流星控件尚未创建!");
                return false;
            }

            m_HLXUC.SetPara(para);

            return true;
        }

        public bool HLX_Destroy()
        {
            if (m_HLXUC == null)
            {
                LOG("火流星控件为空 无法再次退出");
                return false;
            }

            LOG("火流星控件退出ID:" + m_HLXUC.GetID());
            m_HLXUC.Exit();
            m_HLXUC.Dispose();
            m_HLXUC = null;
            return true;
        }

        /// <summary>
        /// 火流星2控件
        /// </summary>
        public UserControl HLX2_Create(stHLXPara para)
        {
            if (m_HLX2UC != null)
            {
                LOG("两融火流星控件无需重复创建!");
                return m_HLX2UC;
            }

            int id = GID.GetNextID();

            // UserControl20 backs HLX2 and UserControl3 backs HLX3 below; both follow the same
            // create, send, change and destroy pattern as HLX.
            m_HLX2UC = new UserControl20(id, this, para, m_RtnHLX2SendMsg);

            LOG("创建两融火流星控件ID:" + id);

            return m_HLX2UC;
        }

        public void HLX2_SendMsg(string sycode, string msg)
        {
            if (m_HLX2UC == null)
            {
                LOG("两融火流星控件尚未创建!");
                return;
            }

            m_HLX2UC.Triggerfun_SendMsg(sycode, msg);
        }

        public bool HLX2_ChangePara(stHLXPara para)
        {
            if (!GCommon.BaseData_IsValidSyscode(para.sInstrumentID))
            {
                LOG("HLX2_ChangeStock Error:" + para.sInstrumentID);
                return false;
            }

            if (m_HLX2UC == null)
            {
                LOG("两融火流星控件尚未创建!");
                return false;
            }

            m_HLX2UC.SetPara(para);

            return true;
        }

        public bool HLX2_Destroy()
        {
            if (m_HLX2UC == null)
            {
                LOG("两融火流星控件为空 无法再次退出");
                return false;
            }

            LOG("两融火流星控件退出ID:" + m_HLX2UC.GetID());
            m_HLX2UC.Exit();
            m_HLX2UC.Dispose();
            m_HLX2UC = null;
            return true;
        }

        public UserControl HLX3_Create(stHLXPara para)
        {
            if (m_HLX3UC != null)
            {
                LOG("火流星3控件无需重复创建!");
                return m_HLX3UC;
            }

            int id = GID.GetNextID();

            m_HLX3UC = new UserControl3(id, this, para, m_RtnHLX3SendMsg);

            LOG("创建火流星3控件ID:" + id);

            return m_HLX3UC;
        }

        public void HLX3_SendMsg(string sycode, string msg)
        {
            if (m_HLX3UC == null)
            {
                LOG("火流星3控件尚未创建!");
                return;
            }

            m_HLX3UC.Triggerfun_SendMsg(sycode, msg);
        }

        public bool HLX3_ChangePara(stHLXPara para)
        {
            if (!GCommon.BaseData_IsValidSyscode(para.sInstrumentID))
            {
                LOG("HLX3_ChangeStock Error:" + para.sInstrumentID);
                return false;
            }

            if (m_HLX3UC == null)
            {
                LOG("火流星3控件尚未创建!");
                return false;
            }

            m_HLX3UC.SetPara(para);

            return true;
        }

        public bool HLX3_Destroy()
        {
            if (m_HLX3UC == null)
            {
                LOG("火流星3控件为空 无法再次退出");
                return false;
            }

            LOG("火流星3控件退出ID:" + m_HLX3UC.GetID());
            m_HLX3UC.Exit();
            m_HLX3UC.Dispose();
            m_HLX3UC = null;
            return true;
        }

        public void Exit()
        {
            // Stops the browser, then logs and closes the log last so the exit entry is still
            // written. Open panels are not destroyed here; each has its own destroy method.
            ExitCef();
            LOG("退出");
            GCommon.LOG_Close();
        }

        //API行情回调函数
        public void VA_OnRtnEffectPriceMarketData(CQCVDEffectPriceMarketDataField pEffectPriceMarketData)
        {
            if (m_MarketUC != null)
            {
                // Unpacks the price record into exchange, security, last price, volume, turnover
                // and update time fields for the main panel; with no panel the record is dropped
                // after a log entry.
                m_MarketUC.Triggerfun_VAOnRtnEffectPriceMarketData(pEffectPriceMarketData.ExchangeID, pEffectPriceMarketData.SecurityID,
                    pEffectPriceMarketData.LastPrice, pEffectPriceMarketData.TradeVol, pEffectPriceMarketData.TradeTurnover,
                    pEffectPriceMarketData.UpdateTime,pEffectPriceMarketData.UpdateMillisec);
            }
            else
                LOG("VA_OnRtnEffectPriceMarketData Error!");
        }

        public void VA_OnRtnEffectVolumeMarketData(CQCVDEffectVolumeMarketDataField pEffectVolumeMarketData)
        {
            if (m_MarketUC != null)
            {
                // Same unpacking for the volume record, with the same drop when the main panel is
                // missing.
                m_MarketUC.Triggerfun_VAOnRtnEffectVolumeMarketData(pEffectVolumeMarketData.ExchangeID, pEffectVolumeMarketData.SecurityID,
                    pEffectVolumeMarketData.LastPrice, pEffectVolumeMarketData.TradeVol, pEffectVolumeMarketData.TradeTurnover,
                    pEffectVolumeMarketData.UpdateTime, pEffectVolumeMarketData.UpdateMillisec);
            }
            else
                LOG("VA_OnRtnEffectVolumeMarketData Error!");
        }

        /// <summary>
        /// 其他.
        /// </summary>
        public void Credit_OnRtnOrder(CTORATstpCreditOrderField order,string node)
        {
            // Credit returns reach both the general tracker and the S07 tracker; both are updated
            // even when no panel exists, so their state builds up before any panel is created.
            m_OrderMark.Credit_OnRtnOrder(order,node);
            m_S07Order.Credit_OnRtnOrder(order,node);
        }

        public void Credit_OnRtnTrade(CTORATstpCreditTradeField trade,string node)
        {
            m_OrderMark.Credit_OnRtnTrade(trade,node);
            m_S07Order.Credit_OnRtnTrade(trade,node);
        }

        public void Stock_OnRtnOrder(CTORATstpOrderField order, string node)
        {
            // Stock returns go to the general tracker and the S05 tracker, which the S05 and S15
            // panels share.
            m_OrderMark.Stock_OnRtnOrder(order,node);
            m_S05Order.Stock_OnRtnOrder(order,node);
        }

        public void Stock_OnRtnTrade(CTORATstpTradeField trade, string node)
        {
            m_OrderMark.Stock_OnRtnTrade(trade,node);
            m_S05Order.Stock_OnRtnTrade(trade,node);
        }

        public void Future_OnRtnOrder(CThostFtdcOrderField order, string node)
        {
            // Futures and option returns feed only the general tracker.
            m_OrderMark.Future_OnRtnOrder(order, node);
        }

        public void Future_OnRtnTrade(CThostFtdcTradeField trade, string node)
        {
            m_OrderMark.Future_OnRtnTrade(trade, node);
        }

        public void Option_OnRtnOrder(CTORATstpSPOrderField order, string node)
        {
            m_OrderMark.Option_OnRtnOrder(order, node);
        }

        public void Option_OnRtnTrade(CTORATstpSPTradeField trade, string node)
        {
            m_OrderMark.Option_OnRtnTrade(trade, node);
        }

        public void SetWhiteList(string para)
        {
            LOG("设置白名单:"+para);
            // The white list is not stored, so a call made before Market_Create is lost after
            // being logged.
            if (m_MarketUC == null)
                LOG("创建好行情窗口后再SetWhiteList");
            else
                m_MarketUC.Triggerfun_SetWhiteList(para);
        }

        public void LogOutSysNode(stSysNode sysnode)
        {
            LOG("系统登出:"+JsonConvert.SerializeObject(sysnode));
            // All three trackers are told first, then the main panel with the full node, then the
            // monitor index panel with only the system type.
            m_OrderMark.Logout(sysnode);
            m_S05Order.Logout(sysnode);
            m_S07Order.Logout(sysnode);
            if (m_MarketUC == null)
                LOG("创建好行情窗口后再设置Logout");
            else
                m_MarketUC.Triggerfun_SysLogOut(sysnode);
            if (m_MonitorIndex != null)
                m_MonitorIndex.Triggerfun_SysLogOut(sysnode.sys);

            // Only the S15 panel's data is cleared on a stock logout, and only the S16 panel's on
            // a credit logout.
            if (eSysType.eStock == sysnode.sys)
            {
                if (m_S15UC != null)
                {
                    m_S15UC.Triggerfun_ClearData();
                }
            }

            if (eSysType.eCredit == sysnode.sys)
            {
                if (m_S16UC != null)
                {
                    m_S16UC.Triggerfun_ClearData();
                }
            }

        }

        public void SetCurrentSysNode(stSysNode sysnode)
        {

            LOG("设置当前系统节点:" + JsonConvert.SerializeObject(sysnode));
            // Only the node name of the stored entry is copied; its system type stays the one set
            // at construction. An unknown type logs and returns before the main panel is told.
            switch (sysnode.sys)
            {
                case eSysType.eStock:m_StockNode.node = sysnode.node; break;
                case eSysType.eCredit:
                    m_CreditNode.node = sysnode.node; break;
                case eSysType.eCtp:m_CtpNode.node = sysnode.node; break;
                default:LOG("SetSysNode Error");return;
            }

            // The full node goes to the main panel only when it exists; besides GetSysNode nothing
            // here reads the stored nodes.
            if (m_MarketUC == null)
                LOG("创建好行情窗口后再SetCurrentSysNode");
            else
                m_MarketUC.Triggerfun_SetCurrentSysNode(sysnode);
        }

        public stSysNode GetSysNode(eSysType type)
        {
            switch (type)
            {
                case eSysType.eStock:return m_StockNode;
                case eSysType.eCredit: return m_CreditNode;
                // Any type other than stock or credit falls to the Ctp node, so an unknown type
                // still gets a node back rather than an error.
                default: return m_CtpNode;
            }
        }

    }
}
