using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;
using System.Threading;
using Jallazo.Common;
using Newtonsoft.Json;
using Starway.Common.MetaData;

namespace Starway.Common.Utility
{
    /// <summary>
    /// The memory shared with the host terminal: a file named after the host's process id
    /// (SMMessage_{pid}.dat in the working directory), mapped by both sides. It holds four regions
    /// of 256 KiB, each [int32 sequence][int32 length][UTF-8 JSON]: 0 the host's condition sets (a
    /// JSON array), 1 the evaluated stock set, 2 the evaluated futures set. A writer bumps the
    /// sequence after the text.
    /// </summary>
    public static class SMMemory
    {
        public const int Capacity = 1 << 20, RegionSize = Capacity / 4;
        public const int HostSets = 0, StkResult = 1, CrtResult = 2;
        static readonly object sync = new object();
        static string openPath;
        static MemoryMappedFile mmf;
        static MemoryMappedViewAccessor view;

        static string FilePath { get { return "SMMessage_" + Global.CurrentProcessId + ".dat"; } }

        /// <summary>
        /// The region's text and sequence; sequence 0 and null while the host has not written it.
        /// </summary>
        public static string Read(int region, out int seq)
        {
            lock (sync)
            {
                seq = 0;
                if (!Open(false))
                    return null;
                long at = (long)region * RegionSize;
                seq = view.ReadInt32(at);
                var bytes = new byte[view.ReadInt32(at + 4)];
                view.ReadArray(at + 8, bytes, 0, bytes.Length);
                return Encoding.UTF8.GetString(bytes);
            }
        }

        public static void Write(int region, string text)
        {
            lock (sync)
            {
                Open(true);
                long at = (long)region * RegionSize;
                var bytes = Encoding.UTF8.GetBytes(text);
                view.Write(at + 4, bytes.Length);
                view.WriteArray(at + 8, bytes, 0, bytes.Length);
                view.Write(at, view.ReadInt32(at) + 1);
            }
        }

        static bool Open(bool create)
        {
            if (openPath == FilePath)
                return true;
            if (!create && !File.Exists(FilePath))
                return false;
            if (view != null)
            {
                view.Dispose();
                mmf.Dispose();
            }
            mmf = MemoryMappedFile.CreateFromFile(FilePath, FileMode.OpenOrCreate, null, Capacity);
            view = mmf.CreateViewAccessor();
            openPath = FilePath;
            return true;
        }
    }

    public class SMMessageNofityEvtArgs : EventArgs
    {
        public SMMessage message;
    }

    /// <summary>
    /// Reads messages the host writes to shared memory; the assigned handler is polled twice a
    /// second on a background thread.
    /// </summary>
    public abstract class SMMessageHandler
    {
        static SMMessageHandler assigned;
        static Thread pollThd;
        public event EventHandler<SMMessageNofityEvtArgs> NofitySMMessageUpdated;

        public static void AssignHandler(SMMessageHandler handler)
        {
            assigned = handler;
            if (pollThd != null)
                return;
            pollThd = new Thread(() =>
            {
                while (true)
                {
                    try { assigned.ReadMessages(); }
                    catch { }
                    Thread.Sleep(500);
                }
            }) { IsBackground = true };
            pollThd.Start();
        }

        protected abstract void ReadMessages();

        protected void Notify(SMMessage message)
        {
            NofitySMMessageUpdated?.Invoke(this, new SMMessageNofityEvtArgs { message = message });
        }
    }

    /// <summary>
    /// Raises the event once for each condition set in every new write of the host's region.
    /// </summary>
    public class SMMessageMarketMonitorHandler : SMMessageHandler
    {
        int lastSeq;

        protected override void ReadMessages()
        {
            int seq;
            string json = SMMemory.Read(SMMemory.HostSets, out seq);
            if (seq == lastSeq)
                return;
            lastSeq = seq;
            JsonConvert.DeserializeObject<List<CombCondMessage>>(json).ForEach(Notify);
        }
    }
}
