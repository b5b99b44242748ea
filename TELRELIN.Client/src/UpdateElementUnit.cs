/*
 * Shows one element option for an equipment: a preview of the equipment with that element, the
 * materials the change needs with owned and needed counts, and a button tinted grey when any
 * material is short. SetData reads the material ids from one game-value row and the amounts from
 * another, fills m_NeedItems, and then fills the item slots from it. The button passes the element
 * index to the owning EquipUpdateElementWnd, which must be set in m_EquipUpdateElementWnd before
 * any click.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;



public class UpdateElementUnit : MonoBehaviour {
    public UILabel m_EquipName;
    public UISprite m_EquipElement;
    public UILabel m_NeedCost;
    public Transform m_MainEquipTrans;
    public UIGrid m_NeedUnitsGrid;
    public GameObject m_GetElementBtn;

    [HideInInspector]
    public EquipUpdateElementWnd m_EquipUpdateElementWnd;

	public void SetData(DB_EQUIP_DATA Equip, int nIndex) {
		_EQUIPDATA_ EquipXml = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(Equip.uEquipID);
        if (EquipXml == null) {
            return;
        }

        // Set before the table checks, so on an early return the sprite already shows the new
        // element while the rest of the row keeps its old data.
        m_EquipElement.spriteName = GData.PlayerParams.GetEquipElementSet((byte)nIndex);
        // Row 10101 + nIndex gives the material item ids in Val1 to Val5, and row 10001 + (rank -
        // 1) gives the amounts. Example: nIndex 2 with rank 3 reads rows 10103 and 10003.
        _GAMEVAL_ equipElementSet = _GAMEDATA_<uint, _GAMEVAL_>.GetData((uint)(10101L + nIndex));
        if (equipElementSet == null) {
            return;
        }
        _GAMEVAL_ equipRankSet = _GAMEDATA_<uint, _GAMEVAL_>.GetData((uint)(10001L + (Equip.cRank - 1)));
        if (equipRankSet == null) {
            return;
        }

        // Must be set before CreateAndSetMainEquipUnit, which writes it into the preview's
        // element.
        m_nIndex = nIndex;

        // String id 641 + nIndex gives the element's name suffix.
        m_EquipName.text = EquipXml.pName + "-" + _STRINGDATA_.GetString(System.Convert.ToUInt32(641 + nIndex));
        m_NeedCost.text = "0";

        CreateAndSetMainEquipUnit(Equip);

        CreateItemUnits();
        m_NeedItems.Clear();
        int nItemNum = 1;
        // Only element index 0 multiplies every amount by the rank row's Val6; other indexes use a
        // multiplier of 1.
        if (nIndex == 0) {
            nItemNum = equipRankSet.Val6;
        }
        // If two of the element's material ids are equal, including two zero ids, the later amount
        // is kept.
        m_NeedItems[System.Convert.ToUInt32(equipElementSet.Val1)] = equipRankSet.Val1 * nItemNum;
        m_NeedItems[System.Convert.ToUInt32(equipElementSet.Val2)] = equipRankSet.Val2 * nItemNum;
        m_NeedItems[System.Convert.ToUInt32(equipElementSet.Val3)] = equipRankSet.Val3 * nItemNum;
        m_NeedItems[System.Convert.ToUInt32(equipElementSet.Val4)] = equipRankSet.Val4 * nItemNum;
        m_NeedItems[System.Convert.ToUInt32(equipElementSet.Val5)] = equipRankSet.Val5 * nItemNum;

        SetItemUnits();
    }

	protected int m_nIndex;
    /// <summary>
    /// Slots are reused across SetData calls, one per element type minus one.
    /// </summary>
    private List<ItemUnit> m_NeedUnits = new List<ItemUnit>();
    private Dictionary<uint, int> m_NeedItems = new Dictionary<uint, int>();

    void Start() {
        UIEventListener.Get(m_GetElementBtn).onClick = OnGetElementBtn;
    }

    public void OnGetElementBtn(GameObject obj) {
        m_EquipUpdateElementWnd.OnUpdateEquipElement(m_nIndex);
    }

    private EquipUnit m_MainEquip;

    void CreateAndSetMainEquipUnit(DB_EQUIP_DATA equipData) {
        if (m_MainEquip != null) {
            m_MainEquip.ResetData();
        } else {
            m_MainEquip = EquipUnit.Create(m_MainEquipTrans);
            // With the collider off, the preview takes no clicks.
            m_MainEquip.GetComponent<BoxCollider>().enabled = false;
            m_MainEquip.SetActive(true);
        }

        // A fresh record holding only the id, rank and chosen element, so the preview shows that
        // element without touching the player's own equipment record.
        DB_EQUIP_DATA newEquipData = new DB_EQUIP_DATA();
        newEquipData.uEquipID = equipData.uEquipID;
        newEquipData.cRank = equipData.cRank;
        newEquipData.cElement = (byte)m_nIndex;
        m_MainEquip.SetData(newEquipData);
    }

    void CreateItemUnits() {
        // Example: an enum with 6 names gives 5 slots. Existing slots are reused and only cleared
        // of selection. Missing slots are created with a number label scaled by 1.6 and placed
        // below the icon.
        int nCount = System.Enum.GetNames(typeof(DB_EQUIP_DATA.ELEMENT_TYPE)).Count() - 1;
        for (int i = 0 ; i < nCount ; ++i) {
            if (m_NeedUnits.ElementAtOrDefault(i) != null) {
                m_NeedUnits[i].SetMutiCancelSelect();
                continue;
            }
            ItemUnit itemUnit = ItemUnit.Create(m_NeedUnitsGrid.transform);
            itemUnit.transform.localPosition = Vector3.zero;
            itemUnit.transform.localScale = Vector3.one;
            UILabel numLabel = itemUnit.m_Num;
            numLabel.effectStyle = UILabel.Effect.None;
            numLabel.transform.localPosition = new Vector3(0f, -105f, -10f);
            numLabel.transform.localScale = new Vector3(1.6f,1.6f,1f);
            numLabel.SetActive(true);
            m_NeedUnits.Add(itemUnit);
        }
        
        // Makes the grid lay out the slots again.
        m_NeedUnitsGrid.repositionNow = true;
    }

    void SetItemUnits() {
        foreach (ItemUnit ItemUnit in m_NeedUnits) {
            ItemUnit.SetActive(false);
        }
        bool bCanUpdateElement = true;
        int nIndex = 0;
        foreach (var need in m_NeedItems) {
            // Entries past the slot count, and entries with id 0 or amount 0, are skipped. Shown
            // entries fill the slots from the first one with no gaps.
            if (nIndex >= m_NeedUnits.Count) {
                continue;
            }
            if (need.Key == 0 || need.Value == 0) {
                continue;
            }
            TELRELIN.GameData._ITEMDATA_ itemXml = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(System.Convert.ToUInt32(need.Key));
            if (itemXml == null) {
                continue;
            }
            m_NeedUnits[nIndex].SetData(itemXml);
            m_NeedUnits[nIndex].SetRankFrameEffect(0.6f);
            // Only the first owned item record with this id is compared against the need.
            DB_ITEM_DATA item = GData.PlayerParams.m_Items.Values.FirstOrDefault(x => ((_ITEMDATA_)x.ItemData).id == need.Key);
            if (item != null) {
                // Example: owning 3 of a needed 5 shows "3/5" with the count in the shortage
                // colour tag, greys the slot and greys the button.
                if (item.Num >= need.Value) {
                    m_NeedUnits[nIndex].SetNumberLabel("[187F2B]" + item.Num + "[-][071E39]/" + need.Value + "[-]");
                }
                else {
                    m_NeedUnits[nIndex].SetNumberLabel("[D00E1C]" + item.Num + "[-][071E39]/" + need.Value + "[-]");
                    m_NeedUnits[nIndex].m_ItemPic.color = Color.gray ;
                    m_NeedUnits[nIndex].m_FrameBg.color = Color.gray;
                    m_NeedUnits[nIndex].m_ElementBg.color = Color.gray;
                    bCanUpdateElement = false;
                }
            }
            else {
                // An item the player has none of shows a count of 0 and greys the slot.
                m_NeedUnits[nIndex].SetNumberLabel("[D00E1C]0[-][071E39]/" + need.Value + "[-]");
                m_NeedUnits[nIndex].m_ItemPic.color = Color.gray;
                m_NeedUnits[nIndex].m_FrameBg.color = Color.gray;
                m_NeedUnits[nIndex].m_ElementBg.color = Color.gray;
                bCanUpdateElement = false;
            }
            m_NeedUnits[nIndex].SetActive(true);
            m_NeedUnits[nIndex].SetOnClickShowDetail();
            ++nIndex;
        }
        SetBtnColor(bCanUpdateElement);
    }

    public void SetBtnColor(bool flag) {
        // Only the first sprite and label under the button are tinted; the click handler stays
        // assigned either way.
        UISprite bg = m_GetElementBtn.GetComponentInChildren<UISprite>();
        UILabel label = m_GetElementBtn.GetComponentInChildren<UILabel>();
        if (bg != null) {
            bg.color = flag ? Color.white : Color.gray;
        }
        if (label != null) {
            label.color = flag ? Color.white : Color.gray;
        }
    }
}
