/*
 * Byte values for Telnet negotiation: the IAC escape, four verbs, and two option numbers.
 */
using System.Net.Sockets;

namespace MarketLite.Network
{
    enum Verbs
    {
        WILL = 251,
        WONT = 252,
        DO = 253,
        DONT = 254,
        IAC = 255
    }

    enum Options
    {
        SGA = 3,
        RD = 1
    }
}
