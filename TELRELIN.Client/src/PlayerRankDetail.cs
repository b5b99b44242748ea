/*
 * Shows a detail panel for one ranked player, with a summary view and a hero list view that swap
 * places when their buttons are clicked. SetData destroys the panel outright when the data is
 * missing or holds no hero with a nonzero id. Otherwise it shows the first such hero as the main
 * unit, fills level, city, rank and stats, builds the hero list through SetHeroSD and wires the
 * buttons. Both the close button and the black mark destroy the panel.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Spine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class PlayerRankDetail : MonoBehaviour {
    public GameObject m_PlayersInfo;
    public GameObject m_HeroList;
    public GameObject m_DetailBtn;
    public GameObject m_CloseBtn;
    public GameObject m_BlackMark;

    public UILabel m_Level;
    public UILabel m_CityName;
    public UILabel m_PlayerName;

    public UILabel m_PlayerRank;
    public UILabel m_PlayerMineral;
    public UILabel m_PlayerContribution;
    public UILabel m_PlayerPlunder;

    public Transform m_HeroTrans;
    /// <summary>
    /// Main hero view; it is rebuilt on every SetData call, with the old one destroyed first.
    /// </summary>
    HeroUnit m_HeroUnit;

    //点击英雄查看装备界面
    public GameObject m_DetailClose;
    public Transform[] m_ChatHeroUnitTrans;
    /// <summary>
    /// Hero list views created on demand, one per entry of m_ChatHeroUnitTrans, and reused on later
    /// calls.
    /// </summary>
    List<ChatHeroUnit> m_ChatHeroUnitList = new List<ChatHeroUnit>();

    static public PlayerRankDetail Create(Transform tParent)
    {
        PlayerRankDetail detail = GData.dataLoadManager.LoadUI<PlayerRankDetail>("CalraRio/MineralWarWnd/PlayerRankDetail", true);
        GameMainObject.InitTransform(tParent, detail.transform);

        // Unlike the row and reward objects, this panel is placed at z -1820 and shown as soon as
        // it is created.
        detail.transform.localPosition = new Vector3(0, 0, -1820);
        detail.gameObject.SetActive(true);
        return detail;
    }

    public void SetData(int rank, DB_MINERAL_WAR_DATA data)
    {
        if (data == null)
        {
            Destroy(gameObject);
            return;
        }

        // The main unit shows the first hero with a nonzero id: for entries with ids 0, 17 and 5,
        // the hero with id 17 is shown.
        WineralWarHeroInfo data1 = data.mineralWarPartyHeroList.FirstOrDefault(x => x.mineralWarHero.lUniqueID != 0);
        if (data1 == null)
        {
            Destroy(gameObject);
            return;
        }

        // Resets the panel to the summary view in case an earlier call left it on the hero list.
        OnClickDetailClose(null);

        if (m_HeroUnit != null)
            Destroy(m_HeroUnit.gameObject);

        m_HeroUnit = HeroUnit.Create(m_HeroTrans);
        m_HeroUnit.transform.localPosition = Vector3.zero;
        m_HeroUnit.SetData(data1.mineralWarHero, false);
        m_HeroUnit.SetRankFrameEffect(1f);
        m_HeroUnit.m_Leader.gameObject.SetActive(false);

        SetCityInfo(m_CityName, (DB_MINERAL_WAR_DATA.CityType)data.bCityType);

        m_Level.text = data.nPlayerLV.ToString();
        m_PlayerName.text = data.stPlayerName;

        m_PlayerRank.text = string.Format(_STRINGDATA_.GetString(10549), rank);
        m_PlayerMineral.text = string.Format(_STRINGDATA_.GetString(10552), data.nMineral);
        m_PlayerContribution.text = string.Format(_STRINGDATA_.GetString(10550), data.nContribution);
        m_PlayerPlunder.text = string.Format(_STRINGDATA_.GetString(10586), data.nPlunder);

        //排名英雄
        SetHeroSD(data);

        UIEventListener.Get(m_DetailBtn).onClick = OnClickDetailBtn;
        UIEventListener.Get(m_CloseBtn).onClick = OnClickClose;
        UIEventListener.Get(m_DetailClose).onClick = OnClickDetailClose;
        UIEventListener.Get(m_BlackMark).onClick = OnClickClose;
    }

    //所属阵营
    void SetCityInfo(UILabel lable, DB_MINERAL_WAR_DATA.CityType type)
    {
        switch (type)
        {
            case DB_MINERAL_WAR_DATA.CityType.Wodu: //城市
                lable.text = _STRINGDATA_.GetString(3841);
                break;
            case DB_MINERAL_WAR_DATA.CityType.Hengcheng: //城市
                lable.text = _STRINGDATA_.GetString(3842);
                break;
            case DB_MINERAL_WAR_DATA.CityType.Huadu: //城市
                lable.text = _STRINGDATA_.GetString(3843);
                break;
        }
    }

    void SetHeroSD(DB_MINERAL_WAR_DATA data)
    {
        for (int i = 0; i < m_ChatHeroUnitTrans.Length; i++)
        {
            // Views are matched to slots, not packed: entry i always goes to view i, and entries
            // with an id of 0 are still shown.
            if (m_ChatHeroUnitList.ElementAtOrDefault(i) == null)
            {
                ChatHeroUnit unit = ChatHeroUnit.Create(m_ChatHeroUnitTrans[i]);
                m_ChatHeroUnitList.Add(unit);
            }

            WineralWarHeroInfo data1 = data.mineralWarPartyHeroList.ElementAtOrDefault(i);

            // Slots with no entry are hidden, so a unit shown by an earlier call does not stay
            // visible.
            if (data1 != null)
            {
                // The first equipment entry is used, falling back to the second; if both are
                // missing, null is passed on.
                DB_EQUIP_DATA equipData = data1.mineralWarPartyEquipList.ElementAtOrDefault(0);
                if (equipData == null)
                    equipData = data1.mineralWarPartyEquipList.ElementAtOrDefault(1);

                //英雄信息
                m_ChatHeroUnitList[i].SetData(data1.mineralWarHero, equipData);
                m_ChatHeroUnitList[i].gameObject.SetActive(true);
            }
            else
            {
                m_ChatHeroUnitList[i].gameObject.SetActive(false);
            }
        }
    }

    //详细信息
    void OnClickDetailBtn(GameObject obj)
    {
        // This handler and OnClickDetailClose set the same two objects in opposite ways, so only
        // one view is visible at a time.
        m_PlayersInfo.SetActive(false);
        m_HeroList.SetActive(true);
    }

    //点击英雄查看装备属性
    void OnClickDetailClose(GameObject obj)
    {
        m_PlayersInfo.SetActive(true);
        m_HeroList.SetActive(false);
    }

    void OnClickClose(GameObject obj)
    {
        Destroy(gameObject);
    }
}
