using UnityEngine;
using TELRELIN.GameData;

/// <summary>
/// One line of the dialog log: speaker and text.
/// </summary>
public class DialogLogUnit : MonoBehaviour
{
    public UILabel m_Name;
    public UILabel m_Talk;

    public void SetData(_DIALOG_ data)
    {
        m_Name.text = data.pName;
        m_Talk.text = data.pTalk;
    }
}
