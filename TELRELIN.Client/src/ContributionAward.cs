/*
 * Shows contribution milestones as a row of progress bars and reward icons. SetData reads the
 * ContributionReached rows of the mining reward table, sorted by threshold. It fills each bar for
 * the part of its range the given number has reached, marks reached thresholds and draws each
 * reward icon. The sorted list stays in m_Xmls, so a click maps a slot's position in m_AwardObj to
 * the same row and opens an AwardInformation popup for it. Only one popup is kept at a time.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ContributionAward : MonoBehaviour
{
    public UILabel m_Title;
    public UISprite[] m_Schedule;

    public GameObject[] m_AwardObj;
    public UISprite[] m_AwardIcon;
    public UILabel[] m_AwardNum;
    public UISprite[] m_AwardFrame;
    public UISprite[] m_AwardBG;
    public UISprite[] m_AwardOK;

    private AwardInformation m_AwardInformation;

    /// <summary>
    /// Milestone rows sorted by nParam1; slot i of every UI array shows row i.
    /// </summary>
    private List<_MINING_AREA_REWARD_> m_Xmls = new List<_MINING_AREA_REWARD_>();

    public void SetData(string cityName, int number)
    {
        m_Xmls = _GAMEDATA_<uint, _MINING_AREA_REWARD_>.GetDataList().Where(x => x.eType == _MINING_AREA_REWARD_.Type.ContributionReached).OrderBy(x => x.nParam1).ToList();
        // With no rows the whole panel is hidden and nothing else is set.
        if (m_Xmls.Count == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        m_Title.text = _STRINGDATA_.GetString(10542);

        // Bars are cleared first so that slots with no row stay empty.
        foreach (var sch in m_Schedule)
        {
            sch.fillAmount = 0f;
        }

        for (int i = 0; i < m_AwardNum.Length; i++)
        {
            _MINING_AREA_REWARD_ xml = m_Xmls.ElementAtOrDefault(i);
            if(xml == null)
            {
                continue;
            }
            int cur = 0;
            // For i = 0 the index is -1, which ElementAtOrDefault turns into null, so the first
            // bar starts from 0.
            _MINING_AREA_REWARD_ cxml = m_Xmls.ElementAtOrDefault(i - 1);
            if (cxml != null)
            {
                cur = m_Xmls[i - 1].nParam1;
            }
            else
            {
                cur = 0;
            }

            // Each bar covers the range from the previous threshold to its own. With thresholds
            // 100 and 300 and number 200, bar 0 gets 200 / 100 = 2, capped to 1, and bar 1 gets
            // (200 - 100) / (300 - 100) = 0.5.
            float tt = (float)(number - cur) / (float)(xml.nParam1 - cur);
            if(tt > 1f)
            {
                tt = 1f;
            }
            m_Schedule[i].fillAmount = tt;

            m_AwardNum[i].text = m_Xmls[i].nParam1.ToString();
            // The OK mark shows once number reaches the threshold, so 200 marks 100 but not 300.
            m_AwardOK[i].SetActive(m_Xmls[i].nParam1 <= number);
        }

        // Slots past the row count get null, and their icon is hidden.
        for (int i = 0; i < m_AwardNum.Length; i++)
        {
            SetAwardIcon(m_AwardIcon[i], m_AwardFrame[i], m_AwardBG[i], m_Xmls.ElementAtOrDefault(i));
        }

        foreach (var obj in m_AwardObj)
        {
            UIEventListener.Get(obj).onClick = OnClickAwardObj;
        }
    }

    private void SetAwardIcon(UISprite icon, UISprite frame, UISprite elementBg, _MINING_AREA_REWARD_ xml)
    {
        if (xml == null)
        {
            icon.SetActive(false);
            return;
        }

        // The icon sprite name is the article ID. The atlas, rank frame and background come from
        // the hero, equipment or item record, and a missing record or any other reward type hides
        // the icon.
        switch (xml.eGetType)
        {
            case _MINING_AREA_REWARD_.GetRewardType.Hero:
                _HERODATA_ heroXml = _GAMEDATA_<uint, _HERODATA_>.GetData(xml.unArticleID);
                if (heroXml == null)
                {
                    icon.SetActive(false);
                    return;
                }
                icon.atlas = GData.dataLoadManager.LoadHeroAtlas("Data/ICON/merc1/merc1", gameObject);
                icon.spriteName = xml.unArticleID.ToString();
                frame.atlas = GData.dataLoadManager.LoadAtlas("Atlas/HeroBaseUI/HeroBaseUI");
                frame.spriteName = GData.PlayerParams.GetHeroRankSprite(heroXml.cInitRank);
                elementBg.spriteName = "BGSmall_Null";
                break;
            case _MINING_AREA_REWARD_.GetRewardType.Equip:
                _EQUIPDATA_ equipXml = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(xml.unArticleID);
                if (equipXml == null)
                {
                    icon.SetActive(false);
                    return;
                }
                icon.atlas = GData.dataLoadManager.LoadAtlas(equipXml.pAtlas);
                icon.spriteName = xml.unArticleID.ToString();
                frame.atlas = GData.dataLoadManager.LoadAtlas("Atlas/ItemBaseUI/ItemBaseUI");
                frame.spriteName = GData.PlayerParams.GetEquipRankSprite(equipXml.cInitRank);
                elementBg.spriteName = "BGSmall_Null";
                break;
            case _MINING_AREA_REWARD_.GetRewardType.Item:
                _ITEMDATA_ itemXml = _GAMEDATA_<uint, _ITEMDATA_>.GetData(xml.unArticleID);
                if (itemXml == null)
                {
                    icon.SetActive(false);
                    return;
                }
                icon.atlas = GData.dataLoadManager.LoadAtlas(itemXml.pAtlas);
                icon.spriteName = xml.unArticleID.ToString();
                frame.atlas = GData.dataLoadManager.LoadAtlas("Atlas/ItemBaseUI/ItemBaseUI");
                frame.spriteName = itemXml.GetRankSmallFrameName();
                elementBg.spriteName = "BGSmall_Null";
                // Affix items take a background chosen by the first value of uParam2.
                if (itemXml.cType == (byte)_ITEMDATA_.ITEMTYPE.EQUIP_AFFIX)
                {
                    elementBg.spriteName = GData.PlayerParams.GetEelmentSmallBGName((byte)itemXml.uParam2[0]);
                }
                break;
            default:
                icon.SetActive(false);
                return;
        }
    }

    private void OnClickAwardObj(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        // The slot index is the clicked object's position in m_AwardObj.
        int index = m_AwardObj.ToList().IndexOf(obj);
        if(index == -1)
        {
            return;
        }

        _MINING_AREA_REWARD_ xml = m_Xmls.ElementAtOrDefault(index);
        if (xml == null)
        {
            return;
        }

        if (m_AwardInformation != null)
        {
            Destroy(m_AwardInformation.gameObject);
        }

        // The popup is parented to the mineral war window at a fixed z of -1820.
        m_AwardInformation = AwardInformation.Create(MineralWarWnd.g_Instance.transform);
        m_AwardInformation.transform.localPosition = new Vector3(0, 0, -1820f);
        // A reward type with no match stays None.
        AwardInformation.GetRewardType type = AwardInformation.GetRewardType.None;
        if (xml.eGetType == _MINING_AREA_REWARD_.GetRewardType.Hero)
        {
            type = AwardInformation.GetRewardType.Hero;
        }
        if (xml.eGetType == _MINING_AREA_REWARD_.GetRewardType.Equip)
        {
            type = AwardInformation.GetRewardType.Equip;
        }
        if (xml.eGetType == _MINING_AREA_REWARD_.GetRewardType.Item)
        {
            type = AwardInformation.GetRewardType.Item;
        }
        // The milestone threshold is passed along with the article ID.
        m_AwardInformation.SetData(type, xml.unArticleID, xml.nParam1, 0);
    }
}
