/*
 * Each row of the award list is built here. SetData looks up an award record by ID and fills in
 * the name, the condition, a "Complete:n/max" counter, the progress bar, one reward icon and a
 * short reward description. Create loads the row prefab and wires two clicks. Tapping the row
 * shows a popup with the condition and that description while the award is not collectable.
 * Tapping m_ReadBtn plays an effect and then posts C2M_SaveAward when it is. Both handlers ask
 * GData.PlayerParams.IsGetAward, so the click behaviour follows current player state, while the
 * look reflects the last SetData call.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;

public class QuestUnit : MonoBehaviour {

    public UILabel m_AwardName;
    public UILabel m_AwardNum;
    public UILabel m_Content;

    public UISprite m_AwardProgressBar;
    public UISprite m_AwardBarComplete;

    public GameObject m_AwardComplet;

    /// <summary>
    /// Award record key, set by SetData or Clone and read by both click handlers, so a recycled row
    /// acts on whatever award it last displayed.
    /// </summary>
    public uint m_AwardID = 0;

    /// <summary>
    /// Position the row was created or cloned at.
    /// </summary>
    public Vector3 m_Center = new Vector3 ();//中心

    /// <summary>
    /// Index of this row in the window's current tab list, written by SetData.
    /// </summary>
    public int m_idx = 0;

    public GameObject m_ItemZone;
    public GameObject m_EquipZone;

    public UISprite m_BtnSprite;
    public UILabel m_BtnLabel;

    public GameObject m_ReadBtn;

    /// <summary>
    /// Reward widgets created on the first SetData and reused on every later call, because the
    /// window recycles rows between tabs.
    /// </summary>
    ItemUnit m_ItemUnit;
    EquipUnit m_EquipUnit;

    /// <summary>
    /// Reward text in the form name + "X" + count, built by SetData and shown by OpenReportWnd; it
    /// stays empty until a reward record resolves.
    /// </summary>
    string m_AwardDes = string.Empty;

    public delegate void Click( uint AwardID );
	public Click m_ClickFunc;

    public delegate void AwardClick(string Type, uint Count, TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA Hero);
    public AwardClick m_AwardFunc;

    /// <summary>
    /// Acts only while the component is enabled and IsGetAward reports the award as not
    /// collectable; a missing award record skips the popup. The message joins two formatted table
    /// strings, one with the condition text and one with m_AwardDes.
    /// </summary>
    void OpenReportWnd( GameObject obj)
    {
        if (enabled)
        {
            {
                int getCount = 0;
                if (GData.PlayerParams.IsGetAward(m_AwardID, false, ref getCount) == false)
                {
                    TELRELIN.GameData._AWARDDATA_ data = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._AWARDDATA_>.GetData(m_AwardID);
                    if (data == null)
                    {
                        return;
                    }

                    string strMessage = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(4808), data.Condition) + "\n" + string.Format(TELRELIN.GameData._STRINGDATA_.GetString(4809), m_AwardDes);
                    PopupWnd.Create((uint)4807, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null).SetMessageData(strMessage);
                }
            }
        }
    }

    /// <summary>
    /// Starts the completion sequence only when the award is collectable and no earlier sequence is
    /// still running, so repeated taps during the one-second effect send nothing extra.
    /// </summary>
    void SendGeteAward(GameObject obj)
    {
        int getCount = 0;
        if (GData.PlayerParams.IsGetAward(m_AwardID, false, ref getCount) && !effRunning)
        {
            StartCoroutine(ShowComplete());
        }
    }

    /// <summary>
    /// True from the sound in ShowComplete until the save packet has been posted.
    /// </summary>
    bool effRunning = false;
    /// <summary>
    /// Plays a sound and an effect, waits one second so the effect is seen, then asks the server to
    /// save the award with cType 0.
    /// </summary>
    IEnumerator ShowComplete()
    {
        effRunning = true;

        GData.PlayAudioClip("09a");
        GData.CreateEffectObject("Data/par/Sys_effect/sys_complete", transform, 1.0f, new Vector3(0, 0, -700), null, null, "Main");
        yield return new WaitForSeconds(1.0f);

        TELRELIN.Network.Protocols.GameClient.GameServer.C2M_SaveAward send = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_SaveAward();
        send.uAwardID = m_AwardID;
        send.cType = 0;

        MainScreenControll.g_Instance.PostPacket(send,true);
        effRunning = false;
    }

	/// <summary>
	/// Loads the row prefab, places it under Parent and records Pos as its centre. UIDragScrollView
	/// lets a drag on the row move the enclosing scroll view. The handlers are assigned with =, so
	/// they replace any already set on the prefab.
	/// </summary>
	public static QuestUnit Create( Transform Parent , Vector3 Pos )
	{
		QuestUnit unit = GData.dataLoadManager.LoadUI<QuestUnit> ("THSGUIEx/QuestWnd/QuestUnit", true);
		unit.transform.parent = Parent;
		unit.transform.localPosition = Pos;

		unit.m_Center = Pos;

        unit.gameObject.AddComponent<UIDragScrollView>();

        UIEventListener.Get(unit.gameObject).onClick = unit.OpenReportWnd;
        UIEventListener.Get(unit.m_ReadBtn).onClick = unit.SendGeteAward;

        NGUITools.SetActive (unit.gameObject, true);
		return unit;
	}

	/// <summary>
	/// Adds a second QuestUnit to src's own GameObject and copies five widget references plus the
	/// given award ID and position. m_Content, the zones, the buttons and the reward widgets are
	/// not copied. The row click is appended with +=, so a handler already on that object also
	/// runs.
	/// </summary>
	public static QuestUnit Clone( QuestUnit src , Vector3 Pos , uint awardid )
	{
		QuestUnit unit = src.gameObject.AddComponent<QuestUnit> ();
		unit.m_AwardName = src.m_AwardName;
		unit.m_AwardNum = src.m_AwardNum;
		unit.m_AwardProgressBar = src.m_AwardProgressBar;
		unit.m_AwardBarComplete = src.m_AwardBarComplete;
		unit.m_AwardComplet = src.m_AwardComplet;
		unit.m_AwardID = awardid;
		unit.m_Center = Pos;

        UIEventListener.Get(unit.gameObject).onClick += unit.OpenReportWnd;
		return unit;
	}

	/// <summary>
	/// Can run again on a recycled row, overwriting text, bar state, colours and the reward icon.
	/// If the award record is missing, it returns after storing only the ID and index, and the
	/// previous display stays.
	/// </summary>
	public void SetData( uint awardid , int lastidx )
	{
		m_idx = lastidx;
		m_AwardID = awardid;

		TELRELIN.GameData._AWARDDATA_ data = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._AWARDDATA_>.GetData (m_AwardID);
		if (data == null)
			return;

		bool IsGold = false;
		bool IsSuccess = false;

		m_AwardName.text = data.Name;
		m_Content.text = data.Condition;

		if (m_ItemUnit == null)
		{
			m_ItemUnit = ItemUnit.Create(m_ItemZone.transform);
			m_ItemUnit.transform.localPosition = Vector3.zero;
			m_ItemUnit.transform.localScale = Vector3.one;
			m_ItemUnit.SetOnClickShowDetail();
			m_ItemUnit.SetActive(true);
		}

		if (m_EquipUnit == null)
		{
			m_EquipUnit = EquipUnit.Create(m_EquipZone.transform);
			m_EquipUnit.transform.localPosition = Vector3.zero;
			m_EquipUnit.transform.localScale = Vector3.one;
			m_EquipUnit.SetActive(true);
		}

        // Removes an effect left on the item widget by an earlier call before the new reward is
        // shown.
        if (m_ItemUnit.m_EffectObj != null)
        {
			Destroy(m_ItemUnit.m_EffectObj);
        }


		int getCount = 0;
        // Collectable awards get the full bar sprite, a white button and a red counter.
        if (GData.PlayerParams.IsGetAward(m_AwardID, false, ref getCount) == true)
		{
			// A Finval of 0 is shown and divided as 1. Example: getCount 3 and Finval 5 give
			// "Complete:3/5" and a fill of 0.6.
			m_AwardNum.text = "Complete:" + getCount +"/"+ (data.Finval==0 ? 1 : data.Finval);
			float progress = (float)getCount / (data.Finval==0 ? 1f : (float)data.Finval);
			m_AwardBarComplete.fillAmount = progress;
			m_AwardProgressBar.SetActive(false);
			m_AwardBarComplete.SetActive(true);

			m_BtnSprite.color=Color.white;
			m_BtnLabel.color=Color.white;
			m_AwardNum.color=Color.red;

		}
		else
		{
			m_AwardNum.text = "Complete:" + getCount +"/"+ (data.Finval==0 ? 1 : data.Finval);
			// Not collectable: once progress reaches 1 (for example 5/5) the row still gets the
			// complete look; below that the plain bar and a grey button are shown.
			float progress = getCount / (data.Finval==0 ? 1f : data.Finval);
			m_AwardProgressBar.fillAmount = progress;
			m_AwardBarComplete.fillAmount = progress;
			if (progress >= 1.0f)
			{
				m_AwardProgressBar.SetActive(false);
				m_AwardBarComplete.SetActive(true);

				m_BtnSprite.color = Color.white;
				m_BtnLabel.color = Color.white;
				m_AwardNum.color = Color.red;
			}
			else
			{
				m_AwardProgressBar.SetActive(true);
				m_AwardBarComplete.SetActive(false);

				m_BtnSprite.color=Color.gray;
				m_BtnLabel.color=Color.gray;
				m_AwardNum.color=Color.black;
			}
		}

        // IsGold becomes true only when Item[0] resolves to an item record, and that later keeps
        // the first equipment branch from replacing the item display.
        if (data.Item.Length >= 1 && IsGold == false)
        {
            TELRELIN.GameData._ITEMDATA_ itemdata = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(data.Item[0]);
            if (itemdata != null)
            {
                IsGold = true;

                m_ItemZone.SetActive(true);
                m_EquipZone.SetActive(false);

                m_ItemUnit.SetData(itemdata);

                if (itemdata.IsCurrencyType())
                {
                    // Currency rewards show ItemNum times uParam1[0], and ElementAtOrDefault turns
                    // a missing count into 0. Example: ItemNum[0] 10 with uParam1[0] 100 shows
                    // 1000.
                    m_ItemUnit.SetNumber((int)(data.ItemNum.ElementAtOrDefault(0) * itemdata.uParam1[0]));
                }
                else
                {
                    m_ItemUnit.SetNumber((int)data.ItemNum.ElementAtOrDefault(0));
                }

				m_AwardDes =itemdata.pName + "X" + data.ItemNum [0];
            }
        }
        else if (data.Item.Length >= 1 && IsSuccess == false)
        {
            TELRELIN.GameData._ITEMDATA_ itemdata = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(data.Item[0]);
            if (itemdata != null)
            {
                IsSuccess = true;

                m_ItemZone.SetActive(true);
                m_EquipZone.SetActive(false);

                m_ItemUnit.SetData(itemdata);

                if (itemdata.IsCurrencyType())
                {
                    m_ItemUnit.SetNumber((int)(data.ItemNum.ElementAtOrDefault(0) * itemdata.uParam1[0]));
                }
                else
                {
                    m_ItemUnit.SetNumber((int)data.ItemNum.ElementAtOrDefault(0));
                }

				m_AwardDes = itemdata.pName + "X" + data.ItemNum [0];
            }
        }

		// When Item[1] resolves, it overwrites the widget data, the count and m_AwardDes set from
		// Item[0], so the later item is the one the row shows.
		if (data.Item.Length >= 2 && IsSuccess == false) 
		{
			TELRELIN.GameData._ITEMDATA_ itemdata = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(data.Item[1]);
			if (itemdata != null)
			{
				IsSuccess = true;

				m_ItemZone.SetActive(true);
				m_EquipZone.SetActive(false);

                m_ItemUnit.SetData(itemdata);

				if (itemdata.IsCurrencyType())
				{
					m_ItemUnit.SetNumber((int)(data.ItemNum.ElementAtOrDefault(1) * itemdata.uParam1[0]));
				}
				else
				{
					m_ItemUnit.SetNumber((int)data.ItemNum.ElementAtOrDefault(1));
				}

				m_AwardDes =  itemdata.pName + "X" + data.ItemNum [1];
			}
		}

		if (m_ItemUnit != null)
		{
			m_ItemUnit.SetRankFrameEffect(0.7f);
		}

        // Equipment is shown only when no item resolved above. The rank falls back to 1 when
        // EquipRank has no entry, and the displayed count is fixed at 1.
        if (data.Equip.Length >= 1 && IsGold == false)
        {
            IsGold = true;

            TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA equip = TELRELIN.CommonFunction.WholeHero.CreateEquip(data.Equip[0], (data.EquipRank.Length >= 1 ? data.EquipRank[0] : (byte)1), 0);
            if (equip != null)
            {
                m_ItemZone.SetActive(false);
                m_EquipZone.SetActive(true);

                m_EquipUnit.SetData(equip);
                m_EquipUnit.m_Num.text = "1";
                m_EquipUnit.m_Num.SetActive(true);
                
				m_AwardDes = equip.EquipData.pName + "X1";
            }
        }
		else if (data.Equip.Length >= 2 && IsSuccess == false)
		{
			IsSuccess = true;

			TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA equip = TELRELIN.CommonFunction.WholeHero.CreateEquip(data.Equip[1], (data.EquipRank.Length >= 2 ? data.EquipRank[1] : (byte)1), 0);
			if (equip != null)
			{
				m_ItemZone.SetActive(false);
				m_EquipZone.SetActive(true);

				m_EquipUnit.SetData(equip);
				m_EquipUnit.m_Num.text = "1";
				m_EquipUnit.m_Num.SetActive(true);
				m_AwardDes = equip.EquipData.pName + "X1";
			}
		}

		if (m_EquipUnit != null)
		{
			m_EquipUnit.SetRankFrameEffect(0.7f);
		}
    }
}
