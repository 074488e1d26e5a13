/*
 * Three near-identical holder classes, one per page control, each keeping the ChromiumWebBrowser
 * and owning control it receives at construction. The matching control's Navigate registers an
 * instance under the script name window_external, so page script reaches that object.
 */
using CefSharp.WinForms;

namespace MarketDll
{
    internal class Callback_UC13
    {
        private ChromiumWebBrowser  _instanceBrowser = null;
        private UserControl13       _instanceMainForm = null;

        /// <summary>
        /// Both references are stored as given, with no null checks.
        /// </summary>
        public Callback_UC13(ChromiumWebBrowser originalBrowser, UserControl13 mainForm)
        {
            _instanceBrowser = originalBrowser;
            _instanceMainForm = mainForm;
        }
    }

    internal class Callback_UC14
    {
        private ChromiumWebBrowser  _instanceBrowser = null;
        private UserControl14       _instanceMainForm = null;

        public Callback_UC14(ChromiumWebBrowser originalBrowser, UserControl14 mainForm)
        {
            _instanceBrowser = originalBrowser;
            _instanceMainForm = mainForm;
        }
    }

    internal class Callback_UC15
    {
        private ChromiumWebBrowser  _instanceBrowser = null;
        private UserControl15       _instanceMainForm = null;

        public Callback_UC15(ChromiumWebBrowser originalBrowser, UserControl15 mainForm)
        {
            _instanceBrowser = originalBrowser;
            _instanceMainForm = mainForm;
        }
    }
}
