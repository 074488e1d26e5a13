/*
 * Parses framed market-data packets into Protobuf messages, keeps the latest quote for each
 * instrument, and assembles paged K-line and time-line query replies, handing each result out as
 * text through the callbacks in the TriggerPara given to the constructor. DataMain checks the
 * frame header and length, refreshes the heartbeat time, strips the extension and content headers,
 * splits the body into fields and passes them to ProcessMsg, which branches on the transaction id.
 * Full quotes and incremental updates both go through the MarketMap cache before reaching fun_M2.
 * Query replies are gathered per request id in m_Kdata and m_Tdata and reach fun or fun_M once the
 * last packet arrives. AddQryRecord should register a request id before its reply comes in;
 * otherwise the reply handler logs a lookup error and the record's instrument and K type are not
 * attached.
 */
using CefSharp;
using MarketDll;
using MarketLite.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using static MarketDll.GCommon;

namespace MarketDll.Network
{
    /// <summary>
    /// One instance serves the connection id taken from its TriggerPara. Apart from the query
    /// record map, its state (heartbeat time, quote cache, query buffers) is read and written
    /// without locks.
    /// </summary>
    class JsonUtility
    {
        /// <summary>
        /// Source of the id and of the three callbacks: fun gets finished K-line replies, fun_M
        /// finished time-line replies, and fun_M2 every live quote. Each is invoked with ?., so an
        /// unset callback is simply skipped.
        /// </summary>
        TriggerPara m_pTriggerMap;
        /// <summary>
        /// Time of the last valid packet, in the units GetTimeStamp_Seconds returns. It starts at
        /// construction time, so HeartBeatValid counts its window from creation until the first
        /// packet arrives.
        /// </summary>
        private long m_lLastHeartBeat = GetTimeStamp_Seconds();
        private int m_id = 0;
        /// <summary>
        /// Cache of the last full quote per instrument. Incremental updates can only be applied to
        /// an instrument that already has an entry here.
        /// </summary>
        MarketMap m_Market;

        /// <summary>
        /// Buffer for the K-line reply being assembled. It belongs to the request id in m_iKdataID,
        /// and a packet with any other id starts it over, so only one K-line reply is built at a
        /// time.
        /// </summary>
        Com.Syvilor.Ftd.Fields.FtdcRspQryKDataField m_Kdata = new Com.Syvilor.Ftd.Fields.FtdcRspQryKDataField();
        /// <summary>
        /// Starts at -1, so the first reply with any other id is treated as a new request.
        /// </summary>
        int m_iKdataID = -1;
        /// <summary>
        /// Time-line counterpart of m_Kdata, tied to m_iTdataID in the same way.
        /// </summary>
        Com.Syvilor.Ftd.Fields.FtdcRspQryTimeLineField m_Tdata = new Com.Syvilor.Ftd.Fields.FtdcRspQryTimeLineField();
        int m_iTdataID = -1;

        /// <summary>
        /// Maps a request id to the instrument and K type it was sent for. The reply handlers read
        /// it to label the data they assemble. Every access goes through m_QryRecordLock.
        /// </summary>
        Dictionary<int, stQryDataRecord> m_QryRecord = new Dictionary<int, stQryDataRecord>();
        readonly object m_QryRecordLock = new object();

        /// <summary>
        /// Copies the id and callbacks from map and builds the MarketMap for that id. It then makes
        /// sure an html folder exists beside the DLL; Directory.CreateDirectory does nothing if the
        /// folder already exists.
        /// </summary>
        public JsonUtility(TriggerPara map)
        {
            this.m_id = map.id;
            m_pTriggerMap = map;
            m_Market = new MarketMap(this.m_id);


            if (!System.IO.Directory.Exists(GCommon.GetDllPath() + "/html"))
                System.IO.Directory.CreateDirectory(GCommon.GetDllPath() + "/html");
        }

        /// <summary>
        /// Writes to the shared log with a tag carrying m_id, so lines from several instances can
        /// be told apart. LOG_Debug below does the same through the debug log.
        /// </summary>
        void LOG(string str)
        {
            GCommon.LOG("{解析模块" + m_id + "}" + str);
        }

        void LOG_Debug(string str)
        {
            GCommon.LOG_Debug("{解析模块" + m_id + "}" + str);
        }

        /// <summary>
        /// Inserts or overwrites the record for id. Registering the same id twice keeps only the
        /// latest instrument and type. subtype is stored as its int value, and the time-line
        /// handler reads only the instrument.
        /// </summary>
        public void AddQryRecord(int id, string instrumentid, eKDataType subtype = eKDataType.KDATATYPE_ONE_MIN)
        {
            lock (m_QryRecordLock)
            {
                // The record is a local value filled field by field and stored by value in the
                // dictionary.
                stQryDataRecord record;
                record.instrument = instrumentid;
                record.ktype = (int)subtype;
                if (m_QryRecord.ContainsKey(id))
                    m_QryRecord[id] = record;
                else
                    m_QryRecord.Add(id, record);
            }
        }

        /// <summary>
        /// On a hit, copies the stored record into record and returns true. On a miss, returns
        /// false and leaves record as the caller passed it, so the callers' freshly constructed
        /// default stays in place.
        /// </summary>
        public bool GetQryRecord(int id, ref stQryDataRecord record)
        {
            lock (m_QryRecordLock)
            {
                if (m_QryRecord.ContainsKey(id))
                {
                    record = m_QryRecord[id];
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// A connection counts as alive while fewer than 130 time units have passed since the last
        /// valid packet. Example: last packet at 1000; at 1129 the period is 129 and the result is
        /// true; at 1130 the period is 130, the gap is logged and the result is false.
        /// </summary>
        public bool HeartBeatValid()
        {
            long lNowTime = GCommon.GetTimeStamp_Seconds();
            long period = lNowTime - m_lLastHeartBeat;
            if (period < 130)
                return true;
            else
            {
                LOG("[心跳错误]" + period.ToString() + "VS" + (60*2).ToString() + "(" + lNowTime.ToString() + "-" + m_lLastHeartBeat.ToString() + ")");
                return false;
            }
        }

        /// <summary>
        /// Records the current time as the last heartbeat. DataMain calls it for every packet that
        /// passes the header and length checks, whatever its content.
        /// </summary>
        public void SetHeartBeat()
        {
            m_lLastHeartBeat = GCommon.GetTimeStamp_Seconds();
        }

        /// <summary>
        /// 数据消息包主函数
        /// </summary>
        public bool DataMain(ref FtdHeader ftdHeader, List<byte> buff)
        {
            // The header is checked first. A frame that fails here returns false without
            // refreshing the heartbeat.
            if (MsgFun.ValidHead(ref ftdHeader) == false)
            {
                LOG("消息头部错误:" + ftdHeader.type.ToString() + ";" + ftdHeader.exHeaderLength.ToString() + ";" + ftdHeader.contentLength.ToString());
                return false;
            }

            // The buffer must hold exactly the extension header plus the content. Example:
            // exHeaderLength 4 and contentLength 100 need a buffer of 104 bytes; 103 or 105 bytes
            // are rejected and the heartbeat is not refreshed.
            if (buff.Count() != ftdHeader.exHeaderLength + ftdHeader.contentLength)
            {
                LOG("消息长度错误:" + buff.Count().ToString() + ";" + ftdHeader.exHeaderLength.ToString() + ";" + ftdHeader.contentLength.ToString());
                return false;
            }

            //更新心跳时间
            SetHeartBeat();

            //去除扩展头部
            if (ftdHeader.exHeaderLength > 0 && buff.Count() >= ftdHeader.exHeaderLength)
            {
                // The extension header is removed from the front of buff, so that buff then begins
                // at the content header.
                buff.RemoveRange(0, ftdHeader.exHeaderLength);
            }

            // Content is parsed only when it is longer than the content header. A shorter frame
            // has already refreshed the heartbeat and still returns true.
            if (ftdHeader.contentLength > ConstValue.FTDC_HEADER_LENGTH && buff.Count() >= ftdHeader.contentLength)
            {
                FtdContentHeader pCHeader = new FtdContentHeader();

                // The content header bytes stay in buff until validation passes; they are removed
                // by the RemoveRange below.
                if (MsgFun.ParseFTDCHead(ref buff, ref ftdHeader, ref pCHeader) == false)
                {
                    LOG("ParseFTDCHead Error");
                    return false;
                }

                if (MsgFun.ValidFTDCHead(ref pCHeader, ref ftdHeader) == false)
                {
                    LOG("消息内容头部错误:" + pCHeader.chain.ToString() + ";" + pCHeader.fieldCount.ToString() + ";" + pCHeader.FTDCContentLength.ToString() + ";" + ftdHeader.contentLength.ToString());
                    return false;
                }

                // After this removal, buff starts at the first content field, which is where
                // ParseContentFields reads from.
                buff.RemoveRange(0, ConstValue.FTDC_HEADER_LENGTH); //去除内容头部

                // A valid header with zero fields dispatches nothing and the frame still returns
                // true.
                if (pCHeader.fieldCount > 0)
                {
                    List<FtdContentField> fields = new List<FtdContentField>(0);
                    if (MsgFun.ParseContentFields(ref pCHeader, ref buff, ref fields))
                    {
                        // Any exception from Protobuf parsing or from the handlers and callbacks
                        // is caught here. It is written to the debug log and turns into a false
                        // result, so one bad message does not escape DataMain.
                        try
                        {
                            ProcessMsg(ref ftdHeader, ref pCHeader, ref fields);
                        }
                        catch (System.Exception e)
                        {
                            LOG_Debug("ProcessMsg Error:" + e.Message + ";" + e.StackTrace);
                            return false;
                        }
                    }
                    else
                    {
                        LOG("消息体解析错误:" + pCHeader.fieldCount.ToString() + ";" + fields.Count().ToString());
                        return false;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// 解析数据
        /// </summary>
        void ProcessMsg(ref FtdHeader ftdHeader, ref FtdContentHeader cHeader, ref List<FtdContentField> fields)
        {
            int requestId = cHeader.requestId;
            switch (cHeader.transactionId)
            {
                // Login reply: an info field and a login field, in any order.
                case (int)eTransactionId.TRADE_TRANSACTIONID_USERLOGIN:
                    {
                        FtdContentField field = new FtdContentField();
                        Com.Syvilor.Ftd.Fields.FtdcRspInfoField rsp = new Com.Syvilor.Ftd.Fields.FtdcRspInfoField();
                        Com.Syvilor.Ftd.Fields.FtdcRspUserLoginField data = new Com.Syvilor.Ftd.Fields.FtdcRspUserLoginField();

                        // If a field id repeats, the last one wins. A field that never arrives
                        // leaves its freshly constructed empty message, which is what
                        // OnRspUserLogin then receives.
                        for (var i = 0; i < (fields.Count()); ++i)
                        {
                            field = fields[i];
                            switch (field.fieldId)
                            {
                                case (int)eFieldId.TRADE_FIELDID_NULL:
                                    {
                                        rsp = Com.Syvilor.Ftd.Fields.FtdcRspInfoField.Parser.ParseFrom(field.data);
                                    }
                                    break;
                                case (int)eFieldId.TRADE_FIELDID_RSPUSERLOGINFIELD:
                                    {
                                        data = Com.Syvilor.Ftd.Fields.FtdcRspUserLoginField.Parser.ParseFrom(field.data);
                                    }
                                    break;
                                default:
                                    // Unknown fields are logged and skipped; the rest of the
                                    // packet is still processed.
                                    LOG("Unknown fieldId:" + field.fieldId.ToString() + ";" + cHeader.transactionId.ToString());
                                    break;
                            }
                        }

                        OnRspUserLogin(data, rsp, requestId);
                    }
                    break;

                // Full quotes: each field is a complete snapshot for one instrument, and one
                // packet may carry several.
                case (int)eTransactionId.TRANSACTIONID_RTNDEPTHMARKETDATA:
                    {
                        FtdContentField tempfield = new FtdContentField();
                        for (var i = 0; i < (fields.Count()); ++i)
                        {
                            tempfield = fields[i];
                            switch (tempfield.fieldId)
                            {
                                case (int)eFieldId.MARKET_FIELDID_MARKETDATAINFODATAITEM:
                                    {
                                        Com.Syvilor.Ftd.Fields.FtdcDepthMarketDataField pMarketData =
                                            Com.Syvilor.Ftd.Fields.FtdcDepthMarketDataField.Parser.ParseFrom(tempfield.data);
                                        // The snapshot is cached before it is forwarded, so later
                                        // incremental updates for the instrument have a base to
                                        // build on.
                                        m_Market.SetOne(pMarketData.InstrumentID, ref pMarketData);
                                        OnRtnDepthMarketData(pMarketData);
                                    }
                                    break;
                                default:
                                    LOG("Unknown fieldId:" + tempfield.fieldId.ToString() + ";" + cHeader.transactionId.ToString());
                                    break;
                            }
                        }
                    }
                    break;

                // Incremental quote: field 0 names the instrument and carries the time and status.
                // The fields after it each replace one group of values in the cached snapshot.
                case (int)eTransactionId.TRANSACTIONID_RTNMARKETDATAUPDATE:
                    {
                        // fields[0] is read without a count check. DataMain only calls ProcessMsg
                        // when the header reports at least one field and ParseContentFields
                        // succeeded.
                        FtdContentField tempfield = fields[0];
                        Com.Syvilor.Ftd.Fields.FtdcDepthMarketDataField pMarket = new Com.Syvilor.Ftd.Fields.FtdcDepthMarketDataField();
                        if ((int)eFieldId.MARKET_FIELDID_RTNMARKETDATAUPDATEINSTRUMENTTIME == tempfield.fieldId)
                        {
                            Com.Syvilor.Ftd.Fields.FtdcMarketDataUpdateTimeField pRtnMarketData =
                                Com.Syvilor.Ftd.Fields.FtdcMarketDataUpdateTimeField.Parser.ParseFrom(tempfield.data);

                            // With no cached snapshot there is nothing to patch. The break leaves
                            // the switch, so nothing is cached or forwarded for this packet.
                            if(m_Market.GetOne(pRtnMarketData.InstrumentID, ref pMarket) == false)
                            {
                                LOG("TransactionId:" + cHeader.transactionId.ToString() + ";First FieldID GetlastMarketdata Error:"
                                    + pRtnMarketData.InstrumentID);
                                break;
                            }

                            // Time, status and extra info come only from the leading field and
                            // overwrite the cached values.
                            pMarket.InstrumentID = pRtnMarketData.InstrumentID;
                            pMarket.UpdateTime = pRtnMarketData.UpdateTime;
                            pMarket.UpdateMillisec = pRtnMarketData.UpdateMillisec;
                            pMarket.ActionDay = pRtnMarketData.ActionDay;
                            pMarket.ExtInfo = pRtnMarketData.ExtInfo;
                            pMarket.InstrumentType = pRtnMarketData.InstrumentType;
                            pMarket.InstrumentStatus = pRtnMarketData.InstrumentStatus;
                        }
                        else
                        {
                            // If the first field is not the update-time field, the whole packet is
                            // dropped; this break also leaves the switch.
                            LOG("TransactionId:" + cHeader.transactionId.ToString() + ";First FieldID Error:" +
                                tempfield.fieldId.ToString());
                            break;
                        }

                        // Each group field overwrites only its own members, and groups that are
                        // absent keep their cached values. Example: an update made of the time
                        // field plus the last-match field changes only the time and status members
                        // and LastPrice, Volume, Turnover and OpenInterest; bid/ask levels and
                        // daily prices stay as cached.
                        for (var i = 1; i < (fields.Count()); ++i)
                        {
                            tempfield = fields[i];
                            switch (tempfield.fieldId)
                            {
                                case (int)eFieldId.MARKET_FIELDID_RTNMARKETDATASIMPLEFIELD:
                                    {
                                        // Previous-day reference values: trading day,
                                        // pre-settlement, pre-close, pre-open-interest and
                                        // pre-delta.
                                        Com.Syvilor.Ftd.Fields.FtdcMarketDataBaseField pMarketDataBase = Com.Syvilor.Ftd.Fields.FtdcMarketDataBaseField.Parser.ParseFrom(tempfield.data);
                                        pMarket.TradingDay = pMarketDataBase.TradingDay;
                                        pMarket.PreSettlementPrice = pMarketDataBase.PreSettlementPrice;
                                        pMarket.PreClosePrice = pMarketDataBase.PreClosePrice;
                                        pMarket.PreOpenInterest = pMarketDataBase.PreOpenInterest;
                                        pMarket.PreDelta = pMarketDataBase.PreDelta;
                                    }
                                    break;
                                case (int)eFieldId.MARKET_FIELD_RTNMARKETDATASTATICFIELD://综合数据2
                                    {
                                        Com.Syvilor.Ftd.Fields.FtdcMarketDataStaticField pMarketDataStatic = Com.Syvilor.Ftd.Fields.FtdcMarketDataStaticField.Parser.ParseFrom(tempfield.data);
                                        pMarket.OpenPrice = pMarketDataStatic.OpenPrice;
                                        pMarket.HighestPrice = pMarketDataStatic.HighestPrice;
                                        pMarket.LowestPrice = pMarketDataStatic.LowestPrice;
                                        pMarket.ClosePrice = pMarketDataStatic.ClosePrice;
                                        pMarket.UpperLimitPrice = pMarketDataStatic.UpperLimitPrice;
                                        pMarket.LowerLimitPrice = pMarketDataStatic.LowerLimitPrice;
                                        pMarket.SettlementPrice = pMarketDataStatic.SettlementPrice;
                                    }
                                    break;
                                case (int)eFieldId.MARKET_FIELD_RTNMARKETDATALASTMATCHFIELD://现手数据3
                                    {
                                        Com.Syvilor.Ftd.Fields.FtdcMarketDataLastMatchField pLastMatch = Com.Syvilor.Ftd.Fields.FtdcMarketDataLastMatchField.Parser.ParseFrom(tempfield.data);
                                        pMarket.LastPrice = pLastMatch.LastPrice;
                                        pMarket.Volume = pLastMatch.Volume;
                                        pMarket.Turnover = pLastMatch.Turnover;
                                        pMarket.OpenInterest = pLastMatch.OpenInterest;
                                    }
                                    break;
                                case (int)eFieldId.MARKET_FIELD_RTNMARKETDATABESTPRICEFIELD://买1卖1数据4
                                    {
                                        Com.Syvilor.Ftd.Fields.FtdcMarketDataBestPriceField pBestPrice = Com.Syvilor.Ftd.Fields.FtdcMarketDataBestPriceField.Parser.ParseFrom(tempfield.data);
                                        pMarket.BidPrice1 = pBestPrice.BidPrice1;
                                        pMarket.BidVolume1 = pBestPrice.BidVolume1;
                                        pMarket.AskPrice1 = pBestPrice.AskPrice1;
                                        pMarket.AskVolume1 = pBestPrice.AskVolume1;
                                    }
                                    break;
                                case (int)eFieldId.MARKET_FIELD_RTNMARKETDATAFIELD: //买23数据5
                                    {
                                        Com.Syvilor.Ftd.Fields.FtdcMarketDataBid23Field pBid23 = Com.Syvilor.Ftd.Fields.FtdcMarketDataBid23Field.Parser.ParseFrom(tempfield.data);
                                        pMarket.BidPrice2 = pBid23.BidPrice2;
                                        pMarket.BidVolume2 = pBid23.BidVolume2;
                                        pMarket.BidPrice3 = pBid23.BidPrice3;
                                        pMarket.BidVolume3 = pBid23.BidVolume3;
                                    }
                                    break;
                                case (int)eFieldId.MARKET_FIELD_RTNMARKETDATAASKFIELD://卖23数据6
                                    {
                                        Com.Syvilor.Ftd.Fields.FtdcMarketDataAsk23Field pAsk23 = Com.Syvilor.Ftd.Fields.FtdcMarketDataAsk23Field.Parser.ParseFrom(tempfield.data);
                                        pMarket.AskPrice2 = pAsk23.AskPrice2;
                                        pMarket.AskVolume2 = pAsk23.AskVolume2;
                                        pMarket.AskPrice3 = pAsk23.AskPrice3;
                                        pMarket.AskVolume3 = pAsk23.AskVolume3;
                                    }
                                    break;
                                case (int)eFieldId.MARKET_FIELD_RTNMARKETDATABIDFIELD://买45数据7
                                    {
                                        Com.Syvilor.Ftd.Fields.FtdcMarketDataBid45Field pBid45 = Com.Syvilor.Ftd.Fields.FtdcMarketDataBid45Field.Parser.ParseFrom(tempfield.data);
                                        pMarket.BidPrice4 = pBid45.BidPrice4;
                                        pMarket.BidVolume4 = pBid45.BidVolume4;
                                        pMarket.BidPrice5 = pBid45.BidPrice5;
                                        pMarket.BidVolume5 = pBid45.BidVolume5;
                                    }
                                    break;
                                case (int)eFieldId.MARKET_FIELD_RTNMARKETDATAASKFIELD2://卖45数据8
                                    {
                                        Com.Syvilor.Ftd.Fields.FtdcMarketDataAsk45Field pAsk45 = Com.Syvilor.Ftd.Fields.FtdcMarketDataAsk45Field.Parser.ParseFrom(tempfield.data);
                                        pMarket.AskPrice4 = pAsk45.AskPrice4;
                                        pMarket.AskVolume4 = pAsk45.AskVolume4;
                                        pMarket.AskPrice5 = pAsk45.AskPrice5;
                                        pMarket.AskVolume5 = pAsk45.AskVolume5;
                                    }
                                    break;
                                // Average price arrives on its own field, so it changes only when
                                // this field is present.
                                case (int)eFieldId.MARKET_FIELD_AVERAGEPRICE:
                                    {
                                        Com.Syvilor.Ftd.Fields.FtdcMarketDataAveragePriceField pAverage = Com.Syvilor.Ftd.Fields.FtdcMarketDataAveragePriceField.Parser.ParseFrom(tempfield.data);
                                        pMarket.AveragePrice = pAverage.AveragePrice;
                                    }
                                    break;
                                // Unknown group fields are logged and skipped. The patched
                                // snapshot is still cached and forwarded after the loop.
                                default:
                                    LOG("Unknown fieldId:" + tempfield.fieldId.ToString() + ";" + cHeader.transactionId.ToString());
                                    break;
                            }
                        }

                        //刷新该商品内存数据集
                        m_Market.SetOne(pMarket.InstrumentID, ref pMarket);

                        //通知界面显示
                        OnRtnDepthMarketData(pMarket);
                    }
                    break;

                // Subscribe reply: same field pattern as the login reply; the result is only
                // logged.
                case (int)eTransactionId.TRANSACTIONID_RSPSUBMARKETDATA:
                    {
                        FtdContentField field = new FtdContentField();
                        Com.Syvilor.Ftd.Fields.FtdcRspInfoField rsp = new Com.Syvilor.Ftd.Fields.FtdcRspInfoField();
                        Com.Syvilor.Ftd.Fields.FtdcSpecificInstrumentField data = new Com.Syvilor.Ftd.Fields.FtdcSpecificInstrumentField();

                        for (var i = 0; i < (fields.Count()); ++i)
                        {
                            field = fields[i];
                            switch (field.fieldId)
                            {
                                case (int)eFieldId.TRADE_FIELDID_NULL:
                                    {
                                        rsp = Com.Syvilor.Ftd.Fields.FtdcRspInfoField.Parser.ParseFrom(field.data);
                                    }
                                    break;
                                case (int)eFieldId.TRADE_FIELDID_SPECIFICINSTRUMENTFIELD:
                                    {
                                        data = Com.Syvilor.Ftd.Fields.FtdcSpecificInstrumentField.Parser.ParseFrom(field.data);
                                    }
                                    break;
                                default:
                                    LOG("Unknown fieldId:" + field.fieldId.ToString() + ";" + cHeader.transactionId.ToString());
                                    break;
                            }
                        }

                        OnRspSubMarketData(data, rsp, requestId);
                    }
                    break;
                // Unsubscribe reply: same handling as the subscribe reply, apart from the log
                // text.
                case (int)eTransactionId.TRANSACTIONID_RSPUNSUBMARKETDATA:
                    {
                        FtdContentField field = new FtdContentField();
                        Com.Syvilor.Ftd.Fields.FtdcRspInfoField rsp = new Com.Syvilor.Ftd.Fields.FtdcRspInfoField();
                        Com.Syvilor.Ftd.Fields.FtdcSpecificInstrumentField data = new Com.Syvilor.Ftd.Fields.FtdcSpecificInstrumentField();

                        for (var i = 0; i < (fields.Count()); ++i)
                        {
                            field = fields[i];
                            switch (field.fieldId)
                            {
                                case (int)eFieldId.TRADE_FIELDID_NULL:
                                    {
                                        rsp = Com.Syvilor.Ftd.Fields.FtdcRspInfoField.Parser.ParseFrom(field.data);
                                    }
                                    break;
                                case (int)eFieldId.TRADE_FIELDID_SPECIFICINSTRUMENTFIELD:
                                    {
                                        data = Com.Syvilor.Ftd.Fields.FtdcSpecificInstrumentField.Parser.ParseFrom(field.data);
                                    }
                                    break;
                                default:
                                    LOG("Unknown fieldId:" + field.fieldId.ToString() + ";" + cHeader.transactionId.ToString());
                                    break;
                            }
                        }

                        OnRspUnSubMarketData(data, rsp, requestId);
                    }
                    break;

                // A reply arrives in one or more packets. A packet counts as the final one only
                // when its chain value is NEXTREQUEST or LASTREQUEST and the field in hand is the
                // last in the packet.
                case (int)eTransactionId.TRANSACTIONID_RSPQRYKDATA: //查询K线
                    {
                        // Trace for fields [info, kdata, kdata] with chain LASTREQUEST: i=0 parses
                        // the info, is not the last field, so i becomes 1 and that kdata is
                        // handled with bQryLast false; i=2 is the last kdata, so bQryLast is true
                        // and the reply is sent on.
                        FtdContentField tempfield = new FtdContentField();
                        // pRsp is declared outside the loop. Each K-data field is judged by the
                        // most recent info field before it. If no info field precedes it, the
                        // freshly constructed info message is used.
                        Com.Syvilor.Ftd.Fields.FtdcRspInfoField pRsp = new Com.Syvilor.Ftd.Fields.FtdcRspInfoField();
                        for (var i = 0; i < (fields.Count()); ++i)
                        {
                            tempfield = fields[i];
                            // An info field normally introduces the data field that follows it.
                            if(tempfield.fieldId == (int)eFieldId.TRADE_FIELDID_NULL)
                            {
                                pRsp = Com.Syvilor.Ftd.Fields.FtdcRspInfoField.Parser.ParseFrom(tempfield.data);
                                bool bQryLast = false;
                                if (((int)t_QryDataSubType.MARKET_SUBTYPE_NEXTREQUEST == cHeader.chain ||
                                    (int)t_QryDataSubType.MARKET_SUBTYPE_LASTREQUEST == cHeader.chain)
                                    && (i == fields.Count() - 1))
                                {
                                    bQryLast = true;
                                    // An info field that is the last field of a final packet ends
                                    // the reply with null data. A reply whose last field is an
                                    // info field, such as an empty result, still reaches the
                                    // callback.
                                    OnRspQryKData(null, pRsp, requestId, bQryLast);
                                }
                                else
                                {
                                    // Otherwise the following field is taken in this same pass, so
                                    // the K-data check below sees it. An info field that is last
                                    // in a non-final packet just ends the loop; this break exits
                                    // the for loop, not the switch.
                                    if (i < fields.Count() - 1)
                                    {
                                        i = i + 1;
                                        tempfield = fields[i];
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }

                            // Runs for a K-data field reached directly or through the advance
                            // above. Any other field id is ignored without logging.
                            if((int)eFieldId.MARKET_FIELDID_KDATA == tempfield.fieldId)
                            {
                                Com.Syvilor.Ftd.Fields.FtdcRspQryKDataField pRtnMarketData =
                                Com.Syvilor.Ftd.Fields.FtdcRspQryKDataField.Parser.ParseFrom(tempfield.data);

                                bool bQryLast = false;
                                // Only the last field of a NEXTREQUEST or LASTREQUEST packet marks
                                // the end. K-data in earlier fields or in other packets is only
                                // accumulated.
                                if (((int)t_QryDataSubType.MARKET_SUBTYPE_NEXTREQUEST == cHeader.chain ||
                                    (int)t_QryDataSubType.MARKET_SUBTYPE_LASTREQUEST == cHeader.chain)
                                    && (i == fields.Count() - 1))
                                {
                                    bQryLast = true;
                                }
                                OnRspQryKData(pRtnMarketData, pRsp, requestId, bQryLast);
                            }
                        }
                    }
                    break;

                // Time-line query reply: same walk as the K-line case, with timeline fields,
                // OnRspQryTimeLine and the same end-of-reply test.
                case (int)eTransactionId.TRANSACTIONID_RSPQRYTIMEDATA: //查询分时
                    {
                        FtdContentField tempfield = new FtdContentField();
                        Com.Syvilor.Ftd.Fields.FtdcRspInfoField pRsp = new Com.Syvilor.Ftd.Fields.FtdcRspInfoField();

                        // pRsp again carries over between fields. An info field that is not the
                        // final field hands its following field straight to the timeline check
                        // below.
                        for (var i = 0; i < (fields.Count()); ++i)
                        {
                            tempfield = fields[i];
                            if (tempfield.fieldId == (int)eFieldId.TRADE_FIELDID_NULL)
                            {
                                pRsp = Com.Syvilor.Ftd.Fields.FtdcRspInfoField.Parser.ParseFrom(tempfield.data);
                                bool bLast = false;
                                if (((int)t_QryDataSubType.MARKET_SUBTYPE_NEXTREQUEST == cHeader.chain ||
                                    (int)t_QryDataSubType.MARKET_SUBTYPE_LASTREQUEST == cHeader.chain)
                                    && (i == fields.Count() - 1))
                                {
                                    bLast = true;
                                    OnRspQryTimeLine(null, pRsp, requestId, bLast);
                                }
                                else
                                {
                                    if (i < fields.Count() - 1)
                                    {
                                        i = i + 1;
                                        tempfield = fields[i];
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }


                            // Field ids other than timeline and info are ignored here without
                            // logging.
                            if ((int)eFieldId.MARKET_FIELDID_TIMELINE == tempfield.fieldId)
                            {
                                Com.Syvilor.Ftd.Fields.FtdcRspQryTimeLineField pRtnMarketData =
                                Com.Syvilor.Ftd.Fields.FtdcRspQryTimeLineField.Parser.ParseFrom(tempfield.data);

                                bool bLast = false;
                                if (((int)t_QryDataSubType.MARKET_SUBTYPE_NEXTREQUEST == cHeader.chain ||
                                    (int)t_QryDataSubType.MARKET_SUBTYPE_LASTREQUEST == cHeader.chain)
                                    && (i == fields.Count() - 1))
                                {
                                    bLast = true;
                                }
                                OnRspQryTimeLine(pRtnMarketData, pRsp, requestId, bLast);
                            }
                        }
                    }
                    break;
                // An unknown transaction is only logged, and DataMain still returns true for the
                // frame.
                default:
                    LOG("Unknown transactionId:" + cHeader.transactionId.ToString());
                    break;
            }
        }


        /// <summary>
        /// Logs the subscribe outcome. ErrorID 0 counts as success; any other value also logs the
        /// info message.
        /// </summary>
        void OnRspSubMarketData(Com.Syvilor.Ftd.Fields.FtdcSpecificInstrumentField data,
            Com.Syvilor.Ftd.Fields.FtdcRspInfoField rsp, int id)
        {
            if (rsp.ErrorID == 0)
                LOG("订阅成功:" + id.ToString() + ";" + data.ToString());
            else
                LOG("订阅失败:" + id.ToString() + ";" + rsp.ToString() + ";" + data.ToString());
        }

        void OnRspUnSubMarketData(Com.Syvilor.Ftd.Fields.FtdcSpecificInstrumentField data,
            Com.Syvilor.Ftd.Fields.FtdcRspInfoField rsp, int id)
        {
            if (rsp.ErrorID == 0)
                LOG("退订成功:" + id.ToString() + ";" + data.ToString());
            else
                LOG("退订失败:" + id.ToString() + ";" + rsp.ToString() + ";" + data.ToString());
        }

        /// <summary>
        /// Login outcome is only logged; no connection state is changed here.
        /// </summary>
        void OnRspUserLogin(Com.Syvilor.Ftd.Fields.FtdcRspUserLoginField data,
            Com.Syvilor.Ftd.Fields.FtdcRspInfoField rsp, int id)
        {
            if (rsp.ErrorID == 0)
                LOG("登陆成功:" + id.ToString() + ";" + data.ToString());
            else
                LOG("登陆失败:" + id.ToString() + ";" + rsp.ToString() + ";" + data.ToString());
        }

        /// <summary>
        /// 实时行情数据
        /// </summary>
        void OnRtnDepthMarketData(Com.Syvilor.Ftd.Fields.FtdcDepthMarketDataField data)
        {
            // The incremental path passes a message obtained from the cache; the null check stops
            // a null from reaching the callback.
            if (data == null)
                return;

            // A status holding only the NUL character is blanked. This changes the message itself,
            // so the cached snapshot gets the blank as well when it is the same object.
            if (data.InstrumentStatus == "\0")
                data.InstrumentStatus = "";

            m_pTriggerMap.fun_M2?.Invoke(data.ToString());

            return;
        }


        /// <summary>
        /// K线返回
        /// </summary>
        void OnRspQryKData(Com.Syvilor.Ftd.Fields.FtdcRspQryKDataField data,
            Com.Syvilor.Ftd.Fields.FtdcRspInfoField rsp, int requestID, bool bLast)
        {
            // An error clears the fields gathered so far and nothing is sent. m_iKdataID keeps its
            // value, so later packets with the same id append to the emptied buffer.
            if (rsp.ErrorID != 0)
            {
                m_Kdata.Fields.Clear();
                LOG("OnRspQryKData Error:" + rsp.ToString() + ";" + requestID.ToString() + ";" + bLast.ToString());
                return;
            }

            // A new request id starts a new buffer. The instrument and K type are taken from the
            // record registered by AddQryRecord for that id.
            if (m_iKdataID != requestID)
            {
                m_iKdataID = requestID;
                m_Kdata.Fields.Clear();
                stQryDataRecord record = new stQryDataRecord();
                if (GetQryRecord(m_iKdataID, ref record))
                {
                    m_Kdata.InstrumentID = record.instrument;
                    m_Kdata.KType = record.ktype;
                }
                else
                    LOG("OnRspQryKData GetQryRecord Error:" + m_iKdataID.ToString());

                // When the first packet carries data, that parsed message becomes the buffer
                // itself. Its own InstrumentID and KType are then the ones reported, and the
                // record values apply only when the first packet has no data.
                if (data != null)
                    m_Kdata = data;
            }
            else
            {
                // Packets for the same request append their bars in arrival order. A null data, as
                // sent for a closing info field, adds nothing.
                if (data != null)
                    m_Kdata.Fields.AddRange(data.Fields);
            }

            // Sent only once, on the final packet. The buffer is not reset afterwards; the next
            // request id clears it.
            if (bLast)
            {
                LOG("OnRspQryKData Success:" + requestID.ToString() + ";" + m_Kdata.InstrumentID.ToString() 
                    + ";KType:" + m_Kdata.KType.ToString()
                    + ";Fields.Count:" + m_Kdata.Fields.Count().ToString());

                //界面通知
                m_pTriggerMap.fun?.Invoke(m_Kdata.ToString());
            }
        }

        /// <summary>
        /// 分时
        /// </summary>
        void OnRspQryTimeLine(Com.Syvilor.Ftd.Fields.FtdcRspQryTimeLineField data,
            Com.Syvilor.Ftd.Fields.FtdcRspInfoField rsp, int requestID, bool bLast)
        {
            // On error the gathered points are dropped, m_iTdataID is kept and nothing is sent.
            if (rsp.ErrorID != 0)
            {
                m_Tdata.Fields.Clear();
                LOG("OnRspQryTimeLine Error:" + rsp.ToString() + ";" + requestID.ToString() + ";" + bLast.ToString());
                return;
            }

            // A new request id resets the buffer and takes only the instrument from the stored
            // record.
            if(m_iTdataID != requestID)
            {
                m_iTdataID = requestID;
                m_Tdata.Fields.Clear();
                stQryDataRecord record = new stQryDataRecord();
                if (GetQryRecord(m_iTdataID, ref record))
                {
                    m_Tdata.InstrumentID = record.instrument;
                }
                else
                    LOG("OnRspQryTimeLine GetQryRecord Error:" + m_iTdataID.ToString());

                // As with K-lines, data in the first packet replaces the buffer object along with
                // its own InstrumentID and TradingDay.
                if (data != null)
                    m_Tdata = data;
            }
            else
            {
                if (data != null)
                    m_Tdata.Fields.AddRange(data.Fields);
            }

            // Only the final packet sends the assembled time line, and the buffer stays in place
            // until another request id arrives.
            if (bLast)
            {
                LOG("OnRspQryTimeLine Success:" + requestID.ToString() + ";" + m_Tdata.InstrumentID.ToString()+
                    ";TradingDay:" + m_Tdata.TradingDay.ToString() +
                    ";Fields.Count:" + m_Tdata.Fields.Count().ToString());

                //界面通知
                m_pTriggerMap.fun_M?.Invoke(m_Tdata.ToString());
            }
        }
    }
}
