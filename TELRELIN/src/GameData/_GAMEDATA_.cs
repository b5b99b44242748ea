using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace TELRELIN.GameData
{
    /// <summary>
    /// Gives the XML of one table by its bare name (no folder, no extension), or null to skip that
    /// table.
    /// </summary>
    public delegate XmlReader XmlReaderFunc(string name);

    /// <summary>
    /// Root of every table class: the row being read, the column readers the field initializers
    /// call, and the XML entry points. A table file holds one element per row under its root and
    /// one attribute per cell. A missing or empty cell reads as the reader's default. Loading
    /// shares m_Table, so it must run on one thread.
    /// </summary>
    public class _GAMEDATA_
    {
        protected static Hashtable m_Table;

        /// <summary>
        /// Loads every table through reader; a table whose reader result is null keeps what it
        /// had.
        /// </summary>
        public static void LoadDataFromXML1(XmlReaderFunc reader)
        {
            LoadTable<_ACHIEVEMENTDATA_>(reader, _ACHIEVEMENTDATA_.Load);
            LoadTable<_AIDATA_>(reader, _AIDATA_.Load);
            LoadTable<_AI_SPECIAL_>(reader, _AI_SPECIAL_.Load);
            LoadTable<_AWARDDATA_>(reader, _AWARDDATA_.Load);
            LoadTable<_COMMODITY_DATA_>(reader, _COMMODITY_DATA_.Load);
            LoadTable<_CONNECTION_>(reader, _CONNECTION_.Load);
            LoadTable<_DIALOG_>(reader, _DIALOG_.Load);
            LoadTable<_DRAWACTIVITY_>(reader, _DRAWACTIVITY_.Load);
            LoadTable<_DRAWCARDDATA_>(reader, _DRAWCARDDATA_.Load);
            LoadTable<_DRAWEQUIPDATA_>(reader, _DRAWEQUIPDATA_.Load);
            LoadTable<_DRAWITEMDATA_>(reader, _DRAWITEMDATA_.Load);
            LoadTable<_EFFECTDATA_>(reader, _EFFECTDATA_.Load);
            LoadTable<_EQUIPDATA_>(reader, _EQUIPDATA_.Load);
            LoadTable<_EQUIPSETDATA_>(reader, _EQUIPSETDATA_.Load);
            LoadTable<_EVENTBOOK_>(reader, _EVENTBOOK_.Load);
            LoadTable<_EXCHANGE_DATA_>(reader, _EXCHANGE_DATA_.Load);
            LoadTable<_EXCLUSIVE_SKILL_DATA_>(reader, _EXCLUSIVE_SKILL_DATA_.Load);
            LoadTable<_EXPDATA_>(reader, _EXPDATA_.Load);
            LoadTable<_EXPLOREBUFFDATA_>(reader, _EXPLOREBUFFDATA_.Load);
            LoadTable<_EXPLOREDATA_>(reader, _EXPLOREDATA_.Load);
            LoadTable<_EXPLOREMAPDATA_>(reader, _EXPLOREMAPDATA_.Load);
            LoadTable<_EXPRESSION_>(reader, _EXPRESSION_.Load);
            LoadTable<_FEELENHANCE_>(reader, _FEELENHANCE_.Load);
            LoadTable<_FIGHTBOSS_>(reader, _FIGHTBOSS_.Load);
            LoadTable<_GAMEVAL_>(reader, _GAMEVAL_.Load);
            LoadTable<_GOLDCHAIN_>(reader, _GOLDCHAIN_.Load);
            LoadTable<_GUILD_DATA_>(reader, _GUILD_DATA_.Load);
            LoadTable<_GUILD_TECHNOLOGY_DATA_>(reader, _GUILD_TECHNOLOGY_DATA_.Load);
            LoadTable<_HERODATA_>(reader, _HERODATA_.Load);
            LoadTable<_HEROVOICE_>(reader, _HEROVOICE_.Load);
            LoadTable<_IABDATA_>(reader, _IABDATA_.Load);
            LoadTable<_INDECENT_DATA_>(reader, _INDECENT_DATA_.Load);
            LoadTable<_ITEMDATA_>(reader, _ITEMDATA_.Load);
            LoadTable<_LOAD_PATCH_STRING_DATA_>(reader, _LOAD_PATCH_STRING_DATA_.Load);
            LoadTable<_MAPAREADATA_>(reader, _MAPAREADATA_.Load);
            LoadTable<_MAPBGDATA_>(reader, _MAPBGDATA_.Load);
            LoadTable<_MAPDATA_>(reader, _MAPDATA_.Load);
            LoadTable<_MININGEVENT_>(reader, _MININGEVENT_.Load);
            LoadTable<_MINING_AREA_REWARD_>(reader, _MINING_AREA_REWARD_.Load);
            LoadTable<_MONSTERDATA_>(reader, _MONSTERDATA_.Load);
            LoadTable<_MONTHDATA_>(reader, _MONTHDATA_.Load);
            LoadTable<_OPENBOX_>(reader, _OPENBOX_.Load);
            LoadTable<_PARAMETER_>(reader, _PARAMETER_.Load);
            LoadTable<_PASSIVESKILLDATA_>(reader, _PASSIVESKILLDATA_.Load);
            LoadTable<_PRICEDATA_>(reader, _PRICEDATA_.Load);
            LoadTable<_PVPBUFF_>(reader, _PVPBUFF_.Load);
            LoadTable<_PVPDESIGNATION_>(reader, _PVPDESIGNATION_.Load);
            LoadTable<_PVP_REWARD_>(reader, _PVP_REWARD_.Load);
            LoadTable<_RANDOMNAME_>(reader, _RANDOMNAME_.Load);
            LoadTable<_RANKING_AWARD_DATA_>(reader, _RANKING_AWARD_DATA_.Load);
            LoadTable<_RELATEDDATA_>(reader, _RELATEDDATA_.Load);
            LoadTable<_SETDATA_>(reader, _SETDATA_.Load);
            LoadTable<_SETPOINT_>(reader, _SETPOINT_.Load);
            LoadTable<_SKILLDATA_>(reader, _SKILLDATA_.Load);
            LoadTable<_SPECIALSHOP_>(reader, _SPECIALSHOP_.Load);
            LoadTable<_STRINGDATA_>(reader, _STRINGDATA_.Load);
            LoadTable<_SWITCH_COMMODITY_>(reader, _SWITCH_COMMODITY_.Load);
            LoadTable<_Tech_>(reader, _Tech_.Load);
            LoadTable<_TOWER_BOSS_AWARD_DATA>(reader, _TOWER_BOSS_AWARD_DATA.Load);
            LoadTable<_TOWN_DATA_>(reader, _TOWN_DATA_.Load);
            LoadTable<_TOWN_EVENT_DATA_>(reader, _TOWN_EVENT_DATA_.Load);
            LoadTable<_TOWN_TREASURE_DATA_>(reader, _TOWN_TREASURE_DATA_.Load);
            LoadTable<_TUTORIAL_>(reader, _TUTORIAL_.Load);
            LoadTable<_WORKBASE_>(reader, _WORKBASE_.Load);
            LoadTable<_WORLDBOSSDATA_>(reader, _WORLDBOSSDATA_.Load);
            // _SHOPDATA_ is not listed: it shares _PRICEDATA_'s store and would replace it.
        }

        /// <summary>
        /// Loads the server list from reader(name); name is passed through as given.
        /// </summary>
        public static void LoadDataFromXML2(XmlReaderFunc reader, string name)
        {
            List<Hashtable> rows = ReadRows(reader(name));
            if (rows != null)
                _CONNECTION_.Load(rows);
        }

        /// <summary>
        /// Loads the patch screen's strings.
        /// </summary>
        public static void LoadDataFromXML3(XmlReaderFunc reader)
        {
            LoadTable<_LOAD_PATCH_STRING_DATA_>(reader, _LOAD_PATCH_STRING_DATA_.Load);
        }

        /// <summary>
        /// The file name is the class name lower-cased, without underscores and without a
        /// trailing "data": _SETDATA_ is "set", _DRAWCARDDATA_ is "drawcard".
        /// </summary>
        static void LoadTable<T>(XmlReaderFunc reader, Action<List<Hashtable>> load)
        {
            string name = typeof(T).Name.ToLowerInvariant().Replace("_", "");
            if (name.EndsWith("data"))
                name = name.Substring(0, name.Length - 4);
            List<Hashtable> rows = ReadRows(reader(name));
            if (rows != null)
                load(rows);
        }

        /// <summary>
        /// One Hashtable per element under the root, holding that element's attributes as
        /// column name to text. Null in gives null out.
        /// </summary>
        static List<Hashtable> ReadRows(XmlReader reader)
        {
            if (reader == null)
                return null;
            List<Hashtable> rows = new List<Hashtable>();
            using (reader)
            {
                reader.MoveToContent();
                if (reader.IsEmptyElement)
                    return rows;
                int rowDepth = reader.Depth + 1;
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element || reader.Depth != rowDepth)
                        continue;
                    Hashtable row = new Hashtable();
                    while (reader.MoveToNextAttribute())
                        row[reader.Name] = reader.Value;
                    reader.MoveToElement();
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// The cell text, or "" when the cell is missing.
        /// </summary>
        protected static string GetString(string name)
        {
            object value = m_Table == null ? null : m_Table[name];
            return value == null ? "" : value.ToString();
        }

        /// <summary>
        /// Reads a number from text; a list read as one number gives its first entry. False for
        /// empty or non-numeric text.
        /// </summary>
        static bool ParseNumber(string text, out double value)
        {
            text = text.Trim();
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return true;
            string first = text.Split('#', ';', ',')[0].Trim();
            return double.TryParse(first, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        protected static int GetInt(string name, int def = 0)
        {
            double value;
            return ParseNumber(GetString(name), out value) ? (int)value : def;
        }

        protected static uint GetUInt(string name, uint def = 0)
        {
            double value;
            return ParseNumber(GetString(name), out value) ? (uint)(long)value : def;
        }

        protected static ushort GetUShort(string name)
        {
            return (ushort)GetInt(name);
        }

        protected static byte GetByte(string name, byte def = 0)
        {
            return (byte)GetInt(name, def);
        }

        protected static float GetFloat(string name, float def = 0)
        {
            double value;
            return ParseNumber(GetString(name), out value) ? (float)value : def;
        }

        /// <summary>
        /// A list held in one cell, split on ';' (',' is also taken). An empty cell gives an
        /// empty array; a part that is not a number gives 0.
        /// </summary>
        static double[] GetNumberList(string name, params char[] separators)
        {
            string[] parts = GetString(name).Split(separators, StringSplitOptions.RemoveEmptyEntries);
            double[] values = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                ParseNumber(parts[i], out values[i]);
            return values;
        }

        protected static int[] GetIntArray(string name)
        {
            return Array.ConvertAll(GetNumberList(name, ';', ','), v => (int)v);
        }

        protected static uint[] GetUIntArray(string name)
        {
            return Array.ConvertAll(GetNumberList(name, ';', ','), v => (uint)(long)v);
        }

        protected static float[] GetFloatArray(string name)
        {
            return Array.ConvertAll(GetNumberList(name, ';', ','), v => (float)v);
        }

        protected static byte[] GetByteToArray(string name)
        {
            return Array.ConvertAll(GetNumberList(name, ';', ','), v => (byte)v);
        }

        /// <summary>
        /// The per-difficulty or per-wave list: one cell split on '#'.
        /// </summary>
        protected static int[] GetIntArraySpecial(string name)
        {
            return Array.ConvertAll(GetNumberList(name, '#'), v => (int)v);
        }

        protected static uint[] GetUIntArraySpecial(string name)
        {
            return Array.ConvertAll(GetNumberList(name, '#'), v => (uint)(long)v);
        }

        /// <summary>
        /// One cell split into exactly count ints: padded with 0, extra parts dropped.
        /// </summary>
        protected static int[] GetintToArray(string name, int count)
        {
            int[] values = GetIntArray(name);
            Array.Resize(ref values, count);
            return values;
        }

        /// <summary>
        /// The numbered columns prefix1 to prefixN; the result always has count entries.
        /// </summary>
        protected static string[] GetStringToArray(string prefix, int count)
        {
            string[] values = new string[count];
            for (int i = 0; i < count; i++)
                values[i] = GetString(prefix + (i + 1));
            return values;
        }

        protected static int[] GetIntToArray(string prefix, int count)
        {
            int[] values = new int[count];
            for (int i = 0; i < count; i++)
                values[i] = GetInt(prefix + (i + 1));
            return values;
        }

        protected static uint[] GetUIntToArray(string prefix, int count)
        {
            uint[] values = new uint[count];
            for (int i = 0; i < count; i++)
                values[i] = GetUInt(prefix + (i + 1));
            return values;
        }

        protected static byte[] GetByteToArray(string prefix, int count)
        {
            byte[] values = new byte[count];
            for (int i = 0; i < count; i++)
                values[i] = GetByte(prefix + (i + 1));
            return values;
        }
    }

    /// <summary>
    /// One static table per T, keyed by K and kept in key order.
    /// </summary>
    public class _GAMEDATA_<K, T> : _GAMEDATA_ where T : _GAMEDATA_<K, T>, new()
    {
        /// <summary>
        /// Runs once per row with m_Table set; false rejects the row.
        /// </summary>
        public delegate bool KeyFunc(out K key);

        protected static SortedList<K, T> m_datas;

        /// <summary>
        /// The key of the row being built, so that id is already set when the derived
        /// constructor body runs.
        /// </summary>
        static K m_LoadingKey;

        public K id = m_LoadingKey;

        protected bool m_Valid = true;
        /// <summary>
        /// False once a later load has replaced this row.
        /// </summary>
        public bool Valid { get { return m_Valid; } }

        /// <summary>
        /// Null when the key is missing or nothing is loaded.
        /// </summary>
        public static T GetData(K key)
        {
            T data;
            if (m_datas == null || !m_datas.TryGetValue(key, out data))
                return null;
            return data;
        }

        /// <summary>
        /// All rows in key order; empty before anything is loaded.
        /// </summary>
        public static IList<T> GetDataList()
        {
            if (m_datas == null)
                return new List<T>();
            return m_datas.Values;
        }

        /// <summary>
        /// The row at index in key order, or null past the end.
        /// </summary>
        public static T GetByIndex(int index)
        {
            if (m_datas == null || index < 0 || index >= m_datas.Count)
                return null;
            return m_datas.Values[index];
        }

        /// <summary>
        /// Rows whose key lies from "from" to "to", both ends included, in key order.
        /// </summary>
        public static List<T> RangeData(K from, K to)
        {
            List<T> list = new List<T>();
            if (m_datas == null)
                return list;
            Comparer<K> comparer = Comparer<K>.Default;
            foreach (KeyValuePair<K, T> pair in m_datas)
            {
                if (comparer.Compare(pair.Key, from) >= 0 && comparer.Compare(pair.Key, to) <= 0)
                    list.Add(pair.Value);
            }
            return list;
        }

        /// <summary>
        /// Keyed by the "id" column; rows whose id is empty or 0 are skipped.
        /// </summary>
        public static void Load(List<Hashtable> Data_list)
        {
            Load(Data_list, delegate(out K key)
            {
                key = default(K);
                string text = GetString("id");
                if (text == "")
                    return false;
                key = (K)Convert.ChangeType(text, typeof(K), CultureInfo.InvariantCulture);
                return !EqualityComparer<K>.Default.Equals(key, default(K));
            });
        }

        /// <summary>
        /// A null list returns at once and keeps the loaded rows. Otherwise the old rows are
        /// marked invalid and replaced; of two rows with one key the later wins.
        /// </summary>
        public static void Load(List<Hashtable> Data_list, KeyFunc keyFunc)
        {
            if (Data_list == null)
                return;
            if (m_datas != null)
            {
                foreach (T data in m_datas.Values)
                    data.m_Valid = false;
            }
            m_datas = new SortedList<K, T>();
            foreach (Hashtable row in Data_list)
            {
                m_Table = row;
                K key;
                if (!keyFunc(out key))
                    continue;
                m_LoadingKey = key;
                m_datas[key] = new T();
            }
            // A later new T() outside a load reads defaults.
            m_Table = null;
            m_LoadingKey = default(K);
        }
    }

    public class _GAMEDATA_<T> : _GAMEDATA_<uint, T> where T : _GAMEDATA_<uint, T>, new()
    {
    }
}
