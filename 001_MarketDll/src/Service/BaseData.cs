/*
 * Declares the table shapes the host hands to Market. BaseData holds one list per table. Every
 * record class except the szhk extend derives from the MarketLite record of the same name, so its
 * fields are defined in MarketLite and change with it.
 */
using System.Collections.Generic;

namespace Service
{
    /// <summary>
    /// Base data tables the host hands to Market; a null table leaves MarketDll's copy as it was.
    /// </summary>
    public class BaseData
    {
        /// <summary>
        /// No list has an initializer, so a new BaseData starts with every table null; an empty
        /// list is a table the host has set, which is not the same as null.
        /// </summary>
        public List<BaseData_tradingday> t_tradingday;
        public List<BaseData_product> t_product;
        public List<BaseData_instrument> t_instrument;
        public List<BaseData_etf_options> t_etf_options;
        public List<BaseData_futures_options> t_futures_options;
        public List<BaseData_instrument_securities_extend> t_instrument_securities_extend;
        /// <summary>
        /// MarketLite.BaseData has no list of this kind, so this table exists only on MarketDll's
        /// side.
        /// </summary>
        public List<BaseData_instrument_szhk_extend> t_instrument_szhk_extend;
        public List<BaseData_instrument_extend> t_instrument_extend;
        public List<BaseData_instrument_futures_main> t_instrument_futures_main;
        public List<BaseData_spread_instrument> t_spread_instrument;
    }

    // Records the same as MarketLite's keep their fields there.
    public class BaseData_tradingday : MarketLite.BaseData_tradingday { }
    public class BaseData_product : MarketLite.BaseData_product { }
    public class BaseData_instrument : MarketLite.BaseData_instrument { }
    public class BaseData_etf_options : MarketLite.BaseData_etf_options { }
    public class BaseData_futures_options : MarketLite.BaseData_futures_options { }
    public class BaseData_instrument_securities_extend : MarketLite.BaseData_instrument_securities_extend { }

    /// <summary>
    /// Stands alone rather than deriving from MarketLite. Its prices and rates are text like every
    /// other record's fields, so using them as numbers means parsing them first.
    /// </summary>
    public class BaseData_instrument_szhk_extend
    {
        public string sysCode;
        public string preClosePrice;
        public string roundLot;
        public string bidRate;
        public string offerRate;
        public string midPointRate;
    }

    public class BaseData_instrument_extend : MarketLite.BaseData_instrument_extend { }
    public class BaseData_instrument_futures_main : MarketLite.BaseData_instrument_futures_main { }
    public class BaseData_spread_instrument : MarketLite.BaseData_spread_instrument { }
}
