/*
 * Binds AI configuration data to a battle hero; SetBattleAI also starts the AI cooldown fAICD at
 * the configured interval, so aiData must not be null.
 */
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.Battle
{
	public class BattleAI
	{
		public TELRELIN.GameData._AIDATA_ m_AIData = null;
		public BattleHero m_BattleHero = null;
		public float fAICD;

		public BattleAI()
		{
		}

		public BattleAI(int seed)
		{
		}

		public void SetBattleAI(TELRELIN.GameData._AIDATA_ aiData, BattleHero battleHero)
		{
			m_AIData = aiData;
			m_BattleHero = battleHero;

			fAICD = m_AIData.fInterval;
		}
	}
}
