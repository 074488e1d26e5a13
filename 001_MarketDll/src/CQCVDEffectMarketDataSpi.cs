/*
 * Two plain holders carry one market tick each: exchange code, instrument code, last price,
 * cumulative volume and turnover, and a time string with milliseconds kept apart.
 */
using System;

public class CQCVDEffectPriceMarketDataField
{
    public char ExchangeID;                ///交易所代码
    public String SecurityID;              ///合约代码
    public double LastPrice;              ///最新价
    public long TradeVol;                  ///成交总量
    public double TradeTurnover;              ///成交总金额
    public String UpdateTime;              ///时间
    public int UpdateMillisec;             ///毫秒数 

    /// <summary>
    /// The empty constructor leaves both string fields null and every numeric field zero until a
    /// caller fills them in.
    /// </summary>
    public CQCVDEffectPriceMarketDataField()
    {
    }
}

/// <summary>
/// Field for field the same as CQCVDEffectPriceMarketDataField, yet a separate type, so one cannot
/// be passed where the other is expected.
/// </summary>
public class CQCVDEffectVolumeMarketDataField
{
    public char ExchangeID;                ///交易所代码
    public String SecurityID;              ///合约代码
    public double LastPrice;              ///最新价
    public long TradeVol;                  ///成交总量
    public double TradeTurnover;              ///成交总金额
    public String UpdateTime;              ///时间
    public int UpdateMillisec;             ///毫秒数 

    public CQCVDEffectVolumeMarketDataField()
    {
    }
}
