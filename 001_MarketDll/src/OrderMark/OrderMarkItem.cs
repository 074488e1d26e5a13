/*
 * Defines the two plain record types that carry one order or one trade through the mark caches.
 * Each type has a copy constructor and a copy method that duplicates every field. All fields are
 * strings, numbers, a char, a bool or an enum, so a copy shares no changeable state with its
 * source; the caches store and return such copies.
 */
using MarketDll.Library;
using static MarketDll.Library.APIDLLStruct;

namespace MarketDll.OrderMark
{
    public class OrderMarkItem
    {
        /// <summary>
        /// Strings start empty rather than null, and status starts as a space. sys is not set here
        /// and keeps its enum default.
        /// </summary>
        public OrderMarkItem()
        {
            sysCode = "";
            UID = "";
            ExKey = "";
            direction = 0;
            price = 0;
            time = "";
            VolumeTotalOriginal = 0;
            VolumeTraded = 0;
            VolumeTotal = 0;
            status = ' ';
            show = true;
            node = "";
        }

        public OrderMarkItem(OrderMarkItem i)
        {
            this.copy(i);
        }
        /// <summary>
        /// Used both by the copy constructor and by MarkData.Add to overwrite a cached order in
        /// place.
        /// </summary>
        public void copy(OrderMarkItem i)
        {
            this.sysCode = i.sysCode;
            this.UID = i.UID;
            this.ExKey = i.ExKey;
            this.direction = i.direction;
            this.price = i.price;
            this.time = i.time;
            this.VolumeTotalOriginal = i.VolumeTotalOriginal;
            this.VolumeTotal = i.VolumeTotal;
            this.VolumeTraded = i.VolumeTraded;
            this.status = i.status;
            this.show = i.show;
            this.sys = i.sys;
            this.node = i.node;
        }
        public string sysCode;
        public string UID;
        public string ExKey; //委托对应的唯一key
        public int direction;
        public double price;
        public string time;
        public long VolumeTotalOriginal;
        public long VolumeTraded;
        /// <summary>
        /// Quantity still open. The order handlers compute it as original minus traded, except for
        /// futures, where it is taken directly from the report.
        /// </summary>
        public long VolumeTotal;
        public char status;
        public bool show;
        public eSysType sys; //哪个系统的数据
        public string node;
    }
    public class TradeMarkItem
    {
        public TradeMarkItem()
        {
            UID = "";
            sysCode = "";
            direction = 0;
            time = "";
            VolumeTraded = 0;
            price = 0;
            node = "";
        }
        public TradeMarkItem(TradeMarkItem i)
        {
            copy(i);
        }
        /// <summary>
        /// Also used by MarkData_Trade.Add to refresh a cached trade.
        /// </summary>
        public void copy(TradeMarkItem i)
        {
            UID = i.UID;
            sysCode = i.sysCode;
            direction = i.direction;
            time = i.time;
            VolumeTraded = i.VolumeTraded;
            price = i.price;
            sys = i.sys;
            node = i.node;
        }
        public string UID;
        public string sysCode;
        public string time;
        public int direction;
        public long VolumeTraded;
        public double price;
        public eSysType sys; //哪个系统的数据
        public string node;
    }
}
