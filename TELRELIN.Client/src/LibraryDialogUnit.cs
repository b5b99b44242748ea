/*
 * Renders one entry in a library list, in one of two modes. In one mode it holds a DB dialog
 * record and opens that dialog when clicked. In the other it holds a map area record and passes
 * itself to a caller-supplied callback. Each SetData overload clears the other mode's field, so
 * the click handler normally runs only one branch. Start hooks the click on this GameObject.
 */
using System;
using System.Linq;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using GameData = TELRELIN.GameData;
using HeroData = TELRELIN.GameData._HERODATA_;
using ItemData = TELRELIN.GameData._ITEMDATA_;
using DialogData = TELRELIN.GameData._DIALOG_;
using MapAreaData = TELRELIN.GameData._MAPAREADATA_;
using EventBookData = TELRELIN.GameData._EVENTBOOK_;
using TELRELIN.CommonFunction;


public class LibraryDialogUnit : UnityEngine.MonoBehaviour
{
    DB_DIALOG_DATA m_DialogData = null;
    public DB_DIALOG_DATA m_DBDialogData
    {
        get { return m_DialogData; }
    }

    MapAreaData m_MapAreaXml = null;
    public MapAreaData MapAreaXml
    {
        get { return m_MapAreaXml; }
    }

    Action<LibraryDialogUnit> m_UnitAction = null;

    public UILabel m_DialogTitle;

    void Start ()
    {
        UIEventListener.Get(gameObject).onClick = OnClickLibraryUnit;
	}

    public void SetData(DB_DIALOG_DATA dbDialogData)
    {
        // If the dialog ID yields no entries, the method returns before touching any field, so the
        // entry keeps its previous data and title.
        var dialogXmls = DialogData.GetDialogs(dbDialogData.unXmlID);
        if (dialogXmls.Count == 0) return;

        var dialogXml = dialogXmls.FirstOrDefault();
        if (dialogXml == null) return;

        // Clearing the map area makes OnClickLibraryUnit take only the dialog branch, even when
        // this entry was earlier set up as a map area.
        m_MapAreaXml = null;
        m_DialogData = dbDialogData;
        m_DialogTitle.text = dialogXml.pTitle;
    }

    public void SetData(MapAreaData mapAreaXml, Action<LibraryDialogUnit> action)
    {
        // A null area hides the entry and leaves the stored fields and callback unchanged.
        if (mapAreaXml == null)
        {
            gameObject.SetActive(false);
            return;
        }
        m_DialogData = null;
        m_UnitAction = action;
        m_MapAreaXml = mapAreaXml;
        m_DialogTitle.text = m_MapAreaXml.pName;
    }

    void OnClickLibraryUnit(UnityEngine.GameObject obj)
    {
        // Neither branch runs when no SetData call has succeeded.
        if (m_DialogData != null)
        {
            CreateDialogWindow();
        }
        if (m_MapAreaXml != null)
        {
            OpenDialogUnit();
        }
    }

    void CreateDialogWindow()
    {
        if (m_DialogData != null)
        {
            DialogWnd.Create(m_DialogData.unXmlID, BackDialog);
        }

        // Dialog ID 1 is special-cased: the dialog window just created is hidden, and a tutorial
        // is shown in front of it at z = -500. Its ShowAmin coroutine runs on this component, so
        // it stops if this entry is destroyed or deactivated.
        if (DialogWnd.g_Instance != null)
        {
            if (m_DialogData.unXmlID == 1)
            {
                DialogWnd.g_Instance.SetActive(false);
                var tutoria = DialogTutoria.Create(MainScreenControll.g_Instance.transform);
                tutoria.transform.localPosition = new UnityEngine.Vector3(0, 0, -500);
                StartCoroutine(tutoria.ShowAmin());
            }
        }
    }

    /// <summary>
    /// Passed to DialogWnd.Create as the close callback. It re-enables entries 6 and 7 of
    /// m_DisAbleObj, so that array needs at least eight elements.
    /// </summary>
    void BackDialog()
    {
        MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
        MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
    }

    void OpenDialogUnit()
    {
        if (m_MapAreaXml == null)
            return;

        if (m_UnitAction != null)
        {
            // The callback receives this entry, so it can read MapAreaXml from it.
            m_UnitAction(this);
        }
    }
}
