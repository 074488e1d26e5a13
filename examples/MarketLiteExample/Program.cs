/*
 * Drives MarketLite end to end from the console. It builds a minimal BaseData, connects, and
 * issues subscriptions and queries. The steps are spaced by sleeps, during which the stRtnFuns
 * callbacks print whatever replies arrive. It ends by unsubscribing one code, moving the link to
 * the second port, and exiting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Com.Syvilor.Ftd.Fields;
using MarketLite;
using MarketLite.Network;

namespace MarketLiteExample
{
    /// <summary>
    /// Usage: MarketLiteExample.exe host port secondPort [tradingday]. Connects to the market-data
    /// server, subscribes two codes, queries candles and today's timeline, then moves to the second
    /// server.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "127.0.0.1";
            int port = args.Length > 1 ? int.Parse(args[1]) : 19001;
            int port2 = args.Length > 2 ? int.Parse(args[2]) : 19002;
            // A fourth argument must be yyyyMMdd, or the int.Parse calls further down throw. The
            // default is today's Beijing date.
            string day = args.Length > 3 ? args[3] : DateTime.UtcNow.AddHours(8).ToString("yyyyMMdd");

            // Holds only trading-day rows, all set to the same day. With no instruments or
            // products, "rb2605" finds no exchange and gets today, and every session look-up
            // returns the stock sessions.
            var data = new BaseData();
            foreach (var exchange in new[] { "SSE", "SZSE", "SHFE" })
            {
                data.t_tradingday.Add(new BaseData_tradingday { exchangeId = exchange, tradingday = day, preTradingday = day, preTradingdayNextDay = day });
            }
            var funs = new stRtnFuns
            {
                rtn_MarketData = q => Console.WriteLine("quote  {0} {1} last {2} volume {3}", q.InstrumentID, q.UpdateTime, q.LastPrice, q.Volume),
                rsp_KData = k => Console.WriteLine("candles {0} type {1}: {2} bars, last {3}", k.InstrumentID, k.KType, k.Fields.Count, k.Fields.LastOrDefault()),
                rsp_TimeLine = t => Console.WriteLine("timeline {0} {1}: {2} points, last {3}", t.InstrumentID, t.TradingDay, t.Fields.Count, t.Fields.LastOrDefault())
            };

            var market = new MarketLite.MarketLite();
            if (!market.Init(new stGlobalSetting { sIP = host, iPort = port }, data, funs))
            {
                Console.WriteLine("cannot connect to {0}:{1}", host, port);
                // Exit is still needed after a failed first connect, because the link goes on
                // retrying.
                market.Exit();
                return;
            }
            Thread.Sleep(1000);
            market.Subscribe_M(new List<string> { "600000.SH", "rb2605" });
            Thread.Sleep(2000);

            market.Subscribe_K("600000.SH", eKDataType.KDATATYPE_ONE_DAY, -20);
            Thread.Sleep(1000);
            int y = int.Parse(day.Substring(0, 4)), m = int.Parse(day.Substring(4, 2)), d = int.Parse(day.Substring(6, 2));
            // A range from 09:30 to 15:00 Beijing time on the chosen day, in Unix milliseconds.
            market.Subscribe_K("000001.SZ", eKDataType.KDATATYPE_FIVE_MIN, GCommon.GetTimeStamp_BJ(y, m, d, 9, 30, 0, 0), GCommon.GetTimeStamp_BJ(y, m, d, 15, 0, 0, 0));
            Thread.Sleep(1000);
            // Day strings running from ten calendar days before today in Beijing up to the chosen
            // day.
            market.Subscribe_K("rb2605", eKDataType.KDATATYPE_ONE_DAY, DateTime.UtcNow.AddHours(8).AddDays(-10).ToString("yyyyMMdd"), day);
            Thread.Sleep(1000);
            market.Subscribe_TodayMHistory("600000.SH");
            Thread.Sleep(1000);

            Console.WriteLine("unsubscribe rb2605");
            market.UnSubscribe_M("rb2605");
            Thread.Sleep(2000);

            Console.WriteLine("move to {0}:{1}", host, port2);
            market.ModifyMarketServer(new stGlobalSetting { sIP = host, iPort = port2 });
            Thread.Sleep(3000);
            // Shows the stored setting, which is the new one whether or not the move succeeded.
            Console.WriteLine("now on {0}:{1}", market.GetSetting().sIP, market.GetSetting().iPort);
            market.Exit();
        }
    }
}
