namespace MarketLite.Network
{
    /// <summary>
    /// Only None is used by the builders here.
    /// </summary>
    public class eFTDType
    {
        /// <summary>
        /// 未知
        /// </summary>
        public const byte None = 0x00;
        /// <summary>
        /// 压缩流水行情消息类型
        /// </summary>
        public const byte FTDC = 0x01;
        /// <summary>
        /// 压缩类型 预留
        /// </summary>
        public const byte Compressed = 0x02;
    }

    /// <summary>
    /// ftd tag类型
    /// </summary>
    public class eFTDTag
    {
        /// <summary>
        /// 未知
        /// </summary>
        public const byte None = 0x00;
        /// <summary>
        /// 时间戳
        /// </summary>
        public const byte Datetime = 0x01;
        /// <summary>
        /// 压缩方法
        /// </summary>
        public const byte CompressedMethod = 0x02;
        /// <summary>
        /// 会话状态
        /// </summary>
        public const byte SessionState = 0x03;
        /// <summary>
        /// 心跳
        /// </summary>
        public const byte KeepAlive = 0x04;
        /// <summary>
        /// 交易日
        /// </summary>
        public const byte Tradedate = 0x05;
        /// <summary>
        /// 预留
        /// </summary>
        public const byte Target = 0x06;
    }
}
