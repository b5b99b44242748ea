/*
 * Shows one PVP team as a row of hero portraits with an index badge. SetData keeps the given hero
 * list and index, then CreateHeroUnit fills the slots from pooled HeroUnits. An empty list
 * destroys the object instead.
 */
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class PVPTeamUnit : MonoBehaviour
{
	public UISprite m_SpriteBG;

	public Transform[] m_UnitTrans;

	public UISprite m_SpriteIndex;

	private List<DB_HERO_DATA> m_DBHeros = new List<DB_HERO_DATA>();

	private List<HeroUnit> m_HeroUnits = new List<HeroUnit>();

	private int m_TeamIndex;

	/// <summary>
	/// Returns the list object passed to SetData itself, not a copy.
	/// </summary>
	public List<DB_HERO_DATA> HeroDatas => m_DBHeros;

	public int TeamIndex => m_TeamIndex;

	public static PVPTeamUnit Create(Transform tParent)
	{
		PVPTeamUnit pVPTeamUnit = GData.dataLoadManager.LoadUI<PVPTeamUnit>("THSGUIEx/PVPWnd/PVPTeamUnit");
		GameMainObject.InitTransform(tParent, pVPTeamUnit.transform);
		pVPTeamUnit.transform.localPosition = Vector3.zero;
		return pVPTeamUnit;
	}

	public void SetData(int index, List<DB_HERO_DATA> datas)
	{
		if (datas.Count == 0)
		{
			Object.Destroy(base.gameObject);
			return;
		}
		m_DBHeros.Clear();
		m_DBHeros = datas;
		m_TeamIndex = index;
		CreateHeroUnit();
		// The badge sprite is numbered from 35 for team 1, so team 2 uses "PVP036".
		m_SpriteIndex.spriteName = "PVP0" + (35 + (m_TeamIndex - 1));
		m_SpriteIndex.MakePixelPerfect();
	}

	/// <summary>
	/// Hides the pooled portraits first, then each hero with a nonzero unique id fills the next
	/// free slot, so skipped entries leave no gaps. Example: heroes [A, empty, B] put A in slot 0
	/// and B in slot 1, with no visible portrait in slot 2.
	/// </summary>
	private void CreateHeroUnit()
	{
		foreach (HeroUnit m_HeroUnit in m_HeroUnits)
		{
			UnityEngineExtension.SetActive(m_HeroUnit, false);
		}
		int num = 0;
		for (int i = 0; i < m_UnitTrans.Length; i++)
		{
			DB_HERO_DATA dB_HERO_DATA = m_DBHeros.ElementAtOrDefault(i);
			if (dB_HERO_DATA == null || dB_HERO_DATA.lUniqueID == 0L)
			{
				continue;
			}
			// A portrait is created under its slot only the first time that slot is used, and
			// reused afterwards.
			HeroUnit heroUnit = m_HeroUnits.ElementAtOrDefault(num);
			if (heroUnit == null)
			{
				heroUnit = HeroUnit.Create(m_UnitTrans[num]);
				heroUnit.transform.localPosition = Vector3.zero;
				m_HeroUnits.Add(heroUnit);
			}
			UnityEngineExtension.SetActive(heroUnit, true);
			heroUnit.SetData(dB_HERO_DATA);
			heroUnit.SetRankFrameEffect(0.8f);
			heroUnit.GetComponent<BoxCollider>().enabled = false;
			num++;
		}
	}
}
