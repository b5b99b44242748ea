/*
 * One slot in a login-reward grid: Create loads it from a prefab, hidden, and SetKeepLoginData
 * (consecutive-login awards) or SetMonthData (monthly sign-in) fills it. Both setups look up a
 * data record by id, show the day from id % 100, render the first item or equipment reward and
 * decide whether the m_OK check mark shows. A click reports the stored award id through
 * m_ClickFunc and turns on the selection frame. The two effect methods shrink m_OK into place and
 * then hand off to a 3D-effect callback; the monthly one plays at most once per server date and
 * account, tracked in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class MonthLoginItemSet : MonoBehaviour
{
    public UILabel m_Day;
    public UISprite m_Rank;
    public UISprite m_BG;
    public UISprite m_Pic1;
    public UISprite m_OK;
    public UISprite m_Select1;
    public UILabel m_Num;
    public GameObject m_ClickObj;
    public Click m_ClickFunc;
    public ShowMonthEffect m_ShowMonthEffectFunc;
    public ShowKeepEffect m_ShowKeepEffectFunc;

    /// <summary>
    /// Id of the last record a setup found; it stays 0 until then, so a click before setup reports
    /// 0.
    /// </summary>
    uint m_AwardID = 0;

    GameObject m_EffectObj;
    /// <summary>
    /// The slot is parented under tParent and deactivated, so callers must fill it and activate it
    /// themselves.
    /// </summary>
    public static MonthLoginItemSet Create(Transform tParent)
    {
        MonthLoginItemSet Obj = GData.dataLoadManager.LoadUI<MonthLoginItemSet>("THSGUIEx/MainScreen/MonthLoginItemSet", true);
        GameMainObject.InitTransform(tParent, Obj.transform);
        Obj.SetActive(false);

        return Obj;
    }

    void Start()
    {
        // Start runs only once the object is active, so the click listener is bound after the
        // caller shows the slot.
        UIEventListener.Get(m_ClickObj).onClick = (delegate(GameObject go)
        {
            ClickEvent();
        });
    }

    public void SetKeepLoginData(uint KeepLoginID)
    {
        TELRELIN.GameData._AWARDDATA_ KeepLoginXml = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._AWARDDATA_>.GetData(KeepLoginID);

        if (null == KeepLoginXml) return;
        m_AwardID = KeepLoginID;

        Color clr = new Color(3f / 255, 37f / 255, 73f / 255);
        {
            m_Day.color = clr;
            m_Day.effectColor = clr;
        }
        // The day shown is the last two decimal digits of the id, e.g. 1203 shows 3.
        m_Day.text = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(666u), (KeepLoginID % 100));

        if (m_EffectObj != null)
        {
            GameObject.Destroy(m_EffectObj);
        }

        // Only the first item is shown; if the record also has equipment, the block below
        // overwrites icon, rank, background and count.
        if (KeepLoginXml.Item.Length >= 1)
        {
            TELRELIN.GameData._ITEMDATA_ ItemXml = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(KeepLoginXml.Item[0]);
            if (ItemXml != null)
            {
                m_Pic1.atlas = GData.dataLoadManager.LoadAtlas(ItemXml.pAtlas);
                m_Pic1.spriteName = ItemXml.pSprite;
                m_Rank.spriteName = ItemXml.GetRankSmallFrameName();
                m_BG.spriteName = GData.PlayerParams.GetEelmentSmallBGName(0);
                // Equipment-affix items take their background element from uParam2[0] instead of
                // element 0.
                if (ItemXml.cType == (byte)TELRELIN.GameData._ITEMDATA_.ITEMTYPE.EQUIP_AFFIX)
                {
                    m_BG.spriteName = GData.PlayerParams.GetEelmentSmallBGName((byte)ItemXml.uParam2[0]);
                }

                // ElementAtOrDefault returns 0 for an empty array, so the count falls back to 1;
                // currency items multiply it, e.g. 5 times uParam1[0] of 100 shows 500.
                int Number = KeepLoginXml.ItemNum.ElementAtOrDefault(0) > 0 ? (int)KeepLoginXml.ItemNum[0] : 1;
                if (ItemXml.IsCurrencyType())
                    Number = Number * (int)ItemXml.uParam1[0];
                m_Num.text = Number.ToString();
            }
        }

        if (KeepLoginXml.Equip.Length >= 1)
        {
            TELRELIN.GameData._EQUIPDATA_ EquipXml = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._EQUIPDATA_>.GetData(KeepLoginXml.Equip[0]);
            if (EquipXml != null)
            {
                m_Pic1.atlas = GData.dataLoadManager.LoadAtlas(EquipXml.pAtlas);
                m_Pic1.spriteName = EquipXml.GetEquipSpriteName(EquipXml.cInitRank);
                // The rank frame uses EquipRank[0] when present, while the icon above always uses
                // cInitRank.
                byte EquipRank = KeepLoginXml.EquipRank.Length > 0 ? KeepLoginXml.EquipRank[0] : EquipXml.cInitRank;
                m_Rank.spriteName = GData.PlayerParams.GetEquipRankSprite(EquipRank);
                m_BG.spriteName = GData.PlayerParams.GetEelmentSmallBGName(0);
                m_Num.text = "1";
            }
        }
        // 检查是否有签到记录
        TELRELIN.Network.Protocols.GameClient.GameServer.DB_AWARD_RECORD record = GData.PlayerParams.GetNewAward((byte)TELRELIN.GameData._AWARDDATA_.AwardFinType.KEEP_LOGIN);
        // This method only switches m_OK on, never off, so a reused slot keeps an earlier check
        // mark unless something else hides it.
        if (record != null)
        {
            // The award counts as reached once the record's Count is at least the record's Finval.
            if (record.Count >= KeepLoginXml.Finval)
            {
                m_OK.SetActive(true);
            }
        }
    }

    public void SetMonthData(uint AwardID)
    {
        TELRELIN.GameData._MONTHDATA_ MonthXml = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._MONTHDATA_>.GetData(AwardID);

        if (null == MonthXml) return;

        m_AwardID = AwardID;

        Color clr = new Color(29f / 255, 11f / 255, 4f / 255);
        {
            m_Day.color = clr;
            m_Day.effectColor = clr;
        }
        m_Day.text = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(666u), (AwardID % 100));

        if (m_EffectObj != null)
        {
            GameObject.Destroy(m_EffectObj);
        }

        if (MonthXml.Item.Length >= 1)
        {
            TELRELIN.GameData._ITEMDATA_ ItemXml = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(MonthXml.Item[0]);
            if (ItemXml != null)
            {
                byte Element = (ItemXml.cType == (byte)TELRELIN.GameData._ITEMDATA_.ITEMTYPE.EQUIP_AFFIX) ? (byte)ItemXml.uParam2[0] : (byte)0;
                m_Pic1.atlas = GData.dataLoadManager.LoadAtlas(ItemXml.pAtlas);
                m_Pic1.spriteName = ItemXml.pSprite;
                m_Rank.spriteName = ItemXml.GetRankSmallFrameName();
                m_BG.spriteName = GData.PlayerParams.GetEelmentSmallBGName(Element);

                int Number = MonthXml.ItemNum.ElementAtOrDefault(0) > 0 ? MonthXml.ItemNum[0] : 1;
                if (ItemXml.IsCurrencyType())
                    Number = Number * (int)ItemXml.uParam1[0];
                m_Num.text = Number.ToString();
                if (ItemXml.cType == (byte)TELRELIN.GameData._ITEMDATA_.ITEMTYPE.EQUIP_AFFIX)
                {
                    m_BG.spriteName = GData.PlayerParams.GetEelmentSmallBGName((byte)ItemXml.uParam2[0]);
                }
            }
        }
        if (MonthXml.Equip.Length >= 1)
        {
            TELRELIN.GameData._EQUIPDATA_ EquipXml = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._EQUIPDATA_>.GetData(MonthXml.Equip[0]);
            if (EquipXml != null)
            {
                // A positive cEquipRank[0] overrides cInitRank, and unlike the keep-login path,
                // both the icon and the frame use it.
                byte EquipRank = MonthXml.cEquipRank.ElementAtOrDefault(0) > 0 ? (byte)MonthXml.cEquipRank[0] : EquipXml.cInitRank;
                m_Pic1.atlas = GData.dataLoadManager.LoadAtlas(EquipXml.pAtlas);
                m_Pic1.spriteName = EquipXml.GetEquipSpriteName(EquipRank);
                m_Rank.spriteName = GData.PlayerParams.GetEquipRankSprite(EquipRank);
                m_BG.spriteName = GData.PlayerParams.GetEelmentSmallBGName(0);
                // Shows the first EquipNum when positive, otherwise "1".
                m_Num.text = MonthXml.EquipNum.ElementAtOrDefault(0) > 0 ? MonthXml.EquipNum[0].ToString() : "1";
            }
        }

        // 通过结果添加右上角对号
        m_OK.SetActive(GData.PlayerParams.GetAwardCount((byte)TELRELIN.Network.Protocols.GameClient.GameServer.DB_AWARD_RECORD.AWARD_TYPE.LOGIN_MONTH) >= AwardID % 100);
    }

    public void ShowSelect(bool bShow)
    {
        m_Select1.SetActive(bShow);
    }

    public void ClickEvent()
    {
        if (m_ClickFunc != null)
        {
            m_ClickFunc(m_AwardID);
        }
        // This only turns the frame on; ShowSelect(false) is the way to clear it.
        ShowSelect(true);
    }
    public void ShowEffectForKeep(TELRELIN.Network.Protocols.GameClient.GameServer.M2C_SaveAward data)
    {
        StartCoroutine(ShowOKEffectForKeep(data));
    }

    public void ShowEffectForMonth()
    {
        // The key joins the server date and the account, so the effect plays again on a new day or
        // for another account on the same device.
        string Time = GData.ServerTime.Date.ToString("yyyy/MM/dd");
        string key = Time + GData.g_pAccount;

        if (PlayerPrefs.GetString("ShowMonthLoginOKEffect", "") != key)
        {
            StartCoroutine(ShowOKEffectForMonth());
        }
    }
    IEnumerator ShowOKEffectForMonth()
    {
        // 展示2D特效
        Transform transform = m_OK.transform;
        // The scale goes from 10 to 1 in nine steps of 0.03 seconds, about 0.27 seconds, then
        // pauses 0.1 seconds before the 3D effect.
        transform.localScale = new Vector3(10, 10, 1);
        while (transform.localScale.x > 1f)
        {
            transform.localScale -= new Vector3(1, 1, 0);
            yield return new WaitForSeconds(0.03f);
        }
        yield return new WaitForSeconds(0.1f);
        // 展示3D特效
        if (m_ShowMonthEffectFunc != null)
        {
            m_ShowMonthEffectFunc(m_AwardID);
        }
        string Time = GData.ServerTime.Date.ToString("yyyy/MM/dd");
        string key = Time + GData.g_pAccount;
        // The key is saved only after the animation finishes; if the object is disabled or
        // destroyed partway, the coroutine stops and the effect can play again.
        PlayerPrefs.SetString("ShowMonthLoginOKEffect", key);
    }
    /// <summary>
    /// Same shrink animation as the monthly one, with no once-per-day gate; the server message goes
    /// to the callback unchanged.
    /// </summary>
    IEnumerator ShowOKEffectForKeep(TELRELIN.Network.Protocols.GameClient.GameServer.M2C_SaveAward recvparam)
    {
        // 展示2D特效
        Transform transform = m_OK.transform;
        transform.localScale = new Vector3(10, 10, 1);
        while (transform.localScale.x > 1f)
        {
            transform.localScale -= new Vector3(1, 1, 0);
            yield return new WaitForSeconds(0.03f);
        }
        yield return new WaitForSeconds(0.1f);
        // 展示3D特效
        if (m_ShowKeepEffectFunc != null)
        {
            m_ShowKeepEffectFunc(recvparam);
        }
    }
    /// <summary>
    /// Gives every particle system under m_EffectObj a uniform scale; it does nothing when there is
    /// no effect object.
    /// </summary>
    public void SetRankFrameEffect(float objScale)
    {
        if (null == m_EffectObj)
            return;

        ParticleSystem[] particleSystems = m_EffectObj.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem temp in particleSystems)
        {
            temp.transform.localScale = new Vector3(objScale, objScale, objScale);
        }
    }
    public delegate void Click(uint AwardID);
    public delegate void ShowKeepEffect(TELRELIN.Network.Protocols.GameClient.GameServer.M2C_SaveAward recvparam);
    public delegate void ShowMonthEffect(uint AwardID);
}
