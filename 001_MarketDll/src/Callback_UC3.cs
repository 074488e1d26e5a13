/*
 * Lets the page's script call back into its UserControl3, which registers it as window_external.
 * It forwards message and K-history requests unchanged to that control.
 */
using CefSharp.WinForms;

namespace MarketDll
{
    internal class Callback_UC3
    {
        private ChromiumWebBrowser _instanceBrowser = null;
        private UserControl3 _instanceMainForm = null;

        public Callback_UC3(ChromiumWebBrowser originalBrowser, UserControl3 mainForm)
        {
            _instanceBrowser = originalBrowser;
            _instanceMainForm = mainForm;
        }

        public void Page_SendMsg(string msg)
        {
            _instanceMainForm.Page_SendMsg(msg);
        }

        /// <summary>
        /// subtype arrives as a plain int; UserControl3 casts it to eKDataType.
        /// </summary>
        public void Page_QueryKHistory(string syscode, int subtype, int count)
        {
            _instanceMainForm.Page_QueryKHistory(syscode, subtype, count);
        }
    }
}
