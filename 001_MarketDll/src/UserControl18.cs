using CefSharp;
using CefSharp.WinForms;
using MarketDll.Network;
using MarketDll.OrderMark;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace MarketDll
{
    /// <summary>
    /// 网格信息流
    /// </summary>
    public class UserControl18 : System.Windows.Forms.UserControl
   {
      #region 内部模块

      /// <summary>
      /// Static, so every UserControl18 instance shares this one lock. In this class only the load
      /// handler takes it.
      /// </summary>
      static readonly object m_ordervolumelock = new object();
      private int m_ID;
      private stS16Para m_para;
      private stS16Para m_lastpara;
      private bool m_bReady;
      private ChromiumWebBrowser webBrowser1;
      private stConfig m_Config;
      private MarketDll.Network.TelnetUtility m_telnetutil = new MarketDll.Network.TelnetUtility();
      private cS07Order m_OrderMark = null;
      private Market m_parent = null;
      private System.ComponentModel.IContainer components = null;



      /// <summary>
      /// Navigate runs last, so every field the load handler reads is set before the page can
      /// finish loading. id keys both the feed and the trade-mark subscriptions, and Exit releases
      /// them by the same id.
      /// </summary>
      public UserControl18(stS16Para para, int id, cS07Order mark, Market parent)
      {
         LOG("初始化:" + para.sCombOrderID + ";" + para.sInstrumentID);

         m_parent = parent;
         // The history and tick callbacks drop data until the page has loaded, and nothing is
         // buffered.
         m_telnetutil.Init(m_parent.GetMarketServerConfig(), new TriggerPara(0, Triggerfun_M_History, Triggerfun_M2, null, eTriggerSource.S07), id);

         m_OrderMark = mark;
         m_ID = id;
         m_para = para;
         m_Config = parent.GetConfig();
         InitializeComponent();
         m_bReady = false;
         Navigate();
      }

      public void ModifyMarketServer()
      {
         m_telnetutil.ModifyConfig(m_parent.GetMarketServerConfig());
      }

      /// <summary>
      /// 设置参数
      /// </summary>
      /// <param name="para"></param>
      public void SetPara(stS16Para para)
      {
         // Only the order ID is compared, so a new instrument under the same order ID is ignored.
         if (para.sCombOrderID == m_para.sCombOrderID)
         {
            LOG("重复设置策略:" + para.sCombOrderID);
            return;
         }

         LOG("展示新策略:" + para.sCombOrderID + ";" + para.sInstrumentID);
         // Sub unsubscribes using m_lastpara, so it must take the previous values before m_para is
         // replaced. A pair with an empty field subscribed nothing, so m_lastpara keeps the pair
         // before it, which is still subscribed.
         if (!string.IsNullOrEmpty(m_para.sCombOrderID) && !string.IsNullOrEmpty(m_para.sInstrumentID))
            m_lastpara = m_para;
         m_para = para;
         Sub();
      }

      /// <summary>
      /// Before the page is ready this returns without touching m_Config. The load handler then
      /// calls it, so the page learns of every flag that changed since Navigate put the
      /// constructor's values into the URL.
      /// </summary>
      public void Triggerfun_ChangeConfig(stConfig config)
      {
         if (!m_bReady)
            return;

         // One script is sent per flag that changed. For example, if only the credit flag turns
         // on, the page gets Trigger_ChangeConfig('eCredit','True').
         if (config.bShowOrderTrade_Stock != m_Config.bShowOrderTrade_Stock)
            this.BeginInvoke(new EventHandler(delegate
            {
               string cmd = "Trigger_ChangeConfig('" + eSysType.eStock.ToString() + "','" + config.bShowOrderTrade_Stock.ToString() + "')";
               ExecuteScript(ref cmd);
            }));
         if (config.bShowOrderTrade_Ctp != m_Config.bShowOrderTrade_Ctp)
            this.BeginInvoke(new EventHandler(delegate
            {
               string cmd = "Trigger_ChangeConfig('" + eSysType.eCtp.ToString() + "','" + config.bShowOrderTrade_Ctp.ToString() + "')";
               ExecuteScript(ref cmd);
            }));
         if (config.bShowOrderTrade_Credit != m_Config.bShowOrderTrade_Credit)
            this.BeginInvoke(new EventHandler(delegate
            {
               string cmd = "Trigger_ChangeConfig('" + eSysType.eCredit.ToString() + "','" + config.bShowOrderTrade_Credit.ToString() + "')";
               ExecuteScript(ref cmd);
            }));

         // Stored after the comparisons, so the next call compares against what the page was last
         // sent.
         m_Config = config;
      }

      private void Sub()
      {
         // Both fields are required. With either one empty, nothing is unsubscribed or subscribed,
         // and the old subscriptions stay in place.
         if (string.IsNullOrEmpty(m_para.sCombOrderID) || string.IsNullOrEmpty(m_para.sInstrumentID))
         {
            LOG("参数为空 不订阅");
            return;
         }

         //先取消原市场数据交易标识订阅 再取消原K线
         m_OrderMark.UnSubscribe(m_ID, m_lastpara.sInstrumentID, m_lastpara.sCombOrderID);
         m_telnetutil.UnSubscribe_M(m_lastpara.sInstrumentID);

         //设置参数
         this.Triggerfun_SetPara(m_para);

         //行情信息展示，订阅新的合约
         m_telnetutil.Subscribe_TodayMHistory(m_para.sInstrumentID);
         List<string> syscodes = new List<string>();
         syscodes.Add(m_para.sInstrumentID);
         m_telnetutil.Subscribe_M(syscodes);

         //交易标识展示
         List<TradeMarkItem> list = new List<TradeMarkItem>();
         m_OrderMark.Get_Trade(m_para.sInstrumentID, m_para.sCombOrderID, ref list);
         // This is a string comparison of the times, which follows clock order for fixed-width
         // values such as 09:31:05.
         list.Sort((a, b) => a.time.CompareTo(b.time));
         if (list.Count > 0)
         {
            StringBuilder strtime = new StringBuilder();
            StringBuilder strdirection = new StringBuilder();
            StringBuilder strprice = new StringBuilder();
            StringBuilder strvolume = new StringBuilder();
            foreach (TradeMarkItem i in list)
            {
               // Keeps the first five characters, e.g. "09:31:05" gives "09:31". A shorter string
               // throws ArgumentOutOfRangeException. Every list ends with a comma, so volumes 100
               // and 200 give "100,200,", and the count is sent separately.
               strtime.Append(i.time.Substring(0, 5) + ",");
               strdirection.Append(i.direction + ",");
               strprice.Append(i.price + ",");
               strvolume.Append(i.VolumeTraded + ",");
            }
            this.Triggerfun_TradeMark(m_para.sInstrumentID, strtime.ToString(), strdirection.ToString(), strprice.ToString(), strvolume.ToString(), list.Count);
         }
         LOG("{成交标识}展示" + m_para.sInstrumentID + "," + m_para.sCombOrderID + ",数量:" + list.Count);
         // Registered after the recorded trades are sent. Later trades arrive through
         // Triggerfun_TradeMark.
         m_OrderMark.Subscribe(m_ID, m_para.sInstrumentID, m_para.sCombOrderID, this.Triggerfun_TradeMark);
      }

      /// <summary>
      /// 获取ID
      /// </summary>
      /// <returns></returns>
      public int GetID()
      {
         return m_ID;
      }

      /// <summary>
      /// 退出
      /// </summary>
      public void Exit()
      {
         // Stops the feed and drops every trade-mark subscription held under m_ID.
         m_telnetutil.Exit();

         m_OrderMark.UnSubscribe(m_ID);
         if (webBrowser1 != null)
         {
            try
            {
               // Once the field is null, ExecuteScript does nothing, so scripts still queued on
               // the UI thread are discarded.
               webBrowser1 = null;
            }
            catch (Exception e)
            {
               LOG("退出异常:" + e.Message);
            }
         }
         LOG("退出");
      }

      private void LOG(string str)
      {
         GCommon.LOG("{S16网格两融}" + str, 0);
      }
      #endregion


      #region 内部函数
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         this.SuspendLayout();
         // 
         // UserControl18
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(27)))), ((int)(((byte)(38)))));
         this.Margin = new System.Windows.Forms.Padding(0);
         this.Name = "UserControl18";
         this.Size = new System.Drawing.Size(778, 425);
         this.ResumeLayout(false);

      }


      /// <summary>
      /// 跳转URL
      /// </summary>
      private void Navigate()
      {
         StringBuilder strurl = new StringBuilder(GCommon.GetDllPath());
         strurl.Append("\\html\\S16\\index.html");
         if (!System.IO.File.Exists(strurl.ToString()))
         {
            LOG("File Error: " + strurl.ToString());
            return;
         }

         // The query starts with an empty pair, e.g.
         // index.html?&sConfig_ShowOrderTrade_Stock=True&sConfig_ShowOrderTrade_Ctp=False...
         strurl.Append("?");
         strurl.Append("&sConfig_ShowOrderTrade_Stock=" + m_Config.bShowOrderTrade_Stock.ToString());
         strurl.Append("&sConfig_ShowOrderTrade_Ctp=" + m_Config.bShowOrderTrade_Ctp.ToString());
         strurl.Append("&sConfig_ShowOrderTrade_Credit=" + m_Config.bShowOrderTrade_Credit.ToString());

         //初始化页面
         m_bReady = false;
         webBrowser1 = new ChromiumWebBrowser(strurl.ToString(), null);

         //页面初始化
         this.Controls.Add(webBrowser1);
         webBrowser1.Dock = DockStyle.Fill;
         webBrowser1.LoadingStateChanged += webBrowser1_LoadingStateChanged;
         var settings = new BrowserSettings();
         // Lets the page, loaded from a file URL, read other local files and reach other origins.
         settings.FileAccessFromFileUrls = CefState.Enabled;
         settings.UniversalAccessFromFileUrls = CefState.Enabled;
         webBrowser1.BrowserSettings = settings;

         BindingOptions bindingOptions = new BindingOptions();
         bindingOptions.CamelCaseJavascriptNames = false;//js函数区分大小写
         webBrowser1.JavascriptObjectRepository.Register("window_external", new Callback_UC18(webBrowser1, this), true, bindingOptions);
      }


      /// <summary>
      /// Raised on a CEF thread for every load change. Only the first finished load runs the body,
      /// because m_bReady is only reset in Navigate.
      /// </summary>
      private void webBrowser1_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
      {
         if (!e.IsLoading)
         {
            if (!m_bReady)
            {
               lock (m_ordervolumelock)
               {
                  m_bReady = true;
                  LOG("页面加载完成:" + m_ID + ";" + m_para.sInstrumentID);

                  // Called after m_bReady is set, since it returns early otherwise.
                  Triggerfun_ChangeConfig(m_parent.GetConfig());
                  // Resends the parameters and subscriptions that Triggerfun_SetPara dropped
                  // before the page was ready.
                  Sub();
               }

            }
         }
      }

      void ExecuteScript(ref string cmd)
      {
         webBrowser1?.ExecuteScriptAsync(cmd);
      }

      /// <summary>
      /// Escapes quotes and backslashes but adds no surrounding quotes, so callers wrap the result
      /// in single quotes. For example, O'K becomes O\'K.
      /// </summary>
      private static string JsStr(string s)
      {
         return System.Web.HttpUtility.JavaScriptStringEncode(s);
      }

      /// <summary>
      /// 设置参数
      /// </summary>
      /// <param name="para"></param>
      private void Triggerfun_SetPara(stS16Para para)
      {
         if (!m_bReady)
         {
            LOG("Triggerfun_SetPara Error");
            return;
         }
         // Stays empty if the lookup fails, and the page then receives ''.
         string preClosePrice = "";
         if (!GCommon.BaseData_GetStockPreClosePrice(para.sInstrumentID, ref preClosePrice))
         {
            LOG("GetStockPreClosePrice Error!");
         }
         // Queued on the UI thread, so feed data posted later through BeginInvoke runs after it.
         this.BeginInvoke(new EventHandler(delegate
         {
            string cmd = "Trigger_SetPara('" + JsStr(para.sCombOrderID) + "','" + JsStr(para.sInstrumentID) + "','" + JsStr(para.sInstrumentName) + "','" + JsStr(para.sCustomPara) + "','" + GCommon.BaseData_GetTimeFrame_Raw(para.sInstrumentID) + "','" + GCommon.BaseData_GetPriceDecimal(para.sInstrumentID) + "','" + GCommon.BaseData_GetProductId(para.sInstrumentID) + "','" + JsStr(preClosePrice) + "')";
            ExecuteScript(ref cmd);
         }));
      }

      /// <summary>
      /// Subscriptions and both parameter sets are cleared even before the page is ready. Only the
      /// page call waits for readiness.
      /// </summary>
      public void Triggerfun_ClearData()
      {
         LOG("清空数据");

         m_OrderMark.UnSubscribe(m_ID, m_para.sInstrumentID, m_para.sCombOrderID);
         m_telnetutil.UnSubscribe_M(m_para.sInstrumentID);
         // With both sets emptied, the next SetPara accepts any order ID as new and does not copy
         // the emptied m_para into m_lastpara.
         m_lastpara.sInstrumentID = "";
         m_lastpara.sCombOrderID = "";
         m_para.sInstrumentID = "";
         m_para.sCombOrderID = "";
         if (!m_bReady)
            return;

         this.BeginInvoke(new EventHandler(delegate
         {
            string cmd = "Triggerfun_ClearData('')";
            ExecuteScript(ref cmd);
         }));
      }

      /// <summary>
      /// K线
      /// </summary>
      /// <param name="data"></param>
      public void Triggerfun_K(string data)
      {
         // Dropped, not buffered, until the page has loaded.
         if (!m_bReady)
            return;
         this.BeginInvoke(new EventHandler(delegate
         {
            string cmd = "Trigger_K('" + JsStr(data) + "')";
            ExecuteScript(ref cmd);
         }));
      }

      public void Triggerfun_M_History(string data)
      {
         if (!m_bReady)
            return;

         this.BeginInvoke(new EventHandler(delegate
         {
            string cmd = "Trigger_M_History('" + JsStr(data) + "')";
            ExecuteScript(ref cmd);
         }));
      }

      public void Triggerfun_M2(string marketdata)
      {
         if (!m_bReady)
            return;
         this.BeginInvoke(new EventHandler(delegate
         {
            string cmd = "Trigger_M2('" + JsStr(marketdata) + "')";
            ExecuteScript(ref cmd);
         }));
      }

      public void Triggerfun_TradeMark(string syscode, string time, string direction, string price, string volume, int size)
      {
         if (!m_bReady)
            return;

         this.BeginInvoke(new EventHandler(delegate
         {
            // size is placed inside quotes, so the page receives it as a string, e.g. '3'.
            string cmd = "Trigger_TradeMark('" + JsStr(syscode) + "','" + JsStr(time) + "','" + JsStr(direction) + "','" + JsStr(price) + "','" + JsStr(volume) + "','" + size + "')";
            ExecuteScript(ref cmd);
         }));
      }

      #endregion
   }

   /// <summary>
   /// 页面点击回调
   /// </summary>
   internal class Callback_UC18
   {
      #region 暂用

      /// <summary>
      /// 原始页面
      /// </summary>
      ChromiumWebBrowser _instanceBrowser = null;

      UserControl18 _instanceMainForm = null;

      /// <summary>
      /// 构造
      /// </summary>
      /// <param name="originalBrowser"></param>
      /// <param name="mainForm"></param>
      public Callback_UC18(ChromiumWebBrowser originalBrowser, UserControl18 mainForm)
      {
         _instanceBrowser = originalBrowser;
         _instanceMainForm = mainForm;
      }

      #endregion
   }
}
