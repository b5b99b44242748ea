/*
 * Fills an info panel for one exchangeable reward, which can be a hero, an equipment or an item,
 * each found by its ID in the game data tables. SetData first hides all three detail blocks and
 * destroys any preview unit left by an earlier call. It then writes the exchange and received
 * counts and, for the matching type, builds a fresh preview unit under m_UnitTrans and fills that
 * block's labels. If the lookup finds no record, every detail block stays hidden. ShowItemNum
 * fills the item count label, which the item branch clears.
 */
using UnityEngine;

public class CommodityInformation : MonoBehaviour
{
    public Transform m_UnitTrans;
    public UILabel m_AwardName;
    public GameObject m_HeroObj;
    public UILabel m_HeroATKValue;
    public UILabel m_HeroHPValue;
    public UILabel m_HeroDEFValue;
    public GameObject m_HeroHEALB;
    public UILabel m_HeroHEALBValue;
    public UILabel m_HeroSkillComment;
    public UIScrollBar m_HeroScrollBar;

    public GameObject m_EquipObj;
    public UILabel m_EquipATKValue;
    public UILabel m_EquipDEFValue;
    public UILabel m_EquipSkillComment;
    public UILabel m_EquipComment;
    public UIScrollBar m_EquipScrollBar;

    public GameObject m_ItemObj;
    public UILabel m_ItemComment;
    public UIScrollBar m_ItemScrollBar;
    public UILabel m_ItemNum;

    /// <summary>
    /// These are the preview units built by the last SetData, kept so that the next call can
    /// destroy them.
    /// </summary>
    HeroUnit m_UnitHero;
    EquipUnit m_UnitEquip;
    ItemUnit m_UnitItem;

    public UILabel m_SwitchNum;
    public UILabel m_GetNum;

    public void SetData(
        TELRELIN.GameData._SWITCH_COMMODITY_.CommodityType type,
        uint RewardID,
        int RewardNum,
        byte cRank = 0,
        int switchNum = 0)
    {
        m_HeroObj.SetActive(false);
        m_EquipObj.SetActive(false);
        m_ItemObj.SetActive(false);
        if (m_UnitHero != null)
            Destroy(m_UnitHero.gameObject);
        if (m_UnitEquip != null)
            Destroy(m_UnitEquip.gameObject);
        if (m_UnitItem != null)
            Destroy(m_UnitItem.gameObject);
        // A reward count of zero is shown as 1. Any other value, negative ones included, is shown
        // unchanged.
        RewardNum = RewardNum == 0 ? 1 : RewardNum;

        // Both count labels are written before the type switch, so they show even when the record
        // lookup fails.
        m_SwitchNum.text = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(3712), switchNum);
        m_GetNum.text = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(3713), RewardNum);

        switch (type)
        {
            case TELRELIN.GameData._SWITCH_COMMODITY_.CommodityType.Hero:
                {
                    var heroData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(RewardID);
                    if (heroData == null)
                        break;

                    // Clamps the hero rank into cInitRank..cMaxRank, with 0 meaning the initial
                    // rank. For example, with cInitRank 3 and cMaxRank 6, a cRank of 0 or 2 gives
                    // 3, 5 stays 5, and 9 gives 6.
                    byte byRank = cRank;
                    if (byRank == 0 || byRank < heroData.cInitRank)
                        byRank = heroData.cInitRank;
                    if (byRank > heroData.cMaxRank)
                        byRank = heroData.cMaxRank;

                    // The fresh DB_HERO_DATA carries only the ID and rank set here. The HP and
                    // attack shown below are read back from it, while defense comes straight from
                    // the table record.
                    var addInfo = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA();
                    addInfo.heroID = heroData.id;
                    addInfo.rank = byRank;
                    m_HeroObj.SetActive(true);
                    m_UnitHero = HeroUnit.Create(m_UnitTrans);
                    m_UnitHero.SetData(addInfo, false, null, null);
                    m_UnitHero.m_Leader.SetActive(false);
                    m_UnitHero.m_RankpPic.spriteName = GData.PlayerParams.GetHeroRankSprite(byRank);
                    m_UnitHero.ShowRank(byRank);
                    m_AwardName.text = heroData.pName;
                    m_HeroHPValue.text = addInfo.nHP.ToString();
                    m_HeroATKValue.text = addInfo.nAttack.ToString();
                    m_HeroDEFValue.text = heroData.fDEF.ToString();
                    // The heal line shows only for Priest heroes. Its value is the table attack
                    // divided by the sage cure nerf value, rounded up; for example, 95 divided by
                    // 2 is 47.5, which shows as 48.
                    bool bAbleSage = heroData.eProfessionType == TELRELIN.GameData._HERODATA_.ProfessionType.Priest;
                    m_HeroHEALB.SetActive(bAbleSage);
                    m_HeroHEALBValue.text = bAbleSage
                        ? System.Math.Ceiling(heroData.fATK / TELRELIN.GameData._GAMEVAL_.GetSageCureAbilityNerfValue()).ToString()
                        : string.Empty;
                    m_HeroSkillComment.text = heroData.pComment;
                    // Each branch resets its scroll bar to value 0, so a new reward never opens
                    // scrolled partway down.
                    m_HeroScrollBar.value = 0;
                }
                break;
            case TELRELIN.GameData._SWITCH_COMMODITY_.CommodityType.Equip:
                {
                    var equipData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._EQUIPDATA_>.GetData(RewardID);
                    if (equipData == null)
                        break;

                    var equipSkillData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._SKILLDATA_>.GetData(equipData.uEquipSkill);
                    // Equipment rank is clamped the same way. A cRank of 0 also ends at cInitRank,
                    // because the larger of the two values is taken first.
                    byte byRank = cRank > equipData.cInitRank ? cRank : equipData.cInitRank;
                    byRank = byRank > equipData.cMaxRank ? equipData.cMaxRank : byRank;

                    var addInfo = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA();
                    addInfo.uEquipID = equipData.id;
                    addInfo.cRank = byRank;
                    m_EquipObj.SetActive(true);
                    m_UnitEquip = EquipUnit.Create(m_UnitTrans);
                    m_UnitEquip.SetData(addInfo);
                    m_AwardName.text = equipData.pName;
                    // Attack and defense are read from the equipment record built here, not from
                    // the table entry.
                    m_EquipATKValue.text = addInfo.nAttack.ToString();
                    m_EquipDEFValue.text = addInfo.nDefense.ToString();
                    // A missing skill record leaves the skill comment empty.
                    m_EquipSkillComment.text = equipSkillData != null
                        ? equipSkillData.pName + "\n" + equipSkillData.pDetail
                        : string.Empty;

                    // Equipment without an exclusive hero shows its profession type in string
                    // 3913, while exclusive equipment shows the hero's name there instead. If that
                    // hero's record is missing, the label keeps whatever text it had before.
                    if (equipData.uExclusiveHero == 0)
                    {
                        m_EquipComment.text = string.Format(
                            TELRELIN.GameData._STRINGDATA_.GetString(3913),
                            equipData.GetProfessionTypeString());
                    }
                    else
                    {
                        var heroData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(equipData.uExclusiveHero);
                        if (heroData != null)
                        {
                            m_EquipComment.text = string.Format(
                                TELRELIN.GameData._STRINGDATA_.GetString(3913),
                                heroData.pName);
                        }
                    }
                    m_EquipScrollBar.value = 0;
                }
                break;
            case TELRELIN.GameData._SWITCH_COMMODITY_.CommodityType.Item:
                {
                    var itemData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(RewardID);
                    if (itemData == null)
                        break;

                    m_ItemObj.SetActive(true);
                    m_UnitItem = ItemUnit.Create(m_UnitTrans);
                    m_UnitItem.SetData(itemData);
                    m_AwardName.text = itemData.pName;
                    m_ItemComment.text = itemData.pComment;
                    m_ItemScrollBar.value = 0;
                    // The item count is cleared so that a count from an earlier reward never
                    // shows; ShowItemNum sets it afterwards.
                    m_ItemNum.text = string.Empty;
                }
                break;
        }
    }

    public void ShowItemNum(int num)
    {
        m_ItemNum.text = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(3551), num);
    }

    /// <summary>
    /// The obj argument is not used; the whole panel is destroyed.
    /// </summary>
    void OnClear(GameObject obj)
    {
        Destroy(gameObject);
    }
}
