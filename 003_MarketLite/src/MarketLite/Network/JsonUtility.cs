/*
 * Decodes framed binary packets from the market server into protobuf messages, dispatches them by
 * transaction id, and passes results to the callbacks in the stRtnFuns given at construction.
 * DataMain checks the outer header and exact frame length, refreshes the heartbeat time, and
 * strips the extended header and the content header so that ParseContentFields starts at offset 0.
 * ProcessMsg then handles each transaction kind. Full and incremental depth quotes share a
 * per-instrument snapshot map, because an incremental packet only patches the last stored
 * snapshot. K-line and time-line replies can span several packets: they are gathered per request
 * id and delivered once the chain marks the end. AddQryRecord must run before a query's reply
 * arrives so the gathered result can be labelled with its instrument.
 */
using Com.Syvilor.Ftd.Fields;
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;

namespace MarketLite.Network
{
    class JsonUtility
    {
        /// <summary>
        /// Holds the result callbacks; each is invoked through ?. so an unset callback silently
        /// drops that result.
        /// </summary>
        stRtnFuns m_RtnFuns;
        /// <summary>
        /// Used as the tag in every log line and passed to the MarketMap constructor.
        /// </summary>
        int m_id;
        /// <summary>
        /// Set at construction, so HeartBeatValid counts from object creation until the first valid
        /// frame arrives.
        /// </summary>
        private long m_lLastHeartBeat = GCommon.GetTimeStamp();
        //合约详情
        MarketMap m_Market;
        //K线
        FtdcRspQryKDataField m_Kdata = new FtdcRspQryKDataField();
        /// <summary>
        /// Request id of the K-line reply now being gathered; -1 means none yet, so the first reply
        /// with any other id starts a fresh result.
        /// </summary>
        int m_iKdataID = -1;
        //历史分时
        FtdcRspQryTimeLineField m_Tdata = new FtdcRspQryTimeLineField();
        /// <summary>
        /// Same role as m_iKdataID, but for time-line replies gathered into m_Tdata.
        /// </summary>
        int m_iTdataID = -1;

        //查询记录
        Dictionary<int, stQryDataRecord> m_QryRecord = new Dictionary<int, stQryDataRecord>();
        /// <summary>
        /// Taken only around the dictionary accesses in AddQryRecord and GetQryRecord; the snapshot
        /// map and the two accumulators are used without it.
        /// </summary>
        private readonly object m_QryRecordLock = new object();

        /// <summary>
        /// The MarketMap is created here from the same id, so each instance keeps its own quote
        /// snapshots.
        /// </summary>
        public JsonUtility(stRtnFuns map, int id)
        {
            m_id = id;
            m_RtnFuns = map;
            m_Market = new MarketMap(m_id);
        }

        /// <summary>
        /// Prefixes the message with the instance id and logs at level 0.
        /// </summary>
        void LOG(string str)
        {
            GCommon.LOG("{解析" + m_id + "}" + str, 0);
        }
        void LOG_Debug(string str)
        {
            GCommon.LOG_Debug("{解析" + m_id + "}" + str);
        }

        /// <summary>
        /// Records which instrument and K-line period a request id asked for, so OnRspQryKData and
        /// OnRspQryTimeLine can label the reply. The period is stored as the enum's int value, with
        /// one-minute as the default.
        /// </summary>
        public void AddQryRecord(int id, string instrumentid,eKDataType subtype= eKDataType.KDATATYPE_ONE_MIN)
        {
            lock (m_QryRecordLock)
            {
                // The record is a struct declared without new, so both fields must be assigned
                // before it is stored.
                stQryDataRecord record;
                record.instrument = instrumentid;
                record.ktype = (int)subtype;
                // Reusing a request id overwrites the earlier record instead of throwing, as Add
                // would on a duplicate key.
                if (m_QryRecord.ContainsKey(id))
                {
                    m_QryRecord[id] = record;
                }
                else
                {
                    m_QryRecord.Add(id, record);
                }
            }
        }
        /// <summary>
        /// Copies the stored record into the ref argument and returns true; on an unknown id it
        /// returns false and leaves the argument as it was.
        /// </summary>
        public bool GetQryRecord(int id,ref stQryDataRecord record)
        {
            lock (m_QryRecordLock)
            {
                if (m_QryRecord.ContainsKey(id))
                {
                    record = m_QryRecord[id];
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// Integer division turns the millisecond gap into whole seconds before comparing with 130:
        /// a gap of 129999 gives 129 and passes, while 130000 gives 130 and fails.
        /// </summary>
        public bool HeartBeatValid()
        {
            long lDiff = (GCommon.GetTimeStamp() - m_lLastHeartBeat) / 1000;
            if (lDiff < 130) //120秒心跳
            {
                return true;
            }
            else
            {
                LOG("[心跳错误]" + lDiff + "VS" + ConstValue.ServerHeartBeatInterval);
                return false;
            }
        }
        public void SetHeartBeat()
        {
            m_lLastHeartBeat = GCommon.GetTimeStamp();
        }

        /// <summary>
        /// Returns false on a bad outer header, a length mismatch, a content-header error, a
        /// field-parse error or an exception in ProcessMsg; every other frame returns true,
        /// including frames with no content to parse.
        /// </summary>
        public bool DataMain(ref FtdHeader ftdHeader, List<byte> buff)
        {
            if (!MsgFun.ValidHead(ref ftdHeader))
            {
                LOG("消息头部错误:" + ftdHeader.type + ";" + ftdHeader.exHeaderLength + ";" + ftdHeader.contentLength);
                return false;
            }
            // The buffer must hold exactly the extended header plus the content: with
            // exHeaderLength 4 and contentLength 60 it must be 64 bytes, no more and no less.
            if (buff.Count() != ftdHeader.exHeaderLength + ftdHeader.contentLength)
            {
                LOG("消息长度错误:" + buff.Count() + ";" + ftdHeader.exHeaderLength + ";" + ftdHeader.contentLength);
                return false;
            }
            // Refreshed as soon as the framing is valid, before the content is parsed, so a frame
            // whose content later fails still counts as a sign of life.
            SetHeartBeat();

            // The extended header is removed so that the content header starts at offset 0 of buff.
            if (ftdHeader.exHeaderLength > 0 && buff.Count() >= ftdHeader.exHeaderLength)
            {
                //数量足，offset
                buff.RemoveRange(0, ftdHeader.exHeaderLength);
            }

            // Frames whose content is no longer than the content header, such as a bare heartbeat
            // with contentLength 0, skip all parsing and return true.
            if (ftdHeader.contentLength > ConstValue.FTDC_HEADER_LENGTH && buff.Count() >= ftdHeader.contentLength)
            {
                FtdContentHeader cHeader = new FtdContentHeader();
                if (!MsgFun.ParseFTDCHead(ref buff, ref ftdHeader, ref cHeader))
                {
                    LOG("ParseFTDCHead Error");
                    return false;
                }
                if (!MsgFun.ValidFTDCHead(ref cHeader, ref ftdHeader))
                {
                    LOG("消息内容头部错误:" + cHeader.chain + ";" + cHeader.fieldCount + ";" + cHeader.FTDCContentLength
                        + ";" + ftdHeader.contentLength);
                    return false;
                }
                // The content header bytes are dropped after validation so that field parsing
                // starts at offset 0.
                buff.RemoveRange(0, ConstValue.FTDC_HEADER_LENGTH);
                if (cHeader.fieldCount > 0)
                {
                    List<FtdContentField> fields = new List<FtdContentField>(0);
                    if (MsgFun.ParseContentFields(ref cHeader, ref buff, ref fields))
                    {
                        // A parse or callback exception is logged at debug level and reported as
                        // false instead of leaving DataMain.
                        try
                        {
                            ProcessMsg(ref ftdHeader, ref cHeader, ref fields);
                        }
                        catch (Exception e)
                        {
                            LOG_Debug(@"ProcessMsg Error:" + e.Message + ";" + e.StackTrace);
                            return false;
                        }
                    }
                    else
                    {
                        LOG("消息体解析错误:" + cHeader.fieldCount + ";" + fields.Count());
                        return false;
                    }
                }
                else
                {
                    //empty pkg,nothing todo
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Each case collects the fields of one packet into typed messages and calls the matching
        /// On* handler; unknown field ids are logged and skipped, and unknown transactions are
        /// logged without other effect.
        /// </summary>
        void ProcessMsg(ref FtdHeader ftdHeader, ref FtdContentHeader cHeader, ref List<FtdContentField> fields)
        {
            // The request id is read once and passed to every handler, so the reply can be matched
            // to what AddQryRecord stored.
            int requestId = cHeader.requestId;
            switch (cHeader.transactionId)
            {
                // Login reply: a field id of 0 carries the status and 0x1003 carries the login
                // data.
                case 0x3001:
                    {
                        //登陆
                        FtdContentField field = new FtdContentField();
                        FtdcRspInfoField rsp = new FtdcRspInfoField();
                        FtdcRspUserLoginField data = new FtdcRspUserLoginField();
                        // If a field id appears twice, the later value wins; a missing field
                        // leaves a freshly constructed message, whose ErrorID is 0 by protobuf
                        // default.
                        for (int i = 0; i < fields.Count(); i++)
                        {
                            field = fields[i];
                            switch (field.fieldId)
                            {
                                case 0:
                                    {
                                        rsp = FtdcRspInfoField.Parser.ParseFrom(field.data);
                                    }
                                    break;
                                case 0x1003:
                                    {
                                        data = FtdcRspUserLoginField.Parser.ParseFrom(field.data);
                                    }
                                    break;
                                default:
                                    LOG("Unknown fieldId:" + field.fieldId + ";" + cHeader.transactionId);
                                    break;
                            }
                        }
                        OnRspUserLogin(data, rsp, requestId);
                    }
                    break;
                // Full quote push: one packet may carry several 0x12 fields, and each is handled
                // on its own.
                case 0xF101:
                    {
                        //行情数据
                        FtdContentField field = new FtdContentField();
                        for (int i = 0; i < fields.Count(); i++)
                        {
                            field = fields[i];
                            switch (field.fieldId)
                            {
                                case 0x12:
                                    {
                                        FtdcDepthMarketDataField data = FtdcDepthMarketDataField.Parser.ParseFrom(field.data);

                                        // Stored before forwarding so that later incremental
                                        // packets for this instrument have a base to patch.
                                        m_Market.SetOne(data.InstrumentID, ref data);

                                        OnRtnDepthMarketData(data);
                                    }
                                    break;
                                default:
                                    LOG("Unknown fieldId:" + field.fieldId + ";" + cHeader.transactionId);
                                    break;
                            }
                        }
                    }
                    break;
                // Incremental quote push: only the field groups that are present overwrite values
                // in the stored snapshot, and all other values keep what the last snapshot held.
                case 0xF103:
                    {
                        //行情数据-增量
                        FtdContentField field = fields[0];
                        FtdcDepthMarketDataField data = new FtdcDepthMarketDataField();
                        if (0x2439 == field.fieldId)
                        {
                            //First must be 0x2439
                            FtdcMarketDataUpdateTimeField time = FtdcMarketDataUpdateTimeField.Parser.ParseFrom(field.data);

                            // Without a stored snapshot there is nothing to patch, so the whole
                            // packet is dropped after logging.
                            if (!m_Market.GetOne(time.InstrumentID, ref data))
                            {
                                LOG("TransactionId:" + cHeader.transactionId + ";First FieldID GetlastMarketdata Error:" + time.InstrumentID);
                                return;
                            }
                            else
                            {
                                // The time field also carries identity and status, so these values
                                // are replaced on every incremental packet.
                                data.InstrumentID = time.InstrumentID;
                                data.UpdateTime = time.UpdateTime;
                                data.UpdateMillisec = time.UpdateMillisec;
                                data.ActionDay = time.ActionDay;
                                data.ExtInfo = time.ExtInfo;
                                data.InstrumentType = time.InstrumentType;
                                data.InstrumentStatus = time.InstrumentStatus;
                            }
                        }
                        else
                        {
                            LOG("TransactionId:" + cHeader.transactionId + ";First FieldID Error:" + field.fieldId);
                            return;
                        }
                        // Starts at index 1 because index 0 was the time field. For example, a
                        // packet of [0x2439, 0x2433] changes the time fields plus LastPrice,
                        // Volume, Turnover and OpenInterest, while the order book levels stay as
                        // they were.
                        for (int i = 1; i < fields.Count(); i++)
                        {
                            field = fields[i];
                            switch (field.fieldId)
                            {
                                case 0x2431:
                                    {
                                        FtdcMarketDataBaseField tmp = FtdcMarketDataBaseField.Parser.ParseFrom(field.data);
                                        data.TradingDay = tmp.TradingDay;
                                        data.PreSettlementPrice = tmp.PreSettlementPrice;
                                        data.PreClosePrice = tmp.PreClosePrice;
                                        data.PreOpenInterest = tmp.PreOpenInterest;
                                        data.PreDelta = tmp.PreDelta;
                                    }
                                    break;
                                case 0x2432:
                                    {
                                        FtdcMarketDataStaticField tmp = FtdcMarketDataStaticField.Parser.ParseFrom(field.data);
                                        data.OpenPrice = tmp.OpenPrice;
                                        data.HighestPrice = tmp.HighestPrice;
                                        data.LowestPrice = tmp.LowestPrice;
                                        data.ClosePrice = tmp.ClosePrice;
                                        data.UpperLimitPrice = tmp.UpperLimitPrice;
                                        data.LowerLimitPrice = tmp.LowerLimitPrice;
                                        data.SettlementPrice = tmp.SettlementPrice;
                                    }
                                    break;
                                case 0x2433:
                                    {
                                        FtdcMarketDataLastMatchField tmp = FtdcMarketDataLastMatchField.Parser.ParseFrom(field.data);
                                        data.LastPrice = tmp.LastPrice;
                                        data.Volume = tmp.Volume;
                                        data.Turnover = tmp.Turnover;
                                        data.OpenInterest = tmp.OpenInterest;
                                    }
                                    break;
                                case 0x2434:
                                    {
                                        FtdcMarketDataBestPriceField tmp = FtdcMarketDataBestPriceField.Parser.ParseFrom(field.data);
                                        data.BidPrice1 = tmp.BidPrice1;
                                        data.BidVolume1 = tmp.BidVolume1;
                                        data.AskPrice1 = tmp.AskPrice1;
                                        data.AskVolume1 = tmp.AskVolume1;
                                    }
                                    break;
                                case 0x2435:
                                    {
                                        FtdcMarketDataBid23Field tmp = FtdcMarketDataBid23Field.Parser.ParseFrom(field.data);
                                        data.BidPrice2 = tmp.BidPrice2;
                                        data.BidVolume2 = tmp.BidVolume2;
                                        data.BidPrice3 = tmp.BidPrice3;
                                        data.BidVolume3 = tmp.BidVolume3;
                                    }
                                    break;
                                case 0x2436:
                                    {
                                        FtdcMarketDataAsk23Field tmp = FtdcMarketDataAsk23Field.Parser.ParseFrom(field.data);
                                        data.AskPrice2 = tmp.AskPrice2;
                                        data.AskVolume2 = tmp.AskVolume2;
                                        data.AskPrice3 = tmp.AskPrice3;
                                        data.AskVolume3 = tmp.AskVolume3;
                                    }
                                    break;
                                case 0x2437:
                                    {
                                        FtdcMarketDataBid45Field tmp = FtdcMarketDataBid45Field.Parser.ParseFrom(field.data);
                                        data.BidPrice4 = tmp.BidPrice4;
                                        data.BidVolume4 = tmp.BidVolume4;
                                        data.BidPrice5 = tmp.BidPrice5;
                                        data.BidVolume5 = tmp.BidVolume5;
                                    }
                                    break;
                                case 0x2438:
                                    {
                                        FtdcMarketDataAsk45Field tmp = FtdcMarketDataAsk45Field.Parser.ParseFrom(field.data);
                                        data.AskPrice4 = tmp.AskPrice4;
                                        data.AskVolume4 = tmp.AskVolume4;
                                        data.AskPrice5 = tmp.AskPrice5;
                                        data.AskVolume5 = tmp.AskVolume5;
                                    }
                                    break;
                                case 0x2481:
                                    {
                                        FtdcMarketDataAveragePriceField tmp = FtdcMarketDataAveragePriceField.Parser.ParseFrom(field.data);
                                        data.AveragePrice = tmp.AveragePrice;
                                    }
                                    break;
                                default:

                                    LOG("Unknown fieldId:" + field.fieldId + ";" + cHeader.transactionId);
                                    break;
                            }
                        }
                        // The patched quote replaces the snapshot, so the next increment builds on
                        // it.
                        m_Market.SetOne(data.InstrumentID, ref data);
                        OnRtnDepthMarketData(data);
                    }
                    break;
                // Subscribe reply; the result is only logged by OnRspSubMarketData.
                case 0x4402:
                    {
                        //订阅行情数据
                        FtdContentField field = new FtdContentField();
                        FtdcRspInfoField rsp = new FtdcRspInfoField();
                        FtdcSpecificInstrumentField data = new FtdcSpecificInstrumentField();
                        for (int i = 0; i < fields.Count(); i++)
                        {
                            field = fields[i];
                            switch (field.fieldId)
                            {
                                case 0:
                                    {
                                        rsp = FtdcRspInfoField.Parser.ParseFrom(field.data);
                                    }
                                    break;
                                case 0x2441:
                                    {
                                        data = FtdcSpecificInstrumentField.Parser.ParseFrom(field.data);
                                    }
                                    break;
                                default:
                                    LOG("Unknown fieldId:" + field.fieldId + ";" + cHeader.transactionId);
                                    break;
                            }
                        }
                        OnRspSubMarketData(data, rsp, requestId);
                    }
                    break;
                // Unsubscribe reply; same field layout as the subscribe case.
                case 0x4404:
                    {
                        //退订行情数据
                        FtdContentField field = new FtdContentField();
                        FtdcRspInfoField rsp = new FtdcRspInfoField();
                        FtdcSpecificInstrumentField data = new FtdcSpecificInstrumentField();
                        for (int i = 0; i < fields.Count(); i++)
                        {
                            field = fields[i];
                            switch (field.fieldId)
                            {
                                case 0:
                                    {
                                        rsp = FtdcRspInfoField.Parser.ParseFrom(field.data);
                                    }
                                    break;
                                case 0x2441:
                                    {
                                        data = FtdcSpecificInstrumentField.Parser.ParseFrom(field.data);
                                    }
                                    break;
                                default:
                                    LOG("Unknown fieldId:" + field.fieldId + ";" + cHeader.transactionId);
                                    break;
                            }
                        }
                        OnRspUnSubMarketData(data, rsp, requestId);
                    }
                    break;
                // K-line query reply: a status field (id 0) is followed by a 0x5003 data field. A
                // reply can span several packets, and the header chain tells whether this packet
                // is the final one.
                case 0x5003:
                    {
                        ///请求查询潜在K线数据
                        FtdContentField field = new FtdContentField();
                        FtdcRspInfoField rsp = new FtdcRspInfoField();
                        for (int i = 0; i < fields.Count(); i++)
                        {
                            field = fields[i];
                            // When the status is found, the loop advances i by hand so the same
                            // pass handles the data field right after it.
                            if (field.fieldId == 0)
                            {
                                rsp = FtdcRspInfoField.Parser.ParseFrom(field.data);

                                // A Last or Single chain marks the final packet of a multi-part reply;
                                // only then can the last field of this packet be the end of the
                                // whole result.
                                if (cHeader.chain == eFtdcHeadChain.Last || cHeader.chain == eFtdcHeadChain.Single)
                                {
                                    //下行的数据是不包含chain为0的消息本身的，需要在header中的chain做判断
                                    if (i == fields.Count() - 1)
                                    {
                                        //Error with empty
                                        OnRspQryKData(null, rsp, requestId, true);
                                        continue;
                                    }
                                }

                                // A status field that ends a packet which is not the last in its
                                // chain has no data to pair with, so the loop stops here.
                                if (i == fields.Count() - 1)
                                {
                                    break;
                                }
                                else
                                {
                                    i++;
                                    field = fields[i];
                                }
                            }

                            // Trace for a Single-chain packet [status, data]: i=0 reads the status
                            // and moves to i=1, this branch parses the data, and bLast is true
                            // because i equals Count-1.
                            if (0x5003 == field.fieldId)
                            {
                                FtdcRspQryKDataField data = FtdcRspQryKDataField.Parser.ParseFrom(field.data);

                                bool bLast = false;
                                // Only the last field of a Last or Single packet completes the
                                // result; data from earlier packets is only gathered.
                                if (cHeader.chain == eFtdcHeadChain.Last || cHeader.chain == eFtdcHeadChain.Single)
                                {
                                    //下行的数据是不包含chain为0的消息本身的，需要在header中的chain做判断
                                    if (i == fields.Count() - 1)
                                    {
                                        bLast = true;
                                    }
                                }

                                OnRspQryKData(data, rsp, requestId, bLast);
                            }
                        }
                    }
                    break;
                // Time-line query reply, handled exactly like the K-line case above but with field
                // id 0x5005 and OnRspQryTimeLine.
                case 0x5005:
                    {
                        ///请求查询当前分时线数据
                        FtdContentField field = new FtdContentField();
                        FtdcRspInfoField rsp = new FtdcRspInfoField();
                        for (int i = 0; i < fields.Count(); i++)
                        {
                            field = fields[i];
                            if (field.fieldId == 0)
                            {
                                rsp = FtdcRspInfoField.Parser.ParseFrom(field.data);

                                // As in the K-line case, a status that is the final field of the
                                // final packet reports an empty but finished result.
                                if (cHeader.chain == eFtdcHeadChain.Last || cHeader.chain == eFtdcHeadChain.Single)
                                {
                                    //下行的数据是不包含chain为0的消息本身的，需要在header中的chain做判断
                                    if (i == fields.Count() - 1)
                                    {
                                        //Error with empty
                                        OnRspQryTimeLine(null, rsp, requestId, true);
                                        continue;
                                    }
                                }

                                if (i == fields.Count() - 1)
                                {
                                    break;
                                }
                                else
                                {
                                    i++;
                                    field = fields[i];
                                }
                            }

                            // The status parsed last is reused for every data field that follows
                            // it in the loop.
                            if (0x5005 == field.fieldId)
                            {
                                FtdcRspQryTimeLineField data = FtdcRspQryTimeLineField.Parser.ParseFrom(field.data);

                                bool bLast = false;
                                if (cHeader.chain == eFtdcHeadChain.Last || cHeader.chain == eFtdcHeadChain.Single)
                                {
                                    //下行的数据是不包含chain为0的消息本身的，需要在header中的chain做判断
                                    if (i == fields.Count() - 1)
                                    {
                                        bLast = true;
                                    }
                                }

                                OnRspQryTimeLine(data, rsp, requestId, bLast);
                            }
                        }
                    }
                    break;
                default:
                    LOG("Unknown transactionId:" + cHeader.transactionId);
                    break;
            }
        }

        /// <summary>
        /// Subscribe result is only logged; a non-zero ErrorID means failure.
        /// </summary>
        void OnRspSubMarketData(FtdcSpecificInstrumentField data, FtdcRspInfoField rsp, int id)
        {
            if (0 == rsp.ErrorID)
            {
                LOG("订阅成功:" + id + ";" + data);
            }
            else
            {
                LOG("订阅失败:" + id + ";" + rsp + ";" + data);
            }
        }
        /// <summary>
        /// Unsubscribe result is only logged; a non-zero ErrorID means failure.
        /// </summary>
        void OnRspUnSubMarketData(FtdcSpecificInstrumentField data, FtdcRspInfoField rsp, int id)
        {
            if (0 == rsp.ErrorID)
            {
                LOG("退订成功:" + id + ";" + data);
            }
            else
            {
                LOG("退订失败:" + id + ";" + rsp + ";" + data);
            }
        }

        /// <summary>
        /// Login result is only logged here and is not passed to any callback.
        /// </summary>
        void OnRspUserLogin(FtdcRspUserLoginField data, FtdcRspInfoField rsp, int id)
        {
            if (0 == rsp.ErrorID)
            {
                //成功
                LOG("登陆成功:" + id + ";" + data);
            }
            else
            {
                LOG("登陆失败:" + id + ";" + rsp + ";" + data);
            }
        }

        /// <summary>
        /// Passes each full or patched quote to the market-data callback; a null quote is ignored.
        /// </summary>
        void OnRtnDepthMarketData(FtdcDepthMarketDataField data)
        {
            if (data == null)
            {
                return;
            }
            m_RtnFuns.rtn_MarketData?.Invoke(data);
        }

        /// <summary>
        /// Gathers K-line packets for one request id into m_Kdata and calls rsp_KData once bLast is
        /// set. A new request id starts over; the same id appends the new packet's Fields to what
        /// was gathered so far.
        /// </summary>
        void OnRspQryKData(FtdcRspQryKDataField data, FtdcRspInfoField rsp, int requestID, bool bLast)
        {
            // On an error status the gathered fields are cleared and nothing is delivered, but
            // m_iKdataID keeps its value.
            if (0 != rsp.ErrorID)
            {
                //check请求失败
                m_Kdata.Fields.Clear();
                LOG(@"OnRspQryKData Error:" + rsp + ";" + requestID + ";" + bLast);
                return;
            }
            // A changed request id marks the first packet of a new reply.
            if (m_iKdataID != requestID)
            {
                m_iKdataID = requestID;
                m_Kdata.Fields.Clear();

                //收到请求，取查询记录
                stQryDataRecord record = new stQryDataRecord();
                // Labels the result with the instrument and period recorded by AddQryRecord for
                // this id.
                if (GetQryRecord(m_iKdataID, ref record))
                {
                    m_Kdata.InstrumentID = record.instrument;
                    m_Kdata.KType = record.ktype;
                }
                else
                {
                    LOG(@"OnRspQryKData GetQryRecord Error:" + m_iKdataID);
                }

                // When the first packet carries data, the accumulator is replaced by that parsed
                // message; with null data it stays empty, holding only the recorded label.
                if (data != null)
                    m_Kdata = data;
            }
            else
            {
                // Later packets with the same id only append their Fields; other properties of
                // m_Kdata are left as they are.
                if (data != null)
                {
                    //等待数据集齐再回调
                    m_Kdata.Fields.AddRange(data.Fields);
                }
            }
            // The same m_Kdata object is handed to the callback; a null-data final call from
            // ProcessMsg delivers whatever was gathered so far.
            if (bLast)
            {
                LOG("OnRspQryKData Success:" + requestID + ";" + m_Kdata.InstrumentID + ";KType:" + m_Kdata.KType
                    + ";Fields.Count:" + m_Kdata.Fields.Count());
                m_RtnFuns.rsp_KData?.Invoke(m_Kdata);
            }
        }

        /// <summary>
        /// Same gathering as OnRspQryKData, for time-line replies; the query record supplies only
        /// the instrument, and the final result goes to rsp_TimeLine.
        /// </summary>
        void OnRspQryTimeLine(FtdcRspQryTimeLineField data, FtdcRspInfoField rsp, int requestID, bool bLast)
        {
            // On an error status the gathered time-line fields are cleared and nothing is
            // delivered.
            if (0 != rsp.ErrorID)
            {
                //check请求失败
                m_Tdata.Fields.Clear();
                LOG(@"OnRspQryTimeLine Error:" + rsp + ";" + requestID + ";" + bLast);
                return;
            }
            if (m_iTdataID != requestID)
            {
                m_iTdataID = requestID;
                m_Tdata.Fields.Clear();

                //收到请求，取查询记录
                stQryDataRecord record = new stQryDataRecord();
                if (GetQryRecord(m_iTdataID, ref record))
                {
                    m_Tdata.InstrumentID = record.instrument;
                }
                else
                {
                    LOG(@"OnRspQryTimeLine GetQryRecord Error:" + m_iTdataID);
                }

                // On the first packet of a new id, received data replaces the accumulator, as in
                // the K-line path.
                if (data != null)
                    m_Tdata = data;
            }
            else
            {
                if (data != null)
                {
                    //等待数据集齐再回调
                    m_Tdata.Fields.AddRange(data.Fields);
                }
            }
            // Delivered only when ProcessMsg marks the last field of a Last or Single packet.
            if (bLast)
            {
                LOG("OnRspQryTimeLine Success:" + requestID + ";" + m_Tdata.InstrumentID + ";TradingDay:" + m_Tdata.TradingDay
                    + ";Fields.Count:" + m_Tdata.Fields.Count());
                m_RtnFuns.rsp_TimeLine?.Invoke(m_Tdata);
            }
        }
    }
}
