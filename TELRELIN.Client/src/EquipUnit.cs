/*
 * Drives one equipment slot widget: it shows an equipment or item icon with its rank frame,
 * element background, stars, level, holder, lock and selection marks, and hands click, press and
 * drag events to delegates set by the owning window. Callers build it with Create, fill it through
 * a SetData overload, then add decorations with OrderLabel, ShowLevel, the selection methods or
 * the effect methods. ResetData returns it to an empty state. Click and press callbacks fire only
 * while the component is enabled and m_DBEquipData is set, so an empty slot ignores taps. The
 * flash coroutine and the object it spawns are torn down by RemoveEffect, which ResetData and
 * OnDisable both call.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class EquipUnit : MonoBehaviour
{
    /// <summary>
    /// These are widget references wired in the prefab. m_EquipPic, m_RankpPic, m_Num, m_Mark,
    /// m_Rank and m_AddExpLabel are used without null checks and must be assigned; the widgets the
    /// code null-checks may be left empty.
    /// </summary>
    public UISprite m_EquipPic;
    public UISprite m_RankpPic;
    public UISprite m_Background;
    public UILabel m_OrderLevel;
    public UILabel m_Num;
    public GameObject m_Mark;
    public UISprite m_GearBG;
    public UILabel m_Gear;
    public UILabel m_Text;
    public UILabel m_MarkLabel;
    public GameObject m_SelectObj;
    public GameObject m_Rank;
    public UISprite[] m_RankStars;
    public UISprite m_ExclamationMarkSprite;
    public UISprite m_NewSprite;
    public GameObject m_HolderObject;
    public UISprite m_HolderIconSprite;
    public UISprite m_ProfessionIcon;
    public UISprite m_Lock;
    public UILabel m_AddExpLabel;
    public GameObject m_ExclusiveSkillIcon;

    [HideInInspector]
    public DB_EQUIP_DATA m_DBEquipData = null;

    [HideInInspector]
    public DB_ITEM_DATA m_Item = null;
    [HideInInspector]
    public Click m_ClickFunc = null;
    [HideInInspector]
    public Press m_PressFunc = null;
    [HideInInspector]
    public Drag m_DragFunc = null;

    private UIPanel m_Panel = null;

    [HideInInspector]
    public GameObject m_EffectObj;  //外发光效果物体，开启关闭由使用的地方自己去控制

    /// <summary>
    /// Only SetMutiSelect and SetMutiCancelSelect change this; the SetSelect toggle does not touch
    /// it.
    /// </summary>
    public bool m_bSelect { get; private set; }

    /// <summary>
   /// 克隆这个控件
   /// </summary>
   /// <returns></returns>
    public EquipUnit Clone()
    {
        // Adds a second EquipUnit to the same GameObject and copies references, not widgets, so
        // both components drive the same sprites and labels. Only the listed fields are copied;
        // the delegates, m_Item, m_Rank, m_OrderLevel and the others stay null.
        EquipUnit equip = gameObject.AddComponent<EquipUnit>();

        equip.m_EquipPic = this.m_EquipPic;
        equip.m_RankpPic = this.m_RankpPic;
        equip.m_Background = this.m_Background;
        equip.m_Num = this.m_Num;
        equip.m_Mark = this.m_Mark;
        equip.m_Gear = this.m_Gear;
        equip.m_DBEquipData = this.m_DBEquipData;
        equip.m_Text = this.m_Text;
        equip.m_MarkLabel = this.m_MarkLabel;
        equip.m_SelectObj = this.m_SelectObj;
        equip.m_ProfessionIcon = this.m_ProfessionIcon;
        equip.m_Lock = this.m_Lock;
        equip.m_AddExpLabel = this.m_AddExpLabel;

        // While it is disabled, the clone's OnClick, TutorialOnClick and press handler return at
        // once, so the clone cannot raise callbacks.
        equip.enabled = false;
        equip.CreatePanel();
        return equip;
    }

    /// <summary>
    /// 初始化Panel
    /// </summary>
    private void CreatePanel()
    {
        if (m_Panel == null)
        {
            // The panel is looked up once and cached, so later calls keep the first result.
            m_Panel = UIPanel.Find(transform);
        }
    }

    void Start()
    {
        // Presses arrive through this dispatcher, while clicks and drags reach the OnClick and
        // OnDrag methods as NGUI event messages.
        UIEventDispatcher.Get(gameObject).onPressed =TapShowEquipDetail;
    }

    void OnDrag(Vector2 Delta)
    {
        // Drag is forwarded without the enabled and record checks that click and press use.
        if (m_DragFunc != null)
        {
            m_DragFunc(Delta);
        }
    }

    /// <summary>
    /// 重置装备显示
    /// </summary>
    public void ResetData()
    {
        // This runs first so a running flash coroutine and its spawned object are gone before the
        // slot is cleared. The exclamation mark, the selection frame, the mark label and m_bSelect
        // are not touched here.
        RemoveEffect();
        m_DBEquipData = null;

        m_EquipPic.spriteName = string.Empty;
        m_RankpPic.spriteName = "Rank1";
        m_AddExpLabel.text = string.Empty;
        m_AddExpLabel.SetActive(false);

        if (m_Background != null)
        {
            m_Background.spriteName = "BGSmall_Null";
        }
        if (m_Lock != null)
        {
            m_Lock.SetActive(false);
        }
        if (m_ProfessionIcon != null)
        {
            m_ProfessionIcon.SetActive(false);
        }
        if (m_Num != null)
        {
            m_Num.text = string.Empty;
        }
        if (m_Text != null)
        {
            m_Text.text = string.Empty;
        }
        if (m_Mark != null)
        {
            m_Mark.SetActive(false);
        }
        if (m_Gear != null)
        {
            m_Gear.SetActive(false);
        }

        if (m_HolderIconSprite != null)
        {
            m_HolderIconSprite.spriteName = string.Empty;
        }
        if (m_HolderObject != null)
        {
            m_HolderObject.SetActive(false);
        }
        if (m_EffectObj != null)
        {
            GameObject.Destroy(m_EffectObj);
        }

        if(m_NewSprite != null)
        {
            m_NewSprite.SetActive(false);
        }

        m_Rank.SetActive(false);
    }

    /// <summary>
    /// 设置装备信息
    /// </summary>
    /// <param name="dbEquipData"></param>
    public void SetData(DB_EQUIP_DATA dbEquipData)
    {
        if (dbEquipData == null)
        {
            return;
        }

        // Looks up static equipment config by ID. If the record or its config is missing, the
        // method returns and the previous display and m_DBEquipData stay as they were.
        _EQUIPDATA_ xmlEquip = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(dbEquipData.uEquipID);
        if (xmlEquip == null)
        {
            return;
        }

        // The record must be stored before ShowHolder, because ShowHolder returns early when
        // m_DBEquipData is null.
        m_DBEquipData = dbEquipData;
        ShowHolder(true);

        m_EquipPic.atlas = GData.dataLoadManager.LoadAtlas(xmlEquip.pAtlas);
        // The icon sprite depends on the record's current rank, whereas the config overload uses
        // the initial rank.
        m_EquipPic.spriteName = xmlEquip.GetEquipSpriteName(m_DBEquipData.cRank);

        m_RankpPic.spriteName = m_DBEquipData.GetRankSmallFrameName();
        m_Background.spriteName = m_DBEquipData.GetEelmentSmallBGName();

        if (m_EffectObj != null)
        {
            GameObject.Destroy(m_EffectObj);
        }

        if (m_ProfessionIcon != null)
        {
            m_ProfessionIcon.spriteName = xmlEquip.GetEquipIconName();
            m_ProfessionIcon.SetActive(true);
        }
    
        //等级
        m_Num.text = string.Empty;

        m_Mark.SetActive(false);
        if (m_Gear != null)
        {
            m_Gear.SetActive(false);
        }

        // The lock icon appears only when the Super_Password bit is set in the record's flag word;
        // every other flag bit is ignored.
        if ((m_DBEquipData.flag & (uint)ITEM_FLAG.Super_Password) != 0)
        {
            if (m_Lock != null)
            {
                m_Lock.SetActive(true);
            }
        }
        else
        {
            if (m_Lock != null)
            {
                m_Lock.SetActive(false);
            }
        }       
    }

    /// <summary>
    /// 设置装备信息
    /// </summary>
    /// <param name="xmlEquip"></param>
    public void SetData(_EQUIPDATA_ xmlEquip)
    {
        if (xmlEquip == null)
        {
            return;
        }

        // Builds a stub record that carries only uEquipID, so click and press callbacks fire and
        // later calls have a record to read. Its other fields keep their default values.
        m_DBEquipData = new DB_EQUIP_DATA();
        m_DBEquipData.uEquipID = xmlEquip.id;

        m_EquipPic.atlas = GData.dataLoadManager.LoadAtlas(xmlEquip.pAtlas);
        m_EquipPic.spriteName = xmlEquip.GetEquipSpriteName(xmlEquip.cInitRank);
     
        m_RankpPic.spriteName = GData.PlayerParams.GetEquipRankSprite(xmlEquip.cInitRank);
        // Config-only equipment has no element, so the empty background is used.
        m_Background.spriteName = "BGSmall_Null";

        if (m_EffectObj != null)
        {
            GameObject.Destroy(m_EffectObj);
        }

        if (m_ProfessionIcon != null)
        {
            m_ProfessionIcon.spriteName = xmlEquip.GetEquipIconName();
            m_ProfessionIcon.SetActive(true);
        }

        //等级
        m_Num.SetActive(false);

        m_Mark.SetActive(false);
        if (m_Gear != null)
        {
            m_Gear.SetActive(false);
        }
    }

    /// <summary>
    /// 设置物品信息
    /// </summary>
    /// <param name="xmlItem"></param>
    public void SetData(_ITEMDATA_ xmlItem)
    {
        if (xmlItem == null)
        {
            return;
        }

        // Only the icon and m_Num change. The frame, background and m_DBEquipData keep their
        // previous values unless ResetData ran first.
        m_EquipPic.atlas = GData.dataLoadManager.LoadAtlas(xmlItem.pAtlas);
        m_EquipPic.spriteName = xmlItem.pSprite;
      
        m_Num.SetActive(true);
    }

    /// <summary>
    /// 设置为未知装备，可以显示一个问号之类的
    /// </summary>
    public void SetUnknownIcon()
    {
        m_EquipPic.atlas = GData.dataLoadManager.LoadAtlas("Atlas/Atlas1");
        m_EquipPic.spriteName = "unknown";
    }

    /// <summary>
    /// 显示持有者
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowHolder(bool isShow)
    {
        // Does nothing when there is no record or the holder widgets are not wired.
        if (m_DBEquipData == null || m_HolderObject == null || m_HolderIconSprite == null)
        {
            return;
        }

        m_HolderObject.SetActive(false);

        DB_HERO_DATA holder = GData.PlayerParams.GetHolder(m_DBEquipData);
        if (holder != null)
        {
            // The holder sprite is named after the hero ID as text, so hero 1005 selects sprite
            // "1005". isShow matters only when a holder exists.
            m_HolderIconSprite.spriteName = holder.heroID.ToString();
            m_HolderObject.SetActive(isShow);
        }
        else
        {
            m_HolderObject.SetActive(false);
        }
    }

    public void SetProfession(bool state)
    {
        // Unlike the SetData paths, this does not null-check m_ProfessionIcon.
        m_ProfessionIcon.SetActive(state);
    }

    /// <summary>
    /// 设置红色感叹号是可见还是不可见
    /// </summary>
    /// <param name="isActive"></param>
    public void SetExclamationMark(bool isActive)
    {
        m_ExclamationMarkSprite.SetActive(isActive);
    }

    public void ShowNew()
    {
        m_NewSprite.SetActive(true);
    }

    public void CloseNewSet()
    {
        // Records the unique ID under the "Equip" key and needs a non-null record. It does not
        // hide m_NewSprite itself.
        GData.PlayerParams.SetTempData("Equip", m_DBEquipData.lUniqueID.ToString());
    }

    /// <summary>
    /// 显示选中框
    /// </summary>
    public void SetSelect()
    {
        // Toggles based on activeInHierarchy. If a parent is inactive, that reads false, so the
        // call activates the frame whatever its own state is.
        m_SelectObj.SetActive(!m_SelectObj.activeInHierarchy);
    }

    public void SetMutiSelect(int index)
    {
        m_bSelect = true;
        m_Mark.SetActive(true);
        m_Gear.SetActive(true);
        // The index is zero-based and shown one-based, so index 0 displays "1". m_Gear must be
        // assigned here, although ResetData tolerates it being null.
        m_Gear.text = (index + 1).ToString();
    }

    public void SetMutiCancelSelect()
    {
        m_bSelect = false;
        m_Gear.SetActive(false);
        m_Mark.SetActive(false);
    }

    /// <summary>
    /// 显示等级
    /// </summary>
    public void ShowLevel()
    {
        if (m_DBEquipData != null)
        {
            SetMarkLabel("Lv." + m_DBEquipData.cLevel);
            // At or above the maximum, the label turns red with a white outline; for example,
            // level 40 against a maximum of 40 turns red. Below the maximum it is white with a
            // black outline.
            if (m_DBEquipData.cLevel >= m_DBEquipData.GetMaxEquipLevel())
            {
                SetMarkLabelColor(Color.red, Color.white);
            }
            else
            {
                SetMarkLabelColor(Color.white, Color.black);
            }
        }
    }

    /// <summary>
    /// 设置标签内容
    /// </summary>
    /// <param name="stContent"></param>
    public void SetMarkLabel(string stContent)
    {
        m_MarkLabel.text = stContent;
    }

    public void SetMarkLabelColor(Color color, Color effectColor)
    {
        m_MarkLabel.color = color;
        m_MarkLabel.effectColor = effectColor;
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    public void OnClick()
    {
        // Calls on a disabled unit, such as a clone, are ignored, and so are calls on a slot with
        // no record.
        if (!enabled)
        {
            return;
        }

        if (m_ClickFunc != null && m_DBEquipData != null)
        {
            m_ClickFunc(this);
        }
    }

    /// <summary>
    /// 显示详细装备信息
    /// </summary>
    private void TapShowEquipDetail(GameObject go)
    {
        if (!enabled)
        {
            return;
        }

        if (m_PressFunc != null && m_DBEquipData != null)
        {
            m_PressFunc(this);
        }
    }

    [HideInInspector]
    public delegate void Click(EquipUnit NowEquip);

    public delegate void Drag(Vector2 Delta);

    public delegate void Press(EquipUnit NowEquip);

    public void OrderLabel(OrderObject.EquipOrderType equipOrderType)
    {
        // None and Rank show stars. Any other sort type hides the stars and writes that type's
        // value into m_MarkLabel. This method needs a non-null record.
        if (equipOrderType == OrderObject.EquipOrderType.None ||
            equipOrderType == OrderObject.EquipOrderType.Rank)
        {
            ShowRank(m_DBEquipData.cRank);
        }
        else
        {
            m_Rank.SetActive(false);
            OrderObject.SetEquipOrderValueLabel(m_MarkLabel, m_DBEquipData, equipOrderType);
        }
        SetOrderLevel(equipOrderType);
    }

    /// <summary>
    /// 显示序列和等级
    /// </summary>
    /// <param name="orderType"></param>
    private void SetOrderLevel(OrderObject.EquipOrderType orderType)
    {
        // The separate level label is shown only when there is no sort type, and it uses the same
        // red/white maximum-level colouring as ShowLevel.
        if (orderType != OrderObject.EquipOrderType.None)
        {
            m_OrderLevel.SetActive(false);
        }
        else
        {
            m_OrderLevel.SetActive(true);
            //等级
            m_OrderLevel.text = "Lv." + m_DBEquipData.cLevel;

            if (m_DBEquipData.cLevel >= m_DBEquipData.GetMaxEquipLevel())
            {
                m_OrderLevel.color = Color.red;
                m_OrderLevel.effectColor = Color.white;
            }
            else
            {
                m_OrderLevel.color = Color.white;
                m_OrderLevel.effectColor = Color.black;
            }
        }
    }

    /// <summary>
    /// 显示装备背景和星星
    /// </summary>
    /// <param name="bRank"></param>
    public void ShowRank(byte bRank)
    {
        m_Rank.SetActive(true);
        m_MarkLabel.SetActive(false);
        // There are exactly six star slots, so m_RankStars needs at least six entries. For rank 3,
        // stars 0 to 2 show and 3 to 5 hide; a rank above 6 shows all six.
        for (int i = 0; i < 6; i++)
        {
            m_RankStars[i].SetActive((i < bRank));
        }
    }

    /// <summary>
    /// 设置装备框特效的大小
    /// </summary>
    /// <param name="objScale"></param>
    public void SetRankFrameEffect(float objScale)
    {
        if (m_EffectObj == null)
        {
            return;
        }

        // Every particle system under the effect gets the same local scale. For nested systems the
        // scales multiply with their parents'.
        ParticleSystem[] ps = m_EffectObj.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in ps)
        {
            p.transform.localScale = new Vector3(objScale, objScale, objScale);
        }
    }


    /// <summary>
    /// 设置外发光特效是否显示
    /// </summary>
    /// <param name="isShow"></param>
    public void SetEffect(bool isShow)
    {
        if (m_EffectObj != null)
        {
            m_EffectObj.SetActive(isShow);
        }
    }

    /// <summary>
    /// 实例化一个装备Icon
    /// </summary>
    /// <returns></returns>
    public static EquipUnit Create(Transform tParent)
    {
        // Loads the prefab, parents it under tParent through InitTransform, and activates it
        // before returning.
        EquipUnit equipUnit = GData.dataLoadManager.LoadUI<EquipUnit>("THSGUIEx/EquipWnd/EquipUnit");
        GameMainObject.InitTransform(tParent, equipUnit.transform);
        equipUnit.SetActive(true);
        return equipUnit;
    }

    /// <summary>
    /// 新手指引的点击事件
    /// </summary>
    public void TutorialOnClick()
    {
        // This is the same gate as OnClick, exposed for tutorial code to call directly.
        if (!enabled)
        {
            return;
        }

        if (m_ClickFunc != null && m_DBEquipData != null)
        {
            m_ClickFunc(this);
        }
    }

    private GameObject effectObject;
    /// <summary>
    /// 合成闪光效果
    /// </summary>
    public void MergeShowEffect()
    {
        // Spawns the flash at local offset (0, 0, -20) under this unit and moves it toward the
        // fixed point (-415, 75, -20). effectMove stores the spawned object so RemoveEffect can
        // find it.
        StartCoroutine(effectMove(GData.CreateEffectObject("Data/par/Sys_effect/sys_flash", transform,
            0, new Vector3(0, 0, -20), null, null, "Main"),
             new Vector3(-415, 75, -20)));
        GData.PlayAudioClip("044");
    }

    public void RemoveEffect()
    {
        StopAllCoroutines();
        // Unity's implicit bool conversion is true only for an existing, undestroyed object.
        if (!!effectObject)
        {
            GameObject.Destroy(effectObject);
            effectObject = null;
        }
    }

    void OnDisable()
    {
        // This keeps a flash object from outliving a disabled slot.
        RemoveEffect();
    }

    private IEnumerator effectMove(GameObject effectObject, Vector3 toVec)
    {
        this.effectObject = effectObject;
        // Each step is one sixth of the offset from this unit's local position to the target, so
        // an effect starting at offset zero arrives in six steps, about 0.6 s at 0.1 s per step.
        var transX = (toVec.x - transform.localPosition.x) / 6;
        var transY = (toVec.y - transform.localPosition.y) / 6;
        // The loop runs while the squared distance from (effect offset + unit position) to the
        // target is over 100, that is, farther than 10 units. For a unit at (-115, 75), the step
        // is (-50, 0), and after six steps the sum reaches -415 and the loop stops.
        while ((toVec.x - (effectObject.transform.localPosition.x + transform.localPosition.x)) * (toVec.x - (effectObject.transform.localPosition.x + transform.localPosition.x)) +
            (toVec.y - (effectObject.transform.localPosition.y + transform.localPosition.y)) * (toVec.y - (effectObject.transform.localPosition.y + transform.localPosition.y)) > 100)
        {
            effectObject.transform.localPosition += new Vector3(transX, transY, 0);
            yield return new WaitForSeconds(0.1f);
        }
        // The object is destroyed and the field is cleared, so a later RemoveEffect finds nothing
        // to destroy.
        GameObject.DestroyImmediate(effectObject);
        this.effectObject = null;
    }

    #region 新功能：装备强化经验加成

    /// <summary>
    /// 设置装备强化经验加成显示
    /// </summary>
    /// <param name="flag">true=显示  false=不显示</param>
    /// <param name="num">加成数字</param>
    /// <param name="tween">true=闪烁</param>
    public void SetAddExpLabel(bool flag = false, int num = 0, bool tween = true)
    {
        m_AddExpLabel.SetActive(flag);
        // The text is set even when the label is hidden, so num 15 gives "15%". The label needs a
        // TweenScale component, or the next line throws.
        m_AddExpLabel.text = num.ToString() + "%";
        m_AddExpLabel.GetComponent<TweenScale>().enabled = tween;
    }

    #endregion
}
