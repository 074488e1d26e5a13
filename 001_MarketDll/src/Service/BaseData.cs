using System.Collections.Generic;

namespace Service
{
    /// <summary>
    /// Base data tables the host hands to Market; a null table leaves MarketDll's copy as it was.
    /// </summary>
    public class BaseData
    {
        public List<BaseData_tradingday> t_tradingday;
        public List<BaseData_product> t_product;
        public List<BaseData_instrument> t_instrument;
        public List<BaseData_etf_options> t_etf_options;
        public List<BaseData_futures_options> t_futures_options;
        public List<BaseData_instrument_securities_extend> t_instrument_securities_extend;
        public List<BaseData_instrument_szhk_extend> t_instrument_szhk_extend;
        public List<BaseData_instrument_extend> t_instrument_extend;
        public List<BaseData_instrument_futures_main> t_instrument_futures_main;
        public List<BaseData_spread_instrument> t_spread_instrument;
    }

    public class BaseData_tradingday
    {
        public string exchangeId;
        public string tradingday;
        public string preTradingday;
        public string preTradingdayNextDay;
    }

    public class BaseData_product
    {
        public string exchangeId;
        public string productId;
        public string productName;
        public string productType;
        public string productTypeName;
        public string priceTick;
        public string priceDecimal;
        public string volumeMultiple;
        public string segment;
    }

    public class BaseData_instrument
    {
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

    public class BaseData_instrument_szhk_extend
    {
        public string sysCode;
        public string preClosePrice;
        public string roundLot;
        public string bidRate;
        public string offerRate;
        public string midPointRate;
    }

    public class BaseData_instrument_extend
    {
        public string sysCode;
        public string exchangeId;
        public string productId;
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

    public class BaseData_instrument_futures_main
    {
        public string sysCode;
        public string exchangeId;
        public string productId;
        public string instrumentId;
        public string instrumentName;
        public string instrumentAbbr;
    }

    public class BaseData_spread_instrument
    {
        public string sysCode;
        public string exchangeId;
        public string productId;
        public string instrumentId;
        public string instrumentName;
        public string instrumentAbbr;
        public string isMaxMarginSideAlgorithm;
        public string endDate;
        public string status;
        public string leftLegSysCode;
        public string leftLegInstrumentId;
        public string leftLegExchangeId;
        public string rightLegSysCode;
        public string rightLegInstrumentId;
        public string rightLegExchangeId;
        public string hotLegSysCode;
        public string isTrading;
        public string tradingType;
    }
}
