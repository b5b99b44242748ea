/*
 * Badge picker for guild editing. Initialize creates one badge unit per badge allowed at the
 * guild's current level, dims them all, and highlights the unit matching the guild's current
 * badge. Clicking a unit makes it the only full-alpha selection. Confirm passes the selected
 * sprite name to the open GuildEditWnd, and confirm and the background mask both destroy the
 * window.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using TELRELIN;
using TELRELIN.GameData;

public class GuildSelectBadgeWnd : MonoBehaviour
{
    public GameObject m_Mask;
    public UIGrid m_GuildBadgeUnitsGrid;
    public GameObject m_ConfirmButton;

    private GuildBadgeUnit m_SelectGuildBadgeUnit;
    /// <summary>
    /// Keeps every created badge unit so a click can dim all of them before highlighting one.
    /// </summary>
    private List<GuildBadgeUnit> GuildBadgeUnitList = new List<GuildBadgeUnit>();

    private void Initialize()
    {
        var dbGuildData = GData.PlayerParams.m_DbGuildData;

        if(dbGuildData != null)
        {
            // The badge count comes from the guild data row for the level derived from guild
            // experience. For example, a badgeNmber of 3 creates units named 0001, 0002 and 0003.
            // Without guild data no units are made, but the mask and confirm handlers are still
            // wired.
            var guildData = _GAMEDATA_<UInt32, _GUILD_DATA_>.GetData((UInt32)_EXPDATA_.g_GuildEXP.FindLevel(dbGuildData.experience));

            if(guildData != null)
            {
                for (int i = 1; i <= guildData.badgeNmber; i++)
                {
                    GuildBadgeUnit guildBadgeUnit = GuildBadgeUnit.Create(m_GuildBadgeUnitsGrid.transform);
                    guildBadgeUnit.SetData(i.ToString("0000"));
                    guildBadgeUnit.SetAlpha(0.5f);
                    UIEventListener.Get(guildBadgeUnit.gameObject).onClick = OnClickGuildBadgeUnit;
                    GuildBadgeUnitList.Add(guildBadgeUnit);
                }

                m_GuildBadgeUnitsGrid.Reposition();

                if(GuildBadgeUnitList.Any())
                {
                    // Pre-selects the unit whose m_Badge sprite name equals the guild's stored
                    // badgeIconName. With no match, nothing is selected and every unit stays
                    // dimmed.
                    var data = GuildBadgeUnitList.Find((x) => { return x.m_Badge.spriteName == dbGuildData.badgeIconName; });

                    if(data != null)
                    {
                        m_SelectGuildBadgeUnit = data;
                        m_SelectGuildBadgeUnit.SetAlpha(1f);
                    }
                }
            }
        }

        UIEventListener.Get(m_Mask).onClick = (x) =>
        {
            OnClickMask();
        };

        UIEventListener.Get(m_ConfirmButton).onClick = (x) =>
        {
            OnClickConfirmButton();
        };
    }

    public static GuildSelectBadgeWnd Create()
    {
        if (GuildMain.g_Instance != null)
        {
            GuildSelectBadgeWnd guildSelectBadgeWnd = GData.dataLoadManager.LoadUI<GuildSelectBadgeWnd>("THSGUIEx/GuildMain/GuildSelectBadgeWnd", true);
            guildSelectBadgeWnd.transform.SetParent(GuildMain.g_Instance.transform);
            guildSelectBadgeWnd.transform.localPosition = new Vector3(0f, 0f, -1200f);
            guildSelectBadgeWnd.Initialize();
            return guildSelectBadgeWnd;
        }

        // Returns null when GuildMain is absent, so callers must check the result.
        return null;
    }

    private void OnClickGuildBadgeUnit(GameObject obj)
    {
        // Clicks from objects without a GuildBadgeUnit are ignored, and the current selection is
        // kept.
        GuildBadgeUnit guildBadgeUnit = obj.GetComponent<GuildBadgeUnit>();

        if(guildBadgeUnit != null)
        {
            foreach (GuildBadgeUnit item in GuildBadgeUnitList)
                item.SetAlpha(0.5f);

            m_SelectGuildBadgeUnit = guildBadgeUnit;
            m_SelectGuildBadgeUnit.SetAlpha(1f);
        }
    }

    private void OnClickMask()
    {
        Close();
    }

    /// <summary>
    /// If nothing was selected, the edit window keeps its badge and the window just closes.
    /// </summary>
    private void OnClickConfirmButton()
    {
        if (GuildEditWnd.g_Instance != null && m_SelectGuildBadgeUnit != null)
            GuildEditWnd.g_Instance.SetBadgeUnit(m_SelectGuildBadgeUnit.m_Badge.spriteName);

        Close();
    }

    private void Close()
    {
        // Destroys only this object. No static reference is kept, so each Create makes a separate
        // window.
        Destroy(gameObject);
    }
}
