/// <summary>
/// _STRINGDATA_ ids of the notes the account server sends (A2C_Note.uNoteID).
/// </summary>
public enum STR : uint
{
    VERSION_NOT_MATCH = 1001,
}

/// <summary>
/// _STRINGDATA_ ids used by the shops.
/// </summary>
public enum _STRING_INDEX : uint
{
    STRING_POPUP_TITLE = 13201,
    STRING_Order_CM003,
    STRING_POPUP_LACK_PCASH,
    STRING_POPUP_LACK_MONEY,
    STRING_POPUP_LACK_FRIENDPOINT,
    STRING_POPUP_LACK_PVPPOINT,
    STRING_MainMenu_Store,
    STRING_Guild_SpecialShop,
    STRING_MercenaryStore,
    STRING_Town_Shop_EquipmentProExclusive,
    STRING_UI_COCWND_SHOP_REFRESH,
    STRING_UI_COCWND_POPUP_REFRESH_LIMIT,
    STRING_UI_COCWND_POPUP_REFRESH_QUESTION,
    STRING_UI_COCWND_POPUP_BUY_COMMODITY_QUESTION,
}

/// <summary>
/// Indices into MainScreenControll.m_DisAbleObj of the equipment and weapon entries.
/// </summary>
public enum MAINTYPE
{
    EQUIP,
    WEAPON,
}

/// <summary>
/// Bits of DB_EQUIP_DATA.flag.
/// </summary>
public enum ITEM_FLAG : uint
{
    /// <summary>
    /// The equipment is locked against selling, merging and breaking up.
    /// </summary>
    Super_Password = 0x80000000u,
}

/// <summary>
/// Row ids of the _PARAMETER_ table.
/// </summary>
public enum GLOBAL_ID : uint
{
    TEAM_NUM = 1,
}
