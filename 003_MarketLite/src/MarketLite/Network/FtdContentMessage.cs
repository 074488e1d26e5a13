using System;

namespace MarketLite.Network
{
    public class FtdContentMessage
    {
        public FtdContentHeader ftdContentHeader;
        public FtdContent ftdContent;
    }

    /// <summary>
    /// The chain byte values are the ASCII letters S, F, C and L.
    /// </summary>
    public class eFtdcHeadChain
    {
        public const byte Single = 0x53;
        public const byte First = 0x46;
        public const byte Middle = 0x43;
        public const byte Last = 0x4c;
    }

    public class FtdContentHeader
    {
        /// <summary>
        /// 协议版本号
        /// </summary>
        public byte version;

        /// <summary>
        /// FTDC类型
        /// </summary>
        public byte type;

        public byte unknown;

        /// <summary>
        /// 分拆包链标志位
        /// </summary>
        public byte chain;

        /// <summary>
        /// 同一报文流的连号
        /// </summary>
        public Int16 sequenceSeries;

        /// <summary>
        /// 交易码
        /// </summary>
        public int transactionId;

        /// <summary>
        /// 消息编号，连续递增，有卷绕
        /// </summary>
        public int sequenceNumber;

        /// <summary>
        /// 域数量
        /// </summary>
        public Int16 fieldCount;

        /// <summary>
        /// FTD.CONTENT 的长度，牵涉到多个FTD.CONTENT
        /// </summary>
        public Int16 FTDCContentLength;

        /// <summary>
        /// 请求ID
        /// </summary>
        public int requestId;
    }

    public class FtdContent
    {
        public FtdContentField[] fields;

        public FtdContent(int size = 0)
        {
            this.fields = new FtdContentField[size];
        }
    }

    /// <summary>
    /// fieldLength must equal data.Length, since the builders sum fieldLength while the serialiser
    /// writes data.
    /// </summary>
    public class FtdContentField
    {
        /// <summary>
        /// 域ID
        /// </summary>
        public Int16 fieldId;
        /// <summary>
        /// 长度
        /// </summary>
        public Int16 fieldLength;
        /// <summary>
        /// 域内容
        /// </summary>
        public byte[] data;
    }


}
