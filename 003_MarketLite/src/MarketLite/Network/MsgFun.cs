/*
 * Encodes and decodes the binary frames exchanged with the market server: a 4-byte FTD header,
 * optional extended-header tags, then an FTDC block made of a 22-byte header and a run of
 * id/length/data fields. The Parse and Valid methods read one frame step by step from a byte list
 * the caller owns, and ParseContentFields consumes the field bytes it reads. The Build methods
 * fill the same structures, protobuf-encode request bodies into content fields and pass them to
 * ConvertToBuff. ConvertToBuff lays out the bytes in the order the parsers read them. A
 * zero-length byte array stands for a failed or empty build.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Com.Syvilor.Ftd.Fields;
using Google.Protobuf;

namespace MarketLite.Network
{
    /// <summary>
    /// Every method is static, and the only data the class keeps are the two constants below.
    /// </summary>
    class MsgFun
    {
        /// <summary>
        /// Used as the transaction code of the login request, while the query and subscribe
        /// requests take their transaction code from a FieldIDs value.
        /// </summary>
        private const int UserLoginTransactionId = 12288;
        /// <summary>
        /// Field id given to each instrument field in subscribe and unsubscribe requests, in place
        /// of a FieldIDs value.
        /// </summary>
        private const short SpecificInstrumentFieldId = 9281;

        /// <summary>
        /// Checks only that the declared extension and content lengths don't sum to a negative
        /// value. exHeaderLength is a byte, so only a negative contentLength can fail it:
        /// exHeaderLength 10 with contentLength -300 gives -290 and returns false.
        /// </summary>
        public static bool ValidHead(ref FtdHeader head)
        {
            if (head.exHeaderLength + head.contentLength < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts an FTDC header only when three things hold: its chain byte is one of the four
        /// eFtdcHeadChain values, it declares at least one field, and its content length plus the
        /// 22-byte FTDC header equals the FTD header's content length. Example: one field with 10
        /// data bytes gives FTDCContentLength 4 + 10 = 14, so the FTD header must carry 36.
        /// </summary>
        public static bool ValidFTDCHead(ref FtdContentHeader ftdcHead, ref FtdHeader ftdHeader)
        {
            switch (ftdcHead.chain)
            {
                case eFtdcHeadChain.Single:
                case eFtdcHeadChain.First:
                case eFtdcHeadChain.Middle:
                case eFtdcHeadChain.Last:
                    break;
                default:
                    return false;
            }

            if (ftdcHead.fieldCount <= 0)
            {
                return false;
            }

            if (ftdcHead.FTDCContentLength + ConstValue.FTDC_HEADER_LENGTH != ftdHeader.contentLength)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Reads the 4-byte FTD header from the start of buff without removing anything. Byte 0 is
        /// the type, byte 1 the extension length, and bytes 2-3 the content length, decoded by
        /// Endian.NetToShort16. With fewer than 4 bytes it returns false and leaves head untouched,
        /// so the caller can wait for more data.
        /// </summary>
        public static bool ParseHead(ref List<byte> buff,ref FtdHeader head )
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
        /// Reads the header at index 0, so buff must already start at the FTDC header, past the FTD
        /// header and extension bytes. It won't read until the whole content declared by the FTD
        /// header is buffered, which also guarantees the 22 header bytes exist. Nothing is removed
        /// from buff. Offsets: version 0, type 1, unknown 2, chain 3, sequenceSeries 4,
        /// transactionId 6, sequenceNumber 10, fieldCount 14, FTDCContentLength 16, requestId 18.
        /// </summary>
        public static bool ParseFTDCHead(ref List<byte> buff, ref FtdHeader ftdHeader, ref FtdContentHeader cHeader)
        {
            if (ftdHeader.contentLength < ConstValue.FTDC_HEADER_LENGTH || buff.Count() < ftdHeader.contentLength)
            {//数据不足
                return false;
            }

            cHeader.version = buff[0];
            cHeader.type = buff[1];
            cHeader.unknown = buff[2];
            cHeader.chain = buff[3];
            cHeader.sequenceSeries = Endian.NetToShort16(buff.ToArray(), 4);
            cHeader.transactionId = Endian.NetToInt32(buff.ToArray(), 6);
            cHeader.sequenceNumber = Endian.NetToInt32(buff.ToArray(), 10);
            cHeader.fieldCount = Endian.NetToShort16(buff.ToArray(), 14);
            cHeader.FTDCContentLength = Endian.NetToShort16(buff.ToArray(), 16);
            cHeader.requestId= Endian.NetToInt32(buff.ToArray(), 18);
            return true;
        }

        /// <summary>
        /// Reads fieldCount fields from the front of buff, which must start at the first field.
        /// Each field's 4 header bytes and data are removed as it goes, and the field is appended
        /// to fields. A zero-length field gets an empty data array. A negative length, or data
        /// running past the buffered bytes, logs and returns false at once, leaving buff partly
        /// consumed.
        /// </summary>
        public static bool ParseContentFields(ref FtdContentHeader cHeader,ref List<byte> buff, ref List<FtdContentField> fields)
        {
            for (int i=0;i< cHeader.fieldCount; ++i)
            {
                // Fewer than 4 bytes left ends the loop early; the count check at the end then
                // turns this into a false result.
                if(buff.Count() < ConstValue.FTDC_FIELDHEADER_LENGTH)
                {
                    GCommon.LOG("ParseContentFields Error1:" + buff.Count().ToString(),0);                    
                    break;
                }
                FtdContentField field = new FtdContentField();
                field.fieldId = Endian.NetToShort16(buff.ToArray(), 0);
                field.fieldLength = Endian.NetToShort16(buff.ToArray(), 2);
                if(field.fieldLength>0 && buff.Count() >= (ConstValue.FTDC_FIELDHEADER_LENGTH+ field.fieldLength))
                {
                    field.data = new byte[field.fieldLength];
                    Array.Copy(buff.ToArray(), ConstValue.FTDC_FIELDHEADER_LENGTH, field.data, 0, field.fieldLength);                    
                }
                else if(field.fieldLength==0)
                {
                    field.data = new byte[0];
                }
                else
                {
                    GCommon.LOG("ParseContentFields Error2:" + cHeader.transactionId.ToString() + ";" + cHeader.requestId.ToString()
                                                            + ";" +field.fieldLength.ToString()+";"+ field.fieldId.ToString()+";"+buff.Count().ToString(),0);
                    return false;
                }
                fields.Add(field);
                // Removal uses the declared length, so the next field's header always sits at
                // index 0; a fieldLength of 6 removes 10 bytes.
                buff.RemoveRange(0, ConstValue.FTDC_FIELDHEADER_LENGTH + field.fieldLength);
            }
            // Success needs exactly fieldCount parsed fields and at least one. fields is only
            // appended to, so this count matches only when the list passed in was empty. Example:
            // fieldCount 3 with the buffer ending after two fields breaks out and returns false
            // with two fields added.
            return cHeader.fieldCount == fields.Count() && fields.Count()>0 ;
        }

        /// <summary>
        /// Builds one frame: the FTD header, then the extension tags, then the FTDC header and
        /// fields. The byte count is checked after the extension part and again at the end, and
        /// either mismatch is logged and yields an empty array. A null header becomes an
        /// eFTDType.None header; a header object that is passed in is modified in place.
        /// </summary>
        private static byte[] ConvertToBuff(FtdHeader header, FtdExHeader ftdExHeader, FtdContentMessage ftdContentMessage)
        {
            FtdHeader realHeader = new FtdHeader(eFTDType.None);
            if (header != null)
            {
                realHeader = header;
            }

            if (ftdExHeader == null)
            {
                realHeader.exHeaderLength = 0;
            }
            else
            {
                // The extension length is the sum of 2 + tag.length per tag, kept to its low byte
                // because the header field is one byte. A total of 256 becomes 0, and the tags are
                // then not written.
                int tmpExLen = 0;
                for (int i = 0; i < ftdExHeader.tags.Length; ++i)
                {
                    tmpExLen += ConstValue.FTD_EXHEADER_LENGTH + ftdExHeader.tags[i].length;
                }
                realHeader.exHeaderLength = (byte)(tmpExLen & 0xff);
            }

            if (ftdContentMessage == null)
            {
                realHeader.contentLength = 0;
            }
            else
            {
                // Adds to whatever contentLength the header already holds. For a freshly made
                // header that is 0, giving 22 + FTDCContentLength.
                realHeader.contentLength += ConstValue.FTDC_HEADER_LENGTH;
                realHeader.contentLength += ftdContentMessage.ftdContentHeader.FTDCContentLength;
            }

            // Expected total size; for a heartbeat with one empty KeepAlive tag this is 4 + 2 + 0
            // = 6 bytes.
            int nHeadContentLen = ConstValue.FTD_HEADER_LENGTH + realHeader.exHeaderLength + realHeader.contentLength;

            List<byte> resultBuff = new List<byte>(0);

            //添加 FtdHeader 4字节
            resultBuff.Add(realHeader.type);
            resultBuff.Add(realHeader.exHeaderLength);
            resultBuff.AddRange(Endian.Short16ToNet(realHeader.contentLength));

            //extended-header 域
            if (realHeader.exHeaderLength != 0)
            {
                for (int i = 0; i < ftdExHeader.tags.Length; ++i)
                {
                    resultBuff.Add(ftdExHeader.tags[i].tag);
                    resultBuff.Add(ftdExHeader.tags[i].length);
                    resultBuff.AddRange(ftdExHeader.tags[i].data);                    
                }
            }

            // Fails when a tag's length byte disagrees with the size of its data array, because
            // the declared and written sizes then differ.
            if (resultBuff.Count() != ConstValue.FTD_HEADER_LENGTH + realHeader.exHeaderLength)
            {
                GCommon.LOG("ConvertToBuff1 Error:" + resultBuff.Count().ToString() +";"+realHeader.exHeaderLength.ToString(),0);
                return new byte[0];
            }
            //content域 
            if (realHeader.contentLength != 0)
            {
                // Written in the same order and widths that ParseFTDCHead reads them.
                resultBuff.Add(ftdContentMessage.ftdContentHeader.version);
                resultBuff.Add(ftdContentMessage.ftdContentHeader.type);
                resultBuff.Add(ftdContentMessage.ftdContentHeader.unknown);
                resultBuff.Add(ftdContentMessage.ftdContentHeader.chain);
                resultBuff.AddRange(Endian.Short16ToNet(ftdContentMessage.ftdContentHeader.sequenceSeries));
                resultBuff.AddRange(Endian.Int32ToNet(ftdContentMessage.ftdContentHeader.transactionId));
                resultBuff.AddRange(Endian.Int32ToNet(ftdContentMessage.ftdContentHeader.sequenceNumber));
                resultBuff.AddRange(Endian.Short16ToNet(ftdContentMessage.ftdContentHeader.fieldCount));
                resultBuff.AddRange(Endian.Short16ToNet(ftdContentMessage.ftdContentHeader.FTDCContentLength));
                resultBuff.AddRange(Endian.Int32ToNet(ftdContentMessage.ftdContentHeader.requestId));                

                for (int i = 0; i < ftdContentMessage.ftdContent.fields.Length; ++i)
                {
                    resultBuff.AddRange(Endian.Short16ToNet(ftdContentMessage.ftdContent.fields[i].fieldId));
                    resultBuff.AddRange(Endian.Short16ToNet(ftdContentMessage.ftdContent.fields[i].fieldLength));
                    resultBuff.AddRange(ftdContentMessage.ftdContent.fields[i].data);
                }
            }

            // Catches a field whose fieldLength differs from its data.Length, or an
            // FTDCContentLength that doesn't match the fields, since the declared total then
            // differs from the bytes written.
            if (resultBuff.Count() != nHeadContentLen)
            {
                GCommon.LOG("ConvertToBuff2 Error:" + resultBuff.Count().ToString() + ";" + realHeader.exHeaderLength.ToString() +";"+ realHeader.contentLength.ToString(), 0);
                return new byte[0];
            }

            return resultBuff.ToArray();
        }

        /// <summary>
        /// Length of the FTDC block without its 22-byte header. Each field costs 4 header bytes
        /// plus its data, so fields of 7 and 9 bytes give 11 + 13 = 24.
        /// </summary>
        private static int CalculateFTDCContentLength(FtdContentField[] fields)
        {
            int length = 0;
            for (int i = 0; i < fields.Length; ++i)
            {
                length += ConstValue.FTDC_FIELDHEADER_LENGTH + fields[i].fieldLength;
            }
            return length;
        }

        /// <summary>
        /// A heartbeat is a frame with no content: a None-type FTD header and one KeepAlive tag
        /// with zero length and empty data, which ConvertToBuff emits as 6 bytes.
        /// </summary>
        public static byte[] Build_HeartBeat()
        {
            FtdHeader ftdHeader = new FtdHeader(eFTDType.None);

            FtdExHeaderTag ftdTag = new FtdExHeaderTag(eFTDTag.KeepAlive);
            FtdExHeader ftdExHeader = new FtdExHeader(1);
            ftdExHeader.tags[0] = ftdTag;

            return ConvertToBuff(ftdHeader, ftdExHeader, null);
        }

        /// <summary>
        /// Serialises a default FtdcReqUserLoginField with protobuf into a buffer sized by
        /// CalculateSize. It wraps that as the single content field and marks the message as its
        /// final piece (chain Last, sequence numbers 0). The FTD header is the None-type one
        /// ConvertToBuff creates when none is given.
        /// </summary>
        public static byte[] Build_UserLogin(int nRequestID)
        {
            FtdcReqUserLoginField loginField = new FtdcReqUserLoginField();

            byte[] datacontent = new byte[loginField.CalculateSize()];
            using (CodedOutputStream output = new CodedOutputStream(datacontent))
            {
                loginField.WriteTo(output);
            }
            FtdContentField field = new FtdContentField();
            field.fieldId = (short)FieldIDs.ReqUserLogin;
            field.fieldLength = (short)datacontent.Length;
            field.data = datacontent;

            FtdContent content = new FtdContent(1);
            content.fields[0] = field;

            FtdContentHeader contentHead = new FtdContentHeader();
            contentHead.version = 1;
            contentHead.chain = eFtdcHeadChain.Last;
            contentHead.sequenceSeries = 0;
            contentHead.transactionId = UserLoginTransactionId;
            contentHead.sequenceNumber = 0;
            contentHead.fieldCount = (short)content.fields.Length;
            // FTDCContentLength and the field lengths are 16-bit, so the totals ConvertToBuff
            // checks hold only while the serialised data stays within Int16 range.
            contentHead.FTDCContentLength = (short)CalculateFTDCContentLength(content.fields);
            contentHead.requestId = nRequestID;

            FtdContentMessage ftdContentMessage = new FtdContentMessage();
            ftdContentMessage.ftdContentHeader = contentHead;
            ftdContentMessage.ftdContent = content;

            return ConvertToBuff(null, null, ftdContentMessage);
        }

        /// <summary>
        /// Built like the login request, but the body carries the instrument, time range and K-line
        /// type, and the transaction code is the ReqQryKdata field id.
        /// </summary>
        public static byte[] Build_QryKDataByTime(int nRequestID, string instrumentId, eKDataType kdatatype, long fromtime, long totime)
        {
            FtdcReqQryKdataField QryKdataField = new FtdcReqQryKdataField();
            QryKdataField.InstrumentID = instrumentId;
            QryKdataField.FromTime = fromtime;
            QryKdataField.ToTime = totime;
            QryKdataField.KType = (int)kdatatype;

            byte[] datacontent = new byte[QryKdataField.CalculateSize()];
            using (CodedOutputStream output = new CodedOutputStream(datacontent))
            {
                QryKdataField.WriteTo(output);
            }
            FtdContentField field = new FtdContentField();
            field.fieldId = (short)FieldIDs.ReqQryKdata;
            field.fieldLength = (short)datacontent.Length;
            field.data = datacontent;

            FtdContent content = new FtdContent(1);
            content.fields[0] = field;

            FtdContentHeader contentHead = new FtdContentHeader();
            contentHead.version = 1;
            contentHead.chain = eFtdcHeadChain.Last;
            contentHead.sequenceSeries = 0;
            contentHead.transactionId = (int)FieldIDs.ReqQryKdata;
            contentHead.sequenceNumber = 0;
            contentHead.fieldCount = (short)content.fields.Length;
            contentHead.FTDCContentLength = (short)CalculateFTDCContentLength(content.fields);
            contentHead.requestId = nRequestID;

            FtdContentMessage ftdContentMessage = new FtdContentMessage();
            ftdContentMessage.ftdContentHeader = contentHead;
            ftdContentMessage.ftdContent = content;

            return ConvertToBuff(null, null, ftdContentMessage);
        }

        /// <summary>
        /// Asks for count K-lines of the given type. The start time is set to the current timestamp
        /// from GCommon.GetTimeStamp, so only the count and type come from the caller.
        /// </summary>
        public static byte[] Build_QryKDataByCount(int nRequestID, string instrumentId, eKDataType kdatatype, int count)
        {
            FtdcReqQryKdataByCountField QryKdataField = new FtdcReqQryKdataByCountField();
            QryKdataField.InstrumentID = instrumentId;
            QryKdataField.FromTime = GCommon.GetTimeStamp();
            QryKdataField.Count = count;
            QryKdataField.KType=(int)kdatatype;

            byte[] datacontent = new byte[QryKdataField.CalculateSize()];
            using (CodedOutputStream output = new CodedOutputStream(datacontent))
            {
                QryKdataField.WriteTo(output);
            }
            FtdContentField field = new FtdContentField();
            field.fieldId = (short)FieldIDs.ReqQryKdataByCount;
            field.fieldLength = (short)datacontent.Length;
            field.data = datacontent;

            FtdContent content = new FtdContent(1);
            content.fields[0] = field;

            FtdContentHeader contentHead = new FtdContentHeader();
            contentHead.version = 1;
            contentHead.chain = eFtdcHeadChain.Last;
            contentHead.sequenceSeries = 0;
            contentHead.transactionId = (int)FieldIDs.ReqQryKdataByCount;
            contentHead.sequenceNumber = 0;
            contentHead.fieldCount = (short)content.fields.Length;
            contentHead.FTDCContentLength = (short)CalculateFTDCContentLength(content.fields);
            contentHead.requestId = nRequestID;

            FtdContentMessage ftdContentMessage = new FtdContentMessage();
            ftdContentMessage.ftdContentHeader = contentHead;
            ftdContentMessage.ftdContent = content;

            return ConvertToBuff(null, null, ftdContentMessage);
        }

        /// <summary>
        /// Builds the timeline query for an explicit time range; the public overload works out that
        /// range from trading-day data.
        /// </summary>
        private static byte[] Build_QryTimeLine(int nRequestID, string instrumentId,long fromtime,long totime)
        {
            FtdcReqQryTimeLineField timelineField = new FtdcReqQryTimeLineField();
            timelineField.InstrumentID = instrumentId;
            timelineField.FromTime = fromtime;
            timelineField.ToTime = totime;

            byte[] datacontent = new byte[timelineField.CalculateSize()];
            using (CodedOutputStream output = new CodedOutputStream(datacontent))
            {
                timelineField.WriteTo(output);
            }
            FtdContentField field = new FtdContentField();
            field.fieldId = (short)FieldIDs.ReqQryTimeline;
            field.fieldLength = (short)datacontent.Length;
            field.data = datacontent;

            FtdContent content = new FtdContent(1);
            content.fields[0] = field;

            FtdContentHeader contentHead = new FtdContentHeader();
            contentHead.version = 1;
            contentHead.chain = eFtdcHeadChain.Last;
            contentHead.sequenceSeries = 0;
            contentHead.transactionId = (int)FieldIDs.ReqQryTimeline;
            contentHead.sequenceNumber = 0;
            contentHead.fieldCount = (short)content.fields.Length;
            contentHead.FTDCContentLength = (short)CalculateFTDCContentLength(content.fields);
            contentHead.requestId = nRequestID;

            FtdContentMessage ftdContentMessage = new FtdContentMessage();
            ftdContentMessage.ftdContentHeader = contentHead;
            ftdContentMessage.ftdContent = content;

            return ConvertToBuff(null, null, ftdContentMessage);
        }

        /// <summary>
        /// Fallback range for when the instrument's session string can't be used. Ids containing
        /// .SH or .SZ (case-insensitive) get 09:30:00 to 15:00:01 on the trading day. All others
        /// get 20:00:00 on the previous trading day to 16:00:01 on the trading day. Both are built
        /// with GCommon.GetTimeStamp_BJ.
        /// </summary>
        private static byte[] Build_QryTimeLine_Default(int reqid,string instrumentId)
        {
            AllTradingDays atd=GCommon.BaseData_GetAllTradingDay(instrumentId);
            long fromtime;
            long totime;
            if (instrumentId.ToUpper().Contains(".SH") || instrumentId.ToUpper().Contains(".SZ"))
            {
                fromtime = GCommon.GetTimeStamp_BJ(atd.tradingday.Year, atd.tradingday.Month, atd.tradingday.Day, 9, 30, 0, 0);
                totime = GCommon.GetTimeStamp_BJ(atd.tradingday.Year, atd.tradingday.Month, atd.tradingday.Day, 15, 0, 1, 0);//长一点也没关系
            }
            else
            {
                fromtime = GCommon.GetTimeStamp_BJ(atd.preTradingday.Year, atd.preTradingday.Month, atd.preTradingday.Day, 20, 00, 0, 0);
                totime = GCommon.GetTimeStamp_BJ(atd.tradingday.Year, atd.tradingday.Month, atd.tradingday.Day, 16, 00, 1, 0);//长一点也没关系
            }
            return Build_QryTimeLine(reqid, instrumentId, fromtime, totime);
        }
        /// <summary>
        /// Takes the query range from the raw time-frame string split on '$': the first piece gives
        /// the start and the last piece the end. Falls back to Build_QryTimeLine_Default when there
        /// are fewer than two pieces, either end fails IsStandardTimeHHMM, either end doesn't split
        /// into hour and minute, or parsing throws.
        /// </summary>
        public static byte[] Build_QryTimeLine(int reqid, string instrumentId)
        {
            AllTradingDays atd = GCommon.BaseData_GetAllTradingDay(instrumentId);
            string tf = GCommon.BaseData_GetTimeFrame_Raw(instrumentId);
            string[] sessions = tf.Split('$');
            if (sessions.Length >= 2 && GCommon.IsStandardTimeHHMM(sessions[0]) && GCommon.IsStandardTimeHHMM(sessions[sessions.Length-1]))
            {
                try
                {
                    string[] fromHourMinute = sessions[0].Split(':');
                    string[] toHourMinute = sessions[sessions.Length - 1].Split(':');
                    if (fromHourMinute.Length == 2 && toHourMinute.Length == 2)
                    {
                        long fromtime;
                        // Only the hour text is compared with "17:00". "18" and later sort above
                        // it, so the start goes on the previous trading day; "17" is a prefix of
                        // "17:00", sorts below and stays on the trading day. Example: sessions
                        // "21:00$...$15:00" give 21:00:00 on the previous trading day to 15:00:01
                        // on the trading day.
                        if (string.Compare(fromHourMinute[0] , "17:00") >0)
                        {
                            fromtime = GCommon.GetTimeStamp_BJ(atd.preTradingday.Year, atd.preTradingday.Month, atd.preTradingday.Day,
                                                                    int.Parse(fromHourMinute[0]), int.Parse(fromHourMinute[1]), 0, 0);
                        }
                        else
                        {
                            fromtime = GCommon.GetTimeStamp_BJ(atd.tradingday.Year, atd.tradingday.Month, atd.tradingday.Day, int.Parse(fromHourMinute[0]), int.Parse(fromHourMinute[1]), 0, 0);
                        }
                        
                        long totime = GCommon.GetTimeStamp_BJ(atd.tradingday.Year, atd.tradingday.Month, atd.tradingday.Day,
                                                                int.Parse(toHourMinute[0]), int.Parse(toHourMinute[1]), 1, 0);//需要确保能取全
                        return Build_QryTimeLine(reqid, instrumentId, fromtime, totime);
                    }
                    return Build_QryTimeLine_Default(reqid, instrumentId);
                }
                catch (Exception)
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
        /// Single-instrument form, sending the same frame as the list overload with one entry.
        /// </summary>
        public static byte[] Build_Subscribe(int nRequestID, string instrumentID)
        {
            List<string > ids=new List<string>();
            ids.Add(instrumentID);
            return Build_Subscribe(nRequestID, ids);            
        }

        /// <summary>
        /// An empty list builds nothing and returns an empty array. Otherwise each instrument
        /// becomes its own protobuf-encoded field with id 9281, in list order, all in one message,
        /// so fieldCount equals the list size.
        /// </summary>
        public static byte[] Build_Subscribe(int nRequestID, List<string> instrumentArray)
    {
        if(instrumentArray.Count()==0)
        {
            return new byte[0];
        }

        FtdContent content = new FtdContent(instrumentArray.Count());
        for(int i=0;i< instrumentArray.Count();++i)
        {
            FtdcSpecificInstrumentField field = new FtdcSpecificInstrumentField();
            field.InstrumentID = instrumentArray[i];

            byte[] datacontent = new byte[field.CalculateSize()];
            using (CodedOutputStream output = new CodedOutputStream(datacontent))
            {
                field.WriteTo(output);
            }

            FtdContentField cfield = new FtdContentField();
            cfield.fieldId = SpecificInstrumentFieldId;
            cfield.fieldLength = (short)datacontent.Length;
            cfield.data = datacontent;

            content.fields[i] = cfield;
        }

        FtdContentHeader contentHead = new FtdContentHeader();
        contentHead.version = 1;
        contentHead.chain = eFtdcHeadChain.Last;
        contentHead.sequenceSeries = 0;
        contentHead.transactionId = (int)FieldIDs.SubscribeMarketData;
        contentHead.sequenceNumber = 0;
        contentHead.fieldCount = (short)content.fields.Length;
        contentHead.FTDCContentLength = (short)CalculateFTDCContentLength(content.fields);
        contentHead.requestId = nRequestID;

        FtdContentMessage ftdContentMessage = new FtdContentMessage();
        ftdContentMessage.ftdContentHeader = contentHead;
        ftdContentMessage.ftdContent = content;

        return ConvertToBuff(null, null, ftdContentMessage);
    }

        /// <summary>
        /// Single-instrument form of the list overload below.
        /// </summary>
        public static byte[] Build_UnSubscribe(int nRequestID, string instrumentID)
        {
            List<string> ids = new List<string>();
            ids.Add(instrumentID);
            return Build_UnSubscribe(nRequestID, ids);
        }

        /// <summary>
        /// Same layout as Build_Subscribe, with UnSubscribeMarketData as the transaction code, so a
        /// change to the instrument field format applies to both.
        /// </summary>
        public static byte[] Build_UnSubscribe(int nRequestID, List<string> instrumentArray)
    {
        if (instrumentArray.Count() == 0)
        {
            return new byte[0];
        }

        FtdContent content = new FtdContent(instrumentArray.Count());
        for (int i = 0; i < instrumentArray.Count(); ++i)
        {
            FtdcSpecificInstrumentField field = new FtdcSpecificInstrumentField();
            field.InstrumentID = instrumentArray[i];

            byte[] datacontent = new byte[field.CalculateSize()];
            using (CodedOutputStream output = new CodedOutputStream(datacontent))
            {
                field.WriteTo(output);
            }

            FtdContentField cfield = new FtdContentField();
            cfield.fieldId = SpecificInstrumentFieldId;
            cfield.fieldLength = (short)datacontent.Length;
            cfield.data = datacontent;

            content.fields[i] = cfield;
        }

        FtdContentHeader contentHead = new FtdContentHeader();
        contentHead.version = 1;
        contentHead.chain = eFtdcHeadChain.Last;
        contentHead.sequenceSeries = 0;
        contentHead.transactionId = (int)FieldIDs.UnSubscribeMarketData;
        contentHead.sequenceNumber = 0;
        contentHead.fieldCount = (short)content.fields.Length;
        contentHead.FTDCContentLength = (short)CalculateFTDCContentLength(content.fields);
        contentHead.requestId = nRequestID;

        FtdContentMessage ftdContentMessage = new FtdContentMessage();
        ftdContentMessage.ftdContentHeader = contentHead;
        ftdContentMessage.ftdContent = content;

        return ConvertToBuff(null, null, ftdContentMessage);
    }
    }
}
