// Stand-in for the market-data server: a loopback TCP server speaking the FTD framing that
// MarketLite's MsgFun writes and JsonUtility reads, answering from market.json (see Market.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Com.Syvilor.Ftd.Fields;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using MarketLite.Network;

namespace MarketServer
{
    /// <summary>
    /// Serves a market-data feed on the loopback address from one data file. Each accepted client
    /// gets a Session and its own Serve thread. Serve reads framed requests, answers heartbeats and
    /// passes content to Handle. Handle dispatches on transaction id to login, subscribe or
    /// unsubscribe, K-data by time or by count, and timeline queries. Replies longer than 100 items
    /// are split into chained frames. A separate Push thread sends each subscriber a quote every
    /// 500 ms: the first one whole, later ones holding only the groups that changed. Locking on the
    /// Session serializes writes to its socket and access to its subscription table. Stop ends both
    /// loops and closes every client.
    /// </summary>
    public class Server
    {
        const int BarsPerPart = 100;

        /// <summary>
        /// The groups of an incremental quote (0xF103), each sent when its values changed.
        /// </summary>
        static readonly KeyValuePair<int, MessageDescriptor>[] Groups =
        {
            new KeyValuePair<int, MessageDescriptor>(0x2433, FtdcMarketDataLastMatchField.Descriptor),
            new KeyValuePair<int, MessageDescriptor>(0x2432, FtdcMarketDataStaticField.Descriptor),
            new KeyValuePair<int, MessageDescriptor>(0x2431, FtdcMarketDataBaseField.Descriptor),
            new KeyValuePair<int, MessageDescriptor>(0x2434, FtdcMarketDataBestPriceField.Descriptor),
            new KeyValuePair<int, MessageDescriptor>(0x2435, FtdcMarketDataBid23Field.Descriptor),
            new KeyValuePair<int, MessageDescriptor>(0x2436, FtdcMarketDataAsk23Field.Descriptor),
            new KeyValuePair<int, MessageDescriptor>(0x2437, FtdcMarketDataBid45Field.Descriptor),
            new KeyValuePair<int, MessageDescriptor>(0x2438, FtdcMarketDataAsk45Field.Descriptor),
            new KeyValuePair<int, MessageDescriptor>(0x2481, FtdcMarketDataAveragePriceField.Descriptor),
        };

        class Session
        {
            public TcpClient Client;
            public int Id;
            /// <summary>Subscribed codes with the last quote sent (null: no full quote yet).</summary>
            public Dictionary<string, FtdcDepthMarketDataField> Subs = new Dictionary<string, FtdcDepthMarketDataField>();
        }

        readonly Market m_market;
        readonly List<Session> m_sessions = new List<Session>();
        TcpListener m_listener;
        volatile bool m_run;
        int m_nextId;
        public Action<string> Log = s => { };

        /// <summary>
        /// dataFile defaults to market.json in the application's folder.
        /// </summary>
        public Server(string dataFile = null)
        {
            m_market = Market.Load(dataFile ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "market.json"));
        }

        /// <summary>
        /// Listens on 127.0.0.1:port (0 = a free port) and returns the bound port.
        /// </summary>
        public int Start(int port)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_listener.Start();
            m_run = true;
            new Thread(Accept) { IsBackground = true }.Start();
            new Thread(Push) { IsBackground = true }.Start();
            return ((IPEndPoint)m_listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            m_run = false;
            m_listener.Stop();
            lock (m_sessions)
            {
                m_sessions.ForEach(s => s.Client.Close());
                m_sessions.Clear();
            }
        }

        void Accept()
        {
            while (m_run)
            {
                TcpClient c;
                try { c = m_listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                var s = new Session { Client = c, Id = Interlocked.Increment(ref m_nextId) };
                lock (m_sessions)
                    m_sessions.Add(s);
                Log("[" + s.Id + "] connected from " + c.Client.RemoteEndPoint);
                new Thread(() => Serve(s)) { IsBackground = true }.Start();
            }
        }

        static byte[] Read(Stream ns, int n)
        {
            var buf = new byte[n];
            for (int got = 0, r; got < n; got += r)
                if ((r = ns.Read(buf, got, n - got)) <= 0)
                    return null;
            return buf;
        }

        void Serve(Session s)
        {
            try
            {
                var ns = s.Client.GetStream();
                byte[] head;
                while ((head = Read(ns, 4)) != null)
                {
                    int exLen = head[1], contentLen = Endian.NetToShort16(head, 2);
                    byte[] rest = Read(ns, exLen + contentLen);
                    if (rest == null)
                        break;
                    bool keepAlive = false;
                    for (int i = 0; i + 1 < exLen; i += 2 + rest[i + 1])
                        keepAlive |= rest[i] == eFTDTag.KeepAlive;
                    if (keepAlive)
                    {
                        Log("[" + s.Id + "] heartbeat");
                        Send(s, new byte[] { eFTDType.None, 2, 0, 0, eFTDTag.KeepAlive, 0 });
                    }
                    if (contentLen >= ConstValue.FTDC_HEADER_LENGTH)
                        Handle(s, rest, exLen);
                }
            }
            catch (Exception e)
            {
                if (m_run)
                    Log("[" + s.Id + "] " + e.Message);
            }
            lock (m_sessions)
                m_sessions.Remove(s);
            s.Client.Close();
            Log("[" + s.Id + "] closed");
        }

        void Handle(Session s, byte[] buf, int off)
        {
            int tid = Endian.NetToInt32(buf, off + 6), count = Endian.NetToShort16(buf, off + 14), reqId = Endian.NetToInt32(buf, off + 18);
            var fields = new List<byte[]>();
            for (int i = 0, p = off + ConstValue.FTDC_HEADER_LENGTH; i < count; i++)
            {
                int len = Endian.NetToShort16(buf, p + 2);
                fields.Add(buf.Skip(p + 4).Take(len).ToArray());
                p += 4 + len;
            }
            switch (tid)
            {
                case 0x3000:
                    {
                        var req = FtdcReqUserLoginField.Parser.ParseFrom(fields[0]);
                        var rsp = new FtdcRspUserLoginField
                        {
                            TradingDay = Market.TodayBJ.ToString("yyyyMMdd"), LoginTime = DateTime.UtcNow.AddHours(8).ToString("HH:mm:ss"),
                            BrokerID = req.BrokerID, UserID = req.UserID, SystemName = "market-data stand-in", FrontID = 1, SessionID = s.Id
                        };
                        Send(s, Frame(eFtdcHeadChain.Single, 0x3001, reqId, F(0, new FtdcRspInfoField()), F(0x1003, rsp)));
                        Log("[" + s.Id + "] login req " + reqId);
                        break;
                    }
                case 0x4401:
                case 0x4403:
                    foreach (var f in fields)
                    {
                        var code = FtdcSpecificInstrumentField.Parser.ParseFrom(f);
                        var inst = m_market.Find(code.InstrumentID);
                        var info = inst == null ? new FtdcRspInfoField { ErrorID = 1, ErrorMsg = "unknown instrument " + code.InstrumentID } : new FtdcRspInfoField();
                        lock (s)
                        {
                            if (inst != null && tid == 0x4401)
                                s.Subs[inst.InstrumentID] = null;
                            else
                                s.Subs.Remove(code.InstrumentID);
                            Send(s, Frame(eFtdcHeadChain.Single, tid + 1, reqId, F(0, info), F(0x2441, code)));
                        }
                        Log("[" + s.Id + "] " + (tid == 0x4401 ? "subscribe " : "unsubscribe ") + code.InstrumentID + (inst == null ? ": unknown" : ""));
                        if (inst != null && tid == 0x4401)
                            PushQuote(s, inst);
                    }
                    break;
                case 0x5001:
                    {
                        var req = FtdcReqQryKdataField.Parser.ParseFrom(fields[0]);
                        ReplyKData(s, reqId, req.InstrumentID, req.KType, bars => Market.ByTime(bars, req.FromTime, req.ToTime),
                            "K by time " + req.FromTime + ".." + req.ToTime);
                        break;
                    }
                case 0x5002:
                    {
                        var req = FtdcReqQryKdataByCountField.Parser.ParseFrom(fields[0]);
                        ReplyKData(s, reqId, req.InstrumentID, req.KType, bars => Market.ByCount(bars, req.FromTime, req.Count),
                            "K by count " + req.Count + " from " + req.FromTime);
                        break;
                    }
                case 0x5004:
                    {
                        var req = FtdcReqQryTimeLineField.Parser.ParseFrom(fields[0]);
                        var inst = m_market.Find(req.InstrumentID);
                        string what = "[" + s.Id + "] timeline " + req.InstrumentID + " " + req.FromTime + ".." + req.ToTime + " req " + reqId;
                        if (inst == null)
                        {
                            Error(s, 0x5005, reqId, "unknown instrument " + req.InstrumentID, what);
                            break;
                        }
                        var all = m_market.TimeLine(inst, req.FromTime, req.ToTime);
                        var parts = Chunks(all.Fields.ToList()).Select(c =>
                        {
                            var m = all.Clone();
                            m.Fields.Clear();
                            m.Fields.Add(c);
                            return m;
                        }).ToList();
                        SendParts(s, 0x5005, reqId, parts);
                        Log(what + " -> " + all.Fields.Count + " points in " + parts.Count + " part(s)");
                        break;
                    }
                default:
                    Log("[" + s.Id + "] transaction 0x" + tid.ToString("X") + " not served");
                    break;
            }
        }

        void ReplyKData(Session s, int reqId, string code, int ktype, Func<List<FtdcKDataField>, List<FtdcKDataField>> pick, string what)
        {
            what = "[" + s.Id + "] " + what + " " + code + " KType " + ktype + " req " + reqId;
            var inst = m_market.Find(code);
            var bars = inst == null ? null : m_market.Candles(inst, ktype);
            if (bars == null)
            {
                Error(s, 0x5003, reqId, inst == null ? "unknown instrument " + code : "unsupported KType " + ktype, what);
                return;
            }
            bars = pick(bars);
            var parts = Chunks(bars).Select(c =>
            {
                var m = new FtdcRspQryKDataField { InstrumentID = code, KType = ktype };
                m.Fields.Add(c);
                return m;
            }).ToList();
            SendParts(s, 0x5003, reqId, parts);
            Log(what + " -> " + bars.Count + " bars in " + parts.Count + " part(s)");
        }

        /// <summary>
        /// A query nothing can answer: one single frame holding only an RspInfo with an error.
        /// </summary>
        void Error(Session s, int tid, int reqId, string msg, string what)
        {
            Send(s, Frame(eFtdcHeadChain.Single, tid, reqId, F(0, new FtdcRspInfoField { ErrorID = 1, ErrorMsg = msg })));
            Log(what + " -> " + msg);
        }

        static IEnumerable<List<T>> Chunks<T>(List<T> list)
        {
            for (int i = 0; i == 0 || i < list.Count; i += BarsPerPart)
                yield return list.Skip(i).Take(BarsPerPart).ToList();
        }

        /// <summary>
        /// One frame per part, each RspInfo then the data, chained F, C..., L (S when alone).
        /// </summary>
        void SendParts<T>(Session s, int tid, int reqId, List<T> parts) where T : IMessage
        {
            lock (s)
                for (int i = 0; i < parts.Count; i++)
                {
                    byte chain = parts.Count == 1 ? eFtdcHeadChain.Single : i == 0 ? eFtdcHeadChain.First
                        : i == parts.Count - 1 ? eFtdcHeadChain.Last : eFtdcHeadChain.Middle;
                    Send(s, Frame(chain, tid, reqId, F(0, new FtdcRspInfoField()), F(tid, parts[i])));
                }
        }

        void Push()
        {
            while (m_run)
            {
                Thread.Sleep(500);
                Session[] all;
                lock (m_sessions)
                    all = m_sessions.ToArray();
                foreach (var s in all)
                {
                    string[] codes;
                    lock (s)
                        codes = s.Subs.Keys.ToArray();
                    try
                    {
                        foreach (var code in codes)
                            PushQuote(s, m_market.Find(code));
                    }
                    catch (Exception)
                    {
                        // the link is gone; Serve closes it
                    }
                }
            }
        }

        /// <summary>
        /// The first quote of a subscription goes out whole (0xF101), later ones as 0xF103: the
        /// update time, then the groups that changed since the last quote sent.
        /// </summary>
        void PushQuote(Session s, Instrument inst)
        {
            lock (s)
            {
                var q = m_market.Quote(inst);
                FtdcDepthMarketDataField last;
                if (!s.Subs.TryGetValue(inst.InstrumentID, out last))
                    return;
                s.Subs[inst.InstrumentID] = q;
                if (last == null)
                {
                    Send(s, Frame(eFtdcHeadChain.Single, 0xF101, 0, F(0x12, q)));
                    return;
                }
                var fields = new List<KeyValuePair<int, IMessage>> { F(0x2439, Part(FtdcMarketDataUpdateTimeField.Descriptor, q)) };
                foreach (var g in Groups)
                {
                    var now = Part(g.Value, q);
                    if (!now.Equals(Part(g.Value, last)))
                        fields.Add(F(g.Key, now));
                }
                Send(s, Frame(eFtdcHeadChain.Single, 0xF103, 0, fields.ToArray()));
            }
        }

        /// <summary>
        /// A group message filled from the same-named fields of a full quote.
        /// </summary>
        static IMessage Part(MessageDescriptor d, FtdcDepthMarketDataField q)
        {
            var m = d.Parser.ParseFrom(new byte[0]);
            foreach (var f in d.Fields.InFieldNumberOrder())
                f.Accessor.SetValue(m, FtdcDepthMarketDataField.Descriptor.FindFieldByName(f.Name).Accessor.GetValue(q));
            return m;
        }

        static KeyValuePair<int, IMessage> F(int id, IMessage m)
        {
            return new KeyValuePair<int, IMessage>(id, m);
        }

        /// <summary>
        /// [type, exHeaderLength 0, contentLength] + 22-byte content header + [fieldId, length, protobuf] fields.
        /// </summary>
        static byte[] Frame(byte chain, int tid, int reqId, params KeyValuePair<int, IMessage>[] fields)
        {
            var body = new List<byte>();
            foreach (var f in fields)
            {
                byte[] data = f.Value.ToByteArray();
                body.AddRange(Endian.Short16ToNet((short)f.Key));
                body.AddRange(Endian.Short16ToNet((short)data.Length));
                body.AddRange(data);
            }
            var frame = new List<byte> { eFTDType.FTDC, 0 };
            frame.AddRange(Endian.Short16ToNet((short)(ConstValue.FTDC_HEADER_LENGTH + body.Count)));
            frame.AddRange(new byte[] { 1, 0, 0, chain, 0, 0 });
            frame.AddRange(Endian.Int32ToNet(tid));
            frame.AddRange(Endian.Int32ToNet(0));
            frame.AddRange(Endian.Short16ToNet((short)fields.Length));
            frame.AddRange(Endian.Short16ToNet((short)body.Count));
            frame.AddRange(Endian.Int32ToNet(reqId));
            frame.AddRange(body);
            return frame.ToArray();
        }

        void Send(Session s, byte[] frame)
        {
            lock (s)
                s.Client.GetStream().Write(frame, 0, frame.Length);
        }
    }
}
