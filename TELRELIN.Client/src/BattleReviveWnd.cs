/*
 * Revive prompt window. On each enable it shows the sum of GetPoint and GetFreePoint, and its OK
 * and Cancel buttons invoke whichever callbacks the owner has assigned.
 */
using TELRELIN.GameData;
using UnityEngine;

public class BattleReviveWnd : MonoBehaviour
{
    public UILabel m_CurrMoney;
    public GameObject m_BtnOK;
    public GameObject m_BtnCancel;
    internal System.Action OnClickOK;
    internal System.Action OnClickCancel;

    void Start()
    {
        // The callbacks are read at click time, so the owner may set them after Start, but both
        // must be assigned before a click.
        UIEventListener.Get(m_BtnOK).onClick = (go) => OnClickOK();
        UIEventListener.Get(m_BtnCancel).onClick = (go) => OnClickCancel();
    }

    void OnEnable()
    {
        m_CurrMoney.text = GData.GetValueToString(GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint());
    }

}
