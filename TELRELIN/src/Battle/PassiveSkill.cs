/*
 * Holds a hero's passive modifiers and converts them to and from the BattleSendPassive message.
 * Scales start at 1 and flat values at 0, so a fresh PassiveEffect holds neutral multipliers and
 * no additions. Extra conditional effects live in a list of PassiveSpecialEffect.
 * CreateBattleSendPassive and SetPassiveEffect use the same fixed array slots (attack, defence,
 * then fire, water, electrical, light and dark), so both must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.Battle
{
	public class PassiveEffect
	{
		/// <summary>
		/// Not carried in BattleSendPassive; SetPassiveEffect leaves it as it is.
		/// </summary>
		public float m_AddMaxHpScale = 1.0f;
		public float m_AddAtkScale = 1.0f;
		public int m_AddAtkValue = 0;
		public float m_AddDefScale = 1.0f;
		public int m_AddDefValue = 0;
		public float m_FireLHScale = 1.0f;
		public int m_FireLHValue = 0;
		public float m_WaterLHScale = 1.0f;
		public int m_WaterLHValue = 0;
		public float m_ElectricalLHScale = 1.0f;
		public int m_ElectricalLHValue = 0;
		public float m_LightLHScale = 1.0f;
		public int m_LightLHValue = 0;
		public float m_DarkLHScale = 1.0f;
		public int m_DarkLHValue = 0;
		/// <summary>
		/// Wave heal amounts start at 0 rather than 1.
		/// </summary>
		public float m_WaveAddSelfHpScale = 0.0f;
		public int m_WaveAddSelfHpValue = 0;
        public float m_WaveAddAllHpScale = 0.0f;
		public int m_WaveAddAllHpValue = 0;
        public float m_WaveAddLowHpScale = 0.0f;
		public int m_WaveAddLowHpValue = 0;
		/// <summary>
		/// The explode fields are likewise not carried in the message.
		/// </summary>
		public float m_ExplodeTime = 0.0f;
		public float m_ExplodeScale = 0.0f;
		public int m_ExplodeValue = 0;
		public int m_ExplodeDis = 0;
		// 特殊被动参数集
		public List<PassiveSpecialEffect> m_PassiveSpecialEffect = new List<PassiveSpecialEffect>();

		public BattleSendPassive CreateBattleSendPassive()
		{
			BattleSendPassive cBS = new BattleSendPassive();
			// Writes by index, so the message's aAddScale and aAddValue must already have 7 slots
			// and the wave arrays 3.
			cBS.aAddScale[0] = m_AddAtkScale;
			cBS.aAddScale[1] = m_AddDefScale;
			cBS.aAddScale[2] = m_FireLHScale;
			cBS.aAddScale[3] = m_WaterLHScale;
			cBS.aAddScale[4] = m_ElectricalLHScale;
			cBS.aAddScale[5] = m_LightLHScale;
			cBS.aAddScale[6] = m_DarkLHScale;
			cBS.aAddValue[0] = m_AddAtkValue;
			cBS.aAddValue[1] = m_AddDefValue;
			cBS.aAddValue[2] = m_FireLHValue;
			cBS.aAddValue[3] = m_WaterLHValue;
			cBS.aAddValue[4] = m_ElectricalLHValue;
			cBS.aAddValue[5] = m_LightLHValue;
			cBS.aAddValue[6] = m_DarkLHValue;
			cBS.aWaveAddScale[0] = m_WaveAddSelfHpScale;
			cBS.aWaveAddScale[1] = m_WaveAddAllHpScale;
			cBS.aWaveAddScale[2] = m_WaveAddLowHpScale;
			cBS.aWaveAddValue[0] = m_WaveAddSelfHpValue;
			cBS.aWaveAddValue[1] = m_WaveAddAllHpValue;
			cBS.aWaveAddValue[2] = m_WaveAddLowHpValue;
			// Each special effect is copied field by field, and its Type is sent as a byte.
			List<BattleSendPassiveSpecial> aCBSPS = new List<BattleSendPassiveSpecial>();
			foreach (PassiveSpecialEffect cPSE in m_PassiveSpecialEffect)
			{
				BattleSendPassiveSpecial cBSPS = new BattleSendPassiveSpecial();
				cBSPS.bIsOver = cPSE.bIsOver;
				cBSPS.cCondition = (byte)cPSE.cCondition;
				cBSPS.fEffectScale = cPSE.fEffectScale;
				cBSPS.iEffectValue = cPSE.iEffectValue;
				cBSPS.iConditionValue = cPSE.iConditionValue;
				aCBSPS.Add(cBSPS);
			}
			cBS.aSpecialEffect = aCBSPS.ToArray();
			return cBS;
		}

		public void SetPassiveEffect(BattleSendPassive cBattleSendPassive)
		{
			// Reads back the same slots CreateBattleSendPassive writes; aSpecialEffect must not be
			// null for the loop below.
			m_AddAtkScale = cBattleSendPassive.aAddScale[0];
			m_AddDefScale = cBattleSendPassive.aAddScale[1];
			m_FireLHScale = cBattleSendPassive.aAddScale[2];
			m_WaterLHScale = cBattleSendPassive.aAddScale[3];
			m_ElectricalLHScale = cBattleSendPassive.aAddScale[4];
			m_LightLHScale = cBattleSendPassive.aAddScale[5];
			m_DarkLHScale = cBattleSendPassive.aAddScale[6];
			m_AddAtkValue = cBattleSendPassive.aAddValue[0];
			m_AddDefValue = cBattleSendPassive.aAddValue[1];
			m_FireLHValue = cBattleSendPassive.aAddValue[2];
			m_WaterLHValue = cBattleSendPassive.aAddValue[3];
			m_ElectricalLHValue = cBattleSendPassive.aAddValue[4];
			m_LightLHValue = cBattleSendPassive.aAddValue[5];
			m_DarkLHValue = cBattleSendPassive.aAddValue[6];
			m_WaveAddSelfHpScale = cBattleSendPassive.aWaveAddScale[0];
			m_WaveAddAllHpScale = cBattleSendPassive.aWaveAddScale[1];
			m_WaveAddLowHpScale = cBattleSendPassive.aWaveAddScale[2];
			m_WaveAddSelfHpValue = cBattleSendPassive.aWaveAddValue[0];
			m_WaveAddAllHpValue = cBattleSendPassive.aWaveAddValue[1];
			m_WaveAddLowHpValue = cBattleSendPassive.aWaveAddValue[2];
			// Special effects are replaced, not appended; a byte with no matching Type still casts
			// to an unnamed enum value.
			m_PassiveSpecialEffect.Clear();
			foreach (BattleSendPassiveSpecial cBSPS in cBattleSendPassive.aSpecialEffect)
			{
				PassiveSpecialEffect cPSE = new PassiveSpecialEffect();
				cPSE.bIsOver = cBSPS.bIsOver;
				cPSE.cCondition = (PassiveSpecialEffect.Type)cBSPS.cCondition;
				cPSE.fEffectScale = cBSPS.fEffectScale;
				cPSE.iEffectValue = cBSPS.iEffectValue;
				cPSE.iConditionValue = cBSPS.iConditionValue;
				m_PassiveSpecialEffect.Add(cPSE);
			}
		}
	}

	/// <summary>
	/// One conditional passive: cCondition picks what is checked (nothing, HP or distance) against
	/// iConditionValue, while fEffectScale and iEffectValue hold its effect, neutral by default.
	/// </summary>
	public class PassiveSpecialEffect
	{
		public enum Type : byte
		{
			None = 0,
			Hp = 1,
			Dis = 2,
		}

		public Type cCondition = Type.None;
		public int iConditionValue;
		public float fEffectScale = 1.0f;
		public int iEffectValue = 0;
		public bool bIsOver;
	}
}
