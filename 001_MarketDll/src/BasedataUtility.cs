/*
 * Holds the reference tables of a Service.BaseData snapshot in lists and answers lookups against
 * them. Init replaces each table the snapshot carries, and the public methods then resolve a
 * sysCode to its product, exchange, prices, price decimals, trading sessions and trading days, or
 * map an instrument id plus exchange back to a sysCode. Most answers chain two scans, first
 * m_instrument from sysCode to productId, then m_product from productId to the wanted column,
 * through private helpers that take no lock and rely on their public caller holding m_lock. When a
 * lookup misses, many methods fall back to defaults chosen from the code's .SH, .SZ or .HK suffix.
 * The Tbl*_ToStringList methods dump whole tables as comma-joined rows, and every list-filling
 * method appends to the caller's list without clearing it.
 */
using MarketDll.Entity;
using stInstrument = MarketLite.stInstrument;
using Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

#pragma warning disable CS1591

namespace MarketDll
{
    /// <summary>
    /// In-memory cache of reference tables, filled by Init. Lookups scan the lists in order, so
    /// when a key appears twice the first match wins. Init, every lookup and the table dumps take
    /// m_lock, so a reload never changes a list while it is read.
    /// </summary>
    class BasedataUtility
    {
        /// <summary>
        /// Each m_ list mirrors one table of the last Init call that carried that table; the lists
        /// are changed only inside m_lock and are always scanned in their stored order.
        /// </summary>
        private List<BaseData_tradingday> m_tradingday = new List<BaseData_tradingday>();
        private List<BaseData_product> m_product = new List<BaseData_product>();
        private List<BaseData_instrument> m_instrument = new List<BaseData_instrument>();
        private List<BaseData_etf_options> m_etf_options = new List<BaseData_etf_options>();
        private List<BaseData_futures_options> m_futures_options = new List<BaseData_futures_options>();
        private List<BaseData_instrument_securities_extend> m_instrument_securities_extend = new List<BaseData_instrument_securities_extend>();
        private List<BaseData_instrument_szhk_extend> m_instrument_szhk_extend = new List<BaseData_instrument_szhk_extend>();
        private List<BaseData_instrument_extend> m_instrument_extend = new List<BaseData_instrument_extend>();
        private List<BaseData_instrument_futures_main> m_instrument_futures_main = new List<BaseData_instrument_futures_main>();
        private List<BaseData_spread_instrument> m_spread_instrument = new List<BaseData_spread_instrument>();
        /// <summary>
        /// Product ids whose instruments TblInstrument_FilterStock treats as stocks; Init fills it
        /// and nothing here ever removes an id.
        /// </summary>
        private HashSet<string> m_stocklist_productidset = new HashSet<string>();

        /// <summary>
        /// Static, so every BasedataUtility instance shares this one lock: two instances never load
        /// or read at the same moment, even when they hold separate data.
        /// </summary>
        private static readonly object m_lock = new object();  //用于锁定数据

        /// <summary>
        /// A null snapshot is ignored and leaves every table as it was.
        /// </summary>
        public void Init(Service.BaseData data)
        {
            if (data == null) return;

            lock (m_lock)  //锁定
            {
                // Each table is replaced only when the snapshot carries it: a null table keeps the
                // previous rows, while a non-null empty table clears them. So a partial snapshot
                // updates just its own tables.
                if (data.t_tradingday != null)
                {
                    // The list object itself is kept and refilled in place; because readers also
                    // take m_lock, none of them can see the list between Clear and the last Add.
                    m_tradingday.Clear();
                    foreach (var key in data.t_tradingday)
                    {
                        m_tradingday.Add(key);
                    }
                }
                if (data.t_product != null)
                {
                    m_product.Clear();
                    foreach (var key in data.t_product)
                    {
                        m_product.Add(key);
                    }
                }
                if (data.t_instrument != null)
                {
                    m_instrument.Clear();
                    foreach (var key in data.t_instrument)
                    {
                        m_instrument.Add(key);
                    }
                }
                if (data.t_etf_options != null)
                {
                    m_etf_options.Clear();
                    foreach (var key in data.t_etf_options)
                    {
                        m_etf_options.Add(key);
                    }
                }
                if (data.t_futures_options != null)
                {
                    m_futures_options.Clear();
                    foreach (var key in data.t_futures_options)
                    {
                        m_futures_options.Add(key);
                    }
                }
                if (data.t_instrument_securities_extend != null)
                {
                    m_instrument_securities_extend.Clear();
                    foreach (var key in data.t_instrument_securities_extend)
                    {
                        m_instrument_securities_extend.Add(key);
                    }
                }
                if (data.t_instrument_szhk_extend != null)
                {
                    m_instrument_szhk_extend.Clear();
                    foreach (var key in data.t_instrument_szhk_extend)
                    {
                        m_instrument_szhk_extend.Add(key);
                    }
                }
                if (data.t_instrument_extend != null)
                {
                    m_instrument_extend.Clear();
                    foreach (var key in data.t_instrument_extend)
                    {
                        m_instrument_extend.Add(key);
                    }
                }
                if (data.t_instrument_futures_main != null)
                {
                    m_instrument_futures_main.Clear();
                    foreach (var key in data.t_instrument_futures_main)
                    {
                        m_instrument_futures_main.Add(key);
                    }
                }
                if (data.t_spread_instrument != null)
                {
                    m_spread_instrument.Clear();
                    foreach (var key in data.t_spread_instrument)
                    {
                        m_spread_instrument.Add(key);
                    }
                }

                // These ids decide which instruments TblInstrument_FilterStock returns. Because
                // the set is a HashSet, calling Init again adds no duplicates.
                m_stocklist_productidset.Add("KSH");
                m_stocklist_productidset.Add("SHA");
                m_stocklist_productidset.Add("SHETF");
                m_stocklist_productidset.Add("CHINEXT");
                m_stocklist_productidset.Add("SME");
                m_stocklist_productidset.Add("SZA");
                m_stocklist_productidset.Add("SZETF");
            }
        }
        /// <summary>
        /// Looks in the securities extension first and in the szhk extension only if that misses,
        /// so a code present in both gets the securities value. On a miss preClosePrice keeps
        /// whatever the caller passed in and false is returned.
        /// </summary>
        public bool GetStockPreClosePrice(string sysCode, ref string preClosePrice)
        {
            bool isFound = false;

            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument_securities_extend)
                {
                    if (key.sysCode == sysCode)
                    {
                        preClosePrice = key.preClosePrice;
                        isFound = true;
                        break;
                    }
                }

                if (!isFound)
                {
                    foreach (var key in m_instrument_szhk_extend)
                    {
                        if (key.sysCode == sysCode)
                        {
                            preClosePrice = key.preClosePrice;
                            isFound = true;
                            break;
                        }
                    }
                }
            }

            return isFound;
        }
        /// <summary>
        /// Reads only m_instrument_extend; on a miss preSettlementPrice is left unchanged and false
        /// comes back.
        /// </summary>
        public bool GetFuturePreSettlementPrice(string sysCode, ref string preSettlementPrice)
        {
            bool isFound = false;

            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument_extend)
                {
                    if (key.sysCode == sysCode)
                    {
                        preSettlementPrice = key.preSettlementPrice;
                        isFound = true;
                        break;
                    }
                }
            }

            return isFound;
        }
        /// <summary>
        /// First step of most lookup chains, sysCode to productId through m_instrument. It takes no
        /// lock, so call it only from code already inside m_lock.
        /// </summary>
        private bool GetProductIDbySysCode(string sysCode, ref string productId)
        {
            bool isFound = false;

            foreach (var key in m_instrument)
            {
                if (key.sysCode == sysCode)
                {
                    productId = key.productId;
                    isFound = true;
                    break;
                }
            }

            return isFound;
        }
        /// <summary>
        /// Same scan as GetProductIDbySysCode, but under its own lock and handing back the whole
        /// matching row; record is untouched on a miss.
        /// </summary>
        public bool GetInstrumentRecordbySysCode(string sysCode, ref Service.BaseData_instrument record)
        {
            bool isFound = false;

            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument)
                {
                    if (key.sysCode == sysCode)
                    {
                        record = key;
                        isFound = true;
                        break;
                    }
                }
            }

            return isFound;
        }
        /// <summary>
        /// Second step of the GetProductType chain; unlocked like the other private helpers, and
        /// productType stays as passed in when productId is not in m_product.
        /// </summary>
        private bool GetProductTypebyProductID(string productId, ref string productType)
        {
            bool isFound = false;

            foreach (var key in m_product)
            {
                if (key.productId == productId)
                {
                    productType = key.productType;
                    isFound = true;
                    break;
                }
            }

            return isFound;
        }
        /// <summary>
        /// priceDecimal is stored as text. A value Int32.Parse rejects, null included, becomes 3
        /// and the product still counts as found, so GetPriceDecimal then returns 3 rather than
        /// using its own suffix fallback.
        /// </summary>
        private bool GetPriceDecimalbyProductID(string productId, ref int priceDecimal)
        {
            bool isFound = false;

            foreach (var key in m_product)
            {
                if (key.productId == productId)
                {
                    try
                    {
                        priceDecimal = Int32.Parse(key.priceDecimal);
                    }
                    catch (Exception)
                    {
                        priceDecimal = 3;
                    }
                    isFound = true;
                    break;
                }
            }

            return isFound;
        }
        /// <summary>
        /// Reads the product's raw segment text for the trading-session methods; no lock of its
        /// own.
        /// </summary>
        private bool GetSegmentbyProductID(string productId, ref string segment)
        {
            bool isFound = false;

            foreach (var key in m_product)
            {
                if (key.productId == productId)
                {
                    segment = key.segment;
                    isFound = true;
                    break;
                }
            }

            return isFound;
        }
        /// <summary>
        /// A segment is a '$'-joined list of times taken in start/end pairs, so it needs an even
        /// number of pieces and each piece must pass GCommon.IsStandardTimeHHMM. Example:
        /// "09:30$11:30$13:00$15:00" splits into four pieces and passes; "09:30$11:30$13:00" gives
        /// three and fails.
        /// </summary>
        private bool IsValidSegment(string segment)
        {
            if (string.IsNullOrEmpty(segment)) return false;

            string[] sarr = segment.Split('$');
            if (sarr.Length == 0) return false;

            // An odd count would leave a start with no end.
            if (sarr.Length % 2 == 1) return false;

            foreach (var key in sarr)
            {
                if (!GCommon.IsStandardTimeHHMM(key)) return false;
            }

            return true;
        }
        /// <summary>
        /// Validates first, then appends one TradingTimeFrame per start/end pair to frame; it adds
        /// to whatever list it is given and clears nothing. Returns true only if the list holds at
        /// least one frame afterwards.
        /// </summary>
        private bool ParseSegment(string segment, ref List<TradingTimeFrame> frame)
        {

            //存在segment 但格式不对

            if (!IsValidSegment(segment)) return false;

            //到这里说明 数据格式 和 value值基本符合要求

            string[] sarr = segment.Split('$');
            // idx counts pieces from 1, so odd pieces are starts and even pieces close a pair.
            // Tracing "09:30$11:30$13:00$15:00": 09:30 is held, 11:30 adds (09:30, 11:30), 13:00
            // is held, 15:00 adds (13:00, 15:00).
            int idx = 0;
            string start = "";
            foreach (var key in sarr)
            {
                idx++;
                if (idx % 2 == 1)
                {
                    start = key;
                }
                else
                {
                    frame.Add(new TradingTimeFrame(start, key));
                }
            }

            if (frame.Count > 0) return true;
            else return false;
        }
        /// <summary>
        /// The argument is matched against sysCode, not instrumentId. The whole chain sysCode to
        /// productId to segment to frames runs under one lock hold, and returning from inside the
        /// lock releases it.
        /// </summary>
        public List<TradingTimeFrame> GetTimeFrame(string instrumentID)
        {
            List<TradingTimeFrame> times = new List<TradingTimeFrame>();

            string productID = "";
            string segment = "";

            lock (m_lock)  //锁定
            {
                // Each helper stops at its first match, so later rows with the same key are never
                // seen.
                if (GetProductIDbySysCode(instrumentID, ref productID)) //  m_instrument 中找到   
                {
                    if (GetSegmentbyProductID(productID, ref segment))  // m_product 中找到  
                    {
                        if (ParseSegment(segment, ref times))  //存在segment 且 格式没问题
                        {
                            return times;
                        }
                    }
                }
            }

            //这里说明  .  m_instrument 没有找到   .  m_product 没有找到  .  存在segment 但格式不对  . 存在segment 但没解析到一个数据

            times.Clear();
            // Any miss or bad segment ends here with the default sessions 09:30 to 11:30 and 13:00
            // to 15:00, the same pairs GetTimeFrame_Raw returns as text.
            times.Add(new TradingTimeFrame("09:30", "11:30"));
            times.Add(new TradingTimeFrame("13:00", "15:00"));

            return times;
        }
        /// <summary>
        /// Same chain as GetTimeFrame, but it hands back the validated segment string itself
        /// instead of parsing it, with the matching default text on any miss.
        /// </summary>
        public string GetTimeFrame_Raw(string instrumentID)
        {
            string productID = "";
            string segment = "";

            lock (m_lock)  //锁定
            {
                if (GetProductIDbySysCode(instrumentID, ref productID)) //  m_instrument 中找到   
                {
                    if (GetSegmentbyProductID(productID, ref segment))  // m_product 中找到  
                    {
                        if (IsValidSegment(segment))  //存在segment 且 格式没问题
                        {
                            return segment;
                        }
                    }
                }
            }

            //这里说明  .  m_instrument 没有找到   .  m_product 没有找到  .  存在segment 但格式不对  . 
            
            return "09:30$11:30$13:00$15:00";
        }
        /// <summary>
        /// Two-step lookup: sysCode to productId, then that product's priceDecimal (3 when the text
        /// won't parse). If either step misses, .SH and .SZ codes get 2, tested case-insensitively,
        /// and every other code gets 1; syscode must not be null for that fallback.
        /// </summary>
        public int GetPriceDecimal(string syscode)
        {
            string productID = "";
            int decimal_ = 2;

            lock (m_lock)  //锁定
            {
                if (GetProductIDbySysCode(syscode, ref productID)) //  m_instrument 中找到   
                {
                    if (GetPriceDecimalbyProductID(productID, ref decimal_))  // m_product 中找到    
                    {
                        return decimal_;
                    }

                }
            }

            //这里说明  .  m_instrument 没有找到   .  m_product 没有找到   

            if (syscode.ToUpper().Contains(".SH")) return 2;
            else if (syscode.ToUpper().Contains(".SZ")) return 2;
            else return 1;
        }
        /// <summary>
        /// The default is chosen before the lookup and survives when either step misses, because
        /// GetProductTypebyProductID writes type only on a match. Unlike GetPriceDecimal, this
        /// suffix test is case-sensitive, so an unlisted "600000.sh" gets "21", not "1a".
        /// </summary>
        public string GetProductType(string syscode)
        {
            string productID = "";
            string type = "";

            if (syscode.Contains(".SH")) type = "1a";
            else if (syscode.Contains(".SZ")) type = "1a";
            else type = "21";

            lock (m_lock)  //锁定
            {
                if (GetProductIDbySysCode(syscode, ref productID)) //  m_instrument 中找到   
                {
                    if (GetProductTypebyProductID(productID, ref type))  // m_product 中找到    
                    {
                        return type;
                    }

                }
            }

            //这里说明  .  m_instrument 没有找到   .  m_product 没有找到   

            return type;
        }
        /// <summary>
        /// Returns the productId of the first row with this sysCode, or "" when none matches.
        /// </summary>
        public string GetProductId(string syscode)
        {
            string productID = "";

            lock (m_lock)  //锁定
            {
                if (GetProductIDbySysCode(syscode, ref productID)) //  m_instrument 中找到   
                {
                    return productID;
                }
            }

            //这里说明  .  m_instrument 没有找到    

            return "";
        }
        /// <summary>
        /// Picks the exchange by suffix, testing .SH, then .SZ, then .HK with Contains on the
        /// upper-cased code, so the text may sit anywhere; "ABC.SHFE" contains ".SH" and takes the
        /// SSE branch. If nothing matches, the freshly constructed AllTradingDays comes back
        /// unchanged.
        /// </summary>
        public AllTradingDays GetAllTradingDays(string instrumentID)
        {
            AllTradingDays all = new AllTradingDays();

            lock (m_lock)  //锁定
            {
                if (instrumentID.ToUpper().Contains(".SH"))
                {
                    GetTradingDaysByExchangeID("SSE", ref all);
                }
                else if (instrumentID.ToUpper().Contains(".SZ"))
                {
                    GetTradingDaysByExchangeID("SZSE", ref all);
                }
                else if (instrumentID.ToUpper().Contains(".HK"))
                {
                    GetTradingDaysByExchangeID("HKEX", ref all);
                }
                else
                {
                    // Codes without a known suffix are looked up by instrumentId, not sysCode, and
                    // the first matching row's exchangeId decides which trading-day row is used.
                    foreach (var key in m_instrument)
                    {
                        if (key.instrumentId == instrumentID)
                        {
                            GetTradingDaysByExchangeID(key.exchangeId, ref all);
                            break;
                        }
                    }
                }
            }

            return all;
        }
        /// <summary>
        /// Copies the first m_tradingday row for the exchange into the three fields of all through
        /// their Set methods; with no such row, all is left as it was. Callers already hold m_lock.
        /// </summary>
        private void GetTradingDaysByExchangeID(string exchange, ref AllTradingDays all)
        {
            foreach (var key in m_tradingday)
            {
                if (key.exchangeId == exchange)
                {
                    all.tradingday.Set(key.tradingday);
                    all.preTradingday.Set(key.preTradingday);
                    all.preTradingdayNextDay.Set(key.preTradingdayNextDay);
                    break;
                }
            }
        }
        /// <summary>
        /// When the code is not listed, .SH maps to SSE, .SZ to SZSE, and anything else to SHFE.
        /// </summary>
        public string GetExchangeIDbySyscode(string syscode)
        {
            // A listed code always wins over the suffix rule; the suffix test upper-cases the code
            // first, so "x.sh" also maps to SSE.
            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument)
                {
                    if (key.sysCode == syscode)
                    {
                        return key.exchangeId;
                    }
                }
            }

            if (syscode.ToUpper().Contains(".SH")) return "SSE";
            else if (syscode.ToUpper().Contains(".SZ")) return "SZSE";
            else return "SHFE";
        }
        /// <summary>
        /// Unlike the other lookups, this collects every row whose instrumentId equals securityID,
        /// so an id listed on several exchanges yields several entries, appended to list in table
        /// order. A null or empty id returns without touching list.
        /// </summary>
        public void GetSysCodeBySecurityID(string securityID, ref List<stInstrument> list)
        {
            if (string.IsNullOrEmpty(securityID)) return;

            stInstrument mi = new stInstrument();
            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument)
                {
                    if (key.instrumentId == securityID)
                    {
                        mi.syscode = key.sysCode;  //不接受ABC.SH 这样的输入。输入ABC 似乎没多大意义
                        mi.name = key.instrumentName;
                        list.Add(mi);
                    }
                }
            }
        }
        /// <summary>
        /// Any ExchangeID character outside '1' to '4' returns false before the table is scanned.
        /// The row must match both instrumentId and the mapped exchange string exactly, and syscode
        /// is written only on a match.
        /// </summary>
        public bool GetSysCode_Credit(string securityID, char ExchangeID, ref string syscode)
        {
            if (string.IsNullOrEmpty(securityID)) return false;

            string exchangeId = "";
            if (ExchangeID == '1') exchangeId = "SSE";
            else if (ExchangeID == '2') exchangeId = "SZSE";
            else if (ExchangeID == '3') exchangeId = "HK";
            else if (ExchangeID == '4') exchangeId = "BSE";
            else return false;

            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument)
                {
                    if (key.instrumentId == securityID && key.exchangeId == exchangeId)
                    {
                        syscode = key.sysCode;  //不接受ABC.SH 这样的输入。输入ABC 似乎没多大意义
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Same character mapping and two-field match as GetSysCode_Credit, returning the first
        /// matching row's sysCode; syscode is untouched on failure.
        /// </summary>
        public bool GetSysCode_Stock(string securityID, char ExchangeID, ref string syscode)
        {
            if (string.IsNullOrEmpty(securityID)) return false;

            string exchangeId = "";
            if (ExchangeID == '1') exchangeId = "SSE";
            else if (ExchangeID == '2') exchangeId = "SZSE";
            else if (ExchangeID == '3') exchangeId = "HK";
            else if (ExchangeID == '4') exchangeId = "BSE";
            else return false;

            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument)
                {
                    if (key.instrumentId == securityID && key.exchangeId == exchangeId)
                    {
                        syscode = key.sysCode;  //不接受ABC.SH 这样的输入。输入ABC 似乎没多大意义
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// ExchangeID is compared as given, so it must spell the exchange exactly as m_instrument
        /// stores it, case included.
        /// </summary>
        public bool GetSysCode_Future(string InstrumentID, string ExchangeID, ref string syscode)
        {
            if (string.IsNullOrEmpty(InstrumentID)) return false;

            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument)
                {
                    if (key.instrumentId == InstrumentID && key.exchangeId == ExchangeID)
                    {
                        syscode = key.sysCode;
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Appends every futures option of the exchange to list in table order; the caller's list
        /// is not cleared first.
        /// </summary>
        public void GetFuturesOptionsByExchangeId(string exchangeId, ref List<BaseData_futures_options> list)
        {
            if (m_futures_options == null) return;

            lock (m_lock)  //锁定
            {
                foreach (var key in m_futures_options)
                {
                    if (key.exchangeId == exchangeId) list.Add(key);
                }
            }
        }
        /// <summary>
        /// Same scan with productId as a second filter; GetRelatedOptionPriceDecimal uses it to
        /// find index options.
        /// </summary>
        public void GetFuturesOptionsByExchangeId(string exchangeId, ref List<BaseData_futures_options> list, string productId)
        {
            if (m_futures_options == null) return;

            lock (m_lock)  //锁定
            {
                foreach (var key in m_futures_options)
                {
                    if (key.exchangeId == exchangeId && key.productId == productId) list.Add(key);
                }
            }
        }
        /// <summary>
        /// Collects the ETF options whose contractId equals the argument;
        /// GetRelatedOptionPriceDecimal passes the part of the code before the first '.'.
        /// </summary>
        public void GetEtfOptionsByContractId(string contractId, ref List<BaseData_etf_options> list)
        {
            if (m_etf_options == null) return;

            lock (m_lock)  //锁定
            {
                foreach (var key in m_etf_options)
                {
                    if (key.contractId == contractId) list.Add(key);
                }
            }
        }
        /// <summary>
        /// Finds the price decimals of the options tied to an underlying by taking the first
        /// matching option and running its sysCode through GetPriceDecimal. It takes no lock
        /// itself, so the option scan and the decimal lookup each lock separately, and an Init can
        /// run between them.
        /// </summary>
        public int GetRelatedOptionPriceDecimal(string syscode)
        {
            List<BaseData_futures_options> list_futsop = new List<BaseData_futures_options>();
            List<BaseData_etf_options> list_etfop = new List<BaseData_etf_options>();
            // Three index codes map to CFFEX option products; when no such option is loaded the
            // answer is 1.
            if (syscode == "000300.SH")
            {
                GetFuturesOptionsByExchangeId("CFFEX", ref list_futsop, "IO_o");
                if (list_futsop.Count <= 0) return 1;
                return GetPriceDecimal(list_futsop[0].sysCode);
            }
            else if (syscode == "000016.SH")
            {
                GetFuturesOptionsByExchangeId("CFFEX", ref list_futsop, "HO_o");
                if (list_futsop.Count <= 0) return 1;
                return GetPriceDecimal(list_futsop[0].sysCode);
            }
            else if (syscode == "000852.SH")
            {
                GetFuturesOptionsByExchangeId("CFFEX", ref list_futsop, "MO_o");
                if (list_futsop.Count <= 0) return 1;
                return GetPriceDecimal(list_futsop[0].sysCode);
            }
            else
            {
                // Any other code is treated as an ETF whose contractId is the part before the
                // first '.'. Example: "123456.SH" gives "123456", and the first ETF option with
                // that contractId supplies the decimals. A code with no '.', one starting with
                // '.', or a contract with no options gives 4.
                string contract = "";
                if (syscode.IndexOf('.') <= 0)
                {
                    return 4;
                }
                else
                {
                    contract = syscode.Substring(0, syscode.IndexOf('.'));
                    GetEtfOptionsByContractId(contract, ref list_etfop);
                    if (list_etfop.Count <= 0) return 4;
                    return GetPriceDecimal(list_etfop[0].sysCode);
                }
            }
        }

        /// <summary>
        /// Each row joins the fields with commas and no quoting, so a comma inside a value cannot
        /// be told apart from a separator; the same holds for every Tbl*_ToStringList method. Rows
        /// are appended to list in table order.
        /// </summary>
        public void TblTradingDay_ToStringList(ref List<string> list)
        {
            // One builder is reused and cleared per row, so each appended string holds exactly one
            // row.
            StringBuilder str = new StringBuilder();

            lock (m_lock)  //锁定
            {
                foreach (var key in m_tradingday)
                {
                    str.Clear();
                    str.Append(key.exchangeId);
                    str.Append(",");
                    str.Append(key.tradingday);
                    str.Append(",");
                    str.Append(key.preTradingday);
                    str.Append(",");
                    str.Append(key.preTradingdayNextDay);

                    list.Add(str.ToString());
                }
            }
        }
        /// <summary>
        /// Uses the same six-column order as TblInstrumentFuturesMain_ToStringList, so rows from
        /// both dumps can be read by one parser.
        /// </summary>
        public void TblInstrument_ToStringList(ref List<string> list)
        {
            StringBuilder str = new StringBuilder();

            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument)
                {
                    str.Clear();
                    str.Append(key.sysCode);
                    str.Append(",");
                    str.Append(key.exchangeId);
                    str.Append(",");
                    str.Append(key.productId);
                    str.Append(",");
                    str.Append(key.instrumentId);
                    str.Append(",");
                    str.Append(key.instrumentName);
                    str.Append(",");
                    str.Append(key.instrumentAbbr);

                    list.Add(str.ToString());
                }
            }
        }
        /// <summary>
        /// Writes twelve comma-separated columns per row, in the order shown, from sysCode to
        /// preOpenInterest.
        /// </summary>
        public void TblInstrumentExtend_ToStringList(ref List<string> list)
        {
            StringBuilder str = new StringBuilder();
            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument_extend)
                {
                    str.Clear();
                    str.Append(key.sysCode);
                    str.Append(",");
                    str.Append(key.exchangeId);
                    str.Append(",");
                    str.Append(key.productId);
                    str.Append(",");
                    str.Append(key.isMainInstrument);
                    str.Append(",");
                    str.Append(key.isSubMainInstrument);
                    str.Append(",");
                    str.Append(key.avgOpenInterest);
                    str.Append(",");
                    str.Append(key.preSettlementPrice);
                    str.Append(",");
                    str.Append(key.preClosePrice);
                    str.Append(",");
                    str.Append(key.isNearDelivery);
                    str.Append(",");
                    str.Append(key.isOptionsUnderlyingInstr);
                    str.Append(",");
                    str.Append(key.isOptionsMainUnderlyingInstr);
                    str.Append(",");
                    str.Append(key.preOpenInterest);

                    list.Add(str.ToString());
                }
            }
        }
        /// <summary>
        /// Four columns per row; preClosePrice here is the value GetStockPreClosePrice returns for
        /// codes found in this table.
        /// </summary>
        public void TblInstrumentSecuritiesExtend_ToStringList(ref List<string> list)
        {
            StringBuilder str = new StringBuilder();
            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument_securities_extend)
                {
                    str.Clear();
                    str.Append(key.sysCode);
                    str.Append(",");
                    str.Append(key.preClosePrice);
                    str.Append(",");
                    str.Append(key.isCrdBuyUnderlying);
                    str.Append(",");
                    str.Append(key.isCrdSellUnderlying);

                    list.Add(str.ToString());
                }
            }
        }
        /// <summary>
        /// Six columns per row; this table's preClosePrice is the one GetStockPreClosePrice falls
        /// back to when the securities extension misses.
        /// </summary>
        public void TblInstrumentSzhkExtend_ToStringList(ref List<string> list)
        {
            StringBuilder str = new StringBuilder();
            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument_szhk_extend)
                {
                    str.Clear();
                    str.Append(key.sysCode);
                    str.Append(",");
                    str.Append(key.preClosePrice);
                    str.Append(",");
                    str.Append(key.roundLot);
                    str.Append(",");
                    str.Append(key.bidRate);
                    str.Append(",");
                    str.Append(key.offerRate);
                    str.Append(",");
                    str.Append(key.midPointRate);

                    list.Add(str.ToString());
                }
            }
        }
        /// <summary>
        /// Same six-column layout as TblInstrument_ToStringList, read from the futures-main table.
        /// </summary>
        public void TblInstrumentFuturesMain_ToStringList(ref List<string> list)
        {
            StringBuilder str = new StringBuilder();
            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument_futures_main)
                {
                    str.Clear();
                    str.Append(key.sysCode);
                    str.Append(",");
                    str.Append(key.exchangeId);
                    str.Append(",");
                    str.Append(key.productId);
                    str.Append(",");
                    str.Append(key.instrumentId);
                    str.Append(",");
                    str.Append(key.instrumentName);
                    str.Append(",");
                    str.Append(key.instrumentAbbr);

                    list.Add(str.ToString());
                }
            }
        }
        /// <summary>
        /// Ten columns per row; contractId is the key GetEtfOptionsByContractId matches on.
        /// </summary>
        public void TblEtfOptions_ToStringList(ref List<string> list)
        {
            StringBuilder str = new StringBuilder();
            lock (m_lock)  //锁定
            {
                foreach (var key in m_etf_options)
                {
                    str.Clear();
                    str.Append(key.sysCode);
                    str.Append(",");
                    str.Append(key.exchangeId);
                    str.Append(",");
                    str.Append(key.productId);
                    str.Append(",");
                    str.Append(key.contractId);
                    str.Append(",");
                    str.Append(key.instrumentId);
                    str.Append(",");
                    str.Append(key.strikePrice);
                    str.Append(",");
                    str.Append(key.changeVersion);
                    str.Append(",");
                    str.Append(key.changeVersionValue);
                    str.Append(",");
                    str.Append(key.optionsType);
                    str.Append(",");
                    str.Append(key.expireDate);

                    list.Add(str.ToString());
                }
            }
        }
        /// <summary>
        /// Eighteen columns per row, the widest dump: instrument identity, margin and status
        /// fields, then sysCode, instrumentId and exchangeId for the left leg and then for the
        /// right leg, the hot leg's sysCode, and the two trading fields.
        /// </summary>
        public void TblSpreadInstrument_ToStringList(ref List<string> list)
        {
            StringBuilder str = new StringBuilder();
            lock (m_lock)  //锁定
            {
                foreach (var key in m_spread_instrument)
                {
                    str.Clear();
                    str.Append(key.sysCode);
                    str.Append(",");
                    str.Append(key.exchangeId);
                    str.Append(",");
                    str.Append(key.productId);
                    str.Append(",");
                    str.Append(key.instrumentId);
                    str.Append(",");
                    str.Append(key.instrumentName);
                    str.Append(",");
                    str.Append(key.instrumentAbbr);
                    str.Append(",");
                    str.Append(key.isMaxMarginSideAlgorithm);
                    str.Append(",");
                    str.Append(key.endDate);
                    str.Append(",");
                    str.Append(key.status);
                    str.Append(",");
                    str.Append(key.leftLegSysCode);
                    str.Append(",");
                    str.Append(key.leftLegInstrumentId);
                    str.Append(",");
                    str.Append(key.leftLegExchangeId);
                    str.Append(",");
                    str.Append(key.rightLegSysCode);
                    str.Append(",");
                    str.Append(key.rightLegInstrumentId);
                    str.Append(",");
                    str.Append(key.rightLegExchangeId);
                    str.Append(",");
                    str.Append(key.hotLegSysCode);
                    str.Append(",");
                    str.Append(key.isTrading);
                    str.Append(",");
                    str.Append(key.tradingType);

                    list.Add(str.ToString());
                }
            }
        }
        /// <summary>
        /// Nine columns per row, ending with isAtTheMoneyOption.
        /// </summary>
        public void TblFuturesOptions_ToStringList(ref List<string> list)
        {
            StringBuilder str = new StringBuilder();
            lock (m_lock)  //锁定
            {
                foreach (var key in m_futures_options)
                {
                    str.Clear();
                    str.Append(key.sysCode);
                    str.Append(",");
                    str.Append(key.exchangeId);
                    str.Append(",");
                    str.Append(key.productId);
                    str.Append(",");
                    str.Append(key.contractId);
                    str.Append(",");
                    str.Append(key.instrumentId);
                    str.Append(",");
                    str.Append(key.strikePrice);
                    str.Append(",");
                    str.Append(key.optionsType);
                    str.Append(",");
                    str.Append(key.expireDate);
                    str.Append(",");
                    str.Append(key.isAtTheMoneyOption);

                    list.Add(str.ToString());
                }
            }
        }
        /// <summary>
        /// Nine columns per row; priceDecimal and segment are written as stored, before the parsing
        /// and validation that GetPriceDecimal and GetTimeFrame apply to them.
        /// </summary>
        public void TblProduct_ToStringList(ref List<string> list)
        {
            StringBuilder str = new StringBuilder();
            lock (m_lock)  //锁定
            {
                foreach (var key in m_product)
                {
                    str.Clear();
                    str.Append(key.exchangeId);
                    str.Append(",");
                    str.Append(key.productId);
                    str.Append(",");
                    str.Append(key.productName);
                    str.Append(",");
                    str.Append(key.productType);
                    str.Append(",");
                    str.Append(key.productTypeName);
                    str.Append(",");
                    str.Append(key.priceTick);
                    str.Append(",");
                    str.Append(key.priceDecimal);
                    str.Append(",");
                    str.Append(key.volumeMultiple);
                    str.Append(",");
                    str.Append(key.segment);

                    list.Add(str.ToString());
                }
            }
        }

        /// <summary>
        /// Appends the m_instrument rows whose productId is in m_stocklist_productidset, in table
        /// order; before the first Init the set is empty and nothing is added.
        /// </summary>
        public void TblInstrument_FilterStock(ref List<BaseData_instrument> list)
        {
            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument)
                {
                    if (m_stocklist_productidset.Contains(key.productId)) list.Add(key);
                }
            }
        }
        /// <summary>
        /// Appends every sysCode in table order, duplicates included.
        /// </summary>
        public void TblInstrument_GetAllSyscode(ref List<string> list)
        {
            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument)
                {
                    list.Add(key.sysCode);
                }
            }
        }
        /// <summary>
        /// An empty code is rejected without taking the lock; the match is exact and
        /// case-sensitive, and syscode must not be null because its Length is read first.
        /// </summary>
        public bool IsValidSyscode(string syscode)
        {
            if (syscode.Length == 0) return false;

            lock (m_lock)  //锁定
            {
                foreach (var key in m_instrument)
                {
                    if (syscode == key.sysCode)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
