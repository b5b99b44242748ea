/*
 * Shows one hero's small figure in the hostel and drives its feeling interaction. SetData stores
 * the hero record and click callback, hides the status icons and runs CreateSD, which builds the
 * figure, hooks it to the walk animation and calls SetStatus. SetStatus shows a speech-bubble icon
 * while the feeling action is still open for that hero today, and otherwise hides it and starts
 * walking. A click runs the callback, then AddFeel, which posts C2M_HeroAddFeel under the same
 * test. PrickHeroUpdate swaps in a new record and re-runs SetStatus, and StopCreateSD clears all
 * state.
 */
using System;
using System.Collections;
using TELRELIN;
using TELRELIN.GameData;
using UnityEngine;
using Object = UnityEngine.Object;

public class HostelHeroSD : MonoBehaviour
{
    /// <summary>
    /// Set by SetData and PrickHeroUpdate and set to null by StopCreateSD. When it is null,
    /// SetStatus hides the icons and AddFeel sends nothing.
    /// </summary>
    public TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA m_DBhero { get; private set; }

    public UISprite m_HeroStatusPic;
    public UISprite m_HeroStatusPicBg;
    public Transform m_HeroSDTrans;
    public SDWalk m_SDMoveAni;
    public HeroEquipAttach m_SmallHeroEquipAttach;

    private Action<HostelHeroSD> m_Click;

    public static HostelHeroSD Create(Transform parent)
    {
        var obj = GData.dataLoadManager.LoadUI<HostelHeroSD>("THSGUIEx/TownMain/HostelHeroSD");
        obj.transform.parent = parent;
        return obj;
    }


    void Start()
    {
        // The listener sits on the whole object and ignores its argument.
        UIEventListener.Get(this.gameObject).onClick = (x) =>
        {
            OnClickSD();
        };
    }

    public void SetData(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA dbHeroData,Action<HostelHeroSD> aClick)
    {
        // A null record leaves the object's active state, data and callback as they were.
        if (dbHeroData == null) return;
        gameObject.SetActive(true);
        m_DBhero = dbHeroData;
        m_Click = aClick;

        // Stopping the animation and hiding the icons first keeps a reused instance from showing
        // the previous hero's state until SetStatus decides again.
        m_SDMoveAni.StopAni();
        m_HeroStatusPicBg.SetActive(false);
        m_HeroStatusPic.SetActive(false);
        StartCoroutine(CreateSD());
    }


    /// <summary>
    /// There is no yield before the yield break, so all of this runs inside the StartCoroutine
    /// call.
    /// </summary>
    IEnumerator CreateSD()
    {
        m_SmallHeroEquipAttach.transform.eulerAngles = Vector3.zero;
        m_SmallHeroEquipAttach.AddHeroSDObj(m_DBhero.heroID, 0, 0, 0);
        m_SmallHeroEquipAttach.SetStay();
        GameMainObject.InitTransform(m_HeroSDTrans.transform, m_SmallHeroEquipAttach.transform, Vector3.zero);

        // The animation must be stopped and given the new attach before SetStatus can call
        // StartAni.
        m_SDMoveAni.StopAni();
        m_SDMoveAni.SetData(m_SmallHeroEquipAttach);
        SetStatus();
        yield break;
    }

    private void SetStatus()
    {
        if (m_DBhero == null)
        {
            m_HeroStatusPicBg.spriteName = string.Empty;
            m_HeroStatusPic.spriteName = string.Empty;
            m_HeroStatusPicBg.SetActive(false);
            m_HeroStatusPic.SetActive(false);
            return;
        }

        //已经摸过 或者 摸满次数
        if (DateTime.Equals(m_DBhero.feeling_time.Date, GData.ServerTime.Date) || m_DBhero.nFeeling >= _GAMEDATA_<uint, _GAMEVAL_>.GetData(51).Val1)
        {
            m_HeroStatusPicBg.spriteName = string.Empty;
            m_HeroStatusPic.spriteName = string.Empty;
            m_HeroStatusPicBg.SetActive(false);
            m_HeroStatusPic.SetActive(false);
            m_SDMoveAni.StartAni();
        }
        else
        {
            m_HeroStatusPicBg.spriteName = "speak";
            m_HeroStatusPic.spriteName = "feelicon_2";
            m_HeroStatusPicBg.SetActive(true);
            m_HeroStatusPic.SetActive(true);
        }
    }

    /// <summary>
    /// The callback always runs. AddFeel then sends only when the bubble condition in SetStatus
    /// holds.
    /// </summary>
    public void OnClickSD()
    {
        if (m_Click != null)
        {
            m_Click(this);
        }
        AddFeel();
    }

    public void AddFeel()
    {
        if (m_DBhero != null)
        {
            //已经摸过 或者 摸满次数
            if (!DateTime.Equals(m_DBhero.feeling_time.Date, GData.ServerTime.Date) &&
                m_DBhero.nFeeling < _GAMEDATA_<uint, _GAMEVAL_>.GetData(51).Val1)
            {
                var msg = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_HeroAddFeel();
                msg.bAddFeelType = 1;
                msg.lHeroUID = m_DBhero.lUniqueID;
                MainScreenControll.g_Instance.PostPacket(msg);
            }
        }
    }

    /// <summary>
    /// There is no null check here. A null record makes SetStatus hide both icons.
    /// </summary>
    public void PrickHeroUpdate(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA updateHero)
    {
        m_DBhero = updateHero;
        SetStatus();
    }

    public void ShowAddValue(int nValue)
    {
        var addValue = AddValue.Create(Hostel.g_Instance.transform, this.transform.position);
        // Example: nValue 5 gives "+5". It moves from its start to 100 higher with a random x
        // offset in [-50, 50], both at z -410.
        addValue.Initialize("+" + nValue, addValue.transform.localPosition + new Vector3(0, 0, -410),
            addValue.transform.localPosition + new Vector3(UnityEngine.Random.Range(-50f, 50f), 100, -410));
    }

    public void StopCreateSD()
    {
        // Stopping the coroutines and clearing the data and callback means later clicks and
        // AddFeel do nothing until SetData is called again.
        StopAllCoroutines();
        m_DBhero = null;
        m_Click = null;
        m_SDMoveAni.StopAni();
        m_HeroStatusPicBg.SetActive(false);
        m_HeroStatusPic.SetActive(false);
    }
}
