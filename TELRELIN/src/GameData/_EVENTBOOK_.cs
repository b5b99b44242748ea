#region using


#endregion
namespace TELRELIN.GameData {
public class _EVENTBOOK_ : _GAMEDATA_<_EVENTBOOK_> {
    /*导出字段*/
    /// <summary>
    /// 是否开启
    /// </summary>
    public byte cOpen = GetByte("open");
    /// <summary>
    /// 名称
    /// </summary>
    public string pTitle = GetString("title");
    /// <summary>
    /// 介绍
    /// </summary>
    public string pComment = GetString("comment");
    /// <summary>
    /// 关卡ID
    /// </summary>
    public uint uWorkID = GetUInt("workid");
    /// <summary>
    /// Field name keeps its spelling since other code refers to it.
    /// </summary>
    public uint uEvnetTalk = GetUInt("eventtalk");
    /// <summary>
    /// 道具ID
    /// </summary>
    public uint[] uItems = GetUIntToArray("item", 2);
    /// <summary>
    /// 英灵ID
    /// </summary>
    public uint[] uHeroS = GetUIntToArray("hero", 4);
}
}
