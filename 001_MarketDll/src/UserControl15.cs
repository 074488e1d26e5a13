/*
 * Shows the page named by the sURL of a stUserDefinedPage in a Chromium browser that fills the
 * control. Unlike the file-based pages, there is no existence check. Navigate always creates the
 * browser with file-URL access and a DownloadHandler, and binds a Callback_UC15 as
 * window_external. The first finished load sets m_bReady and is logged, and Exit drops the browser
 * reference.
 */
using System;
using System.Windows.Forms;
using CefSharp.WinForms;

namespace MarketDll
{
    public partial class UserControl15 : UserControl
    {
        private bool    m_bReady;
        private int     m_ID;
        private ChromiumWebBrowser webBrowser1;
        private stUserDefinedPage       m_Para;
        private Market      m_parent = null;
        
        public UserControl15(stUserDefinedPage para, int id, Market parent)
        {
            m_parent = parent;
            m_ID = id;
            m_bReady = false;
            m_Para = para;
            this.InitializeComponent();
            LOG("新建自定义页面:" + m_Para.sURL);
            Navigate();      
        }
        private void Navigate()
        {
            m_bReady = false;
            CefSharp.BrowserSettings settings = new CefSharp.BrowserSettings();
            settings.FileAccessFromFileUrls = CefSharp.CefState.Enabled;
            settings.UniversalAccessFromFileUrls = CefSharp.CefState.Enabled;
            // The URL is passed exactly as given, so it may be a web address or a file path;
            // nothing checks it for null or empty.
            webBrowser1 = new ChromiumWebBrowser(m_Para.sURL);
            this.Controls.Add(webBrowser1);
            webBrowser1.Dock = DockStyle.Fill;
            webBrowser1.LoadingStateChanged +=
                new EventHandler<CefSharp.LoadingStateChangedEventArgs>(
                    webBrowser1_LoadingStateChanged);
            webBrowser1.BrowserSettings = settings;
            webBrowser1.DownloadHandler = new DownloadHandler();
            var bindingOptions = new CefSharp.BindingOptions();
            bindingOptions.CamelCaseJavascriptNames = false;
            webBrowser1.JavascriptObjectRepository.Register(
                "window_external",
                new Callback_UC15(webBrowser1, this),
                isAsync: true,
                options: bindingOptions);

        }  
        private void LOG(string str)
        {
            // The tag carries the id, e.g. id 3 gives {ZDY3}, so several custom pages can be told
            // apart in the log.
            GCommon.LOG("{ZDY"+m_ID.ToString() + "}" + str, 0);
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
            // Only the first completed load flips m_bReady and writes the log line.
            if (!e.IsLoading)
            {
                if (!m_bReady)
                {
                    m_bReady = true;
                    LOG("页面加载完成:" + m_ID);
                }
            }
        }     
    }
}
