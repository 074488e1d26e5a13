// Stand-in for the Chromium control library (namespace CefSharp): no renderer, only the types and
// members MarketDll uses, so its controls build and run and their scripts can be read back.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CefSharp
{
    public enum CefState { Enabled }

    public class CefSettingsBase
    {
        public string CachePath;
        public string LogFile;
        public uint BackgroundColor;
    }

    public static class CefSharpSettings
    {
        public static bool ShutdownOnExit { get; set; }
        public static bool LegacyJavascriptBindingEnabled { get; set; }
        public static bool WcfEnabled { get; set; }
    }

    /// <summary>
    /// No browser process is started: Initialize and Shutdown only set IsInitialized.
    /// </summary>
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// All three arguments are ignored and true is always returned. In CefSharp, the settings
        /// configure the Chromium browser process, such as its cache path and log file.
        /// </summary>
        public static bool Initialize(CefSettingsBase settings, bool performDependencyCheck, object browserProcessHandler)
        {
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }

        public static uint ColorSetARGB(uint a, uint r, uint g, uint b)
        {
            return (a << 24) | (r << 16) | (g << 8) | b;
        }
    }

    public class BrowserSettings
    {
        public CefState FileAccessFromFileUrls { get; set; }
        public CefState UniversalAccessFromFileUrls { get; set; }
    }

    public class BindingOptions
    {
        public bool CamelCaseJavascriptNames { get; set; } = true;
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public bool IsLoading { get; private set; }
        public LoadingStateChangedEventArgs(bool isLoading) { IsLoading = isLoading; }
    }

    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Keeps the objects bound to the page by name; Invoke calls one of their methods as the page's
    /// script would.
    /// </summary>
    public class JavascriptObjectRepository
    {
        private readonly Dictionary<string, object> m_objects = new Dictionary<string, object>();

        /// <summary>
        /// isAsync and options are ignored here, and a repeated name replaces the earlier object.
        /// CefSharp uses isAsync to choose between promise-based and synchronous binding.
        /// </summary>
        public void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null)
        {
            lock (m_objects) m_objects[name] = objectToBind;
        }

        public object Invoke(string name, string method, params object[] args)
        {
            object obj;
            lock (m_objects) obj = m_objects[name];
            return obj.GetType().GetMethod(method).Invoke(obj, args);
        }
    }

    public interface IWebBrowser
    {
        void ExecuteScriptAsync(string script);
    }

    public interface IBrowser
    {
        void CloseBrowser(bool forceClose);
    }

    public static class WebBrowserExtensions
    {
        public static void ExecuteScriptAsync(this IWebBrowser browser, string script)
        {
            browser.ExecuteScriptAsync(script);
        }
    }

    public class DownloadItem
    {
        public string FullPath { get; set; }
        public string SuggestedFileName { get; set; }
    }

    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(string downloadPath, bool showDialog);
    }

    public interface IDownloadItemCallback
    {
    }

    public interface IDownloadHandler
    {
        void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
        void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }
}
