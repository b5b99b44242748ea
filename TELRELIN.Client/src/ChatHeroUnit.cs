/*
 * Builds a chat-window card for one hero. Create loads the prefab, parents it under the given
 * transform and shows it. SetData then fills in the name and rank stars and hands off to
 * MakeHeroSD, which attaches the hero model with its equipment under m_HeroSDTrans. Create must
 * run before SetData.
 */
using UnityEngine;

public class ChatHeroUnit : MonoBehaviour 
{
	public Transform m_HeroSDTrans;
	public UILabel m_HeroName;
	public UISprite[] m_Rank;

	public HeroEquipAttach m_HeroEquipAttachObj;

	public static ChatHeroUnit Create(Transform tParent)
	{
		ChatHeroUnit chatHeroUnit = GData.dataLoadManager.LoadUI<ChatHeroUnit>("THSGUIEx/ChatWnd/ChatHeroUnit", true);
		GameMainObject.InitTransform(tParent, chatHeroUnit.transform, null);
		chatHeroUnit.SetActive(true);

		return chatHeroUnit;
	}

	public void SetData(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA hero, TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA equip)
	{
		if (hero == null)
			return;
		var heroData = TELRELIN.GameData._HERODATA_.GetData(hero.heroID);
		if (heroData == null)
			return;

		m_HeroName.text = heroData.pName;

		// Lights the first hero.rank stars. For example, rank 2 with five sprites shows indexes 0
		// and 1 and hides the rest.
		for (int i = 0; i < m_Rank.Length; i++)
		{
			m_Rank[i].SetActive(i < hero.rank);
		}

		MakeHeroSD(hero, equip);
	}

	void MakeHeroSD(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA hero, TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA equip)
	{
		// The zero defaults are passed on when there is no equipment or its table entry is
		// missing, so the hero still appears without gear.
		uint equipid = 0;
		byte phase = 0;
		long lUniqueID = 0;
		if (equip != null)
		{
			var equipdata = TELRELIN.GameData._EQUIPDATA_.GetData(equip.uEquipID);
			if (equipdata != null)
			{
				equipid = equipdata.id;
				phase = equip.cElement;
				lUniqueID = equip.lUniqueID;
			}
		}

		m_HeroEquipAttachObj.AddHeroSDObj(hero.heroID, equipid, phase, lUniqueID);
		m_HeroEquipAttachObj.SetStay();
		
		NGUITools.SetLayer(m_HeroEquipAttachObj.gameObject, LayerMask.NameToLayer("Main"));
		
		// Places the model 60 units below its anchor point.
		GameMainObject.InitTransform( m_HeroSDTrans,  m_HeroEquipAttachObj.transform, new Vector3(0f, -60f, 0f) );
	}

}
