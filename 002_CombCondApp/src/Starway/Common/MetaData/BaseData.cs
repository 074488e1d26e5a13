using System.Collections.Generic;

namespace Starway.Common.MetaData
{
    /// <summary>
    /// The program's settings file: the market server it starts on and the brokerage web API.
    /// </summary>
    public class SwBaseCfg
    {
        public string SwMarketIp { get; set; }
        public int SwMarketPort { get; set; }
        public string WebApiUrl { get; set; } = "https://app.brokerage.example:9302";
    }

    /// <summary>
    /// Funds-flow reply: one comma-separated row per day.
    /// </summary>
    public class StockFundsFlow
    {
        public List<string> data { get; set; }
    }

    /// <summary>
    /// The local base-data file: the tables that MarketLiteManager hands to MarketLite.
    /// </summary>
    public class BaseData
    {
        public List<BaseData_tradingday> t_tradingday = new List<BaseData_tradingday>();
        public List<BaseData_product> t_product = new List<BaseData_product>();
        public List<BaseData_instrument> t_instrument = new List<BaseData_instrument>();
        public List<BaseData_etf_options> t_etf_options = new List<BaseData_etf_options>();
        public List<BaseData_futures_options> t_futures_options = new List<BaseData_futures_options>();
        public List<BaseData_instrument_securities_extend> t_instrument_securities_extend = new List<BaseData_instrument_securities_extend>();
        public List<BaseDatat_instrument_extend> t_instrument_extend = new List<BaseDatat_instrument_extend>();
        public List<BaseData_instrument_futures_main> t_instrument_futures_main = new List<BaseData_instrument_futures_main>();
        public List<BaseData_spread_instrument> t_spread_instrument = new List<BaseData_spread_instrument>();
    }

    // The records are the same as MarketLite's and keep their fields there.
    public class BaseData_tradingday : MarketLite.BaseData_tradingday { }
    public class BaseData_product : MarketLite.BaseData_product { }
    public class BaseData_instrument : MarketLite.BaseData_instrument { }
    public class BaseData_etf_options : MarketLite.BaseData_etf_options { }
    public class BaseData_futures_options : MarketLite.BaseData_futures_options { }
    public class BaseData_instrument_securities_extend : MarketLite.BaseData_instrument_securities_extend { }
    public class BaseDatat_instrument_extend : MarketLite.BaseData_instrument_extend { }
    public class BaseData_instrument_futures_main : MarketLite.BaseData_instrument_futures_main { }
    public class BaseData_spread_instrument : MarketLite.BaseData_spread_instrument { }
}
