/*
 * Holds one purchasable entry per record, keyed by its sku string rather than a number; each of
 * the three store flags is true only when its byte is exactly 1.
 */
using System.Collections;
using System.Collections.Generic;

namespace TELRELIN.GameData
{
    public class _IABDATA_ : _GAMEDATA_<string, _IABDATA_>
    {
        public string pSku = GetString("sku");
        public string nIcon = GetString("icon");
        public bool isGooglePlay = GetByte("google_play") == 1;
        public bool isAppStore = GetByte("app_store") == 1;
        public bool isOther = GetByte("other") == 1;
        public string pName = GetString("name");
        public GetType getType = (GetType)GetByte("gettype");
        public int nPrice = GetInt("price");
        public int nParam1 = GetInt("param1");
        public int nParam2 = GetInt("param2");

        public enum GetType
        {
            GetPoint = 1,
            GetItem = 2,
        }

        public static new void Load(List<Hashtable> Data_list)
        {
            // The key callback sets key to the sku and returns false only for an empty sku; a null
            // sku still returns true.
            Load(Data_list, delegate(out string key)
                {
                    return (key = GetString("sku")) != "";
                });
        }
    }
}
