/*
 * Holds the fixed byte lengths of the FTD and FTDC frame parts used to parse and build messages,
 * plus timing and request constants.
 */
using System;

namespace MarketLite.Network
{
    public class ConstValue
    {
        public const Int16 FTD_HEADER_LENGTH=4;
        public const Int16 FTD_EXHEADER_LENGTH = 2;
        public const Int16 FTDC_HEADER_LENGTH = 22;
        public const Int16 FTDC_FIELDHEADER_LENGTH = 4;
        public const int TelnetRcvSleepTime = 100;
        public const int HeartBeatInterval = 80;//单位秒 不能超过100s 否则出断流
        public const int ServerHeartBeatInterval = 120;//服务器超时时间
        public const int HeartBeatReqID = 9999;
        public const int DefaultKDataCount = -2000;
    }
}
