using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Starway.Common.Utility;

namespace Starway.Common.MetaData
{
    public enum SMMessageCodeType
    {
        STK_COMB_COND,
        CRT_COMB_COND,
        STK_COND_UPDATED,
        CRT_COND_UPDATED
    }

    /// <summary>
    /// A message passed between the host terminal and this program through shared memory.
    /// </summary>
    public class SMMessage
    {
        public SMMessageCodeType MessageCode { get; set; }
    }

    /// <summary>
    /// One condition set: the market server to read from and the instruments with their
    /// conditions.
    /// </summary>
    public class CombCondMessage : SMMessage
    {
        public string MarketIp { get; set; }
        public int MarketPort { get; set; }
        public List<CombCondData> CombCondDatas { get; set; } = new List<CombCondData>();

        /// <summary>
        /// The conditions whose trigger state or value differs from what was last written back.
        /// </summary>
        public List<CombCondItem> HasTriggerOrChange()
        {
            return CombCondDatas.SelectMany(d => d.Conds).Where(c => c.IsTrigger != c.writtenTrigger || c.CondValue != c.writtenValue).ToList();
        }

        /// <summary>
        /// Writes every evaluated condition back to the host's shared memory, the stock and the
        /// futures sets each to their own region.
        /// </summary>
        public void UpdateMemory()
        {
            var result = CombCondDatas.Select(d => new { d.SysCode, d.SecurityID, Conds = d.Conds.Select(c => new { c.CondType, c.CondValue, c.IsTrigger }) });
            int region = MessageCode == SMMessageCodeType.STK_COMB_COND || MessageCode == SMMessageCodeType.STK_COND_UPDATED ? SMMemory.StkResult : SMMemory.CrtResult;
            SMMemory.Write(region, JsonConvert.SerializeObject(new { MessageCode = MessageCode.ToString(), CombCondDatas = result }));
        }

        public void SetTriggerUpdated(List<CombCondItem> items)
        {
            items.ForEach(c => { c.writtenTrigger = c.IsTrigger; c.writtenValue = c.CondValue; });
        }

        public override string ToString()
        {
            return MessageCode + " " + string.Join("; ", CombCondDatas.SelectMany(d => d.Conds.Select(c =>
                d.SecurityID + "#" + c.CondType + "=" + c.CondValue + (c.IsTrigger ? " fired" : ""))));
        }
    }

    /// <summary>
    /// One instrument of a condition set. MACDParam is short, long and signal periods; KDJParam
    /// is N, M1 and M2.
    /// </summary>
    public class CombCondData
    {
        public string SysCode { get; set; }
        public string SecurityID { get; set; }
        public char ProductId { get; set; }
        public int PriceTickNum { get; set; }
        public bool IsRunning { get; set; }
        public int[] MACDParam { get; set; }
        public int[] KDJParam { get; set; }
        public List<CombCondItem> Conds { get; set; } = new List<CombCondItem>();
    }

    /// <summary>
    /// One condition. CondType: '0' last price, '1' change %, '2' volume, '3' turnover, '4'
    /// turnover rate, '5' amplitude, '6' MA, '7' MACD, '8' KDJ, '9' funds flow.
    /// </summary>
    public class CombCondItem
    {
        public char CondType { get; set; }
        public char RealTimeCond { get; set; }
        public string RealTimeCondParam { get; set; }
        public char RealTimeCondPeriod { get; set; }
        public char IndexLevel { get; set; }
        public char MALevel { get; set; }
        public char MACond { get; set; }
        public string MAParam { get; set; }
        public char IndexLocation { get; set; }
        public char IndexCond { get; set; }
        public string CondValue { get; set; }
        public bool IsTrigger { get; set; }
        internal bool writtenTrigger;
        internal string writtenValue;
    }
}
