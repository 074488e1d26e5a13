/*
 * Keeps candle series for instruments fed by a MarketLite connection and computes MA, MACD, KDJ
 * and percent change on them. The first Calc* call for an instrument and type subscribes to its
 * history and ticks and builds a minute grid from session segments; onRspKData stores history
 * under "instrument_type" keys and onRtnMarket stores each instrument's latest tick and raises a
 * flag. A background thread polls the flag each second and folds each tick into its instrument's
 * series, extending the last bar or appending one. KTYPE_TradeMinute series also feed derived
 * three- and six-bar series. Tick folding and Calc* reads lock the candleMarket dictionary.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Com.Syvilor.Ftd.Fields;
using MarketLite;
using MarketLite.Network;
using Starway.Common.MetaData;
using Starway.Common.Utility;

namespace CombCondApp
{
    public class MarketLiteManager : IDisposable
    {
        /// <summary>
        /// Library connection created with the object; the constructor initializes it, and every
        /// subscribe, unsubscribe, server change and exit call in this class goes through it.
        /// </summary>
        private readonly MarketLite.MarketLite marketLite = new MarketLite.MarketLite();
        /// <summary>
        /// Latest tick per instrument id, replaced whole on each onRtnMarket. A missing key is what
        /// makes GetRtMarket and subscribeK request a real-time subscription, and the candle thread
        /// walks a snapshot of this dictionary on each pass.
        /// </summary>
        private readonly ConcurrentDictionary<string, FtdcDepthMarketDataField> rtMarket = new ConcurrentDictionary<string, FtdcDepthMarketDataField>();
        /// <summary>
        /// Candle series keyed "instrument_type" as built by CandleKey.ToString. A history reply
        /// replaces the whole list; ticks then update its last bar or append to it. The dictionary
        /// object is also the lock that serializes tick folding against the Calc* reads.
        /// </summary>
        private readonly ConcurrentDictionary<string, List<FtdcKDataField>> candleMarket = new ConcurrentDictionary<string, List<FtdcKDataField>>();
        /// <summary>
        /// Derived series keyed "instrument_6" and "instrument_7", built from a KTYPE_TradeMinute
        /// series by grouping three and six of its bars. They are rebuilt on each history reply and
        /// extended by UpdateCandleMarketEx on each tick.
        /// </summary>
        private readonly ConcurrentDictionary<string, List<FtdcKDataField>> candleMarketEx = new ConcurrentDictionary<string, List<FtdcKDataField>>();
        /// <summary>
        /// Per-instrument list of "HH:mm" strings made by genTimes; a tick's index in this list
        /// decides which bar or bucket it belongs to, and a time missing from it means the tick is
        /// ignored.
        /// </summary>
        private readonly ConcurrentDictionary<string, List<string>> instTimes = new ConcurrentDictionary<string, List<string>>();
        /// <summary>
        /// For weekly and monthly series, maps "instrument_type_tradingday" to the bar's volume
        /// before that trading day's ticks, so cumulative day volume can be added to it on every
        /// tick of the day.
        /// </summary>
        private readonly ConcurrentDictionary<string, long> volumeBeforeDay = new ConcurrentDictionary<string, long>();
        /// <summary>
        /// Loop condition for the candle thread; Dispose clears it and the loop exits after its
        /// current pass and sleep.
        /// </summary>
        private bool ctnCalcCandle = true;
        private Starway.Common.MetaData.BaseData baseData;
        private Thread calcCandleThd;
        /// <summary>
        /// Raised by onRtnMarket on every tick and cleared by the candle thread just before a pass,
        /// so several ticks within one second lead to a single pass over the latest values.
        /// </summary>
        private bool marketUpdated = false;

        /// <summary>
        /// Order matters here: base data is loaded and converted before Init because the library
        /// receives the converted copy, callbacks are registered through Init, and the candle
        /// thread starts only after the connection exists.
        /// </summary>
        public MarketLiteManager()
        {
            // Market server address and port come from the stored configuration;
            // ModifyMarketServer can replace them later.
            var cfg = SwBaseDataHelper.LoadSwBaseCfg();
            stGlobalSetting gSetting = new stGlobalSetting()
            {
                sIP = cfg.SwMarketIp,
                iPort = cfg.SwMarketPort
            };
            // The original base data is also kept in the field because genTimes looks up
            // instruments and product session segments in it.
            this.baseData = SwBaseDataHelper.GetLocalBaseDataNew();
            MarketLite.BaseData data = ConvertToBaseData(this.baseData);

            // These delegates route history replies to onRspKData, timeline replies to
            // onRspTimeLine and real-time ticks to onRtnMarket.
            stRtnFuns pFuns = new stRtnFuns()
            {
                rsp_KData = new Rsp_KData(this.onRspKData),
                rsp_TimeLine = new Rsp_TimeLine(this.onRspTimeLine),
                rtn_MarketData = new Rtn_MarketData(this.onRtnMarket)
            };

            this.marketLite.Init(gSetting, data, pFuns);

            // The thread runs calcCandleByMarket until Dispose clears ctnCalcCandle.
            calcCandleThd = new Thread(calcCandleByMarket);
            calcCandleThd.Start();
        }

        /// <summary>
        /// MA
        /// </summary>
        /// <param name="instrumentid"></param>
        /// <param name="kDataType"></param>
        /// <param name="indexLevel"></param>
        /// <param name="count"></param>
        /// <param name="priceTickNum"></param>
        /// <returns></returns>
        public double[] CalcMA(string instrumentid, eKDataType kDataType, char indexLevel, int count, int priceTickNum)
        {
            // History request count used when the series is not cached yet: -1500 for
            // KTYPE_TradeMinute and -500 for every other type, passed as is to the count-based
            // Subscribe_K.
            int size = -500;
            if (kDataType == eKDataType.KTYPE_TradeMinute)
            {
                size = -1500;
            }
            // Subscribes history, builds the minute grid and subscribes ticks as needed; until
            // onRspKData has stored the series, calcMA finds nothing and returns its array of
            // double.MinValue.
            this.subscribeK(instrumentid, kDataType, size);
            // The lock keeps the candle thread from changing the series while the average is read.
            lock (this.candleMarket)
            {
                return this.calcMA(instrumentid, kDataType, indexLevel, count, priceTickNum);
            }
        }

        /// <summary>
        /// MACD
        /// </summary>
        /// <param name="instrumentid"></param>
        /// <param name="kDataType"></param>
        /// <param name="indexLevel"></param>
        /// <returns></returns>
        public double[] CalcMACD(string instrumentid, eKDataType kDataType, char indexLevel, int[] macdParam, out bool isCross)
        {
            // Same request count rule as CalcMA; isCross is computed over the whole stored series,
            // not only the last bars.
            int size = -500;
            if (kDataType == eKDataType.KTYPE_TradeMinute)
            {
                size = -1500;
            }
            // The first call usually returns the double.MinValue sentinel with isCross false,
            // because the series is filled only when the history reply arrives.
            this.subscribeK(instrumentid, kDataType, size);
            lock (this.candleMarket)
            {
                return this.calcMACD(instrumentid, kDataType, indexLevel, macdParam, out isCross);
            }
        }

        /// <summary>
        /// KDJ
        /// </summary>
        /// <param name="instrumentid"></param>
        /// <param name="kDataType"></param>
        /// <param name="indexLevel"></param>
        /// <param name="kdjParam"></param>
        /// <param name="isCross"></param>
        /// <returns></returns>
        public double[] CalcKDJ(string instrumentid, eKDataType kDataType, char indexLevel, int[] kdjParam, out bool isCross)
        {
            // Same history request count rule as the other indicator methods.
            int size = -500;
            if (kDataType == eKDataType.KTYPE_TradeMinute)
            {
                size = -1500;
            }
            // With indexLevel '6' or '7' the derived series are read, and they exist only after
            // KTYPE_TradeMinute history for the instrument has been processed.
            this.subscribeK(instrumentid, kDataType, size);
            lock (this.candleMarket)
            {
                return this.calcKDJ(instrumentid, kDataType, indexLevel, kdjParam, out isCross);
            }
        }

        /// <summary>
        /// 涨幅
        /// </summary>
        /// <returns></returns>
        public double CalcUpdownper(string instrumentid, eKDataType kDataType, char period)
        {
            // Same request count rule; a result of double.MinValue means fewer than two bars were
            // available.
            int size = -500;
            if (kDataType == eKDataType.KTYPE_TradeMinute)
            {
                size = -1500;
            }
            // subscribeK is called before the lock so the subscription request is not made while
            // holding it.
            this.subscribeK(instrumentid, kDataType, size);
            lock (this.candleMarket)
            {
                return this.calcUpdownper(instrumentid, kDataType, period);
            }
        }

        /// <summary>
        /// Returns the last stored tick, or null when none has arrived yet.
        /// </summary>
        public FtdcDepthMarketDataField GetRtMarket(string instrumentid)
        {
            FtdcDepthMarketDataField result = null;
            if (!this.rtMarket.TryGetValue(instrumentid, out result))
            {
                // Requesting the subscription does not fill the result of this call; later calls
                // return the tick once onRtnMarket has stored one.
                this.Subscribe_M(instrumentid);
            }
            return result;
        }

        /// <summary>
        /// 订阅K线数据行情
        /// </summary>
        /// <param name="instrumentid">合约代码</param>
        /// <param name="subtype">订阅的数据的周期类型</param>
        /// <param name="startdate">起始行情日期</param>
        /// <param name="enddate">结束行情日期</param>
        public void Subscribe_K(string instrumentid, eKDataType subtype, string startdate, string enddate)
        {
            // Date-range history request passed straight to the library; its reply also lands in
            // onRspKData and replaces any cached series of the same key.
            this.marketLite.Subscribe_K(instrumentid, subtype, startdate, enddate);
        }

        /// <summary>
        /// 订阅K线数据行情
        /// </summary>
        /// <param name="instrumentid">合约代码</param>
        /// <param name="subtype">订阅的数据的周期类型</param>
        /// <param name="fromtime">开始时间(unix时间戳,精确到毫秒)</param>
        /// <param name="totime">结束时间(unix时间戳,精确到毫秒)</param>
        public void Subscribe_K(string instrumentid, eKDataType subtype, long fromtime, long totime)
        {
            // Time-range history request in Unix milliseconds, passed straight to the library.
            this.marketLite.Subscribe_K(instrumentid, subtype, fromtime, totime);
        }


        /// <summary>
        /// 订阅K线行情
        /// </summary>
        /// <param name="instrumentid">合约代码</param>
        /// <param name="subtype">订阅的数据的周期类型</param>
        /// <param name="count">数量</param>
        public void Subscribe_K(string instrumentid, eKDataType subtype, int count)
        {
            // Count-based history request used by subscribeK.
            this.marketLite.Subscribe_K(instrumentid, subtype, count);
        }

        /// <summary>
        /// 订阅实时行情
        /// </summary>
        /// <param name="syscode">合约SyscodeID</param>
        private void Subscribe_M(string syscode)
        {
            // Single-instrument tick subscription used internally when rtMarket has no entry for
            // the code.
            this.marketLite.Subscribe_M(syscode);
        }

        /// <summary>
        /// 订阅实时行情
        /// </summary>
        /// <param name="list">合约SyscodeID</param>
        public void Subscribe_M(List<string> list)
        {
            this.marketLite.Subscribe_M(list);
        }

        /// <summary>
        /// 订阅合约当天分时历史数据
        /// </summary>
        /// <param name="instrumentid">合约名称</param>
        public void Subscribe_TodayMHistory(string instrumentid)
        {
            // Passed straight to the library; its timeline reply reaches onRspTimeLine, which
            // stores nothing.
            this.marketLite.Subscribe_TodayMHistory(instrumentid);
        }

        /// <summary>
        /// 取消订阅实时行情
        /// </summary>
        /// <param name="syscode">合约SyscodeID</param>
        public void UnSubscribe_M(string syscode)
        {
            // Only the library subscription is dropped; the last tick stays in rtMarket, so
            // subscribeK and GetRtMarket will not subscribe it again.
            this.marketLite.UnSubscribe_M(syscode);
        }

        /// <summary>
        /// 取消订阅实时行情
        /// </summary>
        /// <param name="list">合约SyscodeID</param>
        public void UnSubscribe_M(List<string> list)
        {
            this.marketLite.UnSubscribe_M(list);
        }

        /// <summary>
        /// Lazily sets up everything a Calc* call needs. History is requested whenever candleMarket
        /// lacks the key, so repeated calls before the reply arrives each send a request; genTimes
        /// itself runs only once per instrument.
        /// </summary>
        private void subscribeK(string instrumentid, eKDataType subtype, int count)
        {
            var key = new CandleKey(instrumentid, subtype);
            if (!this.candleMarket.ContainsKey(key.ToString()))
            {
                this.Subscribe_K(instrumentid, subtype, count);
                // The grid is needed by processCandle; without it every tick for the instrument is
                // dropped and a message is logged.
                this.genTimes(instrumentid);
            }
            // Tick subscription is keyed by instrument only, so one subscription serves every
            // series type of that code.
            if (!this.rtMarket.ContainsKey(instrumentid))
            {
                this.Subscribe_M(instrumentid);
            }
        }

        /// <summary>
        /// 更换行情服务器地址
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        public void ModifyMarketServer(string ip, int port)
        {
            // Nothing is cleared when the address and port are unchanged.
            if (this.marketLite.GetSetting().sIP== ip && this.marketLite.GetSetting().iPort==port)
            {
                return;
            }

            // Cached candles, grids and weekly volume bases are dropped, so the next Calc* call
            // resubscribes history and rebuilds the grid through subscribeK. rtMarket is kept, and
            // the candle thread does nothing while candleMarket is empty.
            this.candleMarket.Clear();
            this.candleMarketEx.Clear();
            this.instTimes.Clear();
            this.volumeBeforeDay.Clear();

            stGlobalSetting gSetting = new stGlobalSetting()
            {
                sIP = ip,
                iPort = port
            };
            // The library is switched to the new server after the caches are cleared.
            this.marketLite.ModifyMarketServer(gSetting);
        }

        public void Dispose()
        {
            // Clearing the flag does not interrupt the thread; it stops after at most one more
            // pass and one-second sleep.
            ctnCalcCandle = false;
            this.marketLite.Exit();
        }

        #region 私有方法
        /// <summary>
        /// Polling loop of the candle thread: a pass runs only when a tick arrived since the
        /// previous pass, then the thread sleeps a second.
        /// </summary>
        private void calcCandleByMarket()
        {
            while (true)
            {
                if (marketUpdated)
                {
                    // The flag is cleared before the pass, so a tick arriving during the pass sets
                    // it again and is applied by the next pass.
                    marketUpdated = false;
                    // Each instrument's latest tick is processed in parallel over a snapshot of
                    // rtMarket; processCandle itself still runs one at a time because it is called
                    // under the candleMarket lock.
                    Parallel.ForEach(rtMarket.ToArray(), item => { processMarketItem(item); });
                }

                // The stop flag is checked after the pass, so a pending update is applied before
                // the loop ends.
                if (!this.ctnCalcCandle)
                {
                    break;
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Applies one instrument's latest tick to every stored series of that instrument.
        /// </summary>
        private void processMarketItem(KeyValuePair<string, FtdcDepthMarketDataField> item)
        {
            string instrument = item.Key;
            FtdcDepthMarketDataField market = item.Value;

            // A tick stamped 15:00 is ignored for every instrument, whatever its session, so it
            // never updates or opens a bar.
            if (market.UpdateTime.StartsWith("15:00"))
            {
                return;
            }

            // No history has arrived yet for any series, so there is nothing to update.
            if (candleMarket.IsEmpty)
            {
                return;
            }

            // Keys are "instrument_type", so the prefix match up to the '_' picks every candle
            // series of this instrument and none of another code that starts with this one. A
            // series dropped by ModifyMarketServer since the key snapshot is skipped.
            foreach (string key in this.candleMarket.Keys.ToArray())
            {
                List<FtdcKDataField> kval;
                if (key.StartsWith(instrument + "_") && this.candleMarket.TryGetValue(key, out kval))
                {
                    // Rebuilds instrument and type from the key so processCandle can pick the grid
                    // and the branch for this series.
                    var ck = new CandleKey(key);
                    // Series are changed and read only under this lock.
                    lock (this.candleMarket)
                    {
                        this.processCandle(ck, kval, market);
                    }
                }
            }
        }

        private void processCandle(CandleKey ck, List<FtdcKDataField> kval, FtdcDepthMarketDataField market)
        {
            // The grid is looked up by instrument, shared by all of its series types.
            List<string> times = null;
            if (this.instTimes.TryGetValue(ck.instrument, out times))
            {
                // Ticks outside the trading-time grid and ticks with a zero last price are dropped
                // so they do not distort bars, and so are ticks for a series whose history came
                // back empty.
                if (CheckTimes_M(times, market.UpdateTime.Substring(0, 5)) == -1 || market.LastPrice == 0 || kval.Count == 0)
                {
                    return;
                }

                // Each branch either replaces the last bar with a new object merged from the tick
                // or appends a new bar. KTYPE_Mday1 to KTYPE_Mday4 series, and any type without a
                // branch, keep their history unchanged.
                switch (ck.dataType)
                {
                    case eKDataType.KTYPE_Mday1:
                    case eKDataType.KTYPE_Mday2:
                    case eKDataType.KTYPE_Mday3:
                    case eKDataType.KTYPE_Mday4:
                        break;
                    // One bar per grid minute: bar and tick belong together when their "HH:mm"
                    // positions in the grid are equal.
                    case eKDataType.KTYPE_TradeMinute1:
                        {
                            int count = kval.Count;
                            // kval holds at least one bar here; an empty series returned above.
                            string lastTime = kval[count - 1].UpdateTime;

                            // In this series the stored UpdateTime starts with "HH:mm", the same
                            // form the tick carries; a bar time missing from the grid gives -1 and
                            // makes the tick open a new bar.
                            int lastPos = CheckTimes_M(times, lastTime.Substring(0, 5));

                            int pos = CheckTimes_M(times, market.UpdateTime.Substring(0, 5));
                            // Change is measured against the previous close, not the bar open. For
                            // example, last 10.2 and previous close 10.0 give 0.2 and 2 percent.
                            double updown = market.LastPrice - market.PreClosePrice;
                            double updownper = updown / market.PreClosePrice * 100;
                            if (lastPos == pos)
                            {
                                // Open is kept from the bar; high and low widen to include the
                                // tick, so a bar high of 10.5 and a tick at 10.6 give a high of
                                // 10.6.
                                double open = kval[count - 1].OpenPrice;
                                double high = kval[count - 1].HighestPrice > market.LastPrice ? kval[count - 1].HighestPrice : market.LastPrice;
                                double low = kval[count - 1].LowestPrice < market.LastPrice ? kval[count - 1].LowestPrice : market.LastPrice;

                                long volume;
                                // Grid position 0 is the first minute of the session list, where
                                // the cumulative day volume is the bar volume.
                                if (pos == 0)
                                {
                                    volume = market.Volume;
                                }
                                else
                                {
                                    // Tick Volume is cumulative for the trading day. The bar
                                    // volume is that total minus the day's bars before the current
                                    // one. For example, a cumulative 1200 with earlier bars of 600
                                    // and 400 gives 200. On the first grid minute the cumulative
                                    // value is used as is.
                                    volume = market.Volume - kval.Take(count - 1).Where(x => x.TradingDay == market.TradingDay).Sum(x => x.Volume);
                                }

                                FtdcKDataField newKData = new FtdcKDataField()
                                {
                                    ActionDay = market.ActionDay,
                                    TradingDay = market.TradingDay,
                                    UpdateTime = market.UpdateTime,
                                    OpenPrice = open,
                                    LastPrice = market.LastPrice,
                                    HighestPrice = high,
                                    LowestPrice = low,
                                    Volume = volume,
                                    Updown = updown,
                                    Updownper = updownper,
                                };
                                // The element is replaced by a new object rather than changed in
                                // place.
                                kval[count - 1] = newKData;
                            }
                            else
                            {
                                long volume;
                                if (pos == 0)
                                {
                                    volume = market.Volume;
                                }
                                else
                                {
                                    // Every same-day bar, including the one just closed, is
                                    // subtracted. For example, a cumulative 1500 with earlier bars
                                    // of 600, 400 and 300 gives 200.
                                    volume = market.Volume - kval.Where(x => x.TradingDay == market.TradingDay).Sum(x => x.Volume);
                                }

                                FtdcKDataField newKData = new FtdcKDataField()
                                {
                                    ActionDay = market.ActionDay,
                                    TradingDay = market.TradingDay,
                                    UpdateTime = market.UpdateTime,
                                    OpenPrice = market.LastPrice,
                                    LastPrice = market.LastPrice,
                                    HighestPrice = market.LastPrice,
                                    LowestPrice = market.LastPrice,
                                    Volume = volume,
                                    Updown = updown,
                                    Updownper = updownper,
                                };

                                kval.Add(newKData);
                            }
                            break;
                        }
                    // Bars here cover five grid entries each: CheckTimes_Msplit2 turns grid index
                    // 0 to 4 into bucket 1, 5 to 9 into bucket 2, and so on.
                    case eKDataType.KTYPE_TradeMinute:
                        {
                            int count = kval.Count;
                            string lastTime = kval[count - 1].UpdateTime;

                            // Stored bar times in this series carry a nine-character day prefix
                            // before "HH:mm", so the minute is read from offset 9; the tick's own
                            // time has no prefix.
                            int lastPos = CheckTimes_Msplit2(times, lastTime.Substring(9, 5));

                            int pos = CheckTimes_Msplit2(times, market.UpdateTime.Substring(0, 5));

                            double updown = market.LastPrice - market.PreClosePrice;
                            double updownper = updown / market.PreClosePrice * 100;
                            if (lastPos == pos)
                            {
                                double open = kval[count - 1].OpenPrice;
                                double high = kval[count - 1].HighestPrice > market.LastPrice ? kval[count - 1].HighestPrice : market.LastPrice;
                                double low = kval[count - 1].LowestPrice < market.LastPrice ? kval[count - 1].LowestPrice : market.LastPrice;

                                long volume;
                                // Buckets are numbered from 1, so bucket 1 is the start of the
                                // grid and uses the cumulative day volume directly.
                                if (pos == 1)
                                {
                                    volume = market.Volume;
                                }
                                else
                                {
                                    volume = market.Volume - kval.Take(count - 1).Where(x => x.TradingDay == market.TradingDay).Sum(x => x.Volume);
                                }
                                FtdcKDataField newKData = new FtdcKDataField()
                                {
                                    ActionDay = market.ActionDay,
                                    TradingDay = market.TradingDay,
                                    UpdateTime = kval[count - 1].UpdateTime,
                                    OpenPrice = open,
                                    LastPrice = market.LastPrice,
                                    HighestPrice = high,
                                    LowestPrice = low,
                                    Volume = volume,
                                    Updown = updown,
                                    Updownper = updownper,
                                };
                                kval[count - 1] = newKData;
                            }
                            else
                            {
                                long volume;
                                if (pos == 1)
                                {
                                    volume = market.Volume;
                                }
                                else
                                {
                                    // Same volume rule as the one-minute series: cumulative day
                                    // volume minus all same-day bars already in the list.
                                    volume = market.Volume - kval.Where(x => x.TradingDay == market.TradingDay).Sum(x => x.Volume);
                                }

                                FtdcKDataField newKData = new FtdcKDataField()
                                {
                                    ActionDay = market.ActionDay,
                                    TradingDay = market.TradingDay,
                                    UpdateTime = market.ActionDay + "\u00A0" + market.UpdateTime,
                                    OpenPrice = market.LastPrice,
                                    LastPrice = market.LastPrice,
                                    HighestPrice = market.LastPrice,
                                    LowestPrice = market.LastPrice,
                                    Volume = volume,
                                    Updown = updown,
                                    Updownper = updownper,
                                };
                                kval.Add(newKData);
                            }
                            // Runs after every tick for this series, whether the bar was merged or
                            // appended, so the derived three- and six-bar series follow the last
                            // bar.
                            this.UpdateCandleMarketEx(ck.instrument, kval, times);
                            break;
                        }
                    // Bars cover 60 grid entries each: grid index 0 to 59 is bucket 1, index 60 to
                    // 119 bucket 2. Grid entries, not clock hours, decide the edges, so a session
                    // break inside a bucket does not split it.
                    case eKDataType.KTYPE_TradeMinute60:
                        {
                            int count = kval.Count;

                            string lastTime = kval[count - 1].UpdateTime;
                            // Like the KTYPE_TradeMinute series, stored times here are read at
                            // offset 9, after the day prefix.
                            int lastPos = CheckTimes_Msplit(times, lastTime.Substring(9, 5), 60);

                            int pos = CheckTimes_Msplit(times, market.UpdateTime.Substring(0, 5), 60);

                            double updown = market.LastPrice - market.PreClosePrice;
                            double updownper = updown / market.PreClosePrice * 100;
                            if (lastPos == pos)
                            {
                                double open = kval[count - 1].OpenPrice;
                                double high = kval[count - 1].HighestPrice > market.LastPrice ? kval[count - 1].HighestPrice : market.LastPrice;
                                double low = kval[count - 1].LowestPrice < market.LastPrice ? kval[count - 1].LowestPrice : market.LastPrice;

                                long volume;

                                if (pos == 1)
                                {
                                    volume = market.Volume;
                                }
                                else
                                {
                                    volume = market.Volume - kval.Take(count - 1).Where(x => x.TradingDay == market.TradingDay).Sum(x => x.Volume);
                                }
                                FtdcKDataField newKData = new FtdcKDataField()
                                {
                                    ActionDay = market.ActionDay,
                                    TradingDay = market.TradingDay,
                                    UpdateTime = kval[count - 1].UpdateTime,
                                    OpenPrice = open,
                                    LastPrice = market.LastPrice,
                                    HighestPrice = high,
                                    LowestPrice = low,
                                    Volume = volume,
                                    Updown = updown,
                                    Updownper = updownper,
                                };
                                kval[count - 1] = newKData;
                            }
                            else
                            {
                                long volume;
                                if (pos == 1)
                                {
                                    volume = market.Volume;
                                }
                                else
                                {
                                    volume = market.Volume - kval.Where(x => x.TradingDay == market.TradingDay).Sum(x => x.Volume);
                                }
                                FtdcKDataField newKData = new FtdcKDataField()
                                {
                                    ActionDay = market.ActionDay,
                                    TradingDay = market.TradingDay,
                                    UpdateTime = market.ActionDay + "\u00A0" + market.UpdateTime,
                                    OpenPrice = market.LastPrice,
                                    LastPrice = market.LastPrice,
                                    HighestPrice = market.LastPrice,
                                    LowestPrice = market.LastPrice,
                                    Volume = volume,
                                    Updown = updown,
                                    Updownper = updownper,
                                };
                                kval.Add(newKData);
                            }
                            break;
                        }
                    // Daily bars are matched by ActionDay instead of the grid; the grid only
                    // filters out ticks outside trading time.
                    case eKDataType.KTYPE_TradeDaily:
                        {
                            int count = kval.Count;
                            string lastActionDay = kval[count - 1].ActionDay;
                            double updown = market.LastPrice - market.PreClosePrice;
                            double updownper = updown / market.PreClosePrice * 100;

                            // Tick volume is already the day total, so it is taken as the bar
                            // volume with no subtraction. Bars built in this branch carry no
                            // TradingDay.
                            long volume = market.Volume;
                            if (lastActionDay == market.ActionDay)
                            {
                                double open = kval[count - 1].OpenPrice;
                                double high = kval[count - 1].HighestPrice > market.LastPrice ? kval[count - 1].HighestPrice : market.LastPrice;
                                double low = kval[count - 1].LowestPrice < market.LastPrice ? kval[count - 1].LowestPrice : market.LastPrice;

                                FtdcKDataField newKData = new FtdcKDataField()
                                {
                                    ActionDay = market.ActionDay,
                                    UpdateTime = market.UpdateTime,
                                    OpenPrice = open,
                                    LastPrice = market.LastPrice,
                                    HighestPrice = high,
                                    LowestPrice = low,
                                    Volume = volume,
                                    Updown = updown,
                                    Updownper = updownper,
                                };
                                kval[count - 1] = newKData;
                            }
                            else
                            {
                                FtdcKDataField newKData = new FtdcKDataField()
                                {
                                    ActionDay = market.ActionDay,
                                    UpdateTime = market.UpdateTime,
                                    OpenPrice = market.LastPrice,
                                    LastPrice = market.LastPrice,
                                    HighestPrice = market.LastPrice,
                                    LowestPrice = market.LastPrice,
                                    Volume = volume,
                                    Updown = updown,
                                    Updownper = updownper,
                                };
                                kval.Add(newKData);
                            }
                            break;
                        }
                    // Only the last bar is changed here; no new weekly or monthly bar is ever
                    // started from ticks, so a new period's bar appears only with a new history
                    // reply.
                    case eKDataType.KTYPE_TradeWeekly:
                    case eKDataType.KTYPE_TradeMonthly:
                        {
                            int count = kval.Count;
                            double updown = market.LastPrice - market.PreClosePrice;
                            double updownper = updown / market.PreClosePrice * 100;
                            double open = kval[count - 1].OpenPrice;
                            double high = kval[count - 1].HighestPrice > market.LastPrice ? kval[count - 1].HighestPrice : market.LastPrice;
                            double low = kval[count - 1].LowestPrice < market.LastPrice ? kval[count - 1].LowestPrice : market.LastPrice;
                            // Weekly and monthly bars are always updated in place and never
                            // appended. Volume is the bar's volume before the tick's trading day,
                            // kept from that day's first tick, plus the tick's cumulative day
                            // volume; a history bar of that same day already holds the day so far.
                            long volume = this.volumeBeforeDay.GetOrAdd(ck + "_" + market.TradingDay, kval[count - 1].Volume
                                - (kval[count - 1].TradingDay == market.TradingDay ? market.Volume : 0)) + market.Volume;
                            // Example: a weekly bar of 5000 from earlier days; the day's first
                            // tick, cumulative 300, stores 5000 and yields 5300, and a later tick
                            // at 450 yields 5450. The stored bar has no TradingDay, so the next
                            // day's base is the full bar volume.
                            FtdcKDataField newKData = new FtdcKDataField()
                            {
                                ActionDay = market.ActionDay,
                                UpdateTime = kval[count - 1].UpdateTime,
                                OpenPrice = open,
                                LastPrice = market.LastPrice,
                                HighestPrice = high,
                                LowestPrice = low,
                                Volume = volume,
                                Updown = updown,
                                Updownper = updownper,
                            };
                            kval[count - 1] = newKData;
                            break;
                        }
                    default: break;
                }
            }
            else
            {
                // No grid exists when the instrument or its product is missing from base data, or
                // when history arrived before genTimes ran after a cache clear.
                LogManager.MakeLog("未找到时间节点");
            }
        }

        /// <summary>
        /// Builds the derived series from a full KTYPE_TradeMinute history by grouping consecutive
        /// bars by position: three per bar for key '6' and six per bar for key '7'.
        /// </summary>
        private void InitCandleMarketEx(string instrument, List<FtdcKDataField> kval)
        {
            // Empty history still creates empty derived series, so UpdateCandleMarketEx finds them
            // and appends from the first tick on.
            if (kval == null || kval.Count <= 0)
            {
                this.candleMarketEx[string.Format("{0}_{1}", instrument, '6')] = new List<FtdcKDataField>();
                this.candleMarketEx[string.Format("{0}_{1}", instrument, '7')] = new List<FtdcKDataField>();
                return;
            }

            List<FtdcKDataField> m15List = new List<FtdcKDataField>();
            // Grouping starts at a bar whose minute, read at offset 12 of the stamp, is a multiple
            // of 15. The loop index stays at 0, so leading bars are removed one by one until such
            // a bar is at the front or the copy is empty; a minute that does not parse counts as 0
            // and stops the removal.
            var kvalCopy1 = new List<FtdcKDataField>(kval);

            // 先删除第一个不为15的数据
            for (int i = 0; i < Math.Min(kvalCopy1.Count, 3); i--, i++)
            {
                int res = 0;
                int.TryParse(kvalCopy1[i].UpdateTime.Substring(12, 2), out res);
                if (res % 15 == 0)
                {
                    break;
                }
                else
                {
                    kvalCopy1.RemoveAt(i);
                }
            }
            if (kvalCopy1.Count > 0)
            {
                // Bars are grouped by position, not by time, so a gap or session break inside a
                // group still yields one merged bar; a short last group keeps only the bars that
                // remain.
                for (int i = 0; i < kvalCopy1.Count; i += 3)
                {
                    var candle = new List<FtdcKDataField>();
                    candle.Add(kvalCopy1[i]);
                    if (i + 1 < kvalCopy1.Count)
                    {
                        candle.Add(kvalCopy1[i + 1]);
                    }
                    if (i + 2 < kvalCopy1.Count)
                    {
                        candle.Add(kvalCopy1[i + 2]);
                    }
                    // A merged bar takes its time and open from its first bar, last price from its
                    // last bar, the extremes of high and low, and sums of volume, change and
                    // percent change.
                    FtdcKDataField newCandle = new FtdcKDataField()
                    {
                        ActionDay = candle.First().ActionDay,
                        UpdateTime = candle.First().UpdateTime,
                        OpenPrice = candle.First().OpenPrice,
                        LastPrice = candle.Last().LastPrice,
                        HighestPrice = candle.Max(x => x.HighestPrice),
                        LowestPrice = candle.Min(x => x.LowestPrice),
                        Volume = candle.Sum(x => x.Volume),
                        Updown = candle.Sum(x => x.Updown),
                        Updownper = candle.Sum(x => x.Updownper),
                    };
                    m15List.Add(newCandle);
                }
            }
            // Replaces any earlier derived series for the instrument.
            this.candleMarketEx[string.Format("{0}_{1}", instrument, '6')] = m15List;


            List<FtdcKDataField> m30List = new List<FtdcKDataField>();
            // Same trimming as for the three-bar series, but the front bar must sit on a minute
            // that is a multiple of 30.
            var kvalCopy2 = new List<FtdcKDataField>(kval);

            // 先删除第一个不为30的数据
            for (int i = 0; i < Math.Min(kvalCopy2.Count, 6); i--, i++)
            {
                int res = 0;
                int.TryParse(kvalCopy2[i].UpdateTime.Substring(12, 2), out res);
                if (res % 30 == 0)
                {
                    break;
                }
                else
                {
                    kvalCopy2.RemoveAt(i);
                }
            }
            if (kvalCopy2.Count > 0)
            {
                // Six consecutive bars form one merged bar, with the same field rules as the
                // three-bar series.
                for (int i = 0; i < kvalCopy2.Count; i += 6)
                {
                    var candle = new List<FtdcKDataField>();
                    candle.Add(kvalCopy2[i]);
                    if (i + 1 < kvalCopy2.Count)
                    {
                        candle.Add(kvalCopy2[i + 1]);
                    }
                    if (i + 2 < kvalCopy2.Count)
                    {
                        candle.Add(kvalCopy2[i + 2]);
                    }
                    if (i + 3 < kvalCopy2.Count)
                    {
                        candle.Add(kvalCopy2[i + 3]);
                    }
                    if (i + 4 < kvalCopy2.Count)
                    {
                        candle.Add(kvalCopy2[i + 4]);
                    }
                    if (i + 5 < kvalCopy2.Count)
                    {
                        candle.Add(kvalCopy2[i + 5]);
                    }
                    FtdcKDataField newCandle = new FtdcKDataField()
                    {
                        ActionDay = candle.First().ActionDay,
                        UpdateTime = candle.First().UpdateTime,
                        OpenPrice = candle.First().OpenPrice,
                        LastPrice = candle.Last().LastPrice,
                        HighestPrice = candle.Max(x => x.HighestPrice),
                        LowestPrice = candle.Min(x => x.LowestPrice),
                        Volume = candle.Sum(x => x.Volume),
                        Updown = candle.Sum(x => x.Updown),
                        Updownper = candle.Sum(x => x.Updownper),
                    };
                    m30List.Add(newCandle);
                }
            }
            this.candleMarketEx[string.Format("{0}_{1}", instrument, '7')] = m30List;
        }

        /// <summary>
        /// Follows the last bar of a KTYPE_TradeMinute series into both derived series, either
        /// updating the last derived bar in place or starting a new one. It runs under the
        /// candleMarket lock from processCandle.
        /// </summary>
        private void UpdateCandleMarketEx(string instrument, List<FtdcKDataField> kval, List<string> times)
        {
            // Nothing to follow when the source series is empty.
            if (kval == null || kval.Count <= 0)
            {
                return;
            }

            List<FtdcKDataField> m15List = null;
            // The derived series is missing when no history reply has built it yet, and then this
            // part is skipped.
            this.candleMarketEx.TryGetValue(string.Format("{0}_{1}", instrument, '6'), out m15List);

            if (m15List != null)
            {
                FtdcKDataField kdata = kval.Last();
                FtdcKDataField last = m15List.LastOrDefault();
                // The grid is cut into buckets of 15 entries, so grid indexes 0 to 14 are bucket
                // 1; an unknown time gives -1.
                int pos = this.CheckTimes_Msplit(times, kdata.UpdateTime.Substring(9, 5), 15);
                // -2 for an empty derived series never equals a bucket number or -1, so the first
                // tick always starts a new derived bar.
                int lastPos = last == null ? -2 : this.CheckTimes_Msplit(times, last.UpdateTime.Substring(9, 5), 15);
                if (pos == lastPos)
                {
                    List<FtdcKDataField> candle = new List<FtdcKDataField>();
                    // Walks back over at most the last three source bars, stopping after the one
                    // whose minute is a multiple of 15, and merges that group into the current
                    // derived bar.
                    for (int i = kval.Count - 1; i >= Math.Max(kval.Count - 3, 0); i--)
                    {
                        int minute;
                        int.TryParse(kval[i].UpdateTime.Substring(12, 2), out minute);
                        candle.Add(kval[i]);
                        if (minute % 15 == 0)
                        {
                            break;
                        }
                    }
                    // The derived bar object is changed in place; its open and time stamp stay as
                    // set when it was started.
                    last.LastPrice = kdata.LastPrice;
                    last.HighestPrice = candle.Max(x => x.HighestPrice);
                    last.LowestPrice = candle.Min(x => x.LowestPrice);
                    last.Volume = candle.Sum(x => x.Volume);
                    last.Updown = candle.Sum(x => x.Updown);
                    last.Updownper = candle.Sum(x => x.Updownper);
                }
                else
                {
                    // A new derived bar starts as a copy of the current source bar.
                    FtdcKDataField newSpan = new FtdcKDataField()
                    {
                        ActionDay = kdata.ActionDay,
                        UpdateTime = kdata.UpdateTime,
                        OpenPrice = kdata.OpenPrice,
                        LastPrice = kdata.LastPrice,
                        HighestPrice = kdata.HighestPrice,
                        LowestPrice = kdata.LowestPrice,
                        Volume = kdata.Volume,
                        Updown = kdata.Updown,
                        Updownper = kdata.Updownper,
                    };
                    m15List.Add(newSpan);
                }
            }

            List<FtdcKDataField> m30List = null;
            this.candleMarketEx.TryGetValue(string.Format("{0}_{1}", instrument, '7'), out m30List);
            if (m30List != null)
            {
                FtdcKDataField kdata = kval.Last();
                FtdcKDataField last = m30List.LastOrDefault();
                // Same logic for the six-bar series, with buckets of 30 grid entries and a
                // walk-back of up to six source bars ending at a minute that is a multiple of 30.
                int pos = this.CheckTimes_Msplit(times, kdata.UpdateTime.Substring(9, 5), 30);
                int lastPos = last == null ? -2 : this.CheckTimes_Msplit(times, last.UpdateTime.Substring(9, 5), 30);

                if (pos == lastPos)
                {
                    List<FtdcKDataField> candle = new List<FtdcKDataField>();
                    for (int i = kval.Count - 1; i >= Math.Max(kval.Count - 6, 0); i--)
                    {
                        int minute;
                        int.TryParse(kval[i].UpdateTime.Substring(12, 2), out minute);
                        candle.Add(kval[i]);
                        if (minute % 30 == 0)
                        {
                            break;
                        }
                    }
                    last.LastPrice = kdata.LastPrice;
                    last.HighestPrice = candle.Max(x => x.HighestPrice);
                    last.LowestPrice = candle.Min(x => x.LowestPrice);
                    last.Volume = candle.Sum(x => x.Volume);
                    last.Updown = candle.Sum(x => x.Updown);
                    last.Updownper = candle.Sum(x => x.Updownper);
                }
                else
                {
                    FtdcKDataField newSpan = new FtdcKDataField()
                    {
                        ActionDay = kdata.ActionDay,
                        UpdateTime = kdata.UpdateTime,
                        OpenPrice = kdata.OpenPrice,
                        LastPrice = kdata.LastPrice,
                        HighestPrice = kdata.HighestPrice,
                        LowestPrice = kdata.LowestPrice,
                        Volume = kdata.Volume,
                        Updown = kdata.Updown,
                        Updownper = kdata.Updownper,
                    };
                    m30List.Add(newSpan);
                }
            }
        }

        /// <summary>
        /// Linear search for the first bar with the given ActionDay; -1 when none matches.
        /// </summary>
        private int CheckKdates_M(List<FtdcKDataField> kval, string para_date)
        {
            for (int i = 0; i < kval.Count; i++)
            {
                if (kval[i].ActionDay == para_date)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Turns a grid time into a 1-based bucket of div entries, or -1 if the time is not on the
        /// grid. With div 15, index 14 gives 1 and index 15 gives 2.
        /// </summary>
        private int CheckTimes_Msplit(List<string> times, string para_time, int div = 60)
        {
            int ret = this.CheckTimes_M(times, para_time);
            if (ret != -1)
            {
                return (int)Math.Ceiling(1.0 * (ret + 1) / div);
            }
            return -1;
        }

        /// <summary>
        /// Same as CheckTimes_Msplit with five entries per bucket; index 4 gives 1 and index 5
        /// gives 2.
        /// </summary>
        private int CheckTimes_Msplit2(List<string> times, string para_time)
        {
            int ret = this.CheckTimes_M(times, para_time);
            if (ret != -1)
            {
                return (int)Math.Ceiling(1.0 * (ret + 1) / 5);
            }
            return -1;
        }

        /// <summary>
        /// Exact string search; the time must be zero-padded "HH:mm" like the grid entries, and the
        /// first match wins.
        /// </summary>
        private int CheckTimes_M(List<string> times, string para_time)
        {
            for (int i = 0; i < times.Count; i++)
            {
                if (times[i] == para_time)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Builds the instrument's trading-minute grid from its product's segment string, which
        /// alternates start and end times separated by '$'.
        /// </summary>
        private void genTimes(string instrument)
        {
            // Built once per instrument; only ModifyMarketServer clears it.
            if (this.instTimes.ContainsKey(instrument))
            {
                return;
            }
            // Instruments are matched by sysCode, the same code used as the tick and candle key.
            var instData = this.baseData.t_instrument.Find(x => x.sysCode == instrument);
            if (instData == null)
            {
                return;
            }
            var product = this.baseData.t_product.Find(x => x.productId == instData.productId);
            if (product == null)
            {
                return;
            }
            // The segment list needs an even number of fields, since each start is read together
            // with the entry after it.
            var segment = product.segment.Split('$');
            List<string> list = new List<string>(300);
            for (int i = 0; i < segment.Length; i = i + 2)
            {
                list.Add(segment[i]);
                // Adds every minute after the start up to but not including the end.
                getNextTime(segment[i], segment[i + 1], 1, ref list);
            }
            // Only the final end time is added. Example: "09:30$11:30$13:00$15:00" yields 09:30 to
            // 11:29, 13:00 to 14:59 and then 15:00, 241 entries, with 11:30 absent.
            list.Add(segment[segment.Length - 1]);
            this.instTimes[instrument] = list;
        }

        /// <summary>
        /// Adds times in steps of offset minutes until the text equals edTime, so the end must be
        /// reachable in exact zero-padded "HH:mm" form.
        /// </summary>
        private void getNextTime(string stTime, string edTime, int offset, ref List<string> resultArr)
        {
            string tempTime = stTime;
            while (true)
            {
                tempTime = addTimeStr(tempTime, offset);
                if (tempTime == edTime)
                {
                    break;
                }
                resultArr.Add(tempTime);
            }
        }

        /// <summary>
        /// Adds num minutes to a zero-padded "HH:mm" string and wraps past midnight.
        /// </summary>
        private string addTimeStr(string time, int num)
        {
            string[] st = time.Split(':');

            string sh = st[0];
            int h = int.Parse(st[0]);
            string em = st[1];
            int m = int.Parse(st[1]);
            // al is the number of whole hours carried from the minutes and d the days carried from
            // the hours.
            int al = (m + num) / 60;
            int d = (h + al) / 24;
            string reh = "";
            string rem = "";
            if (al > 0)
            {
                if (d > 0)
                {
                    // Past midnight the hour wraps: "23:59" plus 1 gives al 1 and d 1, so the hour
                    // becomes "00" and the result "00:00".
                    reh = ((h + al) % 24).ToString();
                    if (reh.Length > 1)
                    {
                        sh = reh;
                    }
                    else
                    {
                        sh = "0" + reh;
                    }
                }
                else
                {
                    reh = (h + al).ToString();
                    if (reh.Length > 1)
                    {
                        sh = reh;
                    }
                    else
                    {
                        sh = "0" + reh;
                    }
                }
                // Minutes keep only the remainder after the carried hours, padded to two digits.
                rem = ((m + num) % 60).ToString();
                if (rem.Length > 1)
                {
                    em = rem;
                }
                else
                {
                    em = "0" + rem;
                }
            }
            else
            {
                // Without a carry the original hour text is kept and only the minutes change;
                // "09:05" plus 1 gives "09:06".
                rem = (m + num).ToString();
                if (rem.Length > 1)
                {
                    em = rem;
                }
                else
                {
                    em = "0" + rem;
                }
            }
            return sh + ":" + em;
        }
        #endregion

        #region 数据格式转换
        /// <summary>
        /// Copies each base data table field by field into the library's own types; only the fields
        /// listed here reach the library.
        /// </summary>
        private MarketLite.BaseData ConvertToBaseData(Starway.Common.MetaData.BaseData data)
        {
            // Every list starts empty, so a source table with no rows gives an empty list in the
            // result.
            MarketLite.BaseData _data = new MarketLite.BaseData()
            {
                t_tradingday = new List<MarketLite.BaseData_tradingday>(),
                t_product = new List<MarketLite.BaseData_product>(),
                t_instrument = new List<MarketLite.BaseData_instrument>(),
                t_etf_options = new List<MarketLite.BaseData_etf_options>(),
                t_futures_options = new List<MarketLite.BaseData_futures_options>(),
                t_instrument_securities_extend = new List<MarketLite.BaseData_instrument_securities_extend>(),
                t_instrument_extend = new List<MarketLite.BaseData_instrument_extend>(),
                t_instrument_futures_main = new List<MarketLite.BaseData_instrument_futures_main>(),
                t_spread_instrument = new List<MarketLite.BaseData_spread_instrument>()
            };

            //transfor BaseData_tradingday
            if(data.t_tradingday.Count > 0)
            { 
                foreach (Starway.Common.MetaData.BaseData_tradingday td in data.t_tradingday)
                {
                    _data.t_tradingday.Add(
                        new MarketLite.BaseData_tradingday()
                        {
                            exchangeId = td.exchangeId,
                            tradingday = td.tradingday,
                            preTradingday = td.preTradingday,
                            preTradingdayNextDay = td.preTradingdayNextDay
                        }
                        );
                }
            }

            //transfor t_product
            if (data.t_product.Count > 0)
            {
                // The segment string copied here is the same one genTimes splits on '$'.
                foreach (Starway.Common.MetaData.BaseData_product product in data.t_product)
                {
                    _data.t_product.Add(
                        new MarketLite.BaseData_product()
                        {
                            exchangeId = product.exchangeId,
                            productId = product.productId,
                            productName = product.productName,
                            productType = product.productType,
                            productTypeName = product.productTypeName,
                            priceTick = product.priceTick,
                            priceDecimal = product.priceDecimal,
                            volumeMultiple = product.volumeMultiple,
                            segment = product.segment

                        }
                        );
                }
            }

            //transfor BaseData_instrument
            if (data.t_instrument.Count > 0)
            {
                foreach (Starway.Common.MetaData.BaseData_instrument instrument in data.t_instrument)
                {
                    _data.t_instrument.Add(
                        new MarketLite.BaseData_instrument()
                        {
                            sysCode = instrument.sysCode,
                            exchangeId = instrument.exchangeId,
                            productId = instrument.productId,
                            instrumentId = instrument.instrumentId,
                            instrumentName = instrument.instrumentName,
                            instrumentAbbr = instrument.instrumentAbbr
                        }
                        );
                }
            }

            //transfor BaseData_etf_options
            if (data.t_etf_options.Count > 0)
            {
                foreach (Starway.Common.MetaData.BaseData_etf_options etf in data.t_etf_options)
                {
                    _data.t_etf_options.Add(
                        new MarketLite.BaseData_etf_options()
                        {
                            sysCode = etf.sysCode,
                            exchangeId = etf.exchangeId,
                            productId = etf.productId,
                            contractId = etf.contractId,
                            instrumentId = etf.instrumentId,
                            strikePrice = etf.strikePrice,
                            changeVersion = etf.changeVersion,
                            changeVersionValue = etf.changeVersionValue,
                            optionsType = etf.optionsType,
                            expireDate= etf.expireDate
                        }
                        );
                }

               
            }

            //transfor t_futures_options
            if (data.t_futures_options.Count > 0)
            {
                foreach (Starway.Common.MetaData.BaseData_futures_options futures in data.t_futures_options)
                {
                    _data.t_futures_options.Add(
                        new MarketLite.BaseData_futures_options()
                        {
                            sysCode = futures.sysCode,
                            exchangeId = futures.exchangeId,
                            productId = futures.productId,
                            contractId = futures.contractId,
                            instrumentId = futures.instrumentId,
                            strikePrice = futures.strikePrice,
                            optionsType = futures.optionsType,
                            expireDate = futures.expireDate,
                            isAtTheMoneyOption = futures.isAtTheMoneyOption
                        }
                        );
                }
            }

            //transfor BaseData_instrument_securities_extend
            if (data.t_instrument_securities_extend.Count > 0)
            {
                foreach (Starway.Common.MetaData.BaseData_instrument_securities_extend s_extend in data.t_instrument_securities_extend)
                {
                    _data.t_instrument_securities_extend.Add(
                        new MarketLite.BaseData_instrument_securities_extend()
                        {
                            sysCode = s_extend.sysCode,
                            preClosePrice = s_extend.preClosePrice,
                            isCrdBuyUnderlying = s_extend.isCrdBuyUnderlying,
                            isCrdSellUnderlying = s_extend.isCrdSellUnderlying
                        }
                        );
                }
            }

            //transfor t_instrument_extend
            if (data.t_instrument_extend.Count > 0)
            {
                foreach (Starway.Common.MetaData.BaseDatat_instrument_extend extend in data.t_instrument_extend)
                {
                    _data.t_instrument_extend.Add(
                        new MarketLite.BaseData_instrument_extend()
                        {
                            sysCode = extend.sysCode,
                            exchangeId = extend.exchangeId,
                            productId = extend.productId,
                            isMainInstrument = extend.isMainInstrument,
                            isSubMainInstrument = extend.isSubMainInstrument,
                            avgOpenInterest = extend.avgOpenInterest,
                            preSettlementPrice = extend.preSettlementPrice,
                            preClosePrice = extend.preClosePrice,
                            isNearDelivery = extend.isNearDelivery,
                            isOptionsUnderlyingInstr = extend.isOptionsUnderlyingInstr,
                            isOptionsMainUnderlyingInstr = extend.isOptionsMainUnderlyingInstr,
                            preOpenInterest=extend.preOpenInterest
                        }
                        );
                }

               
            }

            //transfor t_instrument_futures_main
            if (data.t_instrument_futures_main.Count > 0)
            {
                foreach (Starway.Common.MetaData.BaseData_instrument_futures_main fmain in data.t_instrument_futures_main)
                {
                    _data.t_instrument_futures_main.Add(
                        new MarketLite.BaseData_instrument_futures_main()
                        {
                            sysCode = fmain.sysCode,
                            exchangeId = fmain.exchangeId,
                            productId = fmain.productId,
                            instrumentId = fmain.instrumentId,
                            instrumentName = fmain.instrumentName,
                            instrumentAbbr = fmain.instrumentAbbr
                        }
                        );
                }
            }

            //transfor t_spread_instrument
            if (data.t_spread_instrument.Count > 0)
            {
                foreach (Starway.Common.MetaData.BaseData_spread_instrument sInstr in data.t_spread_instrument)
                {
                    _data.t_spread_instrument.Add(
                        new MarketLite.BaseData_spread_instrument()
                        {
                            sysCode = sInstr.sysCode,
                            isTrading = sInstr.isTrading,
                            hotLegSysCode = sInstr.hotLegSysCode,
                            rightLegExchangeId = sInstr.rightLegExchangeId,
                            rightLegInstrumentId = sInstr.rightLegInstrumentId,
                            rightLegSysCode = sInstr.rightLegSysCode,
                            leftLegExchangeId = sInstr.leftLegExchangeId,
                            leftLegInstrumentId = sInstr.leftLegInstrumentId,
                            tradingType = sInstr.tradingType,
                            leftLegSysCode = sInstr.leftLegSysCode,
                            endDate = sInstr.endDate,
                            isMaxMarginSideAlgorithm = sInstr.isMaxMarginSideAlgorithm,
                            instrumentAbbr = sInstr.instrumentAbbr,
                            instrumentName = sInstr.instrumentName,
                            instrumentId = sInstr.instrumentId,
                            productId = sInstr.productId,
                            exchangeId = sInstr.exchangeId,
                            status = sInstr.status
                        }
                        );
                }
            }

            return _data;
        }
        #endregion

        #region 行情回调 & 相关计算
        /// <summary>
        /// Stores a history reply as the whole series for its key and, for KTYPE_TradeMinute,
        /// rebuilds the derived series from it.
        /// </summary>
        private void onRspKData(FtdcRspQryKDataField kdata)
        {
            var key = new CandleKey(kdata.InstrumentID, (eKDataType)kdata.KType);
            // The list is filled before it is stored, so the candle thread never sees a partly
            // filled series.
            var instAr = new List<FtdcKDataField>(1000);
            instAr.AddRange(kdata.Fields);
            // Any bars built from earlier ticks for this key are discarded.
            this.candleMarket[key.ToString()] = instAr;
            if (key.dataType == eKDataType.KTYPE_TradeMinute)
            {
                // The derived series are rebuilt under the same lock that guards tick folding.
                lock (this.candleMarket)
                {
                    this.InitCandleMarketEx(kdata.InstrumentID, instAr);
                }
            }
        }

        /// <summary>
        /// Timeline replies are received but not stored.
        /// </summary>
        private void onRspTimeLine(FtdcRspQryTimeLineField tdata)
        {
            return;
        }


        /// <summary>
        /// Only the newest tick per instrument is kept, so ticks that arrive between two passes of
        /// the candle thread are never folded into bars.
        /// </summary>
        private void onRtnMarket(FtdcDepthMarketDataField market)
        {
            this.rtMarket[market.InstrumentID] = market;
            marketUpdated = true;
        }

        /// <summary>
        /// Returns the moving average over the last count bars, the same average one bar earlier,
        /// and the previous bar's last price, each defaulting to double.MinValue.
        /// </summary>
        private double[] calcMA(string instrumentid, eKDataType kDataType, char indexLevel, int count, int priceTickNum)
        {
            var result = new double[3] { double.MinValue,
                double.MinValue,
                double.MinValue
            };
            List<FtdcKDataField> kval;
            // Levels '6' and '7' read the derived three- and six-bar series; any other level reads
            // the series of kDataType.
            if (indexLevel == '6' || indexLevel == '7')
            {
                string key = string.Format("{0}_{1}", instrumentid, indexLevel);
                candleMarketEx.TryGetValue(key, out kval);
            }
            else
            {
                // The byte cast prints the same number as CandleKey.ToString, so this matches the
                // stored key.
                string key = instrumentid + "_" + ((byte)kDataType).ToString();
                candleMarket.TryGetValue(key, out kval);
            }

            // count + 1 bars are needed because the earlier average starts one bar further back.
            if (kval == null || kval.Count <= count)
            {
                return result;
            }
            double prevMean = 0;
            double mean = 0;
            var lastKline = kval.LastOrDefault();
            // Earlier average over the count bars before the last. Example: count 3 and prices 10,
            // 11, 12, 13 give (12 + 11 + 10) / 3 = 11.
            for (int i = kval.Count - 2; i >= kval.Count - count - 1; i--)
            {
                prevMean = prevMean + kval[i].LastPrice;
            }
            prevMean = prevMean / count;
            prevMean = Math.Round(prevMean, priceTickNum);

            // Current average over the last count bars, with the last bar added after the loop;
            // the same prices give (12 + 11 + 13) / 3 = 12.
            for (int i = kval.Count - 2; i >= kval.Count - count; i--)
            {
                mean = mean + kval[i].LastPrice;
            }
            mean = mean + lastKline.LastPrice;
            mean = mean / count;
            mean = Math.Round(mean, priceTickNum);
            result[0] = mean;
            result[1] = prevMean;
            // The previous bar's last price, 12 in the example.
            result[2] = kval[kval.Count - 2].LastPrice;
            return result;
        }

        /// <summary>
        /// Returns the last DIF, DEA and histogram rounded to three places, then the DIF and DEA
        /// one bar earlier; macdParam holds short span, long span and signal span.
        /// </summary>
        private double[] calcMACD(string instrumentid, eKDataType kDataType, char indexLevel, int[] macdParam, out bool isCross)
        {
            isCross = false;
            var result = new double[5] { double.MinValue,
                double.MinValue,
                double.MinValue,
                double.MinValue,
                double.MinValue
            };
            List<FtdcKDataField> kval;
            if (indexLevel == '6' || indexLevel == '7')
            {
                string key = string.Format("{0}_{1}", instrumentid, indexLevel);
                candleMarketEx.TryGetValue(key, out kval);
            }
            else
            {
                string key = instrumentid + "_" + ((byte)kDataType).ToString();
                candleMarket.TryGetValue(key, out kval);
            }

            // The series must hold at least as many bars as the largest parameter.
            if (kval == null || kval.Count < macdParam.Max())
            {
                return result;
            }
            int short_avg_count = macdParam[0];
            int long_avg_count = macdParam[1];
            int mcount = macdParam[2];
            double lastPrice = kval.LastOrDefault().LastPrice;
            // Both averages run over the whole stored series, so values depend on how many bars
            // the history returned.
            double[] ema_short_avg = calcEMA(kval.ToArray(), short_avg_count, lastPrice);
            double[] ema_long_avg = calcEMA(kval.ToArray(), long_avg_count, lastPrice);
            var macd_diff = new double[kval.Count];
            var macd_dea = new double[kval.Count];
            var macd_hist = new double[kval.Count];
            for (int i = 0; i < kval.Count; i++) //dif
            {
                macd_diff[i] = ema_short_avg[i] - ema_long_avg[i];//dif=12EMA-26EMA；
            }
            for (int i = 0; i < kval.Count; i++)
            {
                macd_diff[i] = ema_short_avg[i] - ema_long_avg[i];//dif=12EMA-26EMA；
                if (i == 0)
                {
                    macd_dea[i] = macd_diff[i];
                }
                else
                {
                    // DEA is an exponential average of DIF with weight 2/(mcount+1), seeded with
                    // the first DIF.
                    macd_dea[i] = ((mcount - 1) * macd_dea[i - 1] + 2D * macd_diff[i]) / (mcount + 1);
                }
            }
            for (int i = 0; i < kval.Count; i++)
            {
                // Histogram is twice the gap between DIF and DEA.
                macd_hist[i] = (macd_diff[i] - macd_dea[i]) * 2;//MACD：(DIF-DEA）*2，称为MACD柱状图
            }

            // DEA starts equal to DIF, so the first gap is exactly 0 and flag is false; isCross
            // becomes true as soon as any later bar has DIF above DEA.
            bool flag = (macd_diff[0] - macd_dea[0]) > 0;
            for (int i = 1; i < macd_diff.Length; i++)
            {
                if (((macd_diff[i] - macd_dea[i]) > 0) != flag)
                {
                    isCross = true;
                    break;
                }
            }
            result[0] = Math.Round(macd_diff[kval.Count - 1], 3);
            result[1] = Math.Round(macd_dea[kval.Count - 1], 3);
            result[2] = Math.Round(macd_hist[kval.Count - 1], 3);

            // Previous-bar values at Count - 2 need at least two bars.
            result[3] = Math.Round(macd_diff[kval.Count - 2], 3);
            result[4] = Math.Round(macd_dea[kval.Count - 2], 3);
            return result;
        }

        /// <summary>
        /// Exponential average with weight 2/(count+1), seeded with the first bar's price; the last
        /// element uses lastPrice. Example: count 2, previous 10 and price 13 give (26 + 10) / 3 =
        /// 12.
        /// </summary>
        private double[] calcEMA(FtdcKDataField[] array, int count, double lastPrice)
        {
            double[] result = new double[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                if (i == 0)
                    result[i] = array[i].LastPrice;
                else if (i == array.Length - 1)
                    result[i] = (2 * lastPrice + (count - 1) * result[i - 1]) / (count + 1);
                else
                    result[i] = (2 * array[i].LastPrice + (count - 1) * result[i - 1]) / (count + 1);
            }
            return result;
        }

        /// <summary>
        /// Returns the last K, D and J rounded to three places, then K and D one bar earlier;
        /// kdjParam holds the RSV window and the two smoothing spans.
        /// </summary>
        private double[] calcKDJ(string instrumentid, eKDataType kDataType, char indexLevel, int[] kdjParam, out bool isCross)
        {
            isCross = false;
            var result = new double[5] { double.MinValue,
                double.MinValue,
                double.MinValue,
                double.MinValue,
                double.MinValue
            };
            List<FtdcKDataField> kval;
            if (indexLevel == '6' || indexLevel == '7')
            {
                string key = string.Format("{0}_{1}", instrumentid, indexLevel);
                candleMarketEx.TryGetValue(key, out kval);
            }
            else
            {
                string key = instrumentid + "_" + ((byte)kDataType).ToString();
                candleMarket.TryGetValue(key, out kval);
            }

            // Needs at least as many bars as the largest parameter.
            if (kval == null || kval.Count < kdjParam.Max())
            {
                return result;
            }
            int n = kdjParam[0]; int m1 = kdjParam[1]; int m2 = kdjParam[2];
            double lastPrice = kval.LastOrDefault().LastPrice;
            var RSV = calcRSV(kval.ToArray(), n, lastPrice);
            // K smooths RSV and D smooths K, both with weight 1 over their span and both seeded at
            // 100.
            var K = calcSMA(RSV, m1, 1);
            var D = calcSMA(K, m2, 1);
            var J = new double[kval.Count];
            for (int i = 0; i < kval.Count; i++)
            {
                // J is 3K minus 2D, so it can leave the 0 to 100 range.
                J[i] = 3 * K[i] - 2 * D[i];
            }

            // K and D both start at 100, so flag is false and isCross becomes true once any later
            // bar has K above D.
            bool flag = K[0] > D[0];
            for (int j = 1; j < K.Length; j++)
            {
                if (K[j] > D[j] != flag)
                {
                    isCross = true;
                    break;
                }
            }
            result[0] = Math.Round(K[kval.Count - 1], 3);
            result[1] = Math.Round(D[kval.Count - 1], 3);
            result[2] = Math.Round(J[kval.Count - 1], 3);
            result[3] = Math.Round(K[kval.Count - 2], 3);
            result[4] = Math.Round(D[kval.Count - 2], 3);
            return result;
        }

        /// <summary>
        /// Raw stochastic value per bar: where the close sits between the lowest low and highest
        /// high of the last n bars, as 0 to 100. Example: low 8, high 12 and close 11 give 75.
        /// </summary>
        private double[] calcRSV(FtdcKDataField[] array, int n, double lastPrice)
        {
            double[] result = new double[array.Length];
            double llv = 0; //min(low,N)
            double hhv = 0; //max(high,N)
            double resultValue = 0;
            for (int i = 0; i < array.Length; i++)
            {
                llv = calcLLV(array, n, i);
                hhv = calcHHV(array, n, i);
                // A flat window would divide by zero, so the first bar gets 100 and later bars
                // repeat the previous value.
                if (hhv == llv)
                {
                    if (i == 0)
                    {
                        resultValue = 100;
                    }
                    else
                    {
                        resultValue = result[i - 1];
                    }
                }
                else if (i == array.Length - 1)
                {
                    // The last bar uses lastPrice instead of its stored last price.
                    resultValue = ((lastPrice - llv) / (hhv - llv)) * 100;
                }
                else
                {
                    resultValue = ((array[i].LastPrice - llv) / (hhv - llv)) * 100;
                }
                result[i] = resultValue;
            }
            return result;
        }

        /// <summary>
        /// Lowest LowestPrice over n bars ending at pos, clipped at the start of the array. With n
        /// 9 and pos 3 only bars 0 to 3 are read.
        /// </summary>
        private double calcLLV(FtdcKDataField[] array, int n, int pos)
        {
            double result = array[pos].LowestPrice;
            n--;
            int startPos = pos - n;
            startPos = startPos < 0 ? 0 : startPos;
            for (int i = pos; i >= startPos; i--)
            {
                if (result > array[i].LowestPrice)
                {
                    result = array[i].LowestPrice;
                }
            }
            return result;
        }

        /// <summary>
        /// Highest HighestPrice over the same window as calcLLV.
        /// </summary>
        private double calcHHV(FtdcKDataField[] array, int n, int pos)
        {
            double result = array[pos].HighestPrice;
            n--;
            int startPos = pos - n;
            startPos = startPos < 0 ? 0 : startPos;
            for (int i = pos; i >= startPos; i--)
            {
                if (result < array[i].HighestPrice)
                {
                    result = array[i].HighestPrice;
                }
            }
            return result;
        }

        /// <summary>
        /// Weighted smoothing (m times the value plus n-m times the previous result) divided by n,
        /// with the first result fixed at 100 whatever the input. Example: n 3, m 1, value 40 after
        /// 100 gives 80.
        /// </summary>
        private double[] calcSMA(double[] array, int n, int m)
        {
            double[] result = new double[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                if (i == 0)
                {
                    result[i] = 100;
                }
                else
                {
                    result[i] = (array[i] * m + result[i - 1] * (n - m)) / n;
                }
            }
            return result;
        }

        /// <summary>
        /// Percent change between the last two bars' last prices, rounded to two places;
        /// double.MinValue when fewer than two bars are stored.
        /// </summary>
        private double calcUpdownper(string instrumentid, eKDataType kDataType, char period)
        {
            double result = double.MinValue;
            List<FtdcKDataField> kval;
            if (period == '6' || period == '7')
            {
                var key = string.Format("{0}_{1}", instrumentid, period);
                candleMarketEx.TryGetValue(key, out kval);
            }
            else
            {
                var key = instrumentid + "_" + ((byte)kDataType).ToString();
                candleMarket.TryGetValue(key, out kval);
            }
            if (kval != null && kval.Count > 1)
            {
                var lastKval = kval[kval.Count - 1];
                var prevKval = kval[kval.Count - 2];
                // Example: previous 10.0 and last 10.5 give 5.
                result = Math.Round((lastKval.LastPrice - prevKval.LastPrice) / prevKval.LastPrice * 100, 2);
            }
            return result;
        }

        /// <summary>
        /// True for 09:15 to 11:30 and 13:00 to 15:00 on the given date, both ends included.
        /// </summary>
        private bool isTradingTime(DateTime dt)
        {
            DateTime t1_d1_set = dt.Date.AddHours(9).AddMinutes(15);
            DateTime t1_d1_end = dt.Date.AddHours(11).AddMinutes(30);
            DateTime t2_d1_set = dt.Date.AddHours(13);
            DateTime t2_d1_end = dt.Date.AddHours(15);

            if ((dt >= t1_d1_set && dt <= t1_d1_end) || (dt >= t2_d1_set && dt <= t2_d1_end))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 辅助类
        /// <summary>
        /// Converts between instrument plus type and the "instrument_type" string used as the
        /// candleMarket key.
        /// </summary>
        private class CandleKey
        {
            public string instrument;
            public eKDataType dataType;

            public CandleKey(string code, eKDataType eKDataType)
            {
                instrument = code;
                dataType = eKDataType;
            }

            /// <summary>
            /// Parses the key form made by ToString: the instrument is the text before the first
            /// '_' and the type is the number after it.
            /// </summary>
            public CandleKey(string candleKey)
            {
                var arr = candleKey.Split('_');
                instrument = arr[0];
                dataType = (eKDataType)int.Parse(arr[1]);
            }

            /// <summary>
            /// The type is written as its integer value, which is also the text the calc methods
            /// build with a byte cast.
            /// </summary>
            public override string ToString()
            {
                return instrument + "_" + (int)dataType;
            }
        }
        #endregion
    }

}
