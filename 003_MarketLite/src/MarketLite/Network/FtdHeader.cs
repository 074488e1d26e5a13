using System;

namespace MarketLite.Network
{
    public class FtdHeader
    {
        /// <summary>
        /// FTD 类型
        /// </summary>
        public byte   type;

        /// <summary>
        /// 拓展头长度
        /// </summary>
        public byte exHeaderLength;

        /// <summary>
        /// 净荷长度
        /// </summary>
        public Int16 contentLength;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="type">FTD类型</param>
        public FtdHeader(byte type)
        {
            this.type = type;
            this.exHeaderLength = 0;
            this.contentLength = 0;
        }
    }

    /// <summary>
    /// The length of each tag must match its data, or ConvertToBuff rejects the frame.
    /// </summary>
    public class FtdExHeader
    {
        public FtdExHeaderTag [] tags;

        public FtdExHeader(int size =0)
        {
            this.tags = new FtdExHeaderTag[size];
        }
    }

    public class FtdExHeaderTag
    {
        /// <summary>
        /// 域类型,具体参考eFTDTag
        /// </summary>
        public byte tag;

        /// <summary>
        /// 域长度
        /// </summary>
        public byte    length;

        /// <summary>
        /// 数据,为节省空间,数据共同占用一个域data,实际数据根据tag类型进行解析
        /// </summary>
        public byte[] data;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tag">域类型</param>
        public FtdExHeaderTag(byte tag)
        {
            this.tag = tag;
            this.length = 0;
            this.data = new byte[0];
        }
    }
}
