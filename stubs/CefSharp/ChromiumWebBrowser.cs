// Stand-in for the Chromium WinForms control: a read-only text box that shows its address and
// each script run in it (the first 200 characters; Scripts keeps them whole), raises
// LoadingStateChanged once its handle exists, and keeps the objects registered for the page.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class CefSettings : CefSettingsBase
    {
    }

    public class ChromiumWebBrowser : TextBox, IWebBrowser, IBrowser
    {
        private readonly List<string> m_scripts = new List<string>();
        private bool m_loaded;
        private bool m_closed;

        public ChromiumWebBrowser(string address, object requestContext = null)
        {
            Address = address;
            Multiline = true;
            ReadOnly = true;
            ScrollBars = ScrollBars.Both;
            Text = address;
            JavascriptObjectRepository = new JavascriptObjectRepository();
        }

        public string Address { get; private set; }
        public BrowserSettings BrowserSettings { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public JavascriptObjectRepository JavascriptObjectRepository { get; private set; }
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        /// <summary>
        /// The scripts run so far, oldest first.
        /// </summary>
        public List<string> Scripts
        {
            get { lock (m_scripts) return new List<string>(m_scripts); }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (m_loaded) return;
            m_loaded = true;
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(false));
        }

        public void ExecuteScriptAsync(string script)
        {
            if (m_closed) return;
            lock (m_scripts) m_scripts.Add(script);
            string line = Environment.NewLine + (script.Length > 200 ? script.Substring(0, 200) + " ..." : script);
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke(new Action(() => AppendText(line)));
            else
                AppendText(line);
        }

        /// <summary>
        /// Runs the script as ExecuteScriptAsync does; with no renderer there is no result value.
        /// </summary>
        public Task<JavascriptResponse> EvaluateScriptAsync(string script)
        {
            bool ran = !m_closed;
            ExecuteScriptAsync(script);
            return Task.FromResult(new JavascriptResponse { Success = ran, Message = ran ? "" : "browser closed" });
        }

        public void CloseDevTools()
        {
        }

        public IBrowser GetBrowser()
        {
            return this;
        }

        public void CloseBrowser(bool forceClose)
        {
            m_closed = true;
        }
    }
}
