/*
 * Keeps one process-wide BaseData behind a lock and answers look-ups on it: an instrument's
 * exchange trading days and its product's session string. When the data has no answer, these fall
 * back to today and to the stock sessions. Around that sit a locked, append-only daily log file,
 * Unix-millisecond stamps, strict day and time format checks, and a process-wide id counter. Until
 * BaseData_Init runs, the look-ups read a default-constructed BaseData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace MarketLite
{
    /// <summary>
    /// Shared helpers: the dated log file beside the assembly, time stamps, format checks and the
    /// base-data look-ups over the BaseData that MarketLite.Init loads.
    /// </summary>
    public static class GCommon
    {
        /// <summary>
        /// Serializes appends so that lines written from several threads do not interleave in the
        /// shared file.
        /// </summary>
        private static readonly object m_lockLog = new object();
        private static readonly object m_lockData = new object();
        /// <summary>
        /// Replaced as a whole by BaseData_Init, and every public reader takes m_lockData, so a
        /// look-up sees either the old object or the new one, never a switch partway through.
        /// </summary>
        private static BaseData m_BaseData = new BaseData();

        #region logger
        /// <summary>
        /// type: 0 plain, 1 sent, 2 received, 3 send failed.
        /// </summary>
        public static void LOG(string str, int type = 0)
        {
            string[] tags = { "", "[发送]", "[接收]", "[发送失败]" };
            // A type outside 0..3 logs with no tag rather than throwing.
            string tag = type >= 0 && type < tags.Length ? tags[type] : "";
            // Any failure, such as an unwritable folder or a locked file, is swallowed, so logging
            // never propagates an exception to the caller.
            try
            {
                string dir = Path.Combine(GetDllPath(), "log");
                lock (m_lockLog)
                {
                    Directory.CreateDirectory(dir);
                    // There is one file per local calendar day, MarketLite_yyyyMMdd.log. Each line
                    // is the local time as HH:mm:ss.fff, a space, the tag, then the text.
                    File.AppendAllText(Path.Combine(dir, "MarketLite_" + DateTime.Now.ToString("yyyyMMdd") + ".log"),
                        DateTime.Now.ToString("HH:mm:ss.fff") + " " + tag + str + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
            }
        }
        public static void LOG(byte[] msg, int type = 0)
        {
            // Logged as hyphen-separated hex pairs: bytes 0x10, 0x02 give "10-02". Null logs an
            // empty body.
            LOG(BitConverter.ToString(msg ?? new byte[0]), type);
        }
        public static void LOG_Debug(string str)
        {
            LOG("[Debug]" + str);
        }
        public static string GetDllPath()
        {
            // The folder of the loaded assembly file, so the log sits beside the DLL and not in
            // the working directory.
            return Path.GetDirectoryName(typeof(GCommon).Assembly.Location);
        }
        #endregion

        #region 时间
        /// <summary>
        /// Unix time in milliseconds.
        /// </summary>
        public static long GetTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
        /// <summary>
        /// Unix milliseconds of a Beijing (UTC+8) wall-clock time.
        /// </summary>
        public static long GetTimeStamp_BJ(int year, int month, int day, int hour, int minute, int second, int millisecond)
        {
            // The offset is fixed at UTC+8, so 09:30 Beijing equals 01:30 UTC of the same day.
            // Out-of-range parts make the DateTimeOffset constructor throw.
            return new DateTimeOffset(year, month, day, hour, minute, second, millisecond, TimeSpan.FromHours(8)).ToUnixTimeMilliseconds();
        }
        #endregion

        #region 格式检查
        public static bool IsStandardDayYYYYMMDD(string day)
        {
            DateTime dt;
            // Both the length test and an exact invariant parse must pass, so month 13, or day 31
            // of a 30-day month, is rejected.
            return day != null && day.Length == 8 && DateTime.TryParseExact(day, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt);
        }
        public static bool IsStandardTimeHHMM(string time)
        {
            DateTime dt;
            // Needs two-digit 24-hour parts: "9:30" fails on length and "24:00" fails the parse.
            return time != null && time.Length == 5 && DateTime.TryParseExact(time, "HH:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt);
        }
        #endregion

        #region 基础数据
        public static void BaseData_Init(BaseData data)
        {
            lock (m_lockData)
            {
                // Null installs a default-constructed BaseData instead of keeping the old data.
                m_BaseData = data ?? new BaseData();
            }
        }
        /// <summary>
        /// Called only while m_lockData is held. It matches on sysCode and returns "" when nothing
        /// matches.
        /// </summary>
        private static string BaseData_GetProductId(string syscode)
        {
            var inst = (m_BaseData.t_instrument ?? new List<BaseData_instrument>()).FirstOrDefault(x => x.sysCode == syscode);
            return inst == null ? "" : inst.productId;
        }
        /// <summary>
        /// The exchange's trading days: .SH, .SZ and .HK codes by their suffix, other codes by the
        /// exchange of the instrument with that instrumentId; today when nothing is found.
        /// </summary>
        public static AllTradingDays BaseData_GetAllTradingDay(string instrumentID)
        {
            AllTradingDays all = new AllTradingDays();
            lock (m_lockData)
            {
                string code = instrumentID.ToUpper();
                // The suffix test is a substring search on the upper-cased code, so "600000.sh"
                // maps to SSE. Codes such as "rb2605" fall through to the instrument table.
                string exchange = code.Contains(".SH") ? "SSE" : code.Contains(".SZ") ? "SZSE" : code.Contains(".HK") ? "HKEX" : null;
                if (exchange == null)
                {
                    // This fallback compares instrumentId exactly, using the caller's original
                    // case and not the upper-cased code.
                    var inst = (m_BaseData.t_instrument ?? new List<BaseData_instrument>()).FirstOrDefault(x => x.instrumentId == instrumentID);
                    exchange = inst == null ? "" : inst.exchangeId;
                }
                // An exchange of "" matches no row unless some row has an empty exchangeId; with
                // no match, all three dates stay at today's Beijing date.
                var td = (m_BaseData.t_tradingday ?? new List<BaseData_tradingday>()).FirstOrDefault(x => x.exchangeId == exchange);
                if (td != null)
                {
                    // Set ignores a malformed day string, so that field keeps today.
                    all.tradingday.Set(td.tradingday);
                    all.preTradingday.Set(td.preTradingday);
                    all.preTradingdayNextDay.Set(td.preTradingdayNextDay);
                }
            }
            return all;
        }
        /// <summary>
        /// The product's segment, "HH:MM$HH:MM..." in start/end pairs, or the stock sessions when
        /// the instrument, its product or a valid segment is missing.
        /// </summary>
        public static string BaseData_GetTimeFrame_Raw(string instrumentID)
        {
            lock (m_lockData)
            {
                string productId = BaseData_GetProductId(instrumentID);
                var product = (m_BaseData.t_product ?? new List<BaseData_product>()).FirstOrDefault(x => x.productId == productId);
                if (product != null && !string.IsNullOrEmpty(product.segment))
                {
                    string[] sarr = product.segment.Split('$');
                    // Accepted only as whole start/end pairs of valid HH:mm parts.
                    // "21:00$23:00$09:00$10:15" splits into four parts and passes, while an odd
                    // count or a part like "9:00" falls through to the default.
                    if (sarr.Length % 2 == 0 && sarr.All(IsStandardTimeHHMM))
                    {
                        return product.segment;
                    }
                }
            }
            return "09:30$11:30$13:00$15:00";
        }
        #endregion
    }

    public static class GID
    {
        private static int m_id = 0;
        public static int GetNextID()
        {
            // Interlocked makes this thread-safe. The first call returns 1, and after int.MaxValue
            // the counter wraps to int.MinValue.
            return System.Threading.Interlocked.Increment(ref m_id);
        }
    }

    /// <summary>
    /// A calendar day read from "yyyyMMdd"; it starts as today in Beijing time.
    /// </summary>
    public class TradingDate
    {
        public int Year;
        public int Month;
        public int Day;
        public TradingDate()
        {
            // The Beijing date is taken as UTC plus eight hours, whatever the machine's time zone.
            DateTime bj = DateTime.UtcNow.AddHours(8);
            Year = bj.Year;
            Month = bj.Month;
            Day = bj.Day;
        }
        public void Set(string day)
        {
            // An invalid string leaves the previous values, which are today's from the constructor
            // when Set was never called.
            if (GCommon.IsStandardDayYYYYMMDD(day))
            {
                Year = int.Parse(day.Substring(0, 4));
                Month = int.Parse(day.Substring(4, 2));
                Day = int.Parse(day.Substring(6, 2));
            }
        }
    }

    /// <summary>
    /// Each of the three dates starts as today, so a missing trading-day row still leaves usable
    /// values.
    /// </summary>
    public class AllTradingDays
    {
        public TradingDate tradingday = new TradingDate();
        public TradingDate preTradingday = new TradingDate();
        public TradingDate preTradingdayNextDay = new TradingDate();
    }
}
