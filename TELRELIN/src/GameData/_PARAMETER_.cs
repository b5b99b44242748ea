/*
 * Describes one parameter row holding an integer value and a string value.
 */
using TELRELIN.CommonFunction;
using TELRELIN.Network.Protocols.GameClient.GameServer;

    //参数表
namespace TELRELIN.GameData 
{
    public class _PARAMETER_ : _GAMEDATA_<_PARAMETER_>
    {
        // 参数值
        public int Value = GetInt("value");
        //参数字符值
        public string strValue = GetString("strValue");
    }
}
