using CefSharp;
using CefSharp.WinForms;
using MarketDll.Network;
using MarketDll.OrderMark;
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace MarketDll
{
   /// <summary>
   /// 金融日历
   /// </summary>
   public class UserControl19 : System.Windows.Forms.UserControl
   {
      #region 内部模块
      private bool m_bReady;
      private int m_ID;
      private System.ComponentModel.IContainer components = null;
      private ChromiumWebBrowser webBrowser1;
      private Market m_parent = null;
      private Rtn_JRRL_SendMsg m_RtnJRRLSendMsg = null;

      /// <summary>
      /// 构造
      /// </summary>
      /// <param name="id"></param>
      /// <param name="parent"></param>
      public UserControl19(int id, Market parent, Rtn_JRRL_SendMsg rtn)
      {
         // Navigate runs last, so m_parent is set before Navigate reads the settings from it.
         m_parent = parent;
         m_ID = id;
         m_RtnJRRLSendMsg = rtn;
         m_bReady = false;
         InitializeComponent();
         LOG("新建金融日历");
         Navigate();
      }

      /// <summary>
      /// 跳转URL
      /// </summary>
      private void Navigate()
      {
         StringBuilder strurl = new StringBuilder(GCommon.GetDllPath());
         strurl.Append("\\html\\JRRL\\index.html");
         if (!System.IO.File.Exists(strurl.ToString()))
         {
            LOG("File Error: " + strurl.ToString());
            return;
         }

         // Each value is URL-encoded so that an & or = inside it stays within its own pair. The
         // query then reads index.html?&sURL29=...&sURL30=...
         strurl.Append("?");
         strurl.Append("&sURL29=" + System.Web.HttpUtility.UrlEncode(m_parent.GetSetting().sURL29));
         strurl.Append("&sURL30=" + System.Web.HttpUtility.UrlEncode(m_parent.GetSetting().sURL30));

         //初始化页面
         m_bReady = false;
         webBrowser1 = new ChromiumWebBrowser(strurl.ToString(), null);

         //页面初始化
         this.Controls.Add(webBrowser1);
         webBrowser1.Dock = DockStyle.Fill;
         webBrowser1.LoadingStateChanged += webBrowser1_LoadingStateChanged;
         var settings = new BrowserSettings();
         settings.FileAccessFromFileUrls = CefState.Enabled;
         settings.UniversalAccessFromFileUrls = CefState.Enabled;
         webBrowser1.BrowserSettings = settings;
         webBrowser1.DownloadHandler = new DownloadHandler();

         BindingOptions bindingOptions = new BindingOptions();
         bindingOptions.CamelCaseJavascriptNames = false;//js函数区分大小写
         // The page reaches Callback_UC19.Page_RtnMsg under this name. C# casing is kept, and
         // calls run on a CEF thread.
         webBrowser1.JavascriptObjectRepository.Register("window_external", new Callback_UC19(webBrowser1, this), true, bindingOptions);
      }


      void LOG(string str)
      {
         GCommon.LOG("{JRRL" + m_ID.ToString() + "}" + str, 0);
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
         if (webBrowser1 != null)
         {
            try
            {
               // Once the field is null, ExecuteScript does nothing.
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
      /// Only marks the page as ready. Messages sent before this point were dropped and are not
      /// resent.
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

      void ExecuteScript(ref string cmd)
      {
         webBrowser1?.ExecuteScriptAsync(cmd);
      }

      /// <summary>
      /// 向页面发送消息
      /// </summary> 
      /// <param name="msg"></param>
      public void Triggerfun_SendMsg(string msg)
      {
         // A message sent before the page has loaded is dropped, not buffered.
         if (!m_bReady)
            return;

         // Unlike the BeginInvoke calls elsewhere, Invoke blocks the calling thread until the
         // script has been handed to the browser.
         this.Invoke(new EventHandler(delegate
         {
            string cmd = "Trigger_SendMsg('" + System.Web.HttpUtility.JavaScriptStringEncode(msg) + "')";
            ExecuteScript(ref cmd);
         }));
      }

      /// <summary>
      /// Reached from the page through Callback_UC19 on a CEF thread. With no callback set, the
      /// message is dropped.
      /// </summary>
      public void Page_RtnMsg(string msg)
      {
         m_RtnJRRLSendMsg?.Invoke(msg);
      }
      #endregion
      #region 组件设计器生成的代码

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
         // UserControl19
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(27)))), ((int)(((byte)(38)))));
         this.Margin = new System.Windows.Forms.Padding(0);
         this.Name = "UserControl19";
         this.Size = new System.Drawing.Size(567, 423);
         this.ResumeLayout(false);

      }

      #endregion
   }

   /// <summary>
   /// 页面点击回调
   /// </summary>
   internal class Callback_UC19
   {
      #region 暂用

      /// <summary>
      /// 原始页面
      /// </summary>
      ChromiumWebBrowser _instanceBrowser = null;

      UserControl19 _instanceMainForm = null;

      /// <summary>
      /// 构造
      /// </summary>
      /// <param name="originalBrowser"></param>
      /// <param name="mainForm"></param>
      public Callback_UC19(ChromiumWebBrowser originalBrowser, UserControl19 mainForm)
      {
         _instanceBrowser = originalBrowser;
         _instanceMainForm = mainForm;
      }

      /// <summary>
      /// 页面消息接收处理
      /// </summary>
      /// <param name="msg"></param>
      public void Page_RtnMsg(string msg)
      {
         _instanceMainForm.Page_RtnMsg(msg);
      }
      #endregion
   }
}
