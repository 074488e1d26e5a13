using MarketLite.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MarketDll.Network
{
    /// <summary>
    /// Wire ids of the replies and pushes JsonUtility handles.
    /// </summary>
    enum eTransactionId
    {
        TRADE_TRANSACTIONID_USERLOGIN = 0x3001,
        TRANSACTIONID_RSPSUBMARKETDATA = 0x4402,
        TRANSACTIONID_RSPUNSUBMARKETDATA = 0x4404,
        TRANSACTIONID_RSPQRYKDATA = 0x5003,
        TRANSACTIONID_RSPQRYTIMEDATA = 0x5005,
        TRANSACTIONID_RTNDEPTHMARKETDATA = 0xF101,
        TRANSACTIONID_RTNMARKETDATAUPDATE = 0xF103
    }

    enum eFieldId
    {
        TRADE_FIELDID_NULL = 0,
        TRADE_FIELDID_RSPUSERLOGINFIELD = 0x1003,
        MARKET_FIELDID_MARKETDATAINFODATAITEM = 0x12,
        MARKET_FIELDID_RTNMARKETDATASIMPLEFIELD = 0x2431,
        MARKET_FIELD_RTNMARKETDATASTATICFIELD = 0x2432,
        MARKET_FIELD_RTNMARKETDATALASTMATCHFIELD = 0x2433,
        MARKET_FIELD_RTNMARKETDATABESTPRICEFIELD = 0x2434,
        MARKET_FIELD_RTNMARKETDATAFIELD = 0x2435,
        MARKET_FIELD_RTNMARKETDATAASKFIELD = 0x2436,
        MARKET_FIELD_RTNMARKETDATABIDFIELD = 0x2437,
        MARKET_FIELD_RTNMARKETDATAASKFIELD2 = 0x2438,
        MARKET_FIELDID_RTNMARKETDATAUPDATEINSTRUMENTTIME = 0x2439,
        TRADE_FIELDID_SPECIFICINSTRUMENTFIELD = 0x2441,
        MARKET_FIELD_AVERAGEPRICE = 0x2481,
        MARKET_FIELDID_KDATA = 0x5003,
        MARKET_FIELDID_TIMELINE = 0x5005
    }

    /// <summary>
    /// Chain values that end a reply: 'S' a reply in one frame, 'L' the last of several.
    /// </summary>
    enum t_QryDataSubType
    {
        MARKET_SUBTYPE_NEXTREQUEST = 0x53,
        MARKET_SUBTYPE_LASTREQUEST = 0x4c
    }

    /// <summary>
    /// One link to the market-data server for one panel, as MarketLite's ConnUtility: all socket
    /// sends happen on the receive thread, other threads only queue through SendMsg, and replies
    /// go through JsonUtility to the panel's TriggerPara.
    /// </summary>
    class TelnetUtility
    {
        private static int m_GID = 0;
        private int m_id;
        private int m_ucID;
        private TriggerPara m_trigger;
        private TelnetClient m_telnet;
        private JsonUtility m_json;
        private Thread m_thread;
        private bool m_bRun = true;
        private stMarketServer m_setting;
        private List<byte> m_LeftMsg = new List<byte>();
        private List<byte[]> m_lSendMsg = new List<byte[]>();
        private readonly object m_lockSend = new object();
        private HashSet<string> m_subSet = new HashSet<string>();
        private bool bParseSuc = true;
        private FtdHeader ftdHeader = new FtdHeader(0);

        public TelnetUtility()
        {
            m_id = Interlocked.Increment(ref m_GID);
        }
        public int GetID()
        {
            return m_id;
        }

        /// <summary>
        /// id is the owning panel's, for the log; the replies' parser takes this link's own id.
        /// </summary>
        public bool Init(stMarketServer setting, TriggerPara trigger, int id)
        {
            m_ucID = id;
            LOG("初次配置:" + setting.sIP + ":" + setting.iPort + ";来源:" + trigger.source);
            m_setting = setting;
            m_trigger = trigger;
            m_trigger.id = m_id;
            m_telnet = new TelnetClient();
            m_json = new JsonUtility(m_trigger);
            return FirstConnect();
        }

        /// <summary>
        /// Tears the old link down fully before connecting to the new address; the subscriptions
        /// are kept and sent again after the next login.
        /// </summary>
        public bool ModifyConfig(stMarketServer setting)
        {
            LOG("修改连接配置:" + setting.sIP + ":" + setting.iPort);
            Exit();
            m_LeftMsg.Clear();
            m_bRun = true;
            m_setting = setting;
            m_telnet = new TelnetClient();
            return FirstConnect();
        }

        private bool FirstConnect()
        {
            bool bRet;
            var detail = m_telnet.Connect(m_setting.sIP, m_setting.iPort, out bRet);
            if (bRet)
            {
                m_thread = new Thread(this.RcvThread);
                m_thread.Start();
                LOG("首次连接成功");
                return true;
            }
            // After a failed first connect, retries every 10 s in the background until a connect
            // starts the receive thread, Exit stops the link or ModifyConfig replaces it; both are
            // checked again after each sleep, and the retry connects only the client it started with.
            TelnetClient telnet = m_telnet;
            Task.Factory.StartNew(() =>
            {
                int i = 0;
                while (m_bRun && telnet == m_telnet)
                {
                    i++;
                    Thread.Sleep(10000);
                    if (!m_bRun || telnet != m_telnet)
                    {
                        return;
                    }
                    telnet.Connect(m_setting.sIP, m_setting.iPort, out bRet);
                    if (bRet && telnet == m_telnet)
                    {
                        m_thread = new Thread(this.RcvThread);
                        m_thread.Start();
                        LOG("断线重连,第" + i + "次成功");
                        return;
                    }
                }
            });
            LOG("首次连接失败:" + detail);
            return false;
        }

        private void RcvThread()
        {
            LOG("数据接收开始");
            int heartSeed = 0, heartRate = 10;
            List<byte[]> vecMsg = new List<byte[]>();
            bool bFirstLogin = true;
            while (m_bRun)
            {
                bool bReconnected = false;
                if (bFirstLogin)
                {
                    // Login goes out ahead of anything queued; the pause lets the server take it
                    // before the stored subscriptions are queued.
                    m_telnet.Send(MsgFun.Build_UserLogin(m_id));
                    Thread.Sleep(500);
                    SendAllSub();
                    bFirstLogin = false;
                }
                // 100 ms a pass: the link is checked about every 10 s and a heartbeat sent about
                // every 80 s, both on the first pass too.
                if (heartSeed % (10 * heartRate) == 0)
                {
                    bReconnected = CheckAndReconnect();
                    if (bReconnected)
                        SendAllSub();
                }
                if (heartSeed % (ConstValue.HeartBeatInterval * heartRate) == 0 || bReconnected)
                {
                    m_telnet.Send(MsgFun.Build_HeartBeat());
                }
                lock (m_lockSend)
                {
                    vecMsg.AddRange(m_lSendMsg);
                    m_lSendMsg.Clear();
                }
                foreach (var msg in vecMsg)
                {
                    m_telnet.Send(msg);
                }
                vecMsg.Clear();
                byte[] rcvMsg = m_telnet.ReceiveBytes();
                if (rcvMsg.Length > 0)
                {
                    ParseMsg(rcvMsg);
                }
                Thread.Sleep(ConstValue.TelnetRcvSleepTime);
                heartSeed++;
            }
            LOG("数据接收结束");
        }

        private void SendAllSub()
        {
            List<string> list;
            lock (m_lockSend)
            {
                list = m_subSet.ToList();
            }
            foreach (var i in list)
            {
                SendMsg(MsgFun.Build_Subscribe(m_id, i));
            }
            LOG("重新订阅行情(总数" + list.Count + ")");
        }

        private bool CheckAndReconnect()
        {
            bool bReconnected = false;
            if (!GetStatus())
            {
                LOG("[重连开始]");
                // Bytes left from the dead link would misalign the framing of the new one.
                m_LeftMsg.Clear();
                m_json.SetHeartBeat();
                var detail = m_telnet.ReConnect(out bReconnected);
                if (bReconnected)
                {
                    bParseSuc = true;
                    LOG("[重连成功]");
                    SendMsg(MsgFun.Build_UserLogin(m_id));
                }
                else
                {
                    LOG("[重连失败]" + detail);
                }
            }
            return bReconnected;
        }

        private void ParseMsg(byte[] msg)
        {
            try
            {
                m_LeftMsg.AddRange(msg);
                while (m_LeftMsg.Count > ConstValue.FTD_HEADER_LENGTH)
                {
                    if (!MsgFun.ParseHead(ref m_LeftMsg, ref ftdHeader))
                        break;
                    // A frame is the 4-byte header, the extension header and the content; an
                    // incomplete one waits for more bytes.
                    int nAll = ConstValue.FTD_HEADER_LENGTH + ftdHeader.exHeaderLength + ftdHeader.contentLength;
                    if (m_LeftMsg.Count < nAll)
                        break;
                    if (!m_json.DataMain(ref ftdHeader, m_LeftMsg.GetRange(ConstValue.FTD_HEADER_LENGTH, nAll - ConstValue.FTD_HEADER_LENGTH)))
                    {
                        LOG("DataMain Error");
                        bParseSuc = false;
                    }
                    m_LeftMsg.RemoveRange(0, nAll);
                }
            }
            catch (Exception e)
            {
                // The next check then reconnects and drops the buffer.
                LOG("解析异常:" + e.Message);
                bParseSuc = false;
            }
        }

        /// <summary>
        /// True only while the socket is connected, the receive thread runs, heartbeats are
        /// current and the last parse succeeded; requests are dropped otherwise.
        /// </summary>
        public bool GetStatus()
        {
            return m_telnet != null && m_telnet.Connected && m_bRun && m_thread != null && m_thread.IsAlive
                && m_json.HeartBeatValid() && bParseSuc;
        }

        /// <summary>
        /// Stops the loop and waits for the receive thread before closing the socket.
        /// </summary>
        public void Exit()
        {
            LOG("准备退出");
            m_bRun = false;
            if (m_thread != null)
            {
                m_thread.Join();
                m_thread = null;
            }
            try
            {
                if (m_telnet != null)
                    m_telnet.Close();
                m_telnet = null;
            }
            catch (Exception e)
            {
                LOG("退出异常:" + e.Message);
            }
            LOG("退出成功");
        }

        private void LOG(string str)
        {
            GCommon.LOG("{连接" + m_id + "-控件" + m_ucID + "}" + str);
        }

        /// <summary>
        /// Empty messages are dropped; others wait for the receive thread's next pass.
        /// </summary>
        private void SendMsg(byte[] msg)
        {
            if (msg == null || msg.Length == 0)
                return;
            lock (m_lockSend)
            {
                m_lSendMsg.Add(msg);
            }
        }

        #region 请求
        public void Subscribe_M(string syscode)
        {
            Subscribe_M(new List<string> { syscode });
        }
        public void Subscribe_M(List<string> list)
        {
            if (!GetStatus() || list.Count == 0)
                return;
            SendMsg(MsgFun.Build_Subscribe(m_id, list));
            LOG("订阅分时推送:" + string.Join(",", list));
            // Recorded even though only queued, so they are sent again after a reconnect.
            lock (m_lockSend)
            {
                m_subSet.UnionWith(list);
            }
        }
        public void UnSubscribe_M(string syscode)
        {
            if (string.IsNullOrEmpty(syscode))
                return;
            UnSubscribe_M(new List<string> { syscode });
        }
        public void UnSubscribe_M(List<string> list)
        {
            if (!GetStatus() || list.Count == 0)
                return;
            SendMsg(MsgFun.Build_UnSubscribe(m_id, list));
            LOG("退订分时推送:" + string.Join(",", list));
            lock (m_lockSend)
            {
                m_subSet.ExceptWith(list);
            }
        }
        /// <summary>
        /// count bars back from now; MarketLite's convention, negative counts backwards.
        /// </summary>
        public void Subscribe_K(string instrumentid, eKDataType subtype, int count)
        {
            if (!GetStatus())
                return;
            int reqid = GID.GetNextID();
            m_json.AddQryRecord(reqid, instrumentid, subtype);
            SendMsg(MsgFun.Build_QryKDataByCount(reqid, instrumentid, subtype, count));
            LOG("查询历史K线:" + instrumentid + ";" + (int)subtype + ";count:" + count + ";ReqId:" + reqid);
        }
        /// <summary>
        /// Whole days from startdate to enddate, both "yyyyMMdd", Beijing time.
        /// </summary>
        public void Subscribe_K(string instrumentid, eKDataType subtype, string startdate, string enddate)
        {
            if (!GetStatus())
                return;
            if (!GCommon.IsStandardDayYYYYMMDD(startdate) || !GCommon.IsStandardDayYYYYMMDD(enddate) || string.Compare(startdate, enddate) > 0)
            {
                LOG("查询历史K线2 Error:" + startdate + ";" + enddate);
                return;
            }
            int reqid = GID.GetNextID();
            m_json.AddQryRecord(reqid, instrumentid, subtype);
            long fromtime = GCommon.GetTimeStamp_BJ(int.Parse(startdate.Substring(0, 4)), int.Parse(startdate.Substring(4, 2)), int.Parse(startdate.Substring(6, 2)), 0, 0, 1, 0);
            long totime = GCommon.GetTimeStamp_BJ(int.Parse(enddate.Substring(0, 4)), int.Parse(enddate.Substring(4, 2)), int.Parse(enddate.Substring(6, 2)), 23, 59, 59, 0);
            SendMsg(MsgFun.Build_QryKDataByTime(reqid, instrumentid, subtype, fromtime, totime));
            LOG("查询历史K线2:" + instrumentid + ";" + (int)subtype + ";" + startdate + "-" + enddate + ";ReqId:" + reqid);
        }
        public void Subscribe_TodayMHistory(string instrumentid)
        {
            if (!GetStatus())
                return;
            int reqid = GID.GetNextID();
            m_json.AddQryRecord(reqid, instrumentid, eKDataType.KDATATYPE_ONE_MIN);
            string tradingday = "";
            SendMsg(MsgFun.Build_QryTimeLine(reqid, instrumentid, ref tradingday));
            LOG("查询当日历史分时:" + instrumentid + ";交易日:" + tradingday + ";ReqId:" + reqid);
        }
        #endregion
    }
}
