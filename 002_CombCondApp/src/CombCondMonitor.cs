/*
 * Re-evaluates up to two pushed condition messages against market data about once a second on a
 * dedicated thread. The Update methods are called from the message handler; they swap in the
 * latest message and retag its code. On each pass the polling loop points the shared
 * MarketLiteManager at each message's server, then UpdateMessage runs processCombCondItem over
 * every item in parallel, filling each condition's CondValue and IsTrigger. When the message
 * reports triggers or changes, it is updated, marked and logged. Dispose stops the loop after its
 * current pass and drops both messages.
 */
using MarketLite;
using MarketLite.Network;
using Starway.Common.MetaData;
using Starway.Common.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CombCondApp
{
    public class CombCondMonitor : IDisposable
    {
        /// <summary>
        /// Shared by the polling thread and every parallel iteration of processCombCondItem.
        /// ModifyMarketServer is called on it before each message is evaluated, so lookups go
        /// through whichever server was set last.
        /// </summary>
        MarketLiteManager marketManager;
        CombCondMessage stkMessage;
        CombCondMessage crtMessage;
        Thread mntThd;
        /// <summary>
        /// Loop flag for mntThd; it starts true and only Dispose clears it.
        /// </summary>
        bool ctnUpt = true;
        /// <summary>
        /// Keyed by the retagged message code, so it holds at most one time for STK_COND_UPDATED
        /// and one for CRT_COND_UPDATED; each push overwrites the previous time.
        /// </summary>
        Dictionary<SMMessageCodeType, DateTime> lastUpdateTime = new Dictionary<SMMessageCodeType, DateTime>();
        /// <summary>
        /// Read from the base config once per instance, because field initializers run before the
        /// constructor body. The turnover-rate and funds-flow conditions build their request URLs
        /// from it.
        /// </summary>
        string webApiUrl = SwBaseDataHelper.LoadSwBaseCfg().WebApiUrl;
        public CombCondMonitor()
        {
            marketManager = new MarketLiteManager();
            // Created with default settings, so it is a foreground thread and keeps the process
            // alive until Dispose ends the loop.
            mntThd = new Thread(monitor);
            mntThd.Start();
        }

        /// <summary>
        /// Replaces the reference the polling thread reads, so the next pass evaluates this
        /// message; the previous message and the results stored in it are dropped. The code is
        /// rewritten to STK_COND_UPDATED before it is used as the lastUpdateTime key.
        /// </summary>
        public void UpdateStkCombCond(CombCondMessage msg)
        {
            stkMessage = msg;
            stkMessage.MessageCode = SMMessageCodeType.STK_COND_UPDATED;
            lastUpdateTime[stkMessage.MessageCode] = DateTime.Now;
        }
        /// <summary>
        /// Same as UpdateStkCombCond for the second slot, tagging the message CRT_COND_UPDATED.
        /// </summary>
        public void UpdateCrtCombCond(CombCondMessage msg)
        {
            crtMessage = msg;
            crtMessage.MessageCode = SMMessageCodeType.CRT_COND_UPDATED;
            lastUpdateTime[crtMessage.MessageCode] = DateTime.Now;
        }
        public void Dispose()
        {
            // Clearing the flag does not interrupt the thread. A pass in progress finishes with
            // the local copies it already took, then the loop sees false after the one-second
            // sleep and exits.
            ctnUpt = false;
            stkMessage = null;
            crtMessage = null;
        }

        private void monitor()
        {
            while (ctnUpt)
            {
                // Each field is read once per pass, so a push or Dispose landing mid-pass cannot
                // switch or clear the message being evaluated.
                var stk = stkMessage;
                if (stk != null)
                {
                    // The server is switched per message because each message carries its own
                    // market address; the first message is evaluated fully before the second
                    // switches it again.
                    marketManager.ModifyMarketServer(stk.MarketIp, stk.MarketPort);
                   
                    UpdateMessage(stk);

                }
                var crt = crtMessage;
                if (crt != null)
                {
                    marketManager.ModifyMarketServer(crt.MarketIp, crt.MarketPort);
                    UpdateMessage(crt);
                }
                // Fixed pause between passes, so each message is re-evaluated once per second plus
                // however long its items took.
                Thread.Sleep(1000);

            }        
        }
        private void UpdateMessage (CombCondMessage message)
        {
            try
            {
                // ToArray takes a snapshot of the item list, so the loop works on a fixed array.
                // Items run concurrently, each writing only its own conditions, and all of them
                // share marketManager.
                var loopResult = Parallel.ForEach(message.CombCondDatas.ToArray(), (item) => {
                    processCombCondItem(message, item);
                    
                });
                
                // No iteration calls Break or Stop, so IsCompleted is true whenever the loop
                // returns normally. An exception in any item instead surfaces as an
                // AggregateException and goes straight to the catch below.
                if (loopResult.IsCompleted)
                {
                    
                   // The result is null or empty when nothing fired or changed. Only a non-empty
                   // result leads to UpdateMemory, SetTriggerUpdated with that result, and a log
                   // line holding the whole message, in that order.
                   var hastrigger = message.HasTriggerOrChange();
                    if (hastrigger != null && hastrigger.Count > 0)
                    {
                        message.UpdateMemory();
                        message.SetTriggerUpdated(hastrigger);
                        LogManager.MakeLog(message.ToString());
                    }

                }

            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failing pass leaves the polling loop
                // running and the same message is tried again a second later.
                LogManager.MakeLog(ex.ToString());
            }
        }

        /// <summary>
        /// Works out each condition of one item in place: CondValue gets the measured figure as
        /// text and IsTrigger the outcome. Most branches compare against RealTimeCondParam, where
        /// RealTimeCond '0' means greater-than and any other value less-than, and a param that
        /// fails to parse compares against 0. When data is missing, a branch leaves both fields as
        /// they were after the last pass.
        /// </summary>
        private void processCombCondItem(CombCondMessage message,CombCondData item)
        {
            // Items that are not running keep their previous condition values untouched.
            if (!item.IsRunning)
                return;
            item.Conds.ForEach(cond =>
            {
                switch (cond.CondType)
                {
                    //最新价 
                    case '0':
                        {
                            // Example: LastPrice 10.5, RealTimeCondParam "10" and RealTimeCond '0'
                            // give 10.5 > 10, so IsTrigger is true; with RealTimeCond '1' it is
                            // false.
                            var _market = marketManager.GetRtMarket(item.SysCode);
                            if (_market != null)
                            {
                                cond.CondValue = _market.LastPrice.ToString();
                                double _range;
                                double.TryParse(cond.RealTimeCondParam, out _range);
                                cond.IsTrigger = cond.RealTimeCond == '0' ? _market.LastPrice > _range : _market.LastPrice < _range;
                            }
                            break;
                        }
                    //涨跌幅    
                    case '1':
                        {

                            // Period '0' computes the change from live quotes; other periods ask
                            // marketManager to compute it from the k-line type chosen below.
                            if (cond.RealTimeCondPeriod == '0')
                            {
                                var _market = marketManager.GetRtMarket(item.SysCode);
                                if (_market != null)
                                {
                                    // A zero previous close is replaced with the open price on the
                                    // quote object itself, giving the division a non-zero base
                                    // whenever the open is non-zero. Example: last 10.5 and
                                    // previous close 10 give 0.5*100/10 = 5.
                                    if (_market.PreClosePrice == 0)
                                        _market.PreClosePrice = _market.OpenPrice;
                                    var _upndownper = Math.Round((_market.LastPrice - _market.PreClosePrice) * 100 / _market.PreClosePrice, 2);
                                    cond.CondValue = _upndownper.ToString();
                                    double _range;
                                    double.TryParse(cond.RealTimeCondParam, out _range);
                                    cond.IsTrigger = cond.RealTimeCond == '0' ? _upndownper > _range : _upndownper < _range;
                                }
                            }
                            else
                            {
                                var _ekdataType = eKDataType.KDATA_COMBSIXTYMINUTE;
                                switch (cond.RealTimeCondPeriod)
                                {
                                    case '1':
                                        _ekdataType = eKDataType.KDATA_COMBSIXTYMINUTE;
                                        break;
                                    case '2':
                                    case '6':
                                    case '7':
                                        _ekdataType = eKDataType.KDATA_COMBMINUTE;
                                        break;
                                    case '3':
                                        _ekdataType = eKDataType.KDATA_COMBFIVEMINUTE;
                                        break;
                                    case '4':
                                    case '5':
                                        // return here leaves only this condition's lambda, so
                                        // periods '4', '5' and unlisted ones leave the condition
                                        // unevaluated while the item's other conditions are still
                                        // processed.
                                        return;
                                    default:
                                        return;
                                }
                                var _upndownper = marketManager.CalcUpdownper(item.SysCode, _ekdataType, cond.RealTimeCondPeriod);
                                // double.MinValue is treated as no result, in which case CondValue
                                // and IsTrigger keep their old values.
                                if (_upndownper > double.MinValue)
                                {
                                    cond.CondValue = _upndownper.ToString();
                                    double _range;
                                    double.TryParse(cond.RealTimeCondParam, out _range);
                                    cond.IsTrigger = cond.RealTimeCond == '0' ? _upndownper > _range : _upndownper < _range;
                                }
                            }
                            break;
                        }
                    //成交量    
                    case '2':
                        {
                            var _market = marketManager.GetRtMarket(item.SysCode);
                            if (_market != null)
                            {
                                // Volume is converted by product id before comparison, and the
                                // threshold is parsed as an int here, so a param such as "1.5"
                                // fails to parse and compares as 0.
                                var _hand = ConvertVolumeToHand(item.ProductId,_market.Volume);
                                cond.CondValue = _hand.ToString();
                                int _range;
                                int.TryParse(cond.RealTimeCondParam, out _range);
                                cond.IsTrigger = cond.RealTimeCond == '0' ? _hand > _range : _hand < _range;
                            }
                            break;
                        }
                    //成交额    
                    case '3':
                        {
                            var _market = marketManager.GetRtMarket(item.SysCode);
                            if (_market != null)
                            {
                                // Turnover is expressed in units of ten thousand and rounded to
                                // two places; for example, a turnover of 1,250,000 becomes 125.
                                var _money = Math.Round(_market.Turnover / 10000, 2);
                                cond.CondValue = _money.ToString();
                                double _range;
                                double.TryParse(cond.RealTimeCondParam, out _range);
                                cond.IsTrigger = cond.RealTimeCond == '0' ? _money > _range : _money < _range;
                            }
                            break;
                        }
                        //换手率
                    case '4':
                        {
                            // A web request, with 5000 as its second argument, is made on every
                            // pass for each such condition, before and regardless of the quote
                            // lookup. A floatAShr that is missing or not a whole number parses to
                            // 0.
                            var json = ApiHttpRequest.HttpRequestUrl(webApiUrl + "/news-center/stock/f10/concept/"+ item.SysCode+"/"+item.SecurityID, 5000);
                            var floatastr = JsonHelper.DeserializeToSpecificField(json, "floatAShr");
                            long floata;
                            long.TryParse(floatastr,out floata);
                            var _market = marketManager.GetRtMarket(item.SysCode);
                            if (_market != null)
                            {
                                double _rate = 0;
                                // A zero share count leaves the rate at 0 instead of dividing.
                                // Example: volume 2,000,000 over 100,000,000 shares gives
                                // 2,000,000*100/100,000,000 = 2.
                                if (floata != 0)
                                    _rate = Math.Round(1.0 * _market.Volume * 100 / floata, 2);
                                cond.CondValue = _rate.ToString();
                                double _range;
                                double.TryParse(cond.RealTimeCondParam, out _range);
                                cond.IsTrigger = cond.RealTimeCond == '0' ? _rate > _range : _rate < _range;
                            }
                            break;
                        }
                    //振幅    
                    case '5':
                        {
                            var _market = marketManager.GetRtMarket(item.SysCode);
                            if (_market != null)
                            {
                                // Same zero previous-close fallback as the change branch. Example:
                                // high 11, low 10 and previous close 10 give 1*100/10 = 10.
                                if (_market.PreClosePrice == 0)
                                    _market.PreClosePrice = _market.OpenPrice;
                                var _amplitude = Math.Round((_market.HighestPrice - _market.LowestPrice) * 100 / _market.PreClosePrice, 2);
                                cond.CondValue = _amplitude.ToString();
                                double _range;
                                double.TryParse(cond.RealTimeCondParam, out _range);
                                cond.IsTrigger = cond.RealTimeCond == '0' ? _amplitude > _range : _amplitude < _range;
                            }
                            break;
                        }
                    case '9':
                        {
                            // The response's data is a list of comma-separated rows; field 2 of a
                            // row is matched against today's local date formatted as yyyyMMdd.
                            var url = webApiUrl + "/index-api/index/stock/fundsFlow/day?sysCode=" +item.SysCode;
                            var jsonstr = ApiHttpRequest.HttpRequestUrl(url, 5000);
                            var funds = JsonHelper.DeserializeAppData<StockFundsFlow>(jsonstr);
                            if (funds != null && funds.data != null)
                            {
                                // A row with too few fields or a non-numeric value throws inside
                                // this block; the empty catch ignores it, and the condition keeps
                                // its previous values.
                                try
                                {
                                    var _dayflow = funds.data.FirstOrDefault(t =>  t.Split(new char[] {','},
                                        StringSplitOptions.RemoveEmptyEntries)[2] == DateTime.Now.ToString("yyyyMMdd"));
                                    if (_dayflow != null)
                                    {
                                        var _array = _dayflow.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                        var _in_big = double.Parse(_array[5]);
                                        var _out_big = double.Parse(_array[8]);
                                        var _in_little = double.Parse(_array[11]);
                                        var _out_little = double.Parse(_array[14]);
                                        // Net flow adds fields 5 and 11, subtracts fields 8 and
                                        // 14, then scales by ten thousand; for example, 50,000 +
                                        // 30,000 − 20,000 − 10,000 gives 5.
                                        var _in_flow = Math.Round((_in_big + _in_little - _out_big - _out_little) / 10000, 2);
                                        cond.CondValue = _in_flow.ToString();
                                        double _range;
                                        double.TryParse(cond.RealTimeCondParam, out _range);
                                        cond.IsTrigger = cond.RealTimeCond == '0' ? _in_flow > _range : _in_flow < _range;
                                    }

                                }
                                catch
                                {

                                }
                          
                            }
                            break;
                 
                        }
                    //指数
                    case '6':
                        {
                            // A 5 period and day k-lines are the defaults when IndexLevel or
                            // MALevel holds a value not listed in the switches below.
                            var _maPeriod = 5;
                            var _kType = eKDataType.KDATA_COMBDAY;

                            switch (cond.IndexLevel)
                            {
                                case '0':
                                    _kType = eKDataType.KDATA_COMBSIXTYMINUTE;
                                    break;
                                case '1':
                                case '6':
                                case '7':
                                    _kType = eKDataType.KDATA_COMBMINUTE;
                                    break;
                                case '2':
                                    _kType = eKDataType.KDATA_COMBFIVEMINUTE;
                                    break;
                                case '3':
                                    _kType = eKDataType.KDATA_COMBDAY;
                                    break;
                                case '4':
                                    _kType = eKDataType.KDATA_COMBWEEK;
                                    break;
                                case '5':
                                    _kType = eKDataType.KDATA_COMBMONTH;
                                    break;
                            }
                            switch (cond.MALevel)
                            {
                                case '0':
                                    _maPeriod = 5;
                                    break;
                                case '1':
                                    _maPeriod = 10;
                                    break;
                                case '2':
                                    _maPeriod = 20;
                                    break;
                                case '3':
                                    _maPeriod = 30;
                                    break;
                                case '4':
                                    _maPeriod = 180;
                                    break;
                            }
                            // The returned array is read as current MA at [0] and previous MA at
                            // [1], with [2] used as the previous close for non-day k-line types.
                            // IndexLevel is passed through alongside the chosen type.
                            var _MA = marketManager.CalcMA(item.SysCode, _kType, cond.IndexLevel, _maPeriod,item.PriceTickNum);
                            var _market = marketManager.GetRtMarket(item.SysCode);
                            if (_market != null && _MA[0] > double.MinValue)
                            {
                                cond.CondValue = _MA[0].ToString();
                                double _param;
                                double.TryParse(cond.MAParam, out _param);
                                // For day k-lines the quote's previous close is used instead of
                                // [2].
                                var _prevClose = _kType == eKDataType.KDATA_COMBDAY ? _market.PreClosePrice : _MA[2];
                                var _lastPrice = _market.LastPrice;
                                var _curMa = _MA[0];
                                var _prevMa = _MA[1];
                                var ismacond = false;
                                // MACond '0' needs the previous close at or above the previous MA
                                // and the current MA above the last price. '1' is the mirror
                                // image, and any other value never triggers.
                                switch (cond.MACond)
                                {

                                    case '0'://下穿
                                        ismacond = _prevClose >= _prevMa && _curMa > _lastPrice;
                                        break;
                                    case '1'://上穿
                                        ismacond = _prevClose <= _prevMa && _curMa < _lastPrice;
                                        break;

                                }
                                // The move must also exceed MAParam percent of the MA. Example:
                                // last 10.3, MA 10 and MAParam "2" give 0.3/10 = 0.03 > 0.02, so a
                                // matching MACond triggers.
                                cond.IsTrigger = ismacond && Math.Abs(_lastPrice - _curMa) / _curMa > _param / 100;
                            }


                            break;
                        }
                    //CALC MACD
                    case '7':
                        {
                            var _kType = eKDataType.KDATA_COMBDAY;

                            // IndexLevel maps to a k-line type exactly as in the MA branch, with
                            // day as the fallback.
                            switch (cond.IndexLevel)
                            {
                                case '0':
                                    _kType = eKDataType.KDATA_COMBSIXTYMINUTE;
                                    break;
                                case '1':
                                case '6':
                                case '7':
                                    _kType = eKDataType.KDATA_COMBMINUTE;
                                    break;
                                case '2':
                                    _kType = eKDataType.KDATA_COMBFIVEMINUTE;
                                    break;
                                case '3':
                                    _kType = eKDataType.KDATA_COMBDAY;
                                    break;
                                case '4':
                                    _kType = eKDataType.KDATA_COMBWEEK;
                                    break;
                                case '5':
                                    _kType = eKDataType.KDATA_COMBMONTH;
                                    break;
                            }
                            
                            bool isCross;
                            var _MACD = marketManager.CalcMACD(item.SysCode, _kType,cond.IndexLevel, item.MACDParam,out isCross);
                            // _MACD[0] set to double.MinValue means no result, and the trigger is
                            // then left unchanged. isCross comes from CalcMACD and is combined with
                            // the DIF/DEA ordering below.
                            if (_MACD[0] > double.MinValue)
                            {
                                var _dif = _MACD[0];
                                var _dea = _MACD[1];
                                var _macd = _MACD[2];
                                cond.CondValue = string.Format("DIF:{0} DEA:{1} MACD:{2}",_dif,_dea,_macd);
                                Console.WriteLine(item.SecurityID+"#"+cond.CondValue);
                                var indexlociscond = false;
                                // IndexLocation '1' requires DIF and DEA both above zero, '2' both
                                // below, and '0' accepts any. An unlisted value fails the check,
                                // which sets IsTrigger to false rather than leaving it unchanged.
                                switch(cond.IndexLocation)
                                {
                                    //零上
                                    case '1':
                                        indexlociscond = _dif > 0 && _dea > 0;
                                        break;
                                    //零下
                                    case '2':
                                        indexlociscond = _dif < 0 && _dea < 0;
                                        break;
                                    case '0':
                                        indexlociscond = true;
                                        break;

                                }

                              if (indexlociscond)
                                {
                                    var indexiscond = false;
                                    // IndexCond '0' requires DEA above DIF and '1' requires DEA
                                    // below DIF, each only when isCross is true; other values give
                                    // false.
                                    switch (cond.IndexCond)
                                    {
                                        //死叉
                                        case '0':
                                            indexiscond = isCross && _dea > _dif;
                                            break;
                                        //金叉
                                        case '1':
                                            indexiscond = isCross && _dea < _dif;
                                            break;

                                    }
                                    cond.IsTrigger = indexiscond;
                                }
                                else
                                    cond.IsTrigger = false;

                            }
                            break;
                        }
                    //CALC KDJ
                    case '8':
                        {
                            var _kType = eKDataType.KDATA_COMBDAY;

                            switch (cond.IndexLevel)
                            {
                                case '0':
                                    _kType = eKDataType.KDATA_COMBSIXTYMINUTE;
                                    break;
                                case '1':
                                case '6':
                                case '7':
                                    _kType = eKDataType.KDATA_COMBMINUTE;
                                    break;
                                case '2':
                                    _kType = eKDataType.KDATA_COMBFIVEMINUTE;
                                    break;
                                case '3':
                                    _kType = eKDataType.KDATA_COMBDAY;
                                    break;
                                case '4':
                                    _kType = eKDataType.KDATA_COMBWEEK;
                                    break;
                                case '5':
                                    _kType = eKDataType.KDATA_COMBMONTH;
                                    break;
                            }
                           
                            bool isCross;
                            // Unlike the MACD branch, there is no zero-line filter here. Only the
                            // IndexCond check of D against K, together with isCross, sets
                            // IsTrigger, and a double.MinValue result leaves the condition
                            // unchanged.
                            var _KDJ = marketManager.CalcKDJ(item.SysCode, _kType, cond.IndexLevel, item.KDJParam, out isCross);
                            if (_KDJ[0] > double.MinValue)
                            {
                                var _k = _KDJ[0];
                                var _d = _KDJ[1];
                                var _j = _KDJ[2];
                                cond.CondValue = string.Format("K:{0} D:{1} J:{2}",_k,_d,_j);
                                Console.WriteLine(item.SecurityID + "#" + cond.CondValue);
                                var indexiscond = false;
                                switch (cond.IndexCond)
                                {
                                    //死叉
                                    case '0':
                                        indexiscond = isCross && _d > _k;
                                        break;
                                    //金叉
                                    case '1':
                                        indexiscond = isCross && _d < _k;
                                        break;

                                }
                                cond.IsTrigger = indexiscond;
                            }
                            break;
                        }
                }
            });

             
        }
        /// <summary>
        /// Product ids '1', '3', '7', '9', 'i' and 'j' divide by 100 rounding up, so 250 becomes 3.
        /// 'a' divides by 10 rounding down, so 255 becomes 25. Any other id returns the volume
        /// unchanged.
        /// </summary>
        private long ConvertVolumeToHand(char productID,long volume)
        {
            switch (productID)
            {
                //期货每百股为一手
                case '1':
                case '3':
                case '7':
                case '9':
                case 'i':
                case 'j':
                    return (volume + 99) / 100;
                //期货每10吨为1手
                case 'a':
                    return volume / 10;

            }
            return volume;
        }
    }
}
