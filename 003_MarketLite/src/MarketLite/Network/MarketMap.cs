/*
 * Keeps the latest depth-market snapshot per key for one pool, tagged in logs by the id given to
 * the constructor. SetOne stores data.Clone(), replaces any earlier entry and logs only a key's
 * first insert. GetOne hands back another Clone() of the stored entry, or returns false and leaves
 * data unchanged when the key is absent.
 */
using Com.Syvilor.Ftd.Fields;
using System.Collections.Generic;

namespace MarketLite.Network
{
    public class MarketMap
    {
        private Dictionary<string, FtdcDepthMarketDataField> m_map = new Dictionary<string, FtdcDepthMarketDataField>();

        int m_ID;
        private void LOG(string str)
        {
            GCommon.LOG("{行情池"+ m_ID.ToString()+ "}" +str, 0);
        }

        public MarketMap(int id)
        {
            m_ID = id;
        }

        public void SetOne(string key, ref FtdcDepthMarketDataField data)
        {
            if (m_map.ContainsKey(key))
                m_map[key] = data.Clone();
            else
            {
                m_map.Add(key, data.Clone());
                LOG("初始化:"+key);
            }
        }

        public bool GetOne(string key, ref FtdcDepthMarketDataField data)
        {
            if (!m_map.ContainsKey(key))
            {
                return false;
            }
            else
            {
                data = m_map[key].Clone();
            }
            return true;
        }
    }
}
