/*
 * Plain data holders for a stock's figures and for news items. Each field is a public string that
 * its constructor sets to an empty string, so no field starts as null. Of the two classes, only
 * Http_StockInfo is marked Serializable.
 */
using System;
using MarketDll.Library.Business;
using MarketDll.Library;

namespace MarketDll.Network
{
    [Serializable]
    public class Http_StockInfo
    {
        public string pb;
        public string pe;
        public string totalTradable;
        public string totalShr;

        public Http_StockInfo()
        {
            pb  = "";
            pe  = "";
            totalTradable = "";
            totalShr = "";
        }
    }

    public class Http_News
    {
        public string newsId;
        public string title;
        public string time;
        public string sysCode;
        public string type;
        public string url;
        public string shareCode;
        public Http_News()
        {
            newsId = "";
            title = "";
            time = "";
            sysCode = "";
            type = "";
            url = "";
            shareCode = "";
        }
    }
}
