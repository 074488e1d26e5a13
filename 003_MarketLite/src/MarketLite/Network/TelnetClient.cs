/*
 * Wraps one TCP connection to the server for two kinds of traffic: plain text with an optional
 * login exchange, and raw byte frames. Connect opens the socket and keeps the host and port so
 * ReConnect can close and reopen the same endpoint. Receive and ReceiveBytes don't wait for data
 * to arrive; each drains only what is already available, so callers sleep or poll between reads.
 * Send writes are serialised by one lock, reads are not, and both read paths share one receive log
 * counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MarketLite.Network
{
    public class TelnetClient
    {
        /// <summary>
        /// Set by Connect and cleared by Close; ns is the stream of Client and carries every read
        /// and write.
        /// </summary>
        TcpClient Client;
        NetworkStream ns;
        /// <summary>
        /// Separate scratch buffers of BuffSize bytes: rcvbuff for Receive and rcvbuff2 for
        /// ReceiveBytes; a single Read fills at most one of them.
        /// </summary>
        byte[] rcvbuff;
        byte[] rcvbuff2;

        /// <summary>
        /// 默认登录字符串
        /// </summary>
        string m_LogonPrompt = "ogin:";

        /// <summary>
        /// 默认输入密码字符串
        /// </summary>
        string m_PasswordPrompt = "assword:";
        private readonly int BuffSize = 4096;
        /// <summary>
        /// Reused by every ReceiveBytes call: it is cleared at the start and returned as a new
        /// array copy, so callers never hold this list.
        /// </summary>
        private List<byte> m_RcvResult = new List<byte>();
        private readonly object Lock = new object();
        string m_host="";
        int m_port;
        /// <summary>
        /// Counts non-empty reads in both Receive and ReceiveBytes, so that only every 60th or
        /// 360th of them is logged; m_iSndLog does the same for byte sends.
        /// </summary>
        int m_iRcvLog=0;//打印日志计数
        int m_iSndLog=0;
        public TelnetClient()
        {
            rcvbuff = new byte[BuffSize];//命令返回最好不要超过这个值
            rcvbuff2 = new byte[BuffSize];
        }


        //
        // 摘要:
        //     登录字符串
        public string LoginPrompt
        {
            get { return m_LogonPrompt; }
            set { m_LogonPrompt = value; }
        }

        public string PasswordPrompt
        {
            get { return m_PasswordPrompt; }
            set { m_PasswordPrompt = value; }
        }

        /// <summary>
        /// False before the first successful Connect and after Close; otherwise it reports the
        /// TcpClient's Connected value, which reflects the last socket operation rather than a live
        /// check.
        /// </summary>
        public bool Connected
        {
            get
            {
                if (Client == null) return false;
                return Client.Connected;
            }
        }

        /// <summary>
        /// TcpClient's constructor connects synchronously. Returns an empty string with success
        /// true when the socket opens, or the exception message with success false. Host and port
        /// are stored before the attempt, so ReConnect retries them even after a failure.
        /// </summary>
        public string Connect(string hostname, int port, out bool success)
        {
            string strMsg = string.Empty;
            m_host = hostname;
            m_port = port;
            try
            {
                Client = new TcpClient(hostname, port);
                ns = Client.GetStream();
                success = true;
            }
            catch (Exception ex)
            {
                success = false;
                strMsg = ex.Message;
            }

            return strMsg;
        }

        /// <summary>
        /// Close runs first so the old client and stream are released before a new connection
        /// replaces them.
        /// </summary>
        public string ReConnect(out bool bRet)
        {
            Close();
            return Connect(m_host, m_port , out bRet);
        }

        /// <summary>
        /// The login steps run only when the text the server sends within waitTime of the connect
        /// ends with the login prompt; otherwise that text, or the connect error, is returned.
        /// </summary>
        public string Connect(string hostname, int port, string username, string password, int waitTime = 1000)
        {
            string Prompt = string.Empty;
            bool success;
            Prompt = this.Connect(hostname, port, out success);
            if (success)
            {
                // The sleep gives the server time to send its banner, since Receive returns only
                // what has already arrived.
                Thread.Sleep(waitTime);
                Prompt = this.Receive();
            }

            if (this.Connected && Prompt.EndsWith(LoginPrompt))
            {
                // Send sleeps waitTime after writing, so the next Receive sees the reply to the
                // username.
                Send(username + "\r\n", waitTime);

                Prompt = this.Receive();
                if (Prompt.EndsWith(PasswordPrompt))
                {
                    // The password goes out with "******" as its log text, so the send log shows
                    // the mask instead of the password.
                    this.Send(password + "\r\n", waitTime, "******");

                    Prompt = this.Receive();
                    // A reply ending in "$" counts as a logged-in prompt; anything else closes the
                    // client and replaces the reply with "Logon Error".
                    if (!Prompt.EndsWith("$"))
                    {
                        Client.Close();
                        Prompt = "Logon Error";
                    }
                }
            }
            return Prompt;
        }

        /// <summary>
        /// Reads every chunk already available, decodes each as UTF-8 and joins them. Returns an
        /// empty string when nothing is pending or the client isn't connected. An exception is
        /// logged, and the text gathered so far is still returned, trimmed.
        /// </summary>
        public string Receive()
        {
            Array.Clear(rcvbuff,0,BuffSize);
            StringBuilder sb = new StringBuilder();
            try
            {
                if (Connected && ns.CanRead)
                {
                    int bytesRead = 0;
                    while (ns.DataAvailable)
                    {
                        bytesRead = ns.Read(rcvbuff, 0, BuffSize);
                        sb.AppendFormat("{0}", Encoding.UTF8.GetString(rcvbuff, 0, bytesRead));
                    }
                }
                if (sb.Length > 0)
                {
                    if(m_iRcvLog++ %60 ==0)
                    {
                        GCommon.LOG(sb.ToString(), 2);
                    }                    
                }
            }
            catch (Exception ex)
            {
                GCommon.LOG("接收异常:" + ex.Message, 2);
            }
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Writes the frame under the lock so that concurrent senders don't interleave bytes. Null
        /// or empty input returns false without logging. The sample counter advances on every other
        /// call and logs every 10th send, at level 1 on success or level 3 on failure.
        /// </summary>
        public bool Send(byte[] buff, int waitTime = 100)
        {
            if (buff == null || buff.Length == 0)
            {
                return false;
            }

            bool bRet = false;
            lock (Lock)
            {
                if (Connected && ns.CanWrite)
                {
                    try
                    {
                        ns.Write(buff, 0, buff.Length);
                        bRet = true;
                    }
                    catch (Exception ex)
                    {
                        GCommon.LOG("发送异常:" + ex.Message, 0);
                        bRet = false;
                    }
                }
                else
                {
                    bRet = false;
                }
            }

            if ((m_iSndLog++) % 10 == 0)//抽样打印
            {
                if (bRet)
                {
                    GCommon.LOG(buff, 1);
                }
                else
                {
                    GCommon.LOG(buff, 3);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Text sends log the command itself; the login path calls the private overload with a
        /// masked log text instead.
        /// </summary>
        public bool Send(string cmd, int waitTime = 100)
        {
            return Send(cmd, waitTime, cmd);
        }

        /// <summary>
        /// Encodes cmd as ASCII, so characters outside that range are sent as '?'. The sleep after
        /// a successful write happens outside the lock, so other senders aren't held up by it.
        /// </summary>
        private bool Send(string cmd, int waitTime, string logText)
        {

            bool bRet = false;
            lock (Lock)
            {
                if (Connected && ns.CanWrite)
                {
                    byte[] buff = Encoding.ASCII.GetBytes(cmd);
                    try
                    {
                        ns.Write(buff, 0, buff.Length);
                        bRet = true;
                    }
                    catch (Exception ex)
                    {
                        GCommon.LOG("发送异常:" + ex.Message, 0);
                        bRet = false;
                    }

                }
                else
                {
                    bRet = false;
                }
            }

            if (bRet)
            {
                GCommon.LOG(logText, 1);
                // Waits so that a Receive right after the send finds the server's reply.
                Thread.Sleep(waitTime);
            }
            else
            {
                GCommon.LOG(logText, 3);
            }
            return bRet;
        }
        /// <summary>
        /// Closes the client, then the stream, and nulls both, so Connected turns false and a
        /// second call does nothing.
        /// </summary>
        public void Close()
        {
            if (Client != null)
            {
                Client.Close();
                Client = null;
            }
            if (ns != null)
            {
                ns.Close();
                ns.Dispose();
                ns = null;
            }
        }

        /// <summary>
        /// Answers telnet option requests until the received text ends with the login prompt. Input
        /// is read as 3-byte groups of IAC, verb and option, so a command is recognised only when
        /// it starts at offset 0, 3, 6 and so on. It replies WILL only to a DO for the RD option
        /// and DO only to a WILL for SGA, refuses every other DO or WILL, and answers DONT with
        /// WONT and WONT with DONT. Replies go straight to the stream, outside the send lock.
        /// </summary>
        private string Negotiate()
        {
            string Prompt = string.Empty;

            if (this.Connected)
            {
                while (true)
                {
                    byte[] rdbuff = this.ReceiveBytes();
                    Prompt = Encoding.ASCII.GetString(rdbuff).Trim();
                    if (Prompt.EndsWith(LoginPrompt))
                        break;
                    int rcvCount = rdbuff.Length / 3;
                    for (int i = 0; i < rcvCount; i++)
                    {
                        int v1 = rdbuff[i * 3];
                        int v2 = rdbuff[i * 3 + 1];
                        int v3 = rdbuff[i * 3 + 2];
                        if ((int)Verbs.IAC == v1)
                        {
                            switch (v2)
                            {
                                case (int)Verbs.DO:
                                    ns.WriteByte((byte)v1);
                                    ns.WriteByte(v3 == (int)Options.RD ? (byte)Verbs.WILL : (byte)Verbs.WONT);
                                    ns.WriteByte((byte)v3);
                                    break;
                                case (int)Verbs.DONT:
                                    ns.WriteByte((byte)v1);
                                    ns.WriteByte((byte)Verbs.WONT);
                                    ns.WriteByte((byte)v3);
                                    break;
                                case (int)Verbs.WILL:
                                    ns.WriteByte((byte)v1);
                                    ns.WriteByte(v3 == (int)Options.SGA ? (byte)Verbs.DO : (byte)Verbs.DONT);
                                    ns.WriteByte((byte)v3);
                                    break;
                                case (int)Verbs.WONT:
                                    ns.WriteByte((byte)v1);
                                    ns.WriteByte((byte)Verbs.DONT);
                                    ns.WriteByte((byte)v3);
                                    break;
                            }//switch
                        }//if

                    }//for

                }//while
            }//if

            return Prompt;
        }
        /// <summary>
        /// Collects all bytes already available into m_RcvResult, copying only the bytesRead part
        /// of each chunk. An empty array means nothing was pending or the client isn't connected.
        /// If a read throws, the error is logged and the bytes gathered before it are still
        /// returned.
        /// </summary>
        public byte[] ReceiveBytes()
        {
            m_RcvResult.Clear();
            Int32 bytesRead = 0;
            try
            {
                if (Connected && ns.CanRead)
                {
                    while (ns.DataAvailable)
                    {
                        Array.Clear(rcvbuff2, 0, BuffSize);
                        bytesRead = ns.Read(rcvbuff2, 0, BuffSize);

                        byte[] buff = new byte[bytesRead];
                        Array.Copy(rcvbuff2, buff, bytesRead);

                        m_RcvResult.AddRange(buff);
                    }
                }
                if (m_RcvResult.Count > 0)
                {
                    if(m_iRcvLog++ %360 ==0)
                    {
                        GCommon.LOG(m_RcvResult.ToArray(), 2);
                    }                    
                }
            }
            catch (Exception ex)
            {
                GCommon.LOG("ReceiveBytes接收异常:" + ex.Message, 2);
            }
            return m_RcvResult.ToArray();
        }
    }
}
