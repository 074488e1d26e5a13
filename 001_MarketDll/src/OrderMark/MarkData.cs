/*
 * Caches order and trade records per code and merges repeated reports by UID. MarkData decides
 * from each order's system type and status whether the order is shown. Once an order turns hidden,
 * its UID is remembered, so NeedProcess lets callers drop later reports for it until ClearSys
 * forgets it. MarkData_Trade only stores trades and tells callers whether a UID was new. Both
 * classes hand out copies through ToList.
 */
using MarketDll.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using static MarketDll.Library.APIDLLStruct;


namespace MarketDll.OrderMark
{
    class MarkData
    {
        private List<OrderMarkItem> m_list = new List<OrderMarkItem>();
        /// <summary>
        /// UIDs of orders that turned hidden; Add fills this set and ClearSys clears it per node.
        /// </summary>
        private HashSet<string> m_hashSet = new HashSet<string>();

        /// <summary>
        /// Credit and stock hide statuses '4', '5' and '6'; futures ('eCtp') hide '5' and '0';
        /// options hide '3', '4' and '5'. For example, a stock order in '5' is hidden and a futures
        /// order in '3' is shown. Any other system type is hidden.
        /// </summary>
        private bool CheckShow(ref OrderMarkItem item)
        {
            switch (item.sys)
            {
                case eSysType.eCredit:
                    if (item.status == '4'
                        || item.status == '5'
                        || item.status == '6'
                        )
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                case eSysType.eStock:
                    if (item.status == '4'
                        || item.status == '5'
                        || item.status == '6'
                        )
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                case eSysType.eCtp:
                    if (item.status == '5'
                        || item.status == '0'
                        )
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                case eSysType.eOption:
                    if (item.status == '3'
                        || item.status == '4'
                        || item.status == '5'
                        )
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                default:
                    return false;
            }
        }
        //判断是否需要继续处理
        public bool NeedProcess(string key)
        {
            return !m_hashSet.Contains(key);
        }
        //添加
        public void Add(OrderMarkItem value, out bool bNew,out bool bShow)
        {
            // A report with a known UID overwrites the cached record in place; otherwise a copy is
            // appended.
            bNew = true;
            OrderMarkItem findItem = null;
            foreach (OrderMarkItem i in m_list)
            {
                if (i.UID == value.UID)
                {
                    i.copy(value);
                    findItem = i;
                    bNew = false;
                    break;
                }
            }
            if (bNew)
            {
                findItem = new OrderMarkItem(value);
                m_list.Add(findItem);
            }
            // Visibility is recomputed from the status just stored, whatever show value the caller
            // passed.
            if (CheckShow(ref findItem))
            {
                findItem.show = true;
            }
            else
            {
                findItem.show = false;
            }
            if (!findItem.show)
            {
                // Once added, the UID stays until ClearSys, so NeedProcess returns false for it
                // from now on.
                m_hashSet.Add(value.UID);
            }
            bShow = findItem.show;
        }
        /// <summary>
        /// Appends to the caller's list without clearing it and re-checks visibility. Each entry is
        /// a new copy, so callers cannot change the cache through it.
        /// </summary>
        public void ToList(ref List<OrderMarkItem> list)
        {
            OrderMarkItem item = null;
            for (int i = 0; i < m_list.Count(); i++)
            {
                item = m_list[i];
                if (CheckShow(ref item))
                {
                    OrderMarkItem clearItem = new OrderMarkItem(m_list[i]);
                    list.Add(clearItem);
                }
            }
        }
        public void ClearSys(stSysNode sysnode, ref int delnum)
        {
            // Walks backwards so a removal does not shift elements still to be visited. delnum is
            // added to, not reset, so callers can total it over several caches.
            for (int i = m_list.Count - 1; i >= 0; i--)
            {
                if (m_list[i].sys == sysnode.sys && m_list[i].node == sysnode.node)
                {
                    delnum++;
                    // Removing the hidden mark lets a later report with this UID be processed
                    // again.
                    m_hashSet.Remove(m_list[i].UID);
                    m_list.Remove(m_list[i]);
                }
            }
        }
    }
    class MarkData_Trade
    {
        private List<TradeMarkItem> m_list = new List<TradeMarkItem>();
        public int GetCount()
        {
            return m_list.Count;
        }
        //添加
        public void Add(TradeMarkItem value,out bool bNew)
        {
            // A known UID refreshes the stored fields and reports false; only a first sighting
            // stores a copy and reports true.
            foreach (TradeMarkItem i in m_list)
            {
                if (i.UID == value.UID)
                {
                    i.copy(value);
                    bNew = false;
                    return;
                }
            }
            TradeMarkItem newItem = new TradeMarkItem(value);
            m_list.Add(newItem);
            bNew = true;

        }
        public void ToList(ref List<TradeMarkItem> list)
        {
            for (int i = 0; i < m_list.Count(); i++)
            {
                TradeMarkItem newItem = new TradeMarkItem(m_list[i]);
                list.Add(newItem);
            }
            return;
        }
        public void ClearSys(stSysNode sysnode, ref int delnum)
        {
            for (int i = m_list.Count - 1; i >= 0; i--)
            {
                if (m_list[i].sys == sysnode.sys && m_list[i].node == sysnode.node)
                {
                    delnum++;
                    m_list.Remove(m_list[i]);
                }
            }
        }
    }
}
