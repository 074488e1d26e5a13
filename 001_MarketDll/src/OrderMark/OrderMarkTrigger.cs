/*
 * Holds an id, three push callbacks and a set of subscribed codes. Init stores the callbacks, and
 * NeedProcess reports whether a code was added by Subscribe and not yet removed by Unsubscribe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static MarketDll.Library.APIDLLStruct;

namespace MarketDll.OrderMark
{
	class OrderMarkTrigger
	{
        private static readonly object m_lock = new object();
        private int m_ID = 0;
        private triggerfun_TradeMark m_trademark = null;
        private triggerfun_AddOrderMark m_addordermark = null;
        private triggerfun_RemoveOrderMark m_removeordermark = null;
        //订阅的合约
        HashSet<string> m_sublist = new HashSet<string>();
        /// <summary>
        /// Replaces any callbacks from an earlier call; null arguments are stored as given.
        /// </summary>
        public void Init(int id,triggerfun_TradeMark tradefun, triggerfun_AddOrderMark addorderfun, triggerfun_RemoveOrderMark removeorderfun)
		{
            this.m_ID = id;
			this.m_trademark = tradefun;
			this.m_addordermark = addorderfun;
			this.m_removeordermark = removeorderfun;
		}
		/// <summary>
		/// HashSet ignores duplicates, so subscribing twice needs only one Unsubscribe.
		/// </summary>
		public void Subscribe(string syscode)
		{
			m_sublist.Add(syscode);
		}
		public void Unsubscribe(string syscode)
		{
			m_sublist.Remove(syscode);
		}
		public bool NeedProcess(string syscode)
		{
			return m_sublist.Contains(syscode);
		}
		public void GetOrderTriggers(ref triggerfun_AddOrderMark addorderlist, ref triggerfun_RemoveOrderMark removeorderlist)
		{
		}
		public void GetTradeTriggersbySyscode(ref triggerfun_TradeMark tradelist)
		{
		}
	}
}
