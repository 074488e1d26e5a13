using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;


namespace CombCondApp
{
    /// <summary>
    /// A process-wide singleton. Lines are queued from any thread and written in batches once a
    /// second by one background thread.
    /// </summary>
    public class LogManager
    {
        #region singleton 

        static LogManager logManager = new LogManager();
        #endregion

        Thread mkLgThd;
        public static void MakeLog(string msg)
        {
            logManager.makeLog(msg);
        }
        public static void InitLog()
        {

            logManager.initLog();
            logManager.makeLog("------------程序启动----------------");
        }
        public static void AbortLog()
        {
            logManager.makeLog("------------程序退出----------------");
            logManager.abortLog();
        }

        readonly ConcurrentQueue<string> logs = new ConcurrentQueue<string>();
        bool ctnLog = true;
        string logName = "";
        private LogManager()
        {
            // The file name is fixed when the class is first used, so a process running past
            // midnight keeps writing to the first day's file.
            logName = "log/CombCond_" + DateTime.Today.ToString("yyyyMMdd") + ".Log";


        }
        void initLog()
        {

            Directory.CreateDirectory("log");
            mkLgThd = new Thread(doMakeLog);
            mkLgThd.Start();

        }
        void abortLog()
        {
            ctnLog = false;
            mkLgThd.Join();
        }
        void makeLog(string msg)
        {
            // Messages after AbortLog are dropped, except the final line, which is queued before
            // the flag is cleared.
            if (ctnLog)
                logs.Enqueue(msg);

        }
        void doMakeLog()///记日志线程
        {
            List<string> messages;
            while (true)
            {
                // Only the count seen at this moment is drained; later entries wait for the next
                // pass.
                var cnt = logs.Count;
                if (cnt > 0)
                {
                    messages = new List<string>(100);
                    for (int i = cnt; i > 0; i--)
                    {
                        string item;
                        logs.TryDequeue(out item);
                        messages.Add(item);

                    }
                    dumpLog(messages);

                }
                // The loop exits only once the flag is seen false with the queue empty, so entries
                // queued before that point, the exit line among them, are all flushed.
                if (!ctnLog && logs.IsEmpty)
                    break;


                Thread.Sleep(1000);
            }
        }
        void dumpLog(List<string> messages)
        {
            
            using (StreamWriter sw = new StreamWriter(new FileStream(logName, FileMode.Append, FileAccess.Write),Encoding.UTF8))
            {
               
                // The timestamp is the time of writing, not of queuing, so it can lag by up to a
                // second.
                messages.ForEach(x => sw.WriteLine(DateTime.Now.ToString("yyyyMMdd HHmmss.fff") + ":" + x));

            }
            messages.Clear();
        }
    }
}
