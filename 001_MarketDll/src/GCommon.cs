/*
 * Gathers the static helpers the rest of MarketDll calls: a day-rolling UTF-8 log, time stamps and
 * format checks (mostly passed through to MarketLite), underscore-joined keys for instruments,
 * orders and trades, comma-separated dumps of base-data and Tora/CTP tables, and
 * download-and-unzip of files. Two pieces of state are shared by every caller. The first is the
 * log writer and the day it belongs to, guarded by one lock. The second is a single
 * BasedataUtility that every BaseData_ method and GetBidAskMaxRow read, so they answer from
 * whatever BaseData_Init loaded into it.
 */
using Service;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace MarketDll
{
    /// <summary>
    /// Shared helpers: the dated log beside the DLL, time stamps, format checks, order and trade
    /// keys, and the base-data look-ups over one BasedataUtility that Market.Init loads.
    /// </summary>
    static class GCommon
    {
        /// <summary>
        /// Serializes opening, rolling, writing and closing the log, so lines from several threads
        /// never interleave or hit a writer that is being replaced.
        /// </summary>
        private static readonly object m_lockLog = new object();
        /// <summary>
        /// Null means no file is open; the next LOG call opens the current day's file.
        /// </summary>
        private static StreamWriter m_log = null;
        /// <summary>
        /// Starts empty so that the first LOG call never matches a real day and always opens a
        /// file.
        /// </summary>
        private static string m_logDay = "";
        /// <summary>
        /// Created once when the class loads; every base-data look-up below goes through this one
        /// instance.
        /// </summary>
        private static BasedataUtility m_BaseData = new BasedataUtility();

        #region 日志
        /// <summary>
        /// Appends one line to log/MarketDll_yyyyMMdd.log beside the DLL; the file stays open until
        /// LOG_Close or the next day. type 0 is a plain line, 1 sent, 2 received, 3 send failed.
        /// </summary>
        public static void LOG(string str, int type = 0)
        {
            // Indexed by type; the tag is written directly before the text, with no space between
            // them.
            string[] tags = { "", "[发送]", "[接收]", "[发送失败]" };
            // A type outside 0..3 gets no tag, so for example LOG(s, 7) writes the same line as
            // LOG(s).
            string tag = type >= 0 && type < tags.Length ? tags[type] : "";
            // Any error while opening or writing is swallowed, so a logging failure never reaches
            // the caller and only that line is lost.
            try
            {
                lock (m_lockLog)
                {
                    // The day is checked on every call, so the first line written after midnight
                    // closes the previous file and opens a new one named with the new date.
                    string day = DateTime.Now.ToString("yyyyMMdd");
                    if (m_log == null || m_logDay != day)
                    {
                        // The old writer is closed before it is replaced, which releases its file
                        // handle.
                        if (m_log != null) m_log.Close();
                        string dir = Path.Combine(GetDllPath(), "log");
                        Directory.CreateDirectory(dir);
                        // Opened in append mode, so restarting the host on the same day continues
                        // the existing file instead of overwriting it.
                        m_log = new StreamWriter(Path.Combine(dir, "MarketDll_" + day + ".log"), true, Encoding.UTF8);
                        // Each line reaches the file at once, so nothing is lost if the process
                        // ends without LOG_Close.
                        m_log.AutoFlush = true;
                        m_logDay = day;
                    }
                    // Each line is the time to the millisecond, a space, the tag and then the
                    // text.
                    m_log.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + tag + str);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Written as a plain type-0 line, with the debug marker placed in front of the text.
        /// </summary>
        public static void LOG_Debug(string str)
        {
            LOG("[Debug]" + str);
        }
        public static void LOG_Close()
        {
            lock (m_lockLog)
            {
                // Closing under the same lock keeps it from racing a write; a later LOG opens the
                // day's file again, in append mode.
                if (m_log != null) m_log.Close();
                m_log = null;
            }
        }
        /// <summary>
        /// The folder the DLL was loaded from (its code base, also when the host shadow-copies it).
        /// </summary>
        public static string GetDllPath()
        {
            // CodeBase is a file URI; LocalPath turns it into a file-system path before the folder
            // is taken from it.
            return Path.GetDirectoryName(new Uri(typeof(GCommon).Assembly.CodeBase).LocalPath);
        }
        #endregion

        #region 时间
        /// <summary>
        /// Unix time in milliseconds, as MarketLite counts it.
        /// </summary>
        public static long GetTimeStamp()
        {
            return MarketLite.GCommon.GetTimeStamp();
        }
        public static long GetTimeStamp_Seconds()
        {
            // Counted from UTC here directly, not through MarketLite.
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
        public static long GetTimeStamp_BJ(int year, int month, int day, int hour, int minute, int second, int millisecond)
        {
            return MarketLite.GCommon.GetTimeStamp_BJ(year, month, day, hour, minute, second, millisecond);
        }
        #endregion

        #region 格式
        public static bool IsStandardDayYYYYMMDD(string day)
        {
            return MarketLite.GCommon.IsStandardDayYYYYMMDD(day);
        }
        public static bool IsStandardTimeHHMM(string time)
        {
            return MarketLite.GCommon.IsStandardTimeHHMM(time);
        }
        /// <summary>
        /// A tick time, "HH:MM:SS".
        /// </summary>
        public static bool IsStandardTime(string time)
        {
            DateTime dt;
            // The length check and the exact pattern accept "09:30:05" but reject "9:30:05" and
            // "24:00:00", since HH ranges from 00 to 23.
            return time != null && time.Length == 8 && DateTime.TryParseExact(time, "HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
        }
        /// <summary>
        /// True when Int32.Parse takes the text.
        /// </summary>
        public static bool IsNumeric(string str)
        {
            int value;
            // Fails for any text outside the Int32 range, so "12.5" and "2147483648" both give
            // false.
            return int.TryParse(str, out value);
        }
        public static bool IsZero(double value)
        {
            // The tolerance is 1e-6 in absolute terms, so for example 0.0000005 counts as zero.
            return Math.Abs(value) < 0.000001;
        }
        public static bool IsEqual(double a, double b)
        {
            // Compares the difference against the same tolerance, so IsEqual(1.0000004, 1.0) is
            // true.
            return IsZero(a - b);
        }
        /// <summary>
        /// Appends the parts of str split at sep, empty parts included so that columns keep their
        /// places; an empty or null str adds nothing.
        /// </summary>
        public static void StringToList(string str, ref List<string> list, char sep = ',')
        {
            // list must not be null whenever str has content, because AddRange is then called on
            // it.
            if (string.IsNullOrEmpty(str)) return;
            // For example "a,,b" appends "a", "" and "b", keeping the empty middle column.
            list.AddRange(str.Split(sep));
        }
        #endregion

        #region 键
        public static string GenerateKey_InstrumentAndTradingDay(string instrumentID, string tradingday)
        {
            return instrumentID + "_" + tradingday;
        }
        /// <summary>
        /// An order's key as the page and the host know it: front, session and order reference.
        /// </summary>
        public static string GenerateKey_Order(string frontID, string sessionID, string orderRef)
        {
            // For example, front 1, session 7 and reference 12 give "1_7_12".
            return frontID + "_" + sessionID + "_" + orderRef;
        }
        /// <summary>
        /// The same key prefixed with the system, unique across systems.
        /// </summary>
        public static string GenerateKey_Order(string frontID, string sessionID, string orderRef, eSysType sys)
        {
            // The system goes in as its numeric enum value, so a system valued 2 turns "1_7_12"
            // into "2_1_7_12".
            return ((int)sys).ToString() + "_" + GenerateKey_Order(frontID, sessionID, orderRef);
        }
        public static string GenerateKey_Trade(string exchangeID, string direction, string tradeID, eSysType sys)
        {
            // Trades are keyed by exchange, direction and trade id rather than by order; the
            // direction is taken as text, so callers must convert its character or enum code to a
            // string.
            return ((int)sys).ToString() + "_" + exchangeID + "_" + direction + "_" + tradeID;
        }
        #endregion

        #region 基础数据
        public static void BaseData_Init(BaseData data)
        {
            // Loads the shared instance that every BaseData_ call below reads.
            m_BaseData.Init(data);
        }
        public static bool BaseData_GetStockPreClosePrice(string sysCode, ref string preClosePrice)
        {
            // Each bool look-up returns its answer through the ref argument; the bool itself is
            // passed through unchanged from BasedataUtility.
            return m_BaseData.GetStockPreClosePrice(sysCode, ref preClosePrice);
        }
        public static bool BaseData_GetFuturePreSettlementPrice(string sysCode, ref string preSettlementPrice)
        {
            return m_BaseData.GetFuturePreSettlementPrice(sysCode, ref preSettlementPrice);
        }
        public static bool BaseData_GetInstrumentRecordbySysCode(string sysCode, ref BaseData_instrument record)
        {
            return m_BaseData.GetInstrumentRecordbySysCode(sysCode, ref record);
        }
        public static List<TradingTimeFrame> BaseData_GetTimeFrame(string instrumentID)
        {
            return m_BaseData.GetTimeFrame(instrumentID);
        }
        public static string BaseData_GetTimeFrame_Raw(string instrumentID)
        {
            return m_BaseData.GetTimeFrame_Raw(instrumentID);
        }
        public static int BaseData_GetPriceDecimal(string syscode)
        {
            return m_BaseData.GetPriceDecimal(syscode);
        }
        public static string BaseData_GetProductType(string syscode)
        {
            return m_BaseData.GetProductType(syscode);
        }
        public static string BaseData_GetProductId(string syscode)
        {
            return m_BaseData.GetProductId(syscode);
        }
        public static AllTradingDays BaseData_GetAllTradingDay(string instrumentID)
        {
            return m_BaseData.GetAllTradingDays(instrumentID);
        }
        public static bool BaseData_GetSysCode_Stock(string securityID, char exchangeID, ref string syscode)
        {
            return m_BaseData.GetSysCode_Stock(securityID, exchangeID, ref syscode);
        }
        /// <summary>
        /// Exchange-traded options are listed like stocks, under the same exchange codes.
        /// </summary>
        public static bool BaseData_GetSysCode_StockOption(string securityID, char exchangeID, ref string syscode)
        {
            return m_BaseData.GetSysCode_Stock(securityID, exchangeID, ref syscode);
        }
        public static bool BaseData_GetSysCode_Credit(string securityID, char exchangeID, ref string syscode)
        {
            return m_BaseData.GetSysCode_Credit(securityID, exchangeID, ref syscode);
        }
        public static bool BaseData_GetSysCode_Future(string instrumentID, string exchangeID, ref string syscode)
        {
            return m_BaseData.GetSysCode_Future(instrumentID, exchangeID, ref syscode);
        }
        public static void BaseData_GetFuturesOptionsByExchangeId(string exchangeId, ref List<BaseData_futures_options> list, string productId)
        {
            m_BaseData.GetFuturesOptionsByExchangeId(exchangeId, ref list, productId);
        }
        public static void BaseData_GetEtfOptionsByContractId(string contractId, ref List<BaseData_etf_options> list)
        {
            m_BaseData.GetEtfOptionsByContractId(contractId, ref list);
        }
        public static bool BaseData_IsValidSyscode(string syscode)
        {
            return m_BaseData.IsValidSyscode(syscode);
        }
        public static void BaseData_TblInstrument_GetAllSyscode(ref List<string> list)
        {
            m_BaseData.TblInstrument_GetAllSyscode(ref list);
        }
        /// <summary>
        /// Rows of the order book the page shows: five for the stock exchanges, one elsewhere.
        /// </summary>
        public static int GetBidAskMaxRow(string syscode)
        {
            // Looks up the exchange from the instrument's syscode in the shared base data.
            string exchange = m_BaseData.GetExchangeIDbySyscode(syscode);
            // Only "SSE" and "SZSE" give 5 rows; any other exchange string, including one the
            // look-up did not find, gives 1.
            return exchange == "SSE" || exchange == "SZSE" ? 5 : 1;
        }
        #endregion

        #region 表格转文本
        /// <summary>
        /// Each one-line wrapper appends that table's rows as text to the caller's list.
        /// </summary>
        public static void BaseData_TradingDay_ToStringList(ref List<string> list) { m_BaseData.TblTradingDay_ToStringList(ref list); }
        public static void BaseData_Product_ToStringList(ref List<string> list) { m_BaseData.TblProduct_ToStringList(ref list); }
        public static void BaseData_Instrument_ToStringList(ref List<string> list) { m_BaseData.TblInstrument_ToStringList(ref list); }
        public static void BaseData_InstrumentExtend_ToStringList(ref List<string> list) { m_BaseData.TblInstrumentExtend_ToStringList(ref list); }
        public static void BaseData_InstrumentSecuritiesExtend_ToStringList(ref List<string> list) { m_BaseData.TblInstrumentSecuritiesExtend_ToStringList(ref list); }
        public static void BaseData_InstrumentSzhkExtend_ToStringList(ref List<string> list) { m_BaseData.TblInstrumentSzhkExtend_ToStringList(ref list); }
        public static void BaseData_InstrumentFuturesMain_ToStringList(ref List<string> list) { m_BaseData.TblInstrumentFuturesMain_ToStringList(ref list); }
        public static void BaseData_EtfOptions_ToStringList(ref List<string> list) { m_BaseData.TblEtfOptions_ToStringList(ref list); }
        public static void BaseData_FuturesOptions_ToStringList(ref List<string> list) { m_BaseData.TblFuturesOptions_ToStringList(ref list); }
        public static void BaseData_SpreadInstrument_ToStringList(ref List<string> list) { m_BaseData.TblSpreadInstrument_ToStringList(ref list); }

        /// <summary>
        /// One comma-separated row per security, in field order, like the base-data tables.
        /// </summary>
        public static void ToraData_ToraSecurity_ToStringList(ref List<Tora_Security> data, ref List<string> list)
        {
            // A null source list adds nothing; list must not be null if there is data to add.
            if (data == null) return;
            foreach (var i in data)
            {
                // Values are joined with plain commas and nothing is quoted; PriceTick is turned
                // into text with the default double formatting.
                list.Add(i.SecurityID + "," + i.ExchangeID + "," + i.SecurityName + "," + i.PriceTick);
            }
        }
        public static void ToraData_CtpData_ToStringList(ref List<Ctp_Instrument> data, ref List<string> list)
        {
            if (data == null) return;
            foreach (var i in data)
            {
                // Same layout as the Tora rows, plus VolumeMultiple as a fifth column.
                list.Add(i.InstrumentID + "," + i.ExchangeID + "," + i.InstrumentName + "," + i.PriceTick + "," + i.VolumeMultiple);
            }
        }
        #endregion

        #region 文件
        /// <summary>
        /// Saves the file at url to localPath, creating its folder; false (and a log line) on any
        /// failure.
        /// </summary>
        public static bool DownloadFile(string url, string localPath)
        {
            try
            {
                // The path is resolved to a full path first, because a bare file name has an empty
                // directory part, and CreateDirectory would fail on that.
                string dir = Path.GetDirectoryName(Path.GetFullPath(localPath));
                Directory.CreateDirectory(dir);
                // The using block disposes the client even when the download throws.
                using (WebClient client = new WebClient())
                {
                    // The download is blocking; the call returns only once the file has been
                    // written or an error has occurred.
                    client.DownloadFile(url, localPath);
                }
                return true;
            }
            catch (Exception ex)
            {
                // On failure the URL and the error message are logged, and the caller only sees
                // false.
                LOG("DownloadFile Error:" + url + ";" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Unpacks the zip into destDir, replacing what an earlier unpack left there.
        /// </summary>
        public static bool DecompressZip(string zipPath, string destDir)
        {
            try
            {
                // The old folder is removed recursively first, because ExtractToDirectory throws
                // as soon as a file it would write already exists.
                if (Directory.Exists(destDir))
                    Directory.Delete(destDir, true);
                ZipFile.ExtractToDirectory(zipPath, destDir);
                return true;
            }
            catch (Exception ex)
            {
                LOG("DecompressZip Error:" + zipPath + ";" + ex.Message);
                return false;
            }
        }
        #endregion
    }
}
