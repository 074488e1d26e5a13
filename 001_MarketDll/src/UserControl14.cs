/*
 * Hosts the local page html\ZNCD\index.html in an embedded Chromium browser and pushes messages
 * into it. Construction runs Navigate, which returns early if the file is absent. Otherwise it
 * builds a browser with file-URL access and a DownloadHandler, and binds a Callback_UC14 as
 * window_external. m_bReady, set by the first finished load, gates Triggerfun_SendMsg, which
 * switches to the UI thread and calls the page's own Triggerfun_SendMsg through ExecuteScript.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CefSharp.WinForms;

namespace MarketDll
{
    public partial class UserControl14 : UserControl
    {
        private bool    m_bReady;
        private int     m_ID;
        private ChromiumWebBrowser webBrowser1;
        private Market      m_parent = null;
        
        public UserControl14(int id, Market parent)
        {
            m_parent = parent;
            m_ID = id;
            m_bReady = false;
            this.InitializeComponent();
            LOG("新建智能拆单模块");
            Navigate();      
        }
        private void Navigate()
        {
            StringBuilder path = new StringBuilder(GCommon.GetDllPath());
            string url = "html\\ZNCD\\index.html";
            path.Append("\\" + url);
            // On a missing file, webBrowser1 stays null and m_bReady stays false, so every later
            // Triggerfun_SendMsg only logs and returns.
            if (!File.Exists(path.ToString()))
            {
                LOG("File Error: " + path.ToString());
                return ;
            }

            // No arguments follow, so the URL simply ends in '?'.
            path.Append("?");
            url = path.ToString();

            m_bReady = false;
            CefSharp.BrowserSettings settings = new CefSharp.BrowserSettings();
            settings.FileAccessFromFileUrls = CefSharp.CefState.Enabled;
            settings.UniversalAccessFromFileUrls = CefSharp.CefState.Enabled;
            webBrowser1 = new ChromiumWebBrowser(url);
            this.Controls.Add(webBrowser1);
            webBrowser1.Dock = DockStyle.Fill;
            webBrowser1.LoadingStateChanged +=
                new EventHandler<CefSharp.LoadingStateChangedEventArgs>(
                    webBrowser1_LoadingStateChanged);
            webBrowser1.BrowserSettings = settings;
            webBrowser1.DownloadHandler = new DownloadHandler();
            var bindingOptions = new CefSharp.BindingOptions();
            // Camel-casing is off so bound member names reach script unchanged.
            bindingOptions.CamelCaseJavascriptNames = false;
            webBrowser1.JavascriptObjectRepository.Register(
                "window_external",
                new Callback_UC14(webBrowser1, this),
                isAsync: true,
                options: bindingOptions);
        }  
        private void LOG(string str)
        {
            GCommon.LOG("{ZNCD}" + str, 0);
        }

        public int GetID()
        {
            return m_ID;
        }

        public void Exit()
        {
            if (webBrowser1 != null)
            {
                try
                {
                    webBrowser1 = null;
                }
                catch(System.Exception e)
                {
                    LOG("退出异常:" + e.Message);
                }
            }
            LOG("退出");
        }

        private void webBrowser1_LoadingStateChanged(object sender, CefSharp.LoadingStateChangedEventArgs e)
        {
            // IsLoading false marks a finished load; m_bReady flips once and is never reset here.
            if (!e.IsLoading)
            {
                if (!m_bReady)
                {
                    m_bReady = true;
                    LOG("页面加载完成:" + m_ID);
                }
            }
        }

        //消息通知页面有新消息
        public   void Triggerfun_SendMsg(string msg)
        {
            // Messages sent before the first load completes are dropped, not queued.
            if (!m_bReady)
            {
                LOG("页面加载尚未成功");
                return;
            }
            // BeginInvoke queues the work on the control's UI thread and returns at once, so
            // callers on any thread do not wait for the script.
            this.BeginInvoke(new EventHandler(delegate (object a, EventArgs b)
            {
                // JavaScriptStringEncode escapes quotes, backslashes and control characters, so a
                // msg such as a'b stays inside the single-quoted literal instead of ending it.
                string cmd = "Triggerfun_SendMsg('" + System.Web.HttpUtility.JavaScriptStringEncode(msg) + "')";
                ExecuteScript(ref cmd);
            }));
        }
        private void ExecuteScript(ref string cmd)
        {
            // This null check covers both the missing-page case and calls made after Exit has
            // cleared the browser.
            if (webBrowser1 != null)
                CefSharp.WebBrowserExtensions.ExecuteScriptAsync(webBrowser1, cmd);
        }
    }
}
