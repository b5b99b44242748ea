/*
 * Shows the three equipment variants of one equip template, using sprite variants 4, 5 and 6 from
 * its atlas. Each icon starts gray and is un-grayed when the player's collected record for this
 * equip lists rank 3, 4 or 5 respectively. An icon whose sprite name parses as an unsigned number
 * gets a click that builds equip data with WholeHero.CreateEquip from that number and its variant
 * byte, then passes it to m_ClickFunc.
 */
using System;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using GameData = TELRELIN.GameData;
using HeroData = TELRELIN.GameData._HERODATA_;
using ItemData = TELRELIN.GameData._ITEMDATA_;
using DialogData = TELRELIN.GameData._DIALOG_;
using MapAreaData = TELRELIN.GameData._MAPAREADATA_;
using EventBookData = TELRELIN.GameData._EVENTBOOK_;
using TELRELIN.CommonFunction;

public class LibraryWeaponUnit : UnityEngine.MonoBehaviour
{

    [UnityEngine.HideInInspector]
    public delegate void Click(DB_EQUIP_DATA DBEquipData);

    public UISprite m_Weapon1Icon;
    public UISprite m_Weapon2Icon;
    public UISprite m_Weapon3Icon;

    public UnityEngine.GameObject m_Weapon1obj;
    public UnityEngine.GameObject m_Weapon2obj;
    public UnityEngine.GameObject m_Weapon3obj;

    [UnityEngine.HideInInspector]
    public Click m_ClickFunc = null;

    public void SetData(GameData._EQUIPDATA_ equipData, Click click)
    {
        if (equipData == null)
            return;

        // The collected record is read by this template's ID before any icon changes.
        var collectEquipData = GData.PlayerParams.m_CollectEquipDataS[equipData.id];
        
        // Graying all three on every call stops a reused entry from keeping ranks unlocked by
        // earlier data.
        m_Weapon1Icon.IsGray = true;
        m_Weapon2Icon.IsGray = true;
        m_Weapon3Icon.IsGray = true;

        m_ClickFunc = click;


        m_Weapon1Icon.atlas = GData.dataLoadManager.LoadAtlas(equipData.pAtlas, false);
        m_Weapon1Icon.spriteName = equipData.GetEquipSpriteName((byte)4);

        // The sprite name doubles as the equip ID. For example, "1203" yields a click that creates
        // equip 1203 with variant 4. A non-numeric name attaches no handler, so any handler set
        // earlier stays.
        uint xid1 = 0;
        if (UInt32.TryParse(m_Weapon1Icon.spriteName, out xid1))
        {
            UIEventListener.Get(m_Weapon1Icon.gameObject).onClick = (go) =>
            {
                OnClick(WholeHero.CreateEquip(xid1, (byte)4, 0));

            };
        }

        m_Weapon2Icon.atlas = GData.dataLoadManager.LoadAtlas(equipData.pAtlas, false);
        m_Weapon2Icon.spriteName = equipData.GetEquipSpriteName((byte)5);

        uint xid2 = 0;
        if (UInt32.TryParse(m_Weapon2Icon.spriteName, out xid2))
        {
            UIEventListener.Get(m_Weapon2Icon.gameObject).onClick = (go) =>
            {
                OnClick(WholeHero.CreateEquip(xid2, (byte)5, 0));

            };
        }

        m_Weapon3Icon.atlas = GData.dataLoadManager.LoadAtlas(equipData.pAtlas, false);
        m_Weapon3Icon.spriteName = equipData.GetEquipSpriteName((byte)6);

        uint xid3 = 0;
        if (UInt32.TryParse(m_Weapon3Icon.spriteName, out xid3))
        {
            UIEventListener.Get(m_Weapon3Icon.gameObject).onClick = (go) =>
            {
                OnClick(WholeHero.CreateEquip(xid3, (byte)6, 0));

            };
        }

        // Rank 3 unlocks the first icon, rank 4 the second and rank 5 the third. Other ranks
        // change nothing, and duplicate ranks are harmless.
        foreach (var rank in collectEquipData.cHaveRankS)
        {
            if (rank == 3)
            {
                m_Weapon1Icon.IsGray = false;
            }
            else if (rank == 4)
            {
                m_Weapon2Icon.IsGray = false;
            }
            else if (rank == 5)
            {
                m_Weapon3Icon.IsGray = false;
            }
        }
    }

    void OnClick(DB_EQUIP_DATA data)
    {
        // Clicks do nothing when no callback was given.
        if (m_ClickFunc != null)
        {
            m_ClickFunc(data);
        }
    }

}
