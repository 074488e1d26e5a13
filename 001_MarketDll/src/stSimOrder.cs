/*
 * Holds one simulated fill record and compares two records field by field.
 */
using System;

namespace MarketDll
{
    //模拟成交信息
    public struct stSimOrder
    {
        public string   syscode;
        public bool     direction;
        public double   limitprice;
        public int      volume;
        public string   actionday;
        public string   ordertime;   //格式13:00:00
        public string   tradetime;   //格式13:00:00
        public string   canceltime;  //格式13:00:00
        public string   endday;  //格式20181218，"0"表示结束
        /// <summary>
        /// Both structs are passed by ref, so neither is copied; neither is modified, and the first
        /// differing field ends the check.
        /// </summary>
        public static bool Equal(ref stSimOrder a, ref stSimOrder b)
        {
            // Strings use value equality, so two null fields match but null and empty do not.
            if (a.syscode != b.syscode)
                return false;
            if (a.direction != b.direction)
                return false;
            // Prices match when exactly equal or within 0.000001: 10.0 vs 10.0000005 matches, 10.0
            // vs 10.00001 does not.
            if (a.limitprice != b.limitprice && Math.Abs(a.limitprice - b.limitprice) >= 0.000001)
                return false;
            if (a.volume != b.volume)
                return false;
            if (a.actionday != b.actionday)
                return false;
            if (a.ordertime != b.ordertime)
                return false;
            if (a.tradetime != b.tradetime)
                return false;
            if (a.canceltime != b.canceltime)
                return false;
            if (a.endday != b.endday)
                return false;
            return true;
        }
    }
}
