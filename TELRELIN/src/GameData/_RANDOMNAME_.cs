/*
 * Loads the random-name table into two static pools, first names and last names, which
 * GetRandomName draws from independently. Until Load runs, both pools are empty and the result is
 * an empty string.
 */
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;


namespace TELRELIN.GameData{

    public class _RANDOMNAME_ : _GAMEDATA_<_RANDOMNAME_>
    {
        public static List<string> m_FirstNames = new List<string>();
        public static List<string> m_LastNames = new List<string>();
        public static new void Load(List<Hashtable> Data_list)
        {
            Load(Data_list, (out uint key) => (key = GetUInt("id")) != 0);
            m_FirstNames.Clear();
            m_LastNames.Clear();
            // Both pools are rebuilt from scratch, so a reload drops old names; null or empty
            // names are skipped, so the two pools can differ in length.
            foreach (KeyValuePair<uint, _RANDOMNAME_> kvp in m_datas)
            {
                _RANDOMNAME_ Ref_Data = kvp.Value;
                string pFirstName = Ref_Data.pFirstName;
                string pLastName = Ref_Data.pLastName;
                if (!string.IsNullOrEmpty(pFirstName))
                    m_FirstNames.Add(pFirstName);
                if (!string.IsNullOrEmpty(pLastName))
                    m_LastNames.Add(pLastName);
            }
        }
        public static string GetRandomName()
        {
            string strFirst = m_FirstNames.Count > 0 ? m_FirstNames[Utility.GetRandomInt(0, m_FirstNames.Count - 1)] : string.Empty;
            string strLast = m_LastNames.Count > 0 ? m_LastNames[Utility.GetRandomInt(0, m_LastNames.Count - 1)] : string.Empty;
            // No separator is added, and an empty pool contributes an empty string, so the result
            // may be a first name only or a last name only.
            return strFirst + strLast;
        }
        public string pFirstName = GetString("firstname");
        public string pLastName = GetString("lastname");
    }
}
