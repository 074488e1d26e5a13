/*
 * Manages one market-data TCP link per instance. Init stores the address and callbacks, creates
 * the JsonUtility that decodes replies, and connects. On success it starts a receive thread that
 * logs in, replays subscriptions, checks health and reconnects, sends heartbeats, and drains
 * queued outgoing messages. The same thread reads incoming bytes and cuts them into frames for
 * JsonUtility. Public subscribe and query methods only queue messages under m_lockSend for that
 * thread to send. Exit stops and joins the thread; ModifyConfig calls Exit and then connects to a
 * new address.
 */
using Com.Syvilor.Ftd;
using Com.Syvilor.Ftd.Fields;
using MarketLite.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MarketLite.Network
{
    public class ConnUtility
    {
        #region 基础配置
        /// <summary>
        /// Shared by all instances; each constructor pre-increments it, so IDs run 1, 2, 3 in
        /// construction order.
        /// </summary>
        private static int m_GID = 0;
        private int m_id;
        private stRtnFuns m_trigger;
        private TelnetClient m_telnet;
        private JsonUtility m_json;
        private Thread m_thread;
        private bool m_bRun = true;
        private stGlobalSetting m_setting;
        /// <summary>
        /// Received bytes not yet consumed as whole frames. Reconnect and ModifyConfig clear it so
        /// a partial frame from the old link is not joined to bytes from the new one.
        /// </summary>
        private List<byte> m_LeftMsg = new List<byte>();
        /// <summary>
        /// Outgoing queue filled by SendMsg from any thread and emptied by the receive thread on
        /// each pass.
        /// </summary>
        private List<byte[]> m_lSendMsg = new List<byte[]>();
        private readonly object m_lockSend = new object();
        /// <summary>
        /// Codes to subscribe again after every login or reconnect; the set keeps a repeated code
        /// once.
        /// </summary>
        private HashSet<string> m_subSet = new HashSet<string>();
        /// <summary>
        /// Turned false by a frame that fails to decode or a parse exception. GetStatus then
        /// reports false, so the next health check rebuilds the link and resets it.
        /// </summary>
        bool bParseSuc = true;

        /// <summary>
        /// Reused by every ParseHead call rather than created per frame.
        /// </summary>
        FtdHeader ftdHeader = new FtdHeader(eFTDType.None);
        public ConnUtility()
        {
            m_id = ++m_GID;
        }
        public int GetID()
        { return m_id; }
        /// <summary>
        /// Must run before any other member, since m_json is created only here and GetStatus reads
        /// it.
        /// </summary>
        public bool Init(stGlobalSetting setting, stRtnFuns trigger)
        {
            LOG("初次配置:" + setting.sIP + ":" + setting.iPort);
            m_setting = setting;
            m_trigger = trigger;

            m_telnet = new TelnetClient();
            m_json = new JsonUtility(m_trigger, m_id);
            return FirstConnect();
        }

        /// <summary>
        /// Keeps m_json and m_subSet, so the new receive thread's first login replays the old
        /// subscriptions. m_bRun must be set true again after Exit cleared it, or the new loop and
        /// the retry task would stop at once.
        /// </summary>
        public bool ModifyConfig(stGlobalSetting setting)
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
            if (bRet && m_telnet != null)
            {
                m_thread = new Thread(this.RcvThread);
                if (m_thread != null)
                {
                    m_thread.Start();
                }
            }
            // A connect alone is not success; the receive thread must also be running.
            bool bSucc = bRet && m_thread != null && m_thread.IsAlive;
            if (bSucc)
            {
                LOG("首次连接成功");
            }
            else
            {
                // After a failed first connect, retries every 10 s in the background until a
                // connect starts the receive thread, m_bRun turns false or ModifyConfig replaces
                // the link; both are checked again after each sleep, and the retry connects only
                // the client it started with. Init still returns false in that case.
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
                                if (m_thread != null)
                                {
                                    m_thread.Start();
                                }
                            }
                            bSucc = bRet && m_thread != null && m_thread.IsAlive;
                            if (bSucc)
                            {
                                LOG("断线重连," + "第" + i + "次" + "成功");
                                return;
                            }
                        }
                    });
                LOG("首次连接失败:" + detail);
            }
            return bSucc;
        }
        /// <summary>
        /// heartSeed counts passes of the loop. With heartRate 10, the health check runs every 100
        /// passes, starting on pass 0. A heartbeat goes out every HeartBeatInterval × 10 passes,
        /// and also right after a reconnect.
        /// </summary>
        private void RcvThread()
        {
            LOG("数据接收开始");
            byte[] rcvMsg = new byte[0];
            int heartSeed = 0, heartRate = 10;
            bool bReconnected = false;
            List<byte[]> vecMsg = new List<byte[]>();
            bool bFirstLogin = true;
            while (m_bRun)
            {
                bReconnected = false;
                if (m_telnet != null)
                {
                    if (bFirstLogin)
                    {
                        // First pass order: the login is sent directly, then a 500 ms wait, then
                        // SendAllSub only queues the subscriptions. They go out in this same
                        // pass's drain below, after the health check and heartbeat.
                        m_telnet.Send(MsgFun.Build_UserLogin(m_id));
                        Thread.Sleep(500);
                        SendAllSub();
                        bFirstLogin = false;
                    }
                    if (heartSeed % (10 * heartRate) == 0)
                    {
                        bReconnected = CheckAndReconnect();
                        if (bReconnected)
                        {
                            SendAllSub();
                        }
                    }
                    if (heartSeed % (ConstValue.HeartBeatInterval * heartRate) == 0 || bReconnected)
                    {
                        m_telnet.Send(MsgFun.Build_HeartBeat());
                    }
                    // The queue is copied under the lock and sent outside it, so callers queueing
                    // messages are not blocked while network sends run.
                    lock (m_lockSend)
                    {
                        m_lSendMsg.ForEach(i => vecMsg.Add(i));
                        m_lSendMsg.Clear();
                    }
                    foreach (var i in vecMsg)
                    {
                        m_telnet.Send(i);
                    }
                    vecMsg.Clear();
                    rcvMsg = m_telnet.ReceiveBytes();
                    if (rcvMsg.Length > 0)
                    {
                        ParseMsg(rcvMsg);
                    }
                }
                Thread.Sleep(ConstValue.TelnetRcvSleepTime);
                heartSeed++;
            }
            LOG("数据接收结束");
        }
        /// <summary>
        /// SendMsg takes m_lockSend again while this method holds it. That is fine because a C#
        /// lock can be re-entered by the thread that already holds it.
        /// </summary>
        private void SendAllSub()
        {
            // m_subSet is read and changed under m_lockSend, since callers subscribe from their own
            // threads.
            lock (m_lockSend)
            {
                foreach (var i in m_subSet)
                {
                    SendMsg(MsgFun.Build_Subscribe(m_id, i));
                }
            }
            LOG("重新订阅行情(总数" + m_subSet.Count() + ")");
        }
        /// <summary>
        /// Runs only on the receive thread, so the m_thread.IsAlive test in GetStatus passes here.
        /// On success the login is queued, and the caller then queues the subscriptions, so login
        /// goes out before them in the next drain.
        /// </summary>
        private bool CheckAndReconnect()
        {
            bool bReconnected = false;
            if (!GetStatus())
            {
                LOG("[重连开始]");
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
        /// <summary>
        /// Frame length is the fixed header plus the extension length plus the content length read
        /// from the header. For example, with a fixed header of H bytes, an extension of 0 and
        /// content of 100, the frame needs H+100 buffered bytes; with fewer it waits for the next
        /// read. DataMain gets the bytes after the fixed header.
        /// </summary>
        private void ParseMsg(byte[] msg)
        {
            try
            {
                m_LeftMsg.AddRange(msg);
                while (m_LeftMsg.Count() > 0)
                {
                    int nLeft = m_LeftMsg.Count();
                    // At least one byte beyond the fixed header must be buffered before a header
                    // is parsed.
                    if (nLeft <= ConstValue.FTD_HEADER_LENGTH)
                    {
                        break;
                    }
                    if (MsgFun.ParseHead(ref m_LeftMsg, ref ftdHeader))
                    {
                        int nAll = ConstValue.FTD_HEADER_LENGTH + ftdHeader.exHeaderLength + ftdHeader.contentLength;
                        if (nLeft < nAll)
                        {
                            break;
                        }
                        bool bSucc = m_json.DataMain(ref ftdHeader, m_LeftMsg.GetRange(ConstValue.FTD_HEADER_LENGTH, nAll - ConstValue.FTD_HEADER_LENGTH));
                        if (!bSucc)
                        {
                            LOG("DataMain Error");
                            bParseSuc = false;
                        }
                        // The frame is removed even when DataMain fails, so parsing moves on; only
                        // the flag marks the failure.
                        m_LeftMsg.RemoveRange(0, nAll);
                    }
                }
            }
            catch (Exception e)
            {
                LOG("解析异常:" + e.Message);
                bParseSuc = false;
            }
        }
        /// <summary>
        /// Every condition must hold. Subscribe and query methods do nothing while this is false,
        /// so requests made before connecting or during an outage are dropped rather than queued,
        /// and are not added to m_subSet.
        /// </summary>
        public bool GetStatus()
        {
            if (m_telnet == null)
            {
                return false;
            }
            if (!m_telnet.Connected)
            {
                return false;
            }
            if (!m_bRun)
            {
                return false;
            }
            if (m_thread == null)
            {
                return false;
            }
            if (!m_thread.IsAlive)
            {
                return false;
            }
            if (!m_json.HeartBeatValid())
            {
                return false;
            }
            if (!bParseSuc)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Join waits out the receive thread's current pass, including its sleep. m_bRun false also
        /// ends the background retry task after its next sleep.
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
            // A null client or a failing Close is caught and logged here; if Close throws,
            // m_telnet keeps its old value.
            try
            {
                m_telnet.Close();
                m_telnet = null;
            }
            catch (Exception e)
            {
                LOG("退出异常:" + e.Message);
            }
            LOG("退出成功");
        }
        #region logger
        private void LOG(string str)
        {
            GCommon.LOG("{连接"+m_id.ToString()+"}" + str);
        }
        private void LOG(byte[] msg)
        {
            GCommon.LOG(msg);
        }
        /// <summary>
        /// Only queues the message; the receive thread sends it on its next pass.
        /// </summary>
        private void SendMsg(byte[] msg)
        {
            if (msg == null || msg.Length == 0)
            {
                return;
            }
            lock (m_lockSend)
            {
                m_lSendMsg.Add(msg);
            }
        }
        #endregion
        #endregion
        #region 创建请求
        /// <summary>
        /// The code is recorded so that it is subscribed again after any reconnect.
        /// </summary>
        public void Subscribe_M(string syscode)
        {
            if (!GetStatus())
            {
                return;
            }
            SendMsg(MsgFun.Build_Subscribe(m_id, syscode));
            LOG("订阅分时推送:" + syscode);
            lock (m_lockSend)
            {
                m_subSet.Add(syscode);
            }
        }
        /// <summary>
        /// Sends one message for the whole list, then records every code.
        /// </summary>
        public void Subscribe_M(List<string> list)
        {
            if (!GetStatus())
            {
                return;
            }
            if (list.Count() == 0)
            {
                LOG("订阅分时数目为零");
                return;
            }
            SendMsg(MsgFun.Build_Subscribe(m_id, list));
            LOG("订阅分时推送:数量:" + list.Count());
            lock (m_lockSend)
            {
                foreach (var i in list)
                {
                    m_subSet.Add(i);
                }
            }
        }
        /// <summary>
        /// Removing the code stops it from being replayed after a reconnect.
        /// </summary>
        public void UnSubscribe_M(string syscode)
        {
            if (!GetStatus())
            {
                return;
            }
            if (string.IsNullOrEmpty(syscode))
            {
                return;
            }
            SendMsg(MsgFun.Build_UnSubscribe(m_id, syscode));
            LOG("退订分时推送:" + syscode);
            lock (m_lockSend)
            {
                m_subSet.Remove(syscode);
            }
        }
        public void UnSubscribe_M(List<string> list)
        {
            if (!GetStatus())
            {
                return;
            }
            if (list.Count() == 0)
            {
                LOG("退订分时数目为零");
                return;
            }
            SendMsg(MsgFun.Build_UnSubscribe(m_id, list));
            LOG("退订分时推送:数量:" + list.Count());
            lock (m_lockSend)
            {
                foreach (var i in list)
                {
                    m_subSet.Remove(i);
                }
            }
        }
        /// <summary>
        /// Both dates must pass the YYYYMMDD check, and an ordinal string compare of two such
        /// strings orders them like the dates. The range is sent as timestamps from 00:00:01 on the
        /// start day to 23:59:59 on the end day.
        /// </summary>
        public void Subscribe_K(string instrumentid, eKDataType subtype, string startdate, string enddate)
        {
            if (!GetStatus())
            {
                return;
            }
            if (!GCommon.IsStandardDayYYYYMMDD(startdate) || !GCommon.IsStandardDayYYYYMMDD(enddate) || String.Compare(startdate, enddate) > 0)
            {
                LOG("查询历史K线2 Error:" + startdate + ";" + enddate);
                return;
            }
            int reqid = GID.GetNextID();
            // The request ID and period are recorded before sending so the reply can be matched to
            // them.
            m_json.AddQryRecord(reqid, instrumentid, subtype);
            long fromtime = GCommon.GetTimeStamp_BJ(int.Parse(startdate.Substring(0, 4)),
                int.Parse(startdate.Substring(4, 2)), int.Parse(startdate.Substring(6, 2)), 0, 0, 01, 0);
            long totime = GCommon.GetTimeStamp_BJ(int.Parse(enddate.Substring(0, 4)),
                int.Parse(enddate.Substring(4, 2)), int.Parse(enddate.Substring(6, 2)), 23, 59, 59, 0);
            SendMsg(MsgFun.Build_QryKDataByTime(reqid, instrumentid, subtype, fromtime, totime));
            LOG("查询历史K线2:" + instrumentid + ";" + subtype.ToString() + ";" + startdate.ToString() + "-" + enddate.ToString()
                + ";" + fromtime.ToString() + "-" + totime.ToString() + ";ReqId:" + reqid.ToString());
        }
        public void Subscribe_K(string instrumentid, eKDataType subtype, long fromtime, long totime)
        {
            if (!GetStatus())
            {
                return;
            }
            int reqid = GID.GetNextID();
            m_json.AddQryRecord(reqid, instrumentid, subtype);
            SendMsg(MsgFun.Build_QryKDataByTime(reqid, instrumentid, subtype, fromtime, totime));
            LOG("查询历史K线3:" + instrumentid + ";" + subtype.ToString() + ";"
                + fromtime.ToString() + "-" + totime.ToString() + ";ReqId:" + reqid.ToString());
        }
        /// <summary>
        /// count is passed to the request unchanged, including its default of -500.
        /// </summary>
        public void Subscribe_K(string instrumentid, eKDataType subtype, int count = -500)
        {
            if (!GetStatus())
            {
                return;
            }
            int reqid = GID.GetNextID();
            m_json.AddQryRecord(reqid, instrumentid, subtype);
            SendMsg(MsgFun.Build_QryKDataByCount(reqid, instrumentid, subtype, count));
            LOG("查询历史K线:" + instrumentid + ";" + subtype.ToString() + ";count:" + count.ToString() + ";ReqId:" + reqid.ToString());
        }
        public void Subscribe_TodayMHistory(string instrumentid)
        {
            if (!GetStatus())
            {
                return;
            }
            int reqid = GID.GetNextID();
            // The timeline query is recorded under the one-minute period.
            m_json.AddQryRecord(reqid, instrumentid, eKDataType.KDATATYPE_ONE_MIN);
            SendMsg(MsgFun.Build_QryTimeLine(reqid, instrumentid));
            LOG("查询当日历史分时:" + instrumentid + ";ReqId:" + reqid.ToString());
        }
        #endregion
    }
}
