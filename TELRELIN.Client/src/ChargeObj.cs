/*
 * Fills one purchase entry in the charge list from an _IABDATA_ record and reports a buy-button
 * click back to its owner through a callback. SetChargeObj must run first: it stores the record
 * and the callback, fills the labels according to whether the record grants points or an item, and
 * only then wires the button, so ClickBuyBtn passes back exactly the record it was given.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Text;
using UnityEngine;

public class ChargeObj : MonoBehaviour
{
    public UISprite m_ItemPic;

    public GameObject m_BuyBtn;

    public UILabel m_nameLabel;

    public UILabel m_CountLabel;

    public UILabel m_CoinNum;

    public UISprite m_SPSprite;

    public UILabel m_SPCount;

    public UILabel m_PayLabel;

    public UILabel m_FreeLabel;

    public ChargeObj.ChargeObjDelegate m_ChargeObjDelegate;

    private _IABDATA_ m_IabData;

    public void SetChargeObj(_IABDATA_ aIabData, ChargeObj.ChargeObjDelegate cFunc)
    {
        // A null record or callback returns before anything is stored or wired, which leaves the
        // buy button without a click handler.
        if (aIabData == null || cFunc == null)
        {
            return;
        }
        this.m_IabData = aIabData;
        this.m_ChargeObjDelegate = cFunc;
        // Prices get a yen sign only when the game language is Japanese, and a dollar sign
        // otherwise.
        string text = (GData.gameMainObject.g_LanguageType == GData.LanguageType.Japanese) ? "￥" : "$";
        if (aIabData.getType == _IABDATA_.GetType.GetPoint)
        {
            this.m_ItemPic.spriteName = aIabData.nIcon;
            this.m_nameLabel.text = this.m_IabData.pName;
            // The shown count is the paid plus the free amount: with nParam1 100 and nParam2 20
            // the count label shows 120, while the pay and free labels show 100 and 20 separately.
            int num = this.m_IabData.nParam1 + this.m_IabData.nParam2;
            this.m_CountLabel.text = string.Format(_STRINGDATA_.GetString(3512U), num);
            this.m_CoinNum.text = text + this.m_IabData.nPrice.ToString();
            this.m_CountLabel.transform.localPosition = new Vector3(200f, 36f, -11f);
            this.m_PayLabel.text = string.Format(_STRINGDATA_.GetString(349U), this.m_IabData.nParam1);
            this.m_FreeLabel.text = string.Format(_STRINGDATA_.GetString(350U), this.m_IabData.nParam2);
            DB_ACTIVITY_DATA db_ACTIVITY_DATA = GData.PlayerParams.m_Activities.Find((DB_ACTIVITY_DATA r) => r.type == 27);
            // While an active activity of type 27 exists, the normal count is greyed and moved
            // aside and a second label shows twice the total, e.g. 240 for 120. Otherwise that
            // extra sprite and label are hidden.
            if (db_ACTIVITY_DATA != null && db_ACTIVITY_DATA.IsActive(GData.ServerTime))
            {
                this.m_CountLabel.color = Color.gray;
                this.m_CountLabel.transform.localPosition = new Vector3(160f, 28f, -11f);
                this.m_SPCount.text = string.Format(_STRINGDATA_.GetString(3512U), num * 2, string.Empty);
                this.m_CoinNum.text = text + this.m_IabData.nPrice.ToString();
                UnityEngineExtension.SetActive(this.m_SPSprite, true);
                UnityEngineExtension.SetActive(this.m_SPCount, true);
            }
            else
            {
                UnityEngineExtension.SetActive(this.m_SPSprite, false);
                UnityEngineExtension.SetActive(this.m_SPCount, false);
            }
        }
        else if (aIabData.getType == _IABDATA_.GetType.GetItem)
        {
            _ITEMDATA_ data = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)aIabData.nParam1);
            this.m_ItemPic.spriteName = aIabData.nIcon;
            this.m_nameLabel.text = data.pName;
            // Items of cType 19 are read as boxes: the first uParam1 entry is the box id, and the
            // label lists the names of the items in that box.
            if (data.cType == 19)
            {
                this.m_CountLabel.text = data.pName;
                _OPENBOX_ boxData = _GAMEDATA_<uint, _OPENBOX_>.GetData(data.uParam1[0]);
                string itemNames = string.Empty;
                foreach (uint id in boxData.nItemIds)
                {
                    _ITEMDATA_ itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(id);
                    if (itemData != null)
                    {
                        // The separator depends on the box cType: 1 gives "A and B", 2 gives "A or
                        // B or C", and any other value joins the names with nothing between them.
                        // Ids with no item record are skipped.
                        if (itemNames != string.Empty)
                        {
                            if (boxData.cType == 1)
                            {
                                itemNames += " and ";
                            }
                            else if (boxData.cType == 2)
                            {
                                itemNames += " or ";
                            }
                        }
                        itemNames += itemData.pName;
                    }
                }
                this.m_CountLabel.text = itemNames;
            }
            else
            {
                this.m_CountLabel.text = data.pName;
            }
        }
        UIEventListener.Get(this.m_BuyBtn).onClick = new UIEventListener.VoidDelegate(this.ClickBuyBtn);
    }

    public void ClickBuyBtn(GameObject obj)
    {
        // Hands the stored record back to whoever set this entry up.
        this.m_ChargeObjDelegate(this.m_IabData);
    }

    /// <summary>
    /// Callback that receives the record of the clicked entry.
    /// </summary>
    public delegate void ChargeObjDelegate(_IABDATA_ iabData);
}
