/*
 * Popup that shows the details of one reward: a hero, an equipment piece or an item. Create loads
 * and parents the prefab, and Start registers the instance and wires the mask and clear button to
 * destroy it. SetData first hides all three sections and then fills only the one that matches the
 * type. None, or an id with no game data, leaves every section hidden. After SetData builds an
 * item, ShowItemNum can be called to fill the count label, which the Item case leaves blank.
 */
using UnityEngine;
using TELRELIN.GameData;

public class AwardInformation : MonoBehaviour
{
    public enum GetRewardType : byte
    {
        None,
        Hero,
        Equip,
        Item
    }

    /// <summary>
    /// Set in Start, not in Create, so it points to the popup only from its first frame; the last
    /// one started wins, and destroying any instance clears it.
    /// </summary>
    public static AwardInformation g_Instance;

    public GameObject m_MaskBtn;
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
    public UILabel m_EquipComment;
    public UIScrollBar m_EquipScrollBar;

    public GameObject m_ItemObj;
    public UILabel m_ItemComment;
    public UIScrollBar m_ItemScrollBar;

    public UILabel m_ItemNum;
    public GameObject m_CleanBtn;

    public static AwardInformation Create(Transform tParent)
    {

        AwardInformation kNewObject = GData.dataLoadManager.LoadUI<AwardInformation>("THSGUIEx/SetPointWnd/AwardInformation");

        GameMainObject.InitTransform(tParent, kNewObject.transform);

        kNewObject.SetActive(true);
        return kNewObject;
    }

    void Start()
    {
        g_Instance = this;

        UIEventListener.Get(m_MaskBtn).onClick = OnClear;
        UIEventListener.Get(m_CleanBtn).onClick = OnClear;
    }

    void OnDestroy()
    {
        g_Instance = null;
    }

    /// <summary>
    /// RewardNum is the rank to show for heroes and is unused for equipment and items; cRank
    /// applies only to equipment, and 0 keeps the unit's default rank sprite.
    /// </summary>
    public void SetData(GetRewardType type, uint RewardID, int RewardNum,byte cRank = 0)
    {
        m_HeroObj.SetActive(false);
        m_EquipObj.SetActive(false);
        m_ItemObj.SetActive(false);
        switch(type)
        {
            case GetRewardType.Hero:
                _HERODATA_ hero = _GAMEDATA_<uint, _HERODATA_>.GetData(RewardID);
                if (hero == null)
                {
                    break;
                }
                byte cRankLevel = (byte)RewardNum;//要顯示的等級(有需求才會讓傳0下來)
                // Clamps the rank into the hero's range; with init 3 and max 6, 0 or 2 becomes 3,
                // 8 becomes 6 and 5 stays 5. The byte cast keeps only the low 8 bits, so a
                // RewardNum of 300 becomes 44 before clamping.
                if (cRankLevel == 0 || cRankLevel < hero.cInitRank)
                {
                    cRankLevel = hero.cInitRank;
                }
                if (cRankLevel > hero.cMaxRank)
                {
                    cRankLevel = hero.cMaxRank;
                }

                m_HeroObj.SetActive(true);
                HeroUnit kHeroUnit = HeroUnit.Create(m_UnitTrans);
                kHeroUnit.SetData(hero,true);
                // Hides the leader marker on the hero unit built for this popup.
                UnityEngineExtension.SetActive(kHeroUnit.m_Leader, false);
                kHeroUnit.m_RankpPic.spriteName = GData.PlayerParams.GetHeroRankSprite(cRankLevel);

                m_AwardName.text = hero.pName;
                m_HeroHPValue.text = hero.fHP.ToString();
                m_HeroATKValue.text = hero.fATK.ToString();
                m_HeroDEFValue.text = hero.fDEF.ToString();

                bool isSage = hero.eProfessionType == _HERODATA_.ProfessionType.Priest;
                m_HeroHEALB.SetActive(isSage);
                // Only Priest heroes show a heal value: attack divided by the game's sage cure
                // nerf value, rounded up, so a quotient of 83.3 shows 84. All other heroes hide
                // the row and get an empty label.
                m_HeroHEALBValue.text = isSage ? System.Math.Ceiling((double)(hero.fATK / _GAMEVAL_.GetSageCureAbilityNerfValue())).ToString() : string.Empty;

                m_HeroSkillComment.text = hero.pComment;
                m_HeroScrollBar.value = 0;
                break;
            case GetRewardType.Equip:
                _EQUIPDATA_ equip = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(RewardID);
                if (equip == null)
                {
                    break;
                }
                _SKILLDATA_ skill = _GAMEDATA_<uint, _SKILLDATA_>.GetData(equip.uEquipSkill);

                m_EquipObj.SetActive(true);
                EquipUnit kEquipUnit = EquipUnit.Create(m_UnitTrans);
                kEquipUnit.SetData(equip);
                if (cRank != 0)
                {
                    kEquipUnit.m_RankpPic.spriteName = GData.PlayerParams.GetEquipRankSprite(cRank);
                }
                m_AwardName.text = equip.pName;
                m_EquipATKValue.text = equip.fATK.ToString();
                m_EquipDEFValue.text = equip.fDEF.ToString();
                // An exclusive hero id of 0 means the text names the profession; otherwise it
                // names the exclusive hero. If that hero has no data, the comment label keeps
                // whatever text it had before.
                if (equip.uExclusiveHero == 0)
                {
                    m_EquipComment.text = string.Format(_STRINGDATA_.GetString(3913), equip.GetProfessionTypeString());
                }
                else
                {
                    _HERODATA_ exclusiveHero = _GAMEDATA_<uint, _HERODATA_>.GetData(equip.uExclusiveHero);
                    if (exclusiveHero != null)
                        m_EquipComment.text = string.Format(_STRINGDATA_.GetString(3913), exclusiveHero.pName);
                }
                m_EquipScrollBar.value = 0;
                break;
            case GetRewardType.Item:
                _ITEMDATA_ item = _GAMEDATA_<uint, _ITEMDATA_>.GetData(RewardID);
                if (item == null)
                {
                    break;
                }

                m_ItemObj.SetActive(true);
                ItemUnit kItemUnit = ItemUnit.Create(m_UnitTrans);
                kItemUnit.SetData(item);
                m_AwardName.text = item.pName;
                m_ItemComment.text = item.pComment;
                m_ItemScrollBar.value = 0;
                // Cleared so a count is shown only when ShowItemNum is called afterwards.
                m_ItemNum.text = string.Empty;
                break;
        }
    }

    public void ShowItemNum(int num)
    {
        m_ItemNum.text = string.Format(_STRINGDATA_.GetString(3551), num);
    }

    /// <summary>
    /// Destroys the whole popup, and OnDestroy then clears g_Instance.
    /// </summary>
    public void OnClear(GameObject obj)
    {
        Destroy(this.gameObject);
    }
}
