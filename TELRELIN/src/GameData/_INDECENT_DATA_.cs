/*
 * Keeps one word per record; CheckContent walks all loaded words in order and returns true at the
 * first one found in the text as a case-sensitive substring.
 */
namespace TELRELIN.GameData
{
    public class _INDECENT_DATA_ : _GAMEDATA_<_INDECENT_DATA_>
    {
        public string stWord = GetString("word");

        public static bool CheckContent(string stContent)
        {
            foreach (_INDECENT_DATA_ data in GetDataList())
            {
                if (stContent.Contains(data.stWord)) {
                    return true;
                }
            }
            return false;
        }
    }

}
