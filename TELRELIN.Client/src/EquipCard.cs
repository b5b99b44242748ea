/*
 * Shows a reward card for either an equipment record or an item record and plays its reveal.
 * SetData looks up the matching game-data table entry, builds the card visuals, chooses four
 * effect names by rank, spawns the frame effect and routes clicks to OnClick. ShowCard is a
 * coroutine that tweens the card in, shows light effects until a click or one second passes,
 * centres the card, plays the fire effect and reveals the result through ShowCardResult. It then
 * destroys the effects and hides the card. cRank and the effect-name fields are filled by SetData
 * and read later by ShowCard and ShowRanks, so SetData must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class EquipCard : BaseWnd
{
	public UISprite[] m_RankStar;
    public GameObject m_SpriteObject;
    [HideInInspector]
    public DB_EQUIP_DATA m_DBEquip = null;
    [HideInInspector]
    public DB_ITEM_DATA m_DBItem = null;
    public int m_Index;

    [HideInInspector]
    public event Action<EquipCard> OnClick;

    public GameObject m_EquipSpriteObject = null;
    private GameObject m_ForeLightEffectObject = null;
    private GameObject m_BackLightEffectObject = null;
    private GameObject m_FireEffectObject = null;
    /// <summary>
    /// Rank cached by SetData. It drives the effect choice and how many stars ShowRanks lights.
    /// </summary>
    private byte cRank;

    public UISprite m_CardSprite;
    public UISprite m_CardFrame;
    public UISprite m_CardItemIcon;
    public UILabel m_ItemName;
    public UILabel m_ItemNum;

    private string stForeLightEffectName = string.Empty;
    private string stBackLightEffectName = string.Empty;
    private string stFireEffectName = string.Empty;
    private string stFrameEffectName = string.Empty;

    /// <summary>
    /// 初始化显示装备卡片
    /// </summary>
    public void SetData(DB_EQUIP_DATA dbEquip, DB_ITEM_DATA dbItem, int index)
    {
        // With both records null the card is left untouched, and every field keeps its previous
        // value.
        if (dbEquip == null && dbItem == null)
        {
			return;
		}
        _EQUIPDATA_ m_EquipDT = null;
        _ITEMDATA_ m_ItemDT = null;
        if (dbEquip != null)
        {
            m_EquipDT = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(dbEquip.uEquipID);
        }
        if (dbItem != null)
        {
            m_ItemDT = _GAMEDATA_<uint, _ITEMDATA_>.GetData(dbItem.ItemID);
        }

        // Also returns when neither ID resolves in its table, so the stored records below are only
        // replaced for a card that can be drawn.
        if (m_EquipDT == null && m_ItemDT == null)
        {
            return;
        }
		// These must be set before MakeSprite(_EQUIPDATA_), which reads m_DBEquip for its name,
		// background and frame. ShowCardResult later branches on these stored records.
		this.m_DBEquip = dbEquip;
        this.m_DBItem = dbItem;
		m_Index = index;

        // Equipment takes precedence over item. Equipment rank comes from the player's record
        // (m_DBEquip.cRank), while item rank comes from the item table.
        if (m_EquipDT != null)
        {
            MakeSprite(m_EquipDT);
            cRank = m_DBEquip.cRank;
        }
        else if(m_ItemDT != null)
        {
            MakeSprite(m_ItemDT);
            cRank = m_ItemDT.cRank;
        }
        // Ranks 1 and 2 share one set of effect names, and ranks 3, 4 and 5 each have their own.
        // Any other rank leaves the names as they were before this call.
        switch(cRank)
        {
            case 1:
            case 2:
                stForeLightEffectName = "sys_light10b";
                stBackLightEffectName = "sys_light09b";
                stFireEffectName = "sys_card1";
                stFrameEffectName = "sys_light3b";
                break;
            case 3:
                stForeLightEffectName = "sys_light10g";
                stBackLightEffectName = "sys_light09g";
                stFireEffectName = "sys_card1";
                stFrameEffectName = "sys_light3g";
                break;
            case 4:
                stForeLightEffectName = "sys_light10r";
                stBackLightEffectName = "sys_light09r";
                stFireEffectName = "sys_card1a-1";
                stFrameEffectName = "sys_light3r";
                break;
            case 5:
                stForeLightEffectName = "sys_light10y";
                stBackLightEffectName = "sys_light09y";
                stFireEffectName = "sys_card1b-1";
                stFrameEffectName = "sys_light3y";
                break;
            default:
                break;            
        }

        GData.CreateEffectObject("Data/par/Sys_effect/" + this.stFrameEffectName, this.transform, 0f, new Vector3(3f, -9f, -20f), null, null, "Main");


        // Assigning onClick replaces any earlier handler, so calling SetData again does not stack
        // handlers. The handler raises OnClick with this card only when something is subscribed.
        UIEventListener.Get(gameObject).onClick = (GameObject o) =>
        {
            if (OnClick != null)
            {
                OnClick(this);
            }            
        };
    }

    /// <summary>
    /// Creates a child under m_SpriteObject for the equipment image at 0.4 scale and on the "Main"
    /// layer. The child starts hidden, and ShowCardResult activates it at reveal time.
    /// </summary>
    private void MakeSprite(_EQUIPDATA_ equip)
    {
		this.m_EquipSpriteObject = new GameObject();
        this.m_EquipSpriteObject.transform.parent = this.m_SpriteObject.transform;
		this.m_EquipSpriteObject.transform.localPosition = Vector3.zero;
		this.m_EquipSpriteObject.name = "EquipID_" + m_DBEquip.uEquipID;
        NGUITools.SetLayer(this.m_EquipSpriteObject, LayerMask.NameToLayer("Main"));

        UISprite _heroSprite = this.m_EquipSpriteObject.AddComponent<UISprite>();

        _heroSprite.atlas = GData.dataLoadManager.LoadAtlas(equip.pFaceAtlas);
		// The image is chosen by the table's initial rank, not by the record's current rank.
		_heroSprite.spriteName = equip.GetEquipSpriteName(equip.cInitRank);		
		_heroSprite.MakePixelPerfect();
        _heroSprite.transform.localScale = new UnityEngine.Vector3(0.4f,0.4f,0);
        m_EquipSpriteObject.SetActive(false);
        m_CardSprite.spriteName = m_DBEquip.GetEelmentBigBGName();
        m_CardFrame.spriteName = m_DBEquip.GetRankSmallFrameName();
    }

    /// <summary>
    /// Fills the icon, the name and the count label, taking the count from the player's item
    /// record. The frame follows the table rank.
    /// </summary>
    private void MakeSprite(_ITEMDATA_ item)
    {
        m_CardItemIcon.atlas = GData.dataLoadManager.LoadAtlas(item.pAtlas);
        m_CardItemIcon.spriteName = item.pSprite;
        m_ItemName.text = item.pName;
        m_ItemNum.text = m_DBItem.Num.ToString();

        m_CardFrame.spriteName = GData.PlayerParams.GetEquipRankSprite(item.cRank);

        // Default background, replaced only for EQUIP_AFFIX items by an element set keyed on the
        // first uParam2 entry.
        m_CardSprite.spriteName = "BGBig_Null";
        if(item.cType == (byte)_ITEMDATA_.ITEMTYPE.EQUIP_AFFIX)
        {
            m_CardSprite.spriteName = GData.PlayerParams.GetEquipElementSet((byte)item.uParam2[0]);
        }
    }


    /// <summary>
    /// Instantiates a frame effect under trans at the given offset only for rank 3 or 4, and
    /// returns null for any other rank.
    /// </summary>
    private GameObject SpecialEffect(Transform trans, Vector3 mobile, byte rank)
    {
        string stEffectPath = "Data/par/Sys_effect/";
        string stEffectName = string.Empty;
        switch (rank)
        {
            case 4:
                stEffectName = "sys_light3r";
                break;
            case 3:
                stEffectName = "sys_light3y";
                break;
        }
        if (stEffectName != string.Empty)
        {
            GameObject EffectObject = GameObject.Instantiate(GData.dataLoadManager.LoadObject(stEffectPath + stEffectName)) as GameObject;
            GameMainObject.InitTransform(trans, EffectObject.transform, mobile);
            NGUITools.SetLayer(EffectObject, LayerMask.NameToLayer("Main"));
            RenderQueueController.AddRenderQueueController(EffectObject);
            return EffectObject;
        }
        return null;
    }

    public IEnumerator ShowCard()
    {
        GetComponent<TweenPosition>().enabled = true;
        this.gameObject.SetActive(true);

        float fTime = 0;
        // The predicate runs once per frame. In the first frame the back-light effect is still
        // null, so both light effects are created under MakeItemWnd's window. The null check keeps
        // them from being recreated every frame. The wait ends on a left mouse press or once the
        // summed deltaTime reaches 1 second, about 60 frames at 60 fps.
        yield return new WaitUntil(() =>
        {
            fTime += Time.deltaTime;
            if (fTime < 1f && m_BackLightEffectObject == null)
            {
                m_ForeLightEffectObject = GData.CreateEffectObject("Data/par/Sys_effect/" + stForeLightEffectName, MakeItemWnd.g_Instance.transform, 3f, new Vector3(0f, -400f, -310f), null, null, "Main");
                m_BackLightEffectObject = GData.CreateEffectObject("Data/par/Sys_effect/" + stBackLightEffectName, MakeItemWnd.g_Instance.transform, 3f, new Vector3(0f, 0f, -150f), null, null, "Main");
            }
            if (Input.GetMouseButtonDown(0) || fTime >= 1f)
            {
                return true;
            }
            return false;
        });

        // Stops the entry tween early if a click cut the wait short.
        MoveCradToCenter();

        m_FireEffectObject = GData.CreateEffectObject("Data/par/Sys_effect/" + this.stFireEffectName, this.transform, 1f, new Vector3(0f, 0f, -10f), null, null, "Main");
        yield return new WaitForSeconds(1f);

        // The result appears about one second after the fire effect. The effects are then cleared
        // about one second later.
        ShowCardResult();

		yield return new WaitForSeconds(1f);
        DestroyEffects();
        this.gameObject.SetActive(false);
    }

    private void MoveCradToCenter()
    {
        // The tween must be disabled first, or it would keep overwriting the snapped position on
        // later frames.
        GetComponent<TweenPosition>().enabled = false;
        transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Besides the end of ShowCard, this can also be called directly to jump to the result.
    /// Equipment shows its sprite and rank stars, while an item shows its icon and labels with
    /// every star hidden.
    /// </summary>
    public void ShowCardResult()
    {
        MoveCradToCenter();
        if (m_DBEquip != null)
        {
            m_EquipSpriteObject.SetActive(true);
            ShowRanks();
        }
        else if (m_DBItem != null)
        {
            m_CardItemIcon.SetActive(true);
            m_ItemName.SetActive(true);
            m_ItemNum.SetActive(true);

            for (int i = 0; i < m_RankStar.Length; i++)
            {
                m_RankStar[i].SetActive(false);
            }
        }
        this.gameObject.SetActive(true);
    }

    public void DestroyEffects()
    {
        // Only the fore-light, back-light and fire effects are tracked here. The frame effect
        // created in SetData has no field.
        if (m_ForeLightEffectObject != null)
        {
            DestroyImmediate(m_ForeLightEffectObject);
        }
        if (m_BackLightEffectObject != null)
        {
            DestroyImmediate(m_BackLightEffectObject);
        }
        if (m_FireEffectObject != null)
        {
            DestroyImmediate(m_FireEffectObject);
        }
    }

    /// <summary>
    /// Lights the first cRank stars and hides the rest. With 5 stars and cRank 3, indices 0 to 2
    /// turn on and indices 3 and 4 turn off. A rank above the array length lights every star.
    /// </summary>
    private void ShowRanks()
    {
        for (int i = 0; i < m_RankStar.Length; i++)
        {
            if (i < cRank)
            {
                m_RankStar[i].SetActive(true);
            }
            else
            {
                m_RankStar[i].SetActive(false);
            }
        }
    }
}
