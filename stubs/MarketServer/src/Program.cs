// Stand-in for the market-data server: command line `MarketServer.exe [port [data file]]`; serves
// 127.0.0.1:port (default 19001) from market.json beside the exe and prints one line per request.
using System;
using System.Threading;

namespace MarketServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            var server = new Server(args.Length > 1 ? args[1] : null) { Log = Console.WriteLine };
            int port = server.Start(args.Length > 0 ? int.Parse(args[0]) : 19001);
            Console.WriteLine("market-data stand-in listening on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
