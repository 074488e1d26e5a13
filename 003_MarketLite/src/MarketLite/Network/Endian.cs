/*
 * Encodes and decodes 16- and 32-bit integers most significant byte first. Also names the numeric
 * wire ids for login, market subscribe and unsubscribe, and the candle and timeline queries.
 */
using System;

namespace MarketLite.Network
{
    /// <summary>
    /// Big-endian (network order) conversions for the frame headers.
    /// </summary>
    public static class Endian
    {
        public static short NetToShort16(byte[] buff, int offset)
        {
            // The cast keeps only 16 bits, so bytes FF FE read back as -2.
            return (short)((buff[offset] << 8) | buff[offset + 1]);
        }
        public static int NetToInt32(byte[] buff, int offset)
        {
            return (buff[offset] << 24) | (buff[offset + 1] << 16) | (buff[offset + 2] << 8) | buff[offset + 3];
        }
        public static byte[] Short16ToNet(short value)
        {
            return new byte[] { (byte)(value >> 8), (byte)value };
        }
        public static byte[] Int32ToNet(int value)
        {
            // Bytes are emitted from high to low: 0x4401 gives 00 00 44 01.
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }
    }

    /// <summary>
    /// Wire ids of the request fields and transactions.
    /// </summary>
    public enum FieldIDs
    {
        ReqUserLogin = 0x1002,
        SubscribeMarketData = 0x4401,
        UnSubscribeMarketData = 0x4403,
        ReqQryKdata = 0x5001,
        ReqQryKdataByCount = 0x5002,
        ReqQryTimeline = 0x5004
    }
}
