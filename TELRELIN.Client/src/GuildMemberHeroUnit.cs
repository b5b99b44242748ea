/*
 * One slot in a guild member's hero list: SetData puts a hero unit and up to two equipment units
 * onto their own anchor transforms, and skips any argument that is null.
 */
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class GuildMemberHeroUnit : MonoBehaviour
{
    public Transform m_HeroUnitTransform;
    public Transform m_EquipUnit_1Transform;
    public Transform m_EquipUnit_2Transform;


    public static GuildMemberHeroUnit Create(Transform parentTransform)
    {
        var _guildMemberHeroUnit = GData.dataLoadManager.LoadUI<GuildMemberHeroUnit>("THSGUIEx/GuildMain/GuildMemberHeroUnit");
        _guildMemberHeroUnit.transform.SetParent(parentTransform);
        _guildMemberHeroUnit.transform.localPosition = Vector3.zero;

        return _guildMemberHeroUnit;
    }

    /// <summary>
    /// SetData adds new child units on each call and never clears the anchors.
    /// </summary>
    public void SetData(DB_HERO_DATA dbHeroData, DB_EQUIP_DATA dbEquipData_1, DB_EQUIP_DATA dbEquipData_2)
    {
        if (dbHeroData != null)
        {
            var _heroUnit = HeroUnit.Create(m_HeroUnitTransform);
            // The position is reset after Create so the unit sits exactly on its anchor.
            _heroUnit.transform.localPosition = Vector3.zero;
            _heroUnit.SetData(dbHeroData, false);
        }

        if (dbEquipData_1 != null)
        {
            var _equipUnit = EquipUnit.Create(m_EquipUnit_1Transform);
            _equipUnit.transform.localPosition = Vector3.zero;
            _equipUnit.SetData(dbEquipData_1);
			_equipUnit.ShowHolder (false);
			_equipUnit.SetProfession (false);
        }

        // The second equipment slot works like the first but uses its own anchor. Missing
        // equipment leaves that anchor empty.
        if (dbEquipData_2 != null)
        {
            var _equipUnit = EquipUnit.Create(m_EquipUnit_2Transform);
            _equipUnit.transform.localPosition = Vector3.zero;
            _equipUnit.SetData(dbEquipData_2);
			_equipUnit.ShowHolder (false);
			_equipUnit.SetProfession (false);
        }
    }
}
