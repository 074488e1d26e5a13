/*
 * Keeps a lock-guarded table of trade callbacks keyed by a composite key of id, code and order ID.
 * Add registers or replaces a callback, and the two Remove methods drop one entry or every entry
 * of an id. GetTriggers collects each callback whose code and order ID match, whatever its id, so
 * the caller can invoke them outside the lock.
 */
using System.Collections.Generic;
using System.Linq;
using static MarketDll.Library.APIDLLStruct;

namespace MarketDll.OrderMark
{
    /// <summary>
    /// Lookup key without an id, so GetTriggers matches entries of every id.
    /// </summary>
    public struct stS05TradeKey
    {
        public string sSyscode;
        public string sOrderID;
        public string ToPrint()
        {
            return "stS05TradeKey:" + sSyscode + "." + sOrderID;
        }
    }

    class S05OrderTrigger
    {
        private static readonly object m_lock = new object();
        Dictionary<stS05BigTradeKey, triggerfun_TradeMark_NoSys> m_tradefuncs = new Dictionary<stS05BigTradeKey, triggerfun_TradeMark_NoSys>();
        public void Add(stS05BigTradeKey key, triggerfun_TradeMark_NoSys fun)
        {
            lock (m_lock)
            {
                // A key the dictionary already holds has its callback replaced rather than causing
                // Add to throw.
                if (m_tradefuncs.ContainsKey(key))
                {
                    m_tradefuncs[key] = fun;
                }
                else
                {
                    m_tradefuncs.Add(key, fun);
                }

            }
        }
        public void Remove(stS05BigTradeKey key)
        {
            lock (m_lock)
            {
                // Iterates a snapshot, since removing from a Dictionary while enumerating it
                // throws. It compares the three fields directly and stops after the first match.
                foreach (var item in m_tradefuncs.ToList<KeyValuePair<stS05BigTradeKey, triggerfun_TradeMark_NoSys>>())
                {
                    if (item.Key.id == key.id && item.Key.sOrderID == key.sOrderID && item.Key.sSyscode == key.sSyscode)
                    {
                        m_tradefuncs.Remove(item.Key);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Removes every entry with this id.
        /// </summary>
        public void Remove(int id)
        {
            lock (m_lock)
            {
                foreach (var item in m_tradefuncs.ToList<KeyValuePair<stS05BigTradeKey, triggerfun_TradeMark_NoSys>>())
                {
                    if (item.Key.id == id)
                    {
                        m_tradefuncs.Remove(item.Key);
                    }
                }
            }
        }
        public bool GetTriggers( stS05TradeKey key, ref List<triggerfun_TradeMark_NoSys> list)
        {
            bool bFind = false;
            lock (m_lock)
            {
                // Appends to the caller's list without clearing it; bFind becomes true when at
                // least one entry matches.
                foreach (var item in m_tradefuncs.ToList<KeyValuePair<stS05BigTradeKey, triggerfun_TradeMark_NoSys>>())
                {
                    if (item.Key.sOrderID == key.sOrderID && item.Key.sSyscode == key.sSyscode)
                    {
                        list.Add(item.Value);
                        bFind = true;
                    }
                }
            }

            return bFind;
        }
    }
}
