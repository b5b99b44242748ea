using UnityEngine;
using TELRELIN.GameData;

/// <summary>
/// One line of the dialog log: speaker and text, named and worded as DialogWnd shows the line.
/// </summary>
public class DialogLogUnit : MonoBehaviour
{
    public UILabel m_Name;
    public UILabel m_Talk;

    public void SetData(_DIALOG_ data)
    {
        // The player's own lines carry the player's name; "{0}" in a line is the player's name too.
        m_Name.text = data.cHeroType == _DIALOG_.HeroType.PLAYER ? GData.PlayerParams.m_pName : data.pName;
        m_Talk.text = data.pTalk.IndexOf("{0}") >= 0 ? string.Format(data.pTalk, GData.PlayerParams.m_pName) : data.pTalk;
    }
}
