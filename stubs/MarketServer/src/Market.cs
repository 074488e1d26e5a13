// Stand-in for the market-data server: the instruments of market.json and every quote, candle and
// timeline point derived from them on the stand-in's own trading clock.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Com.Syvilor.Ftd.Fields;
using Newtonsoft.Json;

namespace MarketServer
{
    /// <summary>
    /// One instrument of market.json. Its day is a price path through the key points of Ticks (for
    /// today) or from the pre-close to that day's close in Closes (for the days before), both bent
    /// the same way, sampled by trading second; all bars are built from one-minute bars of it.
    /// </summary>
    public class Instrument
    {
        public string InstrumentID, ExchangeID, InstrumentName, Sessions;
        public double PriceTick, LimitRate;
        public int VolumeMultiple = 1, LotSize = 1;
        public double[] Closes;
        public string[] Ticks;

        List<int[]> m_sess = new List<int[]>();
        double[] m_tickSec, m_tickPrice, m_tickVolume;
        public int DayLength { get; private set; }
        public int Today { get { return Closes.Length; } }

        internal void Prepare()
        {
            string[] s = Sessions.Split('$');
            for (int i = 0; i + 1 < s.Length; i += 2)
                m_sess.Add(new[] { SecondOfDay(s[i]), SecondOfDay(s[i + 1]) });
            DayLength = m_sess.Sum(x => x[1] - x[0]);
            var t = Ticks.Select(x => x.Split(' ')).ToArray();
            m_tickSec = t.Select(x => (double)TradingSecond(SecondOfDay(x[0]))).ToArray();
            m_tickPrice = t.Select(x => double.Parse(x[1], CultureInfo.InvariantCulture)).ToArray();
            m_tickVolume = t.Select(x => double.Parse(x[2], CultureInfo.InvariantCulture)).ToArray();
        }

        static int SecondOfDay(string time)
        {
            return (int)TimeSpan.Parse(time, CultureInfo.InvariantCulture).TotalSeconds;
        }

        int TradingSecond(int secondOfDay)
        {
            int acc = 0;
            foreach (var x in m_sess)
            {
                if (secondOfDay >= x[0] && secondOfDay <= x[1])
                    return acc + secondOfDay - x[0];
                acc += x[1] - x[0];
            }
            throw new FormatException(InstrumentID + ": tick time outside the sessions");
        }

        /// <summary>
        /// Wall-clock second of a trading second; sessions starting from 18:00 on are the night
        /// before, on the previous trading day's date.
        /// </summary>
        public int Clock(int ts, out bool night)
        {
            int acc = 0;
            for (int i = 0; i < m_sess.Count; i++)
            {
                int len = m_sess[i][1] - m_sess[i][0];
                if (ts < acc + len || i == m_sess.Count - 1)
                {
                    night = m_sess[i][0] >= 18 * 3600;
                    return m_sess[i][0] + ts - acc;
                }
                acc += len;
            }
            throw new InvalidOperationException("no sessions");
        }

        static double Interp(double[] xs, double[] ys, double x)
        {
            for (int i = 1; i < xs.Length; i++)
                if (x <= xs[i])
                    return x <= xs[i - 1] ? ys[i - 1] : ys[i - 1] + (ys[i] - ys[i - 1]) * (x - xs[i - 1]) / (xs[i] - xs[i - 1]);
            return ys[ys.Length - 1];
        }

        public double Round(double price)
        {
            return Math.Round(Math.Round(price / PriceTick) * PriceTick, 4);
        }

        public double PreClose(int d)
        {
            return Closes[Math.Max(d - 1, 0)];
        }

        /// <summary>
        /// Price of day d at trading second ts: the day's chord (today: first to last key point;
        /// before: pre-close to the close) plus the key points' bend off their own chord, plus a
        /// few ticks of wobble inside the day.
        /// </summary>
        public double Price(int d, int ts)
        {
            double f = (double)ts / DayLength, s0 = m_tickPrice[0], s1 = m_tickPrice[m_tickPrice.Length - 1];
            double a = d == Today ? s0 : PreClose(d), b = d == Today ? s1 : Closes[d];
            double bend = (Interp(m_tickSec, m_tickPrice, ts) - (s0 + (s1 - s0) * f)) * b / s1;
            double wobble = ts > 0 && ts < DayLength ? Math.Round(2 * Math.Sin(ts / 37.0 + d) + Math.Sin(ts / 11.0)) : 0;
            return Round(a + (b - a) * f + bend + wobble * PriceTick);
        }

        /// <summary>
        /// Volume done by trading second ts of day d; the days before scale today's by a factor.
        /// </summary>
        public long Volume(int d, int ts)
        {
            double factor = d == Today ? 1 : 0.6 + 0.8 * (d * 7919 % 13) / 12.0;
            return (long)Math.Round(Interp(m_tickSec, m_tickVolume, ts) * factor / LotSize) * LotSize;
        }

        /// <summary>
        /// One-minute bars of day d up to trading second upto, labelled by their first minute.
        /// </summary>
        public List<FtdcKDataField> Minutes(int d, DateTime day, DateTime prevDay, int upto)
        {
            var list = new List<FtdcKDataField>();
            double pre = PreClose(d), turnover = 0;
            long cum = 0;
            for (int m = 0; m * 60 < DayLength && m * 60 <= upto; m++)
            {
                int first = m * 60, last = Math.Min(first + 60, upto);
                var k = new FtdcKDataField { OpenPrice = Price(d, first), LastPrice = Price(d, last), PreClosePrice = pre, PreSettlementPrice = pre };
                k.HighestPrice = Math.Max(k.OpenPrice, k.LastPrice);
                k.LowestPrice = Math.Min(k.OpenPrice, k.LastPrice);
                for (int t = first + 10; t < last; t += 10)
                {
                    double p = Price(d, t);
                    k.HighestPrice = Math.Max(k.HighestPrice, p);
                    k.LowestPrice = Math.Min(k.LowestPrice, p);
                }
                long vol = Volume(d, last) - cum;
                cum += vol;
                k.Volume = k.Volumechange = vol;
                k.TurnOver = Math.Round(vol * (k.OpenPrice + k.LastPrice) / 2 * VolumeMultiple, 2);
                turnover += k.TurnOver;
                k.AvgPrice = cum > 0 ? Math.Round(turnover / cum / VolumeMultiple, 4) : k.LastPrice;
                k.Updown = Math.Round(k.LastPrice - pre, 4);
                k.Updownper = Math.Round(k.Updown / pre * 100, 4);
                k.UpperlimitPrice = Round(pre * (1 + LimitRate));
                k.LowerlimitPrice = Round(pre * (1 - LimitRate));
                bool night;
                int sod = Clock(first, out night);
                k.ActionDay = (night ? prevDay : day).ToString("yyyyMMdd");
                k.UpdateTime = Hms(sod);
                k.TradingDay = day.ToString("yyyyMMdd");
                list.Add(k);
            }
            return list;
        }

        public static string Hms(int secondOfDay)
        {
            return TimeSpan.FromSeconds(secondOfDay).ToString(@"hh\:mm\:ss");
        }
    }

    /// <summary>
    /// market.json: the instruments and the trading clock, which starts ClockStartSecond trading
    /// seconds into today and runs ClockSpeed times wall-clock speed, starting over after the close.
    /// Today (Beijing date) always trades; the days before are the weekdays before it.
    /// </summary>
    public class Market
    {
        public int ClockStartSecond;
        public double ClockSpeed = 1;
        public List<Instrument> Instruments;
        readonly DateTime m_started = DateTime.UtcNow;

        public static Market Load(string file)
        {
            var m = JsonConvert.DeserializeObject<Market>(File.ReadAllText(file));
            m.Instruments.ForEach(x => x.Prepare());
            return m;
        }

        public Instrument Find(string id)
        {
            return Instruments.FirstOrDefault(x => x.InstrumentID == id);
        }

        public int Now(Instrument inst)
        {
            return (int)((ClockStartSecond + (DateTime.UtcNow - m_started).TotalSeconds * ClockSpeed) % inst.DayLength);
        }

        public static DateTime TodayBJ { get { return new DateTime(DateTime.UtcNow.AddHours(8).Date.Ticks); } }

        /// <summary>
        /// The day before the first trading day, then the trading days, today last.
        /// </summary>
        static List<DateTime> Days(Instrument inst)
        {
            var list = new List<DateTime> { TodayBJ };
            while (list.Count < inst.Closes.Length + 2)
            {
                var d = list[0].AddDays(-1);
                while (d.DayOfWeek == DayOfWeek.Saturday || d.DayOfWeek == DayOfWeek.Sunday)
                    d = d.AddDays(-1);
                list.Insert(0, d);
            }
            return list;
        }

        List<List<FtdcKDataField>> AllMinutes(Instrument inst)
        {
            var days = Days(inst);
            int now = Now(inst);
            return Enumerable.Range(0, inst.Today + 1)
                .Select(d => inst.Minutes(d, days[d + 1], days[d], d == inst.Today ? now : inst.DayLength)).ToList();
        }

        public FtdcDepthMarketDataField Quote(Instrument inst)
        {
            int now = Now(inst);
            var days = Days(inst);
            var mins = inst.Minutes(inst.Today, days[days.Count - 1], days[days.Count - 2], now);
            var k = mins[mins.Count - 1];
            bool night;
            var q = new FtdcDepthMarketDataField
            {
                TradingDay = k.TradingDay, InstrumentID = inst.InstrumentID, ExchangeID = inst.ExchangeID,
                InstrumentName = inst.InstrumentName, LastPrice = k.LastPrice, PreClosePrice = k.PreClosePrice,
                PreSettlementPrice = k.PreSettlementPrice, OpenPrice = mins[0].OpenPrice,
                HighestPrice = mins.Max(x => x.HighestPrice), LowestPrice = mins.Min(x => x.LowestPrice),
                Volume = mins.Sum(x => x.Volume), Turnover = Math.Round(mins.Sum(x => x.TurnOver), 2),
                UpperLimitPrice = k.UpperlimitPrice, LowerLimitPrice = k.LowerlimitPrice, AveragePrice = k.AvgPrice,
                UpdateTime = Instrument.Hms(inst.Clock(now, out night)), ActionDay = k.ActionDay
            };
            // Five levels a tick apart around the last price, sizes varying with the clock.
            for (int i = 1; i <= 5; i++)
            {
                Set(q, "BidPrice" + i, inst.Round(q.LastPrice - (i - 1) * inst.PriceTick));
                Set(q, "AskPrice" + i, inst.Round(q.LastPrice + i * inst.PriceTick));
                Set(q, "BidVolume" + i, (now * 31 + i * 17) % 40 * inst.LotSize + inst.LotSize);
                Set(q, "AskVolume" + i, (now * 13 + i * 29) % 40 * inst.LotSize + inst.LotSize);
            }
            return q;
        }

        static void Set(FtdcDepthMarketDataField q, string name, object value)
        {
            FtdcDepthMarketDataField.Descriptor.FindFieldByName(name).Accessor.SetValue(q, value);
        }

        static FtdcKDataField Merge(IList<FtdcKDataField> g, string actionDay, string updateTime)
        {
            var k = g[g.Count - 1].Clone();
            k.OpenPrice = g[0].OpenPrice;
            k.HighestPrice = g.Max(x => x.HighestPrice);
            k.LowestPrice = g.Min(x => x.LowestPrice);
            k.Volume = k.Volumechange = g.Sum(x => x.Volume);
            k.TurnOver = Math.Round(g.Sum(x => x.TurnOver), 2);
            k.ActionDay = actionDay;
            k.UpdateTime = updateTime;
            return k;
        }

        /// <summary>
        /// All bars of a KType so far, oldest first: 19 one minute (UpdateTime HH:mm:ss), 10 five
        /// minutes and 11 an hour (UpdateTime "yyyyMMdd HH:mm:ss" with a no-break space, buckets
        /// of trading minutes from the open), 12 day, 13 week, 14 month; null for other types.
        /// </summary>
        public List<FtdcKDataField> Candles(Instrument inst, int ktype)
        {
            var days = AllMinutes(inst);
            switch (ktype)
            {
                case 19:
                    return days.SelectMany(x => x).ToList();
                case 10:
                case 11:
                    int width = ktype == 10 ? 5 : 60;
                    return days.SelectMany(day => day.Select((k, i) => new { k, i }).GroupBy(x => x.i / width, x => x.k)
                        .Select(g => Merge(g.ToList(), g.First().ActionDay, g.First().ActionDay + "\u00A0" + g.First().UpdateTime))).ToList();
                case 12:
                case 13:
                case 14:
                    int now = Now(inst);
                    bool night;
                    var daily = days.Select((day, d) => Merge(day, day[0].TradingDay,
                        Instrument.Hms(inst.Clock(d == inst.Today ? now : inst.DayLength, out night)))).ToList();
                    if (ktype == 12)
                        return daily;
                    var list = new List<FtdcKDataField>();
                    foreach (var g in daily.GroupBy(k => ktype == 14 ? k.ActionDay.Substring(0, 6) : WeekOf(k.ActionDay)))
                    {
                        var k = Merge(g.ToList(), g.Last().ActionDay, g.Last().UpdateTime);
                        k.AvgPrice = k.Volume > 0 ? Math.Round(k.TurnOver / k.Volume / inst.VolumeMultiple, 4) : k.LastPrice;
                        k.PreClosePrice = k.PreSettlementPrice = list.Count > 0 ? list[list.Count - 1].LastPrice : g.First().PreClosePrice;
                        k.Updown = Math.Round(k.LastPrice - k.PreClosePrice, 4);
                        k.Updownper = Math.Round(k.Updown / k.PreClosePrice * 100, 4);
                        list.Add(k);
                    }
                    return list;
                default:
                    return null;
            }
        }

        static string WeekOf(string yyyyMMdd)
        {
            var d = DateTime.ParseExact(yyyyMMdd, "yyyyMMdd", CultureInfo.InvariantCulture);
            return d.AddDays(-(((int)d.DayOfWeek + 6) % 7)).ToString("yyyyMMdd");
        }

        /// <summary>
        /// Unix milliseconds of a bar: its ActionDay and the HH:mm:ss ending its UpdateTime, Beijing time.
        /// </summary>
        public static long Time(FtdcKDataField k)
        {
            return Time(k.ActionDay, k.UpdateTime.Substring(k.UpdateTime.Length - 8));
        }

        static long Time(string day, string hms)
        {
            var t = DateTime.ParseExact(day + hms, "yyyyMMddHH:mm:ss", CultureInfo.InvariantCulture);
            return new DateTimeOffset(t, TimeSpan.FromHours(8)).ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// count &lt; 0: the last -count bars up to fromTime, where any moment of today means up to
        /// the stand-in's clock; count &gt; 0: the first count bars from fromTime.
        /// </summary>
        public static List<FtdcKDataField> ByCount(List<FtdcKDataField> bars, long fromTime, int count)
        {
            if (count >= 0)
                return bars.Where(k => Time(k) >= fromTime).Take(count).ToList();
            long cut = fromTime >= new DateTimeOffset(TodayBJ, TimeSpan.FromHours(8)).ToUnixTimeMilliseconds() ? long.MaxValue : fromTime;
            var upto = bars.Where(k => Time(k) <= cut).ToList();
            return upto.Skip(Math.Max(0, upto.Count + count)).ToList();
        }

        public static List<FtdcKDataField> ByTime(List<FtdcKDataField> bars, long fromTime, long toTime)
        {
            return bars.Where(k => Time(k) >= fromTime && Time(k) <= toTime).ToList();
        }

        /// <summary>
        /// One-minute points within [fromTime, toTime], Volume cumulative over their day.
        /// </summary>
        public FtdcRspQryTimeLineField TimeLine(Instrument inst, long fromTime, long toTime)
        {
            var days = AllMinutes(inst);
            var today = days[days.Count - 1][0];
            var r = new FtdcRspQryTimeLineField { InstrumentID = inst.InstrumentID, TradingDay = today.TradingDay, PreClosePrice = today.PreClosePrice, PreSettlementPrice = today.PreSettlementPrice };
            foreach (var day in days)
            {
                long cum = 0;
                foreach (var k in day)
                {
                    cum += k.Volume;
                    long t = Time(k);
                    if (t < fromTime || t > toTime)
                        continue;
                    r.Fields.Add(new FtdcTimeLineField { LastPrice = k.LastPrice, VolumeChange = k.Volume, Volume = cum, AvgPrice = k.AvgPrice, ActionDay = k.ActionDay, UpdateTime = k.UpdateTime });
                    r.TradingDay = k.TradingDay;
                    r.PreClosePrice = r.PreSettlementPrice = k.PreClosePrice;
                }
            }
            return r;
        }
    }
}
