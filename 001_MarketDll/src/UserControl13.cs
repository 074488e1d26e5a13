/*
 * Hosts the local page html\TZBT\index.html in an embedded Chromium browser that fills the
 * control. The constructor stores the id, owner and parameters, then runs Navigate. Navigate
 * checks that the file exists under the DLL folder, appends the parent's encoded sURL28 and the
 * client id as query arguments, and creates the browser with file-URL access. It also exposes a
 * Callback_UC13 to the page as window_external. The first finished load sets the ready flag, and
 * Exit drops the browser reference.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CefSharp.WinForms;

namespace MarketDll
{
    public partial class UserControl13 : UserControl
    {
        private bool    m_bReady;
        private int     m_ID;
        private ChromiumWebBrowser webBrowser1;
        private stTZBTPara m_para;
        private Market      m_parent = null;
        
        public UserControl13(int id, Market parent,stTZBTPara para)
        {
            m_parent = parent;
            m_ID = id;
            m_bReady = false;
            m_para = para;
            this.InitializeComponent();
            LOG("新建投资版图模块");

            // Navigate runs after InitializeComponent because it adds the browser to this
            // control's Controls collection.
            Navigate();      
        }
        private void Navigate()
        {
            StringBuilder path = new StringBuilder(GCommon.GetDllPath());
            string url = "html\\TZBT\\index.html";
            path.Append("\\" + url);
            // If the page file is missing, no browser is created, webBrowser1 stays null and
            // m_bReady never turns true.
            if (!File.Exists(path.ToString()))
            {
                LOG("File Error: " + path.ToString());
                return ;
            }

            path.Append("?");
            path.Append("&sURL28=" + System.Web.HttpUtility.UrlEncode(m_parent.GetSetting().sURL28));
            path.Append("&sClientId=" + m_para.sClientId);
            url = path.ToString();

            m_bReady = false;
            CefSharp.BrowserSettings settings = new CefSharp.BrowserSettings();
            // Both flags let the page, loaded from disk, read other local files and reach other
            // origins.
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
            // With camel-casing off, bound members keep their C# spelling in script, and isAsync
            // makes script calls return promises.
            var bindingOptions = new CefSharp.BindingOptions();
            bindingOptions.CamelCaseJavascriptNames = false;
            webBrowser1.JavascriptObjectRepository.Register(
                "window_external",
                new Callback_UC13(webBrowser1, this),
                isAsync: true,
                options: bindingOptions);

        }  
        private void LOG(string str)
        {
            // Every message is tagged {TZBT} and logged at level 0.
            GCommon.LOG("{TZBT}" + str, 0);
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
            // m_bReady flips only once per Navigate, so only the first completed load is logged
            // and later reloads stay silent.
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
