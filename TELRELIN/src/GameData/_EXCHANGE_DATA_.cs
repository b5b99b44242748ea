#region using


#endregion
namespace TELRELIN.GameData {
/// <summary>
/// One exchange offer: a commodity and the materials and cost needed for it.
/// </summary>
public class _EXCHANGE_DATA_ : _GAMEDATA_<_EXCHANGE_DATA_> {
    /*导出字段*/
    /// <summary>
    /// 兑换商品
    /// </summary>
    public uint unCommodityXID = GetUInt("commodity");
    /// <summary>
    /// 需要材料(10种,代表的材料见OP.cs中的对应值)
    /// </summary>
    public string[] stMaterials = GetStringToArray("material_", 10);
    /// <summary>
    /// 兑换代价, 必须为正
    /// </summary>
    public int nCost = GetInt("cost");
}
}
