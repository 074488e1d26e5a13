/*
 * Keeps a one-slot-per-minute intraday timeline for each instrument and trading day, and builds
 * and parses the binary frames used to talk to the market server. MarketData creates its minute
 * slots from the trading time frames. Each incoming tick is copied into its slot and its volume
 * change is computed. Gaps are then filled, the running average price is recomputed, and the
 * furthest filled slot is advanced. MarketPool holds one MarketData per instrument-and-day key
 * behind a single static lock, and Init must run for a key before Add accepts data for it. MsgFun
 * reads FTD headers and content fields from byte lists, and wraps protobuf request bodies into
 * content fields, a content header and an outer header that ConvertToBuff writes out byte by byte.
 */
using Com.Syvilor.Ftd.Fields;
using Google.Protobuf;
using MarketLite.Network;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MarketDll.Network
{
    /// <summary>
    /// Minute timeline for one instrument and trading day. Slots are fixed at construction, and
    /// only their contents change afterwards.
    /// </summary>
    class MarketData
    {
        
        /// <summary>
        /// Each frame adds its start time and then every following minute up to, but not including,
        /// its end. Only the last frame's end time is added as a slot. Example: frames 09:30-09:33
        /// and 13:00-13:02 give 09:30, 09:31, 09:32, 13:00, 13:01, 13:02, so 09:33 is not a slot.
        /// </summary>
        public MarketData(List<TradingTimeFrame> list, eMarketType type = eMarketType.STOCK)
        {
            // With no frames the slot list stays empty and m_type keeps its default, so every
            // later Add fails in CopyValue.
            if (list == null || list.Count == 0) return;

            m_type = type;

            List<string> times = new List<string>();
            foreach(TradingTimeFrame x in list)
            {
                times.Add(x.StartTime);
                GenerateTimeArray(x.StartTime, x.EndTime, 1, ref times);
            }
            // Frames run in list order, so this closes the timeline after the final frame only.
            times.Add(list[list.Count - 1].EndTime);

            foreach(string x in times)
            {
                TimeItem item = new TimeItem();
                item.sTime = x;
                m_list.Add(item);
            }
        }

        /// <summary>
        /// Adds num minutes to an "HH:MM" string, carrying into the hour, wrapping the hour past 24
        /// and zero-padding both parts. Example: "23:59" plus 1 gives mplus 1 and hplus 1, which
        /// yields "00:00". When no carry happens the hour text is returned unchanged, so "9:05"
        /// plus 1 gives "9:06". Input without a colon returns an empty string, and non-numeric
        /// parts make int.Parse throw.
        /// </summary>
        private string AddTimeStr(string time, int num)
        {
            string[] array = time.Split(':');
            if(array.Length < 2)
            {
                return "";
            }

            string head = array[0];
            int hnum = int.Parse(head);

            string end = array[1];
            int enum1 = int.Parse(array[1]);

            // mplus is the number of whole hours carried out of the minutes, and hplus is non-zero
            // once the new hour reaches 24.
            int mplus = (enum1 + num) / 60;
            int hplus = (hnum + mplus) / 24;
            if(mplus > 0)
            {
                if(hplus > 0)
                {
                    string temp2 = ((hnum + mplus) % 24).ToString();
                    head = temp2.Length > 1 ? temp2 : "0" + temp2;
                }
                else
                {
                    string temp2 = (hnum + mplus).ToString();
                    head = temp2.Length > 1 ? temp2 : "0" + temp2;
                }

                string temp1 = ((enum1 + num) % 60).ToString();
                end = temp1.Length > 1 ? temp1 : "0" + temp1;
            }
            else
            {
                string temp1 = (enum1 + num).ToString();
                end = temp1.Length > 1 ? temp1 : "0" + temp1;
            }

            return head + ":"+end;
        }
        /// <summary>
        /// Appends every minute after startTime, stepping by offset, until a step equals endTime,
        /// which itself is not appended. The method recurses once per appended minute. A frame
        /// crossing midnight, such as 21:00 to 02:30, wraps through 00:00. If either time fails the
        /// format check, nothing is added.
        /// </summary>
        private void GenerateTimeArray(string startTime, string endTime, int offset, ref List<string> resultArr)
        {
            if (!GCommon.IsStandardTimeHHMM(startTime) || !GCommon.IsStandardTimeHHMM(endTime))
            {
                return;
            }

            string newtime = AddTimeStr(startTime, offset);
            if(newtime == endTime)
            {
                return;
            }

            resultArr.Add(newtime);
            GenerateTimeArray(newtime, endTime, offset, ref resultArr);
        }
        

        /// <summary>
        /// Minute slots in session order. The index of a slot is the position that m_LastValidPos
        /// and ContainsKey refer to.
        /// </summary>
        private List<TimeItem> m_list = new List<TimeItem>();
        /// <summary>
        /// Index of the furthest slot filled with Market or Query data. It stays -1 until the first
        /// such slot, and ToList returns slots only up to this index.
        /// </summary>
        private int m_LastValidPos = -1;
        /// <summary>
        /// Read only by Adjust, to choose which previous-day price fills leading gaps.
        /// </summary>
        private eMarketType m_type = eMarketType.STOCK; //默认为股票市场
        /// <summary>
        /// Linear search that reports the index of the first slot whose time matches key. pos is
        /// left untouched when nothing matches.
        /// </summary>
        private bool ContainsKey(string key,ref int pos)
        {
            int posi = -1;
            foreach(TimeItem item in m_list)
            {
                posi++;
                if(item.sTime == key)
                {
                    pos = posi;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Finds the slot for copy.sTime and writes copy into it. For a Market tick the change is
        /// lVolume minus the preceding slot's lVolume, so volumes are treated as running totals:
        /// 1500 after a slot holding 1200 gives a change of 300. A Market tick for the very first
        /// slot has no predecessor. It is marked MarketInvalid, with its whole volume as the
        /// change, so Add then takes its default branch for it. The state and change are set on the
        /// caller's object before the copy.
        /// </summary>
        private bool CopyValue(TimeItem copy)
        {
            TimeItem last = null;
            foreach(TimeItem item in m_list)
            {
                if(item.sTime == copy.sTime)
                {
                    if(copy.state == TimeItem.eState.Market)
                    {
                        if (last == null)
                        {
                            copy.state = TimeItem.eState.MarketInvalid;
                            copy.lVolumeChange = copy.lVolume;
                        }
                        else
                            copy.lVolumeChange = copy.lVolume - last.lVolume;
                    }
                    item.Copy(copy);

                    return true;
                }
                last = item;
            }

            return false;
        }
        /// <summary>
        /// Moves m_LastValidPos forward only. An earlier key, or a key that is not a slot, leaves
        /// it as it is.
        /// </summary>
        private void SetLastValidKey(string key)
        {
            int pos = -1;
            if (!ContainsKey(key, ref pos)) return;

            if (m_LastValidPos < 0) m_LastValidPos = pos;
            if (pos > m_LastValidPos) m_LastValidPos = pos;
        }

        /// <summary>
        /// Example with m_LastValidPos 5: a key at slot 5 or 6 needs no adjustment, while slot 3 or
        /// slot 8 does. Unknown keys never do, and any known key does before the first valid slot
        /// exists.
        /// </summary>
        private bool NeedAdjust(string key)
        {
            int pos = -1;
            if (!ContainsKey(key, ref pos)) return false;

            if (m_LastValidPos < 0) return true;
            try
            {
                if (pos == m_LastValidPos + 1 || pos == m_LastValidPos) return false;
            }
            catch (Exception ex)
            {
                GCommon.LOG("{行情}内部异常[NeedAdjust]:" + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 校正数据
        /// </summary>
        /// <param name="key"></param>
        private void Adjust(string key)
        {
            // NeedAdjust has already checked that key exists; the second lookup gets its index.
            if (!NeedAdjust(key)) return;

            int pos = -1;
            if (!ContainsKey(key, ref pos)) return;

            try
            {
                // A tick for an earlier minute recomputes the volume changes up to the last valid
                // slot. Slots between them that were never filled first copy the previous slot's
                // values.
                if (pos < m_LastValidPos) //填充前置数据
                {
                    // Runs from the slot after the tick up to the last valid slot, inclusive.
                    for (int i = pos + 1; i <= m_LastValidPos; i++)
                    {
                        if (m_list[i].state != TimeItem.eState.Query && m_list[i].state != TimeItem.eState.Market)
                        {
                            m_list[i].lVolume = m_list[i - 1].lVolume;
                            m_list[i].state = TimeItem.eState.Adjust;
                            m_list[i].dPrice = m_list[i - 1].dPrice;
                            m_list[i].dPreClosePrice = m_list[i - 1].dPreClosePrice;
                            m_list[i].dPreSettlementPrice = m_list[i - 1].dPreSettlementPrice;
                        }
                        // The change is recomputed for every slot in the range, filled or not,
                        // because an earlier slot's volume has just changed. Example: last valid
                        // 09:31 with volume 1500, a tick for 09:29 with volume 1000, and 09:30
                        // empty. Then 09:30 copies 1000 with change 0, and 09:31 gets change 500.
                        m_list[i].lVolumeChange = m_list[i].lVolume - m_list[i - 1].lVolume;
                    }
                }
                else if (pos > m_LastValidPos + 1)  //填充后置数据
                {
                    // Runs when the tick lands two or more slots past the last valid one. With
                    // m_LastValidPos at -1, any key after the first slot lands here.
                    bool IsFind = false;
                    TimeItem value = null;
                    TimeItem firstvalid = null;
                    List<TimeItem> needFillList = new List<TimeItem>();
                    // Scans backwards. It starts collecting at the tick's slot and stops at the
                    // nearest earlier Market or Query slot. Slots already marked Adjust are
                    // collected again, so they are refilled.
                    for (int i = m_list.Count() - 1; i >= 0; i--)
                    {
                        if (m_list[i].sTime == key)
                        {
                            IsFind = true;
                            value = m_list[i];
                        }
                        else if (IsFind)
                        {
                            if (m_list[i].state == TimeItem.eState.Query || m_list[i].state == TimeItem.eState.Market)
                            {
                                firstvalid = m_list[i];
                                break;
                            }
                            needFillList.Add(m_list[i]);
                        }
                    }

                    foreach (var item in needFillList)
                    {
                        // No earlier real data exists, so the gap before the first tick gets zero
                        // volume and the tick's previous-day price.
                        if (firstvalid == null)
                        {
                            item.lVolumeChange = 0;
                            item.lVolume = 0;
                            item.state = TimeItem.eState.Adjust;
                            switch(this.m_type)
                            {
                                // For market types other than these two, dPrice is left as it was.
                                case eMarketType.STOCK:
                                    item.dPrice = value.dPreClosePrice;
                                    break;

                                case eMarketType.CTP:
                                    item.dPrice = value.dPreSettlementPrice;
                                    break;
                            }
                            
                            item.dPreSettlementPrice = value.dPreSettlementPrice;
                            item.dPreClosePrice = value.dPreClosePrice;
                        }
                        else
                        {
                            // Gaps after real data repeat that slot's volume and price, with no
                            // change in volume.
                            item.lVolumeChange = 0;
                            item.lVolume = firstvalid.lVolume;
                            item.state = TimeItem.eState.Adjust;
                            item.dPrice = firstvalid.dPrice;
                            item.dPreClosePrice = firstvalid.dPreClosePrice;
                            item.dPreSettlementPrice = firstvalid.dPreSettlementPrice;
                        }
                    }
                    // CopyValue took the tick's change against the empty slot before it; take it
                    // again against the filled gap.
                    if (firstvalid != null && value.state == TimeItem.eState.Market)
                        value.lVolumeChange = value.lVolume - firstvalid.lVolume;
                }

            }
            catch (Exception ex)
            {
                GCommon.LOG("{行情}内部异常[Adjust]:" + key + ";Error=" + ex.Message);
            }
        }

        /// <summary>
        /// 计算平均线
        /// </summary>
        private void CalAvg()
        {
            // Cumulative mean of dPrice over every slot in list order, including slots beyond the
            // last valid one. Example: prices 10, 12 and 14 give averages 10, 11 and 12.
            double sum = 0;
            int count = 0;
            foreach(TimeItem item in m_list)
            {
                count++;
                sum += item.dPrice;

                item.dAvgPrice = sum / count;
            }
        }

        /// <summary>
        /// Order matters. CopyValue first stores the tick. Adjust then compares its slot with the
        /// last valid index from before this tick. SetLastValidKey runs last, because moving the
        /// index first would make NeedAdjust see the tick's own slot and skip the fill. Returns
        /// true whenever the slot was found, even if the state is then logged as invalid.
        /// </summary>
        public bool Add(string key, TimeItem value)
        {
            // Slot keys are "HH:MM", so a longer time such as "09:31:27" is cut to "09:31".
            if (key.Length < 5)                         //小于标准时间格式
            {
                return false;
            }
            else if (key.Length > 5)                    //大于标准时间格式，只保留前面
            {
                key = key.Substring(0, 5);
            }
            // Overwrites the caller's sTime so that CopyValue matches on the trimmed key.
            value.sTime = key;                          //以确保时间key的准确性
            if (!CopyValue(value))
            {
                GCommon.LOG("{行情}无效数据:" + value.sTime);
                return false;
            }


            switch (value.state)
            {
                // Init and any state other than Market or Query are still stored by CopyValue, but
                // they do not trigger a fill, an average or an index move.
                case TimeItem.eState.Init:
                    GCommon.LOG("{行情}无效状态:" + value.state);
                    break;
                case TimeItem.eState.Market:
                    Adjust(key);
                    CalAvg();
                    SetLastValidKey(key);

                    break;
                case TimeItem.eState.Query:
                    Adjust(key);
                    CalAvg();
                    SetLastValidKey(key);
                    break;
                default:
                    GCommon.LOG("{行情}无效状态:" + value.state);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Appends slots 0 through m_LastValidPos, in order, as new TimeItem objects built from
        /// each slot. Adds nothing before the first valid slot, and slots after the last valid one
        /// are never returned.
        /// </summary>
        public void ToList(ref List<TimeItem> list)
        {
            if (m_LastValidPos < 0) return ;

            int count = m_list.Count();
            for(int i = 0; i < count; i++)
            {
                TimeItem newitem = new TimeItem(m_list[i]);
                list.Add(newitem);

                if(m_LastValidPos == i)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// sTime must be in "HH:MM" form to match a slot. one must already be an object, because
        /// the slot is copied into it.
        /// </summary>
        public bool GetOne(string sTime, ref TimeItem one)
        {
            foreach(TimeItem item in m_list)
            {
                if(item.sTime == sTime)
                {
                    one.Copy(item);
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Registry of MarketData timelines keyed by GCommon.GenerateKey_InstrumentAndTradingDay.
    /// </summary>
    class MarketPool
    {
        /// <summary>
        /// Static, so every MarketPool instance shares this one lock, while each instance has its
        /// own m_data.
        /// </summary>
        static private readonly object m_lock = new object();

        /// <summary>
        /// Calling Init again for an existing key does nothing, so it can safely be called before
        /// every subscription. The slots come from the instrument's trading time frames at the time
        /// of the call.
        /// </summary>
        public void Init(string instrumentID, string tradingday, eMarketType type = eMarketType.STOCK)
        {
            string instrumentidAndtradingday = GCommon.GenerateKey_InstrumentAndTradingDay(instrumentID, tradingday);
            lock (m_lock)
            {
                if (m_data.ContainsKey(instrumentidAndtradingday)) return;

                List<TradingTimeFrame> frames = GCommon.BaseData_GetTimeFrame(instrumentID);
                MarketData data = new MarketData(frames, type);
                m_data.Add(instrumentidAndtradingday, data);
                GCommon.LOG("{行情}预初始化成功:" + instrumentidAndtradingday);
                return;
            }
        }

        /// <summary>
        /// Time and price checks run outside the lock. Prices at or below 0.00001 are rejected. The
        /// value's own sTime is passed on as the key, and MarketData.Add trims it to "HH:MM".
        /// </summary>
        public bool Add(string instrumentID,string tradingday,  TimeItem value)
        {
            string key = GCommon.GenerateKey_InstrumentAndTradingDay(instrumentID, tradingday);

            if (!GCommon.IsStandardTime(value.sTime))
            {
                GCommon.LOG("{行情}非标准时间:" + value.sTime);
                return false;
            }

            if (value.dPrice <= 0.00001)
            {
                GCommon.LOG("{行情}无效价格:" + value.dPrice + ";" + value.sTime + ";" + instrumentID);
                return false;
            }

            lock (m_lock)
            {
                if (m_data.ContainsKey(key))
                {
                    return m_data[key].Add(value.sTime, value);
                }

                // Ticks for a key that Init never created are rejected rather than creating a
                // timeline.
                GCommon.LOG("{行情}未预初始化:" + key );
                return false;
            }            
        }

        /// <summary>
        /// On a miss, whether the key is unknown or the time has no slot, one is left unchanged and
        /// false is returned.
        /// </summary>
        public bool GetOne(string instrumentidAndtradingday, string sTime, ref TimeItem one)
        {
            lock (m_lock)
            {
                if (m_data.ContainsKey(instrumentidAndtradingday))
                {
                    return m_data[instrumentidAndtradingday].GetOne(sTime, ref one) ? true : false;
                }
                else
                {
                    return false;
                }                
            }
        }

        /// <summary>
        /// Returns an empty list for an unknown key or before any valid tick. The list holds new
        /// TimeItem objects, so the caller can use it after the lock is released.
        /// </summary>
        public List<TimeItem> Get(string instrumentidAndtradingday)
        {
            List<TimeItem> list = new List<TimeItem>();
            lock (m_lock)
            {
                if (m_data.ContainsKey(instrumentidAndtradingday))
                {
                    MarketData data = m_data[instrumentidAndtradingday];
                    data.ToList(ref list);
                }
            }

            return list;
        }

        /// <summary>
        /// One timeline per instrument-and-day key, read and written only under m_lock.
        /// </summary>
        private Dictionary<string, MarketData> m_data = new Dictionary<string, MarketData>();
    }

    /// <summary>
    /// Static helpers for the FTD wire format. The Parse methods read fields out of byte lists, and
    /// the Build methods produce complete frames through ConvertToBuff.
    /// </summary>
    internal class MsgFun
    {
        /// <summary>
        /// The sum is negative only if a parsed length came out negative; any other header passes.
        /// </summary>
        static public bool ValidHead(ref FtdHeader head)
        {
            if (head.exHeaderLength + head.contentLength < 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Accepts only the four known chain values and at least one field. The content header's
        /// declared body length plus the content header length must equal the outer header's
        /// content length.
        /// </summary>
        static public bool ValidFTDCHead(ref FtdContentHeader ftdcHead, ref FtdHeader ftdHeader)
        {
            switch(ftdcHead.chain)
            {
                case eFtdcHeadChain.Single:    //{ 0x53, 0x00, 0x53, 0x53, 0x43, 0x00, 0x00, 0x00 }
                case eFtdcHeadChain.First:    //{ 0x46, 0x00, 0x46, 0x46, 0x43, 0x00, 0x00, 0x00 }
                case eFtdcHeadChain.Middle:    //{ 0x43, 0x00, 0x43, 0x43, 0x43, 0x00, 0x00, 0x00 }
                case eFtdcHeadChain.Last:    //{ 0x4c, 0x00, 0x4c, 0x4c, 0x43, 0x00, 0x00, 0x00 }
                    break;
                default:
                    return false;
            }

            if (ftdcHead.fieldCount <= 0)
                return false;

            if ((ftdcHead.FTDCContentLength + ConstValue.FTDC_HEADER_LENGTH) != ftdHeader.contentLength)
            {                
                return false;
            }

            return true;
        }
        /// <summary>
        /// Reads the type from byte 0, the extended header length from byte 1, and a 16-bit content
        /// length starting at byte 2. The bytes are not removed, so the caller must drop the header
        /// before parsing what follows.
        /// </summary>
        static public bool ParseHead(ref List<byte> buff, ref FtdHeader head)
        {
            if (buff.Count() < ConstValue.FTD_HEADER_LENGTH)
            {
                return false;
            }

            head.type = buff[0];
            head.exHeaderLength = buff[1];
            head.contentLength = Endian.NetToShort16(buff.ToArray(), 2);
            return true;
        }
        /// <summary>
        /// buff must begin at the content header. This method reads 22 bytes: version, type,
        /// unknown and chain as single bytes, then 16-bit sequenceSeries at 4, 32-bit transactionId
        /// at 6, 32-bit sequenceNumber at 10, 16-bit fieldCount at 14, 16-bit FTDCContentLength at
        /// 16, and 32-bit requestId at 18. It removes nothing, and it fails if buff holds fewer
        /// bytes than the outer content length.
        /// </summary>
        static public bool ParseFTDCHead(ref List<byte> buff, ref FtdHeader ftdHeader, ref FtdContentHeader cHeader)
        {
            if (ftdHeader.contentLength < ConstValue.FTDC_HEADER_LENGTH || (buff.Count() < ftdHeader.contentLength))
                return false;

            cHeader.version = buff[0];
            cHeader.type = buff[1];
            cHeader.unknown = buff[2];
            cHeader.chain = buff[3];
            cHeader.sequenceSeries = Endian.NetToShort16(buff.ToArray(), 4);
            cHeader.transactionId = Endian.NetToInt32(buff.ToArray(), 6);
            cHeader.sequenceNumber = Endian.NetToInt32(buff.ToArray(), 10);
            cHeader.fieldCount = Endian.NetToShort16(buff.ToArray(), 14);
            cHeader.FTDCContentLength = Endian.NetToShort16(buff.ToArray(), 16);
            cHeader.requestId = Endian.NetToInt32(buff.ToArray(), 18);

            return true;
        }
        /// <summary>
        /// buff must begin at the first field. Each field is a 16-bit id and a 16-bit length
        /// followed by that many data bytes, and each parsed field is removed from the front of
        /// buff. Success needs exactly fieldCount fields and at least one of them. Fields parsed
        /// before a failure stay in the caller's list.
        /// </summary>
        static public bool ParseContentFields(ref FtdContentHeader cHeader, ref List<byte> buff, ref List<FtdContentField> fields)
        {
            for(int i = 0; i < cHeader.fieldCount; i++)
            {
                if(buff.Count() < ConstValue.FTDC_FIELDHEADER_LENGTH)
                {
                    GCommon.LOG("ParseContentFields Error1:"+buff.Count().ToString());
                    // A short buffer stops the loop, and the count check at the end then returns
                    // false.
                    break;
                }
                    

                FtdContentField field = new FtdContentField();
                field.fieldId = Endian.NetToShort16(buff.ToArray(), 0);
                field.fieldLength = Endian.NetToShort16(buff.ToArray(), 2);

                // Data is copied only when the whole field is present. A negative length, or data
                // running past the buffer, falls to the error branch.
                if (field.fieldLength > 0 && !(buff.Count() < ConstValue.FTDC_FIELDHEADER_LENGTH + field.fieldLength))   //非长度0的消息
                {
                    field.data = new byte[field.fieldLength];
                    Array.Copy(buff.ToArray(), ConstValue.FTDC_FIELDHEADER_LENGTH, field.data, 0, field.fieldLength);
                }
                else if (field.fieldLength == 0)  //长度为0的消息
                {
                    field.data = new byte[0];
                }
                else
                {
                    GCommon.LOG("ParseContentFields Error2:" + cHeader.transactionId + ";" + cHeader.requestId + ";" + field.fieldLength + ";" + field.fieldId + ";" + buff.Count());
                    return false;
                }

                fields.Add(field);
                buff.RemoveRange(0, ConstValue.FTDC_FIELDHEADER_LENGTH + field.fieldLength);
            }


            return ((cHeader.fieldCount == fields.Count()) && (fields.Count() > 0));
        }
        /// <summary>
        /// Writes the outer header, then each extended-header tag as tag byte, length byte and
        /// data, then the content header and fields. A null header starts from a fresh None-type
        /// header. The extended length is the sum of per-tag header and data lengths, kept to its
        /// low byte. The content length is the content header length plus its declared body length.
        /// </summary>
        static private byte[] ConvertToBuff(FtdHeader header, FtdExHeader ftdExHeader, FtdContentMessage ftdContentMessage)
        {
            FtdHeader head = new FtdHeader(eFTDType.None);
            if (header != null)
                head = header;
            if (ftdExHeader == null)
                head.exHeaderLength = 0;
            else
            {
                int length = 0;
                for(int i = 0;i< ftdExHeader.tags.Length;i++)
                {
                    length += ConstValue.FTD_EXHEADER_LENGTH + ftdExHeader.tags[i].length;
                }
                head.exHeaderLength = (byte)(length & 0x00FF);
            }            
            if(ftdContentMessage == null)
            {
                head.contentLength = 0;
            }
            else
            {
                head.contentLength += ConstValue.FTDC_HEADER_LENGTH;
                head.contentLength += ftdContentMessage.ftdContentHeader.FTDCContentLength;
            }

            int fullLength = ConstValue.FTD_HEADER_LENGTH + head.exHeaderLength + head.contentLength;
            

            List<byte> data = new List<byte>(0);
            data.Add(head.type);
            data.Add(head.exHeaderLength);
            data.AddRange( Endian.Short16ToNet(head.contentLength));
            if (head.exHeaderLength != 0)
            {
                for (int i = 0; i < ftdExHeader.tags.Length; i++)
                {
                    data.Add(ftdExHeader.tags[i].tag);
                    data.Add(ftdExHeader.tags[i].length);
                    data.AddRange(ftdExHeader.tags[i].data);
                }
            }

            // Catches tags whose data length differs from their declared length. The frame is
            // dropped as an empty array.
            if (data.Count() != (ConstValue.FTD_HEADER_LENGTH + head.exHeaderLength))
            {
                GCommon.LOG("ConvertToBuff1 Error:" + data.Count() +";" + head.exHeaderLength);
                return new byte[0];
            }

            if (head.contentLength != 0)
            {
                data.Add(ftdContentMessage.ftdContentHeader.version);
                data.Add(ftdContentMessage.ftdContentHeader.type);
                data.Add(ftdContentMessage.ftdContentHeader.unknown);
                data.Add(ftdContentMessage.ftdContentHeader.chain);
                data.AddRange(Endian.Short16ToNet(ftdContentMessage.ftdContentHeader.sequenceSeries));
                data.AddRange(Endian.Int32ToNet(ftdContentMessage.ftdContentHeader.transactionId));
                data.AddRange(Endian.Int32ToNet(ftdContentMessage.ftdContentHeader.sequenceNumber));
                data.AddRange(Endian.Short16ToNet(ftdContentMessage.ftdContentHeader.fieldCount));
                data.AddRange(Endian.Short16ToNet(ftdContentMessage.ftdContentHeader.FTDCContentLength));
                data.AddRange(Endian.Int32ToNet(ftdContentMessage.ftdContentHeader.requestId));

                for (int i = 0; i < ftdContentMessage.ftdContent.fields.Length; i++)
                {
                    data.AddRange(Endian.Short16ToNet(ftdContentMessage.ftdContent.fields[i].fieldId));
                    data.AddRange(Endian.Short16ToNet(ftdContentMessage.ftdContent.fields[i].fieldLength));
                    data.AddRange(ftdContentMessage.ftdContent.fields[i].data);
                }
            }

            // Catches fields whose data, or whose sum, differs from the declared
            // FTDCContentLength.
            if(data.Count() != fullLength)
            {
                GCommon.LOG("ConvertToBuff2 Error:" + data.Count() + ";" + head.exHeaderLength + ";" + head.contentLength);
                return new byte[0];
            }

            return data.ToArray();
        }
        /// <summary>
        /// Example: fields of 10 and 6 data bytes give two field headers plus 16.
        /// </summary>
        static private int CalculateFTDCContentLength(FtdContentField[] fields)
        {
            int length = 0;
            for (int i = 0; i < fields.Length; i++)
            {
                length += ConstValue.FTDC_FIELDHEADER_LENGTH + fields[i].fieldLength;
            }
            return length;
        }        

        /// <summary>
        /// A frame with no content, made of the outer header plus one KeepAlive tag in the extended
        /// header.
        /// </summary>
        static public byte[] Build_HeartBeat()
        {
            FtdHeader ftdHeader = new FtdHeader(eFTDType.None);
            FtdExHeaderTag tag = new FtdExHeaderTag(eFTDTag.KeepAlive);
            FtdExHeader ftdExHeader = new FtdExHeader(0x01);
            ftdExHeader.tags[0] = tag;
            return ConvertToBuff(ftdHeader, ftdExHeader,null);
        }

        /// <summary>
        /// Sends a login field with none of its properties set. Only nRequestID varies between
        /// calls.
        /// </summary>
        static public byte[] Build_UserLogin(int nRequestID)
        {
            #region Protobuffer格式数据组织第一部分1

            FtdcReqUserLoginField loginField = new FtdcReqUserLoginField();
            // CalculateSize sizes the array exactly, so WriteTo fills it completely, and disposing
            // the stream flushes it.
            byte[] body = new byte[loginField.CalculateSize()];
            using (CodedOutputStream output = new CodedOutputStream(body))
            {
                loginField.WriteTo(output);
            }
            FtdContentField field = new FtdContentField();
            field.fieldId = (short)FieldIDs.ReqUserLogin;
            // The protobuf size is stored as a 16-bit length, the same width that
            // ParseContentFields reads back.
            field.fieldLength = (short)body.Length;
            field.data = body;

            FtdContent content = new FtdContent(0x01);
            content.fields[0] = field;

            FtdContentHeader header = new FtdContentHeader();
            header.version = 0x01;
            header.chain = eFtdcHeadChain.Last; //L
            header.sequenceSeries = 0x00;
            header.transactionId = 0x3000;
            header.sequenceNumber = 0x00;
            header.fieldCount = (short)content.fields.Length;
            header.FTDCContentLength = (short)CalculateFTDCContentLength(content.fields);
            header.requestId = nRequestID;

            FtdContentMessage message = new FtdContentMessage();
            message.ftdContentHeader = header;
            message.ftdContent = content;

            #endregion

            // Passing a null header and a null extended header gives a frame with no tags, whose
            // lengths are computed in ConvertToBuff.
            return ConvertToBuff(null, null, message);

        }

        /// <summary>
        /// Requests K-line data between two timestamps. Here, as in the other query builders, the
        /// transaction id reuses the field id.
        /// </summary>
        static public byte[] Build_QryKDataByTime(int nRequestID,string instrumentId,eKDataType kdatatype, long fromtime,long totime)
        {
            #region Protobuffer格式数据组织第一部分2

            FtdcReqQryKdataField Kdata = new FtdcReqQryKdataField();
            Kdata.InstrumentID = instrumentId;
            Kdata.FromTime = fromtime;
            Kdata.ToTime = totime;
            Kdata.KType = (int)kdatatype;
            byte[] body = new byte[Kdata.CalculateSize()];
            using (CodedOutputStream output = new CodedOutputStream(body))
            {
                Kdata.WriteTo(output);
            }
            FtdContentField field = new FtdContentField();
            field.fieldId = (short)FieldIDs.ReqQryKdata;                 //0x5001 -> 20481
            field.fieldLength = (short)body.Length;
            field.data = body;

            FtdContent content = new FtdContent(0x01);
            content.fields[0] = field;

            FtdContentHeader header = new FtdContentHeader();
            header.version = 0x01;
            header.chain = eFtdcHeadChain.Last; //L
            header.sequenceSeries = 0x00;
            header.transactionId = (int)FieldIDs.ReqQryKdata;
            header.sequenceNumber = 0x00;
            header.fieldCount = (short)content.fields.Length;
            header.FTDCContentLength = (short)CalculateFTDCContentLength(content.fields);
            header.requestId = nRequestID;

            FtdContentMessage message = new FtdContentMessage();
            message.ftdContentHeader = header;
            message.ftdContent = content;

            #endregion

            return ConvertToBuff(null, null, message);
        }

        static public byte[] Build_QryKDataByCount(int nRequestID, string instrumentId, eKDataType kdatatype,int count)
        {
            #region Protobuffer格式数据组织第一部分2

            FtdcReqQryKdataByCountField Kdata = new FtdcReqQryKdataByCountField();
            Kdata.InstrumentID = instrumentId;
            // The query starts from the value GCommon.GetTimeStamp returns when the frame is
            // built, so the frame depends on when it is built.
            Kdata.FromTime = GCommon.GetTimeStamp();
            Kdata.Count = count;
            Kdata.KType = (int)kdatatype;
            byte[] body = new byte[Kdata.CalculateSize()];
            using (CodedOutputStream output = new CodedOutputStream(body))
            {
                Kdata.WriteTo(output);
            }
            FtdContentField field = new FtdContentField();
            field.fieldId = (short)FieldIDs.ReqQryKdataByCount;                 //0x5002 -> 20482
            field.fieldLength = (short)body.Length;
            field.data = body;

            FtdContent content = new FtdContent(0x01);
            content.fields[0] = field;

            FtdContentHeader header = new FtdContentHeader();
            header.version = 0x01;
            header.chain = eFtdcHeadChain.Last; //L
            header.sequenceSeries = 0x00;
            header.transactionId = (int)FieldIDs.ReqQryKdataByCount;
            header.sequenceNumber = 0x00;
            header.fieldCount = (short)content.fields.Length;
            header.FTDCContentLength = (short)CalculateFTDCContentLength(content.fields);
            header.requestId = nRequestID;

            FtdContentMessage message = new FtdContentMessage();
            message.ftdContentHeader = header;
            message.ftdContent = content;

            #endregion

            return ConvertToBuff(null, null, message);
        }
        
        /// <summary>
        /// Single-field timeline query for an explicit range. The public overload below works out
        /// the range.
        /// </summary>
        static private byte[] Build_QryTimeLine(int nRequestID, string instrumentId, long fromtime, long totime)
        {
            #region Protobuffer格式数据组织第一部分3

            FtdcReqQryTimeLineField timeline = new FtdcReqQryTimeLineField();
            timeline.InstrumentID = instrumentId;
            timeline.FromTime = fromtime;
            timeline.ToTime = totime;
            byte[] body = new byte[timeline.CalculateSize()];
            using (CodedOutputStream output = new CodedOutputStream(body))
            {
                timeline.WriteTo(output);
            }
            FtdContentField field = new FtdContentField();
            field.fieldId = (short)FieldIDs.ReqQryTimeline;                 //0x5004 -> 20484
            field.fieldLength = (short)body.Length;
            field.data = body;

            FtdContent content = new FtdContent(0x01);
            content.fields[0] = field;

            FtdContentHeader header = new FtdContentHeader();
            header.version = 0x01;
            header.chain = eFtdcHeadChain.Last; //L
            header.sequenceSeries = 0x00;
            header.transactionId = (int)FieldIDs.ReqQryTimeline;
            header.sequenceNumber = 0x00;
            header.fieldCount = (short)content.fields.Length;
            header.FTDCContentLength = (short)CalculateFTDCContentLength(content.fields);
            header.requestId = nRequestID;

            FtdContentMessage message = new FtdContentMessage();
            message.ftdContentHeader = header;
            message.ftdContent = content;

            #endregion

            return ConvertToBuff(null, null, message);
        }
        /// <summary>
        /// Fallback range. Ids containing ".SH" or ".SZ", in any case, run from 09:30:00 to
        /// 15:00:01 on the trading day. Any other id runs from 20:00 on the previous trading day to
        /// 16:00:01 on the trading day.
        /// </summary>
        static private byte[] Build_QryTimeLine_Default(int reqid, string instrumentId)
        {
            AllTradingDays tradingday = GCommon.BaseData_GetAllTradingDay(instrumentId);

            long fromtime;
            long totime;
            if (instrumentId.ToUpper().Contains(".SH") || instrumentId.ToUpper().Contains(".SZ"))
            {//查询开市时间到收市时间，根据股票市场时间划分
                fromtime = GCommon.GetTimeStamp_BJ(tradingday.tradingday.Year, tradingday.tradingday.Month, tradingday.tradingday.Day, 9, 30, 0, 0);
                totime = GCommon.GetTimeStamp_BJ(tradingday.tradingday.Year, tradingday.tradingday.Month, tradingday.tradingday.Day, 15, 0, 1, 0);
            }
            else
            {//查询20:00开始时间到下一日16:00，根据期货交易市场时间划分
                fromtime = GCommon.GetTimeStamp_BJ(tradingday.preTradingday.Year, tradingday.preTradingday.Month, tradingday.preTradingday.Day, 20, 0, 0, 0);
                totime = GCommon.GetTimeStamp_BJ(tradingday.tradingday.Year, tradingday.tradingday.Month, tradingday.tradingday.Day, 16, 0, 1, 0);
            }

            return Build_QryTimeLine(reqid, instrumentId, fromtime, totime);
        }

        /// <summary>
        /// Sets tradingday to the text of the instrument's trading-day info, then builds the query
        /// range from the raw time frames. The frames are split on '$'. The first piece is taken as
        /// the session start and the last as the session end, with one extra second on the end.
        /// Malformed frames or a parse exception fall back to Build_QryTimeLine_Default.
        /// </summary>
        static public byte[] Build_QryTimeLine(int reqid, string instrumentId, ref string tradingday)
        {
            AllTradingDays tdTimeInfo = GCommon.BaseData_GetAllTradingDay(instrumentId);
            tradingday = tdTimeInfo.ToString();

            var frames = GCommon.BaseData_GetTimeFrame_Raw(instrumentId).Split('$');
            if(frames.Length >= 2 && GCommon.IsStandardTimeHHMM(frames[0]) && GCommon.IsStandardTimeHHMM(frames[frames.Length-1]))
            {//默认设置为交易时间段
                try
                {
                    string[] aSTime = frames[0].Split(':');
                    string[] aETime = frames[frames.Length - 1].Split(':');
                    if (aSTime.Length == 2 && aETime.Length == 2)
                    {
                        //根据交易日期和交易开始时间计算得到时间戳
                        long fromtime;
                        // Compares only the hour text with "17:00" as strings. "18" through "23"
                        // sort after it and start on the previous trading day, so "21:00" uses the
                        // previous day. "17" and earlier hours, such as "09", use the trading day
                        // itself.
                        if (string.Compare(aSTime[0],"17:00") > 0)
                        {
                            //17:00之后开盘的交易对象有当天夜盘（非期货对象，如纸白银）与上一交易日日盘（期货对象，如sc1909）之分
                            //日盘且交易日期是当日（非期货对象，如纸白银）
                            fromtime = GCommon.GetTimeStamp_BJ(tdTimeInfo.preTradingday.Year, tdTimeInfo.preTradingday.Month, tdTimeInfo.preTradingday.Day, int.Parse(aSTime[0]), int.Parse(aSTime[1]), 0, 0);
                        }
                        else
                        {
                            fromtime = GCommon.GetTimeStamp_BJ(tdTimeInfo.tradingday.Year, tdTimeInfo.tradingday.Month, tdTimeInfo.tradingday.Day, int.Parse(aSTime[0]), int.Parse(aSTime[1]), 0, 0);
                        }
                        //根据交易日期和交易收盘时间计算得到时间戳
                        long totime = GCommon.GetTimeStamp_BJ(tdTimeInfo.tradingday.Year, tdTimeInfo.tradingday.Month, tdTimeInfo.tradingday.Day, int.Parse(aETime[0]), int.Parse(aETime[1]), 1, 0);

                        return Build_QryTimeLine(reqid, instrumentId, fromtime, totime);
                    }
                    else
                    {
                        return Build_QryTimeLine_Default(reqid, instrumentId);
                    }
                }
                catch(Exception)
                {
                    return Build_QryTimeLine_Default(reqid, instrumentId);
                }
            }
            else
            {
                return Build_QryTimeLine_Default(reqid, instrumentId);
            }
        }

        /// <summary>
        /// Wraps a single id so it goes through the list overload.
        /// </summary>
        static public byte[] Build_Subscribe(int nRequestID, string instrumentID)
        {
            List<string> list = new List<string>();
            list.Add(instrumentID);
            return Build_Subscribe(nRequestID, list);
        }
        /// <summary>
        /// Builds one instrument field per id in a single content message with one header. An empty
        /// list gives an empty array instead of a frame.
        /// </summary>
        static public byte[] Build_Subscribe(int nRequestID,List<string> instrumentArray)
        {
            if (instrumentArray.Count() == 0)
                return new byte[0];

            FtdContent content = new FtdContent(instrumentArray.Count());

            for(int i = 0;i<instrumentArray.Count();i++)
            {
                #region Protobuffer格式数据组织第一部分3

                FtdcSpecificInstrumentField inst = new FtdcSpecificInstrumentField();
                inst.InstrumentID = instrumentArray[i];
                byte[] body = new byte[inst.CalculateSize()];
                using (CodedOutputStream output = new CodedOutputStream(body))
                {
                    inst.WriteTo(output);
                }
                FtdContentField field = new FtdContentField();
                field.fieldId = (short)eFieldId.TRADE_FIELDID_SPECIFICINSTRUMENTFIELD; //0x2441 -> 9281 订阅合约消息
                field.fieldLength = (short)body.Length;
                field.data = body;

                content.fields[i] = field;

                #endregion
            }
            

            FtdContentHeader header = new FtdContentHeader();
            header.version = 0x01;
            header.chain = eFtdcHeadChain.Last; //L
            header.sequenceSeries = 0x00;
            header.transactionId = (int)FieldIDs.SubscribeMarketData;
            header.sequenceNumber = 0x00;
            header.fieldCount = (short)content.fields.Length;
            header.FTDCContentLength = (short)CalculateFTDCContentLength(content.fields);
            header.requestId = nRequestID;

            FtdContentMessage message = new FtdContentMessage();
            message.ftdContentHeader = header;
            message.ftdContent = content;

            return ConvertToBuff(null, null, message);
        }

        /// <summary>
        /// Wraps a single id so it goes through the list overload.
        /// </summary>
        static public byte[] Build_UnSubscribe(int nRequestID,string instrumentID)
        {
            List<string> list = new List<string>();
            list.Add(instrumentID);
            return Build_UnSubscribe(nRequestID, list);
        }
        /// <summary>
        /// Same layout as Build_Subscribe; only the transaction id in the header differs.
        /// </summary>
        static public byte[] Build_UnSubscribe(int nRequestID, List<string> instrumentArray)
        {
            if (instrumentArray.Count() == 0)
                return new byte[0];

            FtdContent content = new FtdContent(instrumentArray.Count());

            for (int i = 0; i < instrumentArray.Count(); i++)
            {
                #region Protobuffer格式数据组织第一部分3

                FtdcSpecificInstrumentField inst = new FtdcSpecificInstrumentField();
                inst.InstrumentID = instrumentArray[i];
                byte[] body = new byte[inst.CalculateSize()];
                using (CodedOutputStream output = new CodedOutputStream(body))
                {
                    inst.WriteTo(output);
                }
                FtdContentField field = new FtdContentField();
                field.fieldId = (short)eFieldId.TRADE_FIELDID_SPECIFICINSTRUMENTFIELD; //0x2441 -> 9281 订阅合约消息
                field.fieldLength = (short)body.Length;
                field.data = body;

                content.fields[i] = field;

                #endregion
            }

            FtdContentHeader header = new FtdContentHeader();
            header.version = 0x01;
            header.chain = eFtdcHeadChain.Last; //L
            header.sequenceSeries = 0x00;
            header.transactionId = (int)FieldIDs.UnSubscribeMarketData;
            header.sequenceNumber = 0x00;
            header.fieldCount = (short)content.fields.Length;
            header.FTDCContentLength = (short)CalculateFTDCContentLength(content.fields);
            header.requestId = nRequestID;

            FtdContentMessage message = new FtdContentMessage();
            message.ftdContentHeader = header;
            message.ftdContent = content;

            return ConvertToBuff(null, null, message);
        }
    }
}
