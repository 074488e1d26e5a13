/*
 * Forwards every call of the public API to one ConnUtility and keeps only the latest
 * stGlobalSetting, which GetSetting returns. Init installs the base data before it connects.
 */
using MarketLite.Network;
using System.Collections.Generic;

namespace MarketLite
{
    /// <summary>
    /// The library's entry point: one link to the market-data server through ConnUtility.
    /// </summary>
    public class MarketLite
    {
        private ConnUtility m_conn = new ConnUtility();
        private stGlobalSetting m_setting;

        /// <summary>
        /// Loads the base data, then connects; false when the first connect fails, after which the
        /// link keeps retrying in the background.
        /// </summary>
        public bool Init(stGlobalSetting setting, BaseData data, stRtnFuns funs)
        {
            // GCommon's store is static, so a second MarketLite's Init replaces the base data for
            // every instance in the process.
            GCommon.BaseData_Init(data);
            m_setting = setting;
            return m_conn.Init(setting, funs);
        }

        public stGlobalSetting GetSetting()
        {
            return m_setting;
        }

        public bool ModifyMarketServer(stGlobalSetting setting)
        {
            // Stored before ModifyConfig is tried, so GetSetting reports the new server even when
            // this returns false.
            m_setting = setting;
            return m_conn.ModifyConfig(setting);
        }

        public void Subscribe_M(string syscode)
        {
            m_conn.Subscribe_M(syscode);
        }

        public void Subscribe_M(List<string> list)
        {
            m_conn.Subscribe_M(list);
        }

        public void UnSubscribe_M(string syscode)
        {
            m_conn.UnSubscribe_M(syscode);
        }

        public void UnSubscribe_M(List<string> list)
        {
            m_conn.UnSubscribe_M(list);
        }

        public void Subscribe_K(string instrumentid, eKDataType subtype, int count = -500)
        {
            m_conn.Subscribe_K(instrumentid, subtype, count);
        }

        public void Subscribe_K(string instrumentid, eKDataType subtype, long fromtime, long totime)
        {
            m_conn.Subscribe_K(instrumentid, subtype, fromtime, totime);
        }

        public void Subscribe_K(string instrumentid, eKDataType subtype, string startdate, string enddate)
        {
            m_conn.Subscribe_K(instrumentid, subtype, startdate, enddate);
        }

        public void Subscribe_TodayMHistory(string instrumentid)
        {
            m_conn.Subscribe_TodayMHistory(instrumentid);
        }

        public void Exit()
        {
            m_conn.Exit();
        }
    }
}
