/*
 * Holds one text per record in two columns, text_ch and text_jp, with no logic of its own.
 */
namespace TELRELIN.GameData
{
    public class _LOAD_PATCH_STRING_DATA_ : _GAMEDATA_<_LOAD_PATCH_STRING_DATA_>
    {
        public string text_ch = GetString("text_ch");      // 中文
        public string text_jp = GetString("text_jp");      // 日文
    }
}
