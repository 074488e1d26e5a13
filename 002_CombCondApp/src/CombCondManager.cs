/*
 * Wires pushed messages to the condition monitor. The constructor creates the monitor, whose
 * polling thread starts at once. It then subscribes to a market-monitor handler and registers that
 * handler through SMMessageHandler.AssignHandler.
 */
using MarketLite;
using MarketLite.Network;
using Google.Protobuf;
using Starway.Common.MetaData;
using Starway.Common.Utility;
using System;
using System.Collections.Concurrent;

namespace CombCondApp
{
    public class CombCondManager
    {
        SMMessageHandler handler;
        CombCondMonitor monitor;
        public CombCondManager()
        {
            monitor = new CombCondMonitor();
            handler = new SMMessageMarketMonitorHandler();
            handler.NofitySMMessageUpdated += Handler_NofitySMMessageUpdated;
            SMMessageHandler.AssignHandler(handler);
        }

        private void Handler_NofitySMMessageUpdated(object sender, SMMessageNofityEvtArgs e)
        {

            // Only the two combined-condition codes are forwarded, each to its own monitor slot
            // after an as-cast to CombCondMessage; any other message code is ignored.
            switch (e.message.MessageCode)
            {
                case SMMessageCodeType.STK_COMB_COND:
                    {
                        Console.WriteLine("监控到消息推送");
                        monitor.UpdateStkCombCond(e.message as CombCondMessage);
                        break;
                    }
                    
                case SMMessageCodeType.CRT_COMB_COND:
                    {
                        Console.WriteLine("监控到消息推送");
                        monitor.UpdateCrtCombCond(e.message as CombCondMessage);
                        break;
                    }
            }
        }
    }
}
