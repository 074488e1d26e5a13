/*
 * Defines the base-data tables MarketLite takes. Each table is a list of a record class whose
 * fields are all strings, prices, ticks and flags included, so any numeric use has to parse them.
 * Other assemblies derive their records from these classes, so adding or renaming a field here
 * changes theirs as well.
 */
using System.Collections.Generic;

namespace MarketLite
{
    /// <summary>
    /// Base data handed to MarketLite.Init; the trading days and the products' segments serve the
    /// timeline window.
    /// </summary>
    public class BaseData
    {
        /// <summary>
        /// Each list starts empty, so reading a table a caller never filled gives zero rows rather
        /// than null, unless something assigns null.
        /// </summary>
        public List<BaseData_tradingday> t_tradingday = new List<BaseData_tradingday>();
        public List<BaseData_product> t_product = new List<BaseData_product>();
        public List<BaseData_instrument> t_instrument = new List<BaseData_instrument>();
        public List<BaseData_etf_options> t_etf_options = new List<BaseData_etf_options>();
        public List<BaseData_futures_options> t_futures_options = new List<BaseData_futures_options>();
        public List<BaseData_instrument_securities_extend> t_instrument_securities_extend = new List<BaseData_instrument_securities_extend>();
        public List<BaseData_instrument_extend> t_instrument_extend = new List<BaseData_instrument_extend>();
        public List<BaseData_instrument_futures_main> t_instrument_futures_main = new List<BaseData_instrument_futures_main>();
        public List<BaseData_spread_instrument> t_spread_instrument = new List<BaseData_spread_instrument>();
    }

    public class BaseData_tradingday
    {
        public string exchangeId;
        public string tradingday;
        public string preTradingday;
        /// <summary>
        /// This is the calendar day after preTradingday, which differs from tradingday when
        /// non-trading days lie between. For example, with a Friday before a Monday trading day, it
        /// is the Saturday.
        /// </summary>
        public string preTradingdayNextDay;
    }

    public class BaseData_product
    {
        public string exchangeId;
        public string productId;
        public string productName;
        public string productType;
        public string productTypeName;
        /// <summary>
        /// Tick, decimals and multiple are text and must be parsed before arithmetic.
        /// </summary>
        public string priceTick;
        public string priceDecimal;
        public string volumeMultiple;
        public string segment;
    }

    public class BaseData_instrument
    {
        /// <summary>
        /// The option and extend tables also carry a sysCode field.
        /// </summary>
        public string sysCode;
        public string exchangeId;
        public string productId;
        public string instrumentId;
        public string instrumentName;
        public string instrumentAbbr;
    }

    public class BaseData_etf_options
    {
        public string sysCode;
        public string exchangeId;
        public string productId;
        /// <summary>
        /// Options carry both a contractId and an instrumentId as separate strings.
        /// </summary>
        public string contractId;
        public string instrumentId;
        public string strikePrice;
        public string changeVersion;
        public string changeVersionValue;
        public string optionsType;
        public string expireDate;
    }

    public class BaseData_futures_options
    {
        public string sysCode;
        public string exchangeId;
        public string productId;
        public string contractId;
        public string instrumentId;
        public string strikePrice;
        public string optionsType;
        public string expireDate;
        public string isAtTheMoneyOption;
    }

    public class BaseData_instrument_securities_extend
    {
        public string sysCode;
        public string preClosePrice;
        public string isCrdBuyUnderlying;
        public string isCrdSellUnderlying;
    }

    public class BaseData_instrument_extend
    {
        public string sysCode;
        public string exchangeId;
        public string productId;
        /// <summary>
        /// Flags such as these are strings, not bools, so testing one means comparing text.
        /// </summary>
        public string isMainInstrument;
        public string isSubMainInstrument;
        public string avgOpenInterest;
        public string preSettlementPrice;
        public string preClosePrice;
        public string isNearDelivery;
        public string isOptionsUnderlyingInstr;
        public string isOptionsMainUnderlyingInstr;
        public string preOpenInterest;
    }

    /// <summary>
    /// Same fields as BaseData_instrument, but a separate class, so a row of one is not assignable
    /// to the other.
    /// </summary>
    public class BaseData_instrument_futures_main
    {
        public string sysCode;
        public string exchangeId;
        public string productId;
        public string instrumentId;
        public string instrumentName;
        public string instrumentAbbr;
    }

    /// <summary>
    /// Each leg is given by exchange, instrument id and sysCode, as separate strings that nothing
    /// in the type ties together.
    /// </summary>
    public class BaseData_spread_instrument
    {
        public string sysCode;
        public string isTrading;
        public string hotLegSysCode;
        public string rightLegExchangeId;
        public string rightLegInstrumentId;
        public string rightLegSysCode;
        public string leftLegExchangeId;
        public string leftLegInstrumentId;
        public string tradingType;
        public string leftLegSysCode;
        public string endDate;
        public string isMaxMarginSideAlgorithm;
        public string instrumentAbbr;
        public string instrumentName;
        public string instrumentId;
        public string productId;
        public string exchangeId;
        public string status;
    }
}
