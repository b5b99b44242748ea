/*
 * CLASS : _EXPLOREDATA_
 */
namespace TELRELIN.GameData
{
    public class _EXPLOREDATA_ : _GAMEDATA_<_EXPLOREDATA_>
    {
        public string pName = GetString("name");
        public int Money = GetInt("money");
        /// <summary>
        /// Reads the "feelingpoint" column; the field name and column name differ, so search by
        /// column when tracing data.
        /// </summary>
        public uint FriendPoint = GetUInt("feelingpoint");
        public uint GetItemID = GetUInt("getitemid");
        public uint GetHeroID = GetUInt("getheroid");
    }
}
