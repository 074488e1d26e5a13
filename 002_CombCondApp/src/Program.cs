using System;
using System.Collections.Generic;
using System.Linq;
using Jallazo.Common;
using System.Diagnostics;
using System.IO;

namespace CombCondApp
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            LoadCurrentProcessId();
            LogManager.InitLog();
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            // Console.ReadKey keeps the process alive while the manager runs; a key press ends
            // the whole process once the log is flushed.
            new CombCondManager();
            Console.ReadKey();
            LogManager.AbortLog();
            Environment.Exit(0);
        }
        /// <summary>
        /// Picks the first process named Jallazo.App.v2 whose executable sits in the current
        /// working directory; if none matches, Global.CurrentProcessId is left unchanged.
        /// </summary>
        private static void LoadCurrentProcessId()
        {
            List<Process> lstProcess = Process.GetProcessesByName("Jallazo.App.v2").ToList();
            if (lstProcess.Count > 0)
            {
                for (int i = 0; i < lstProcess.Count; i++)
                {
                    // Reading MainModule can throw for processes this host cannot inspect, such as
                    // one that has exited or differs in bitness, so such processes are skipped.
                    try
                    {
                        string strDir = Path.GetDirectoryName(lstProcess[i].MainModule.FileName);
                        if (strDir == Environment.CurrentDirectory)
                        {
                            Global.CurrentProcessId = lstProcess[i].Id;
                            break;
                        }
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
        }
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogManager.MakeLog(e.ExceptionObject.ToString());
        }
    }
}
