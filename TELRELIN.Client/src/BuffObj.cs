/*
 * Stores a buff's effect type and removal time and picks its icon sprite, which by default is the
 * effect's enum name.
 */
using UnityEngine;

/// <summary>
/// Buff图标对象
/// </summary>
public class BuffObj : MonoBehaviour {
	public UISprite m_Icon;
	[HideInInspector]
	public TELRELIN.GameData._SKILLDATA_.Effect m_SkillType;
	[HideInInspector]
	public float m_DeleteTime;

	/// <param name="skillType">技能类型</param>
	/// <param name="deleteTime">删除时间</param>
	/// <param name="plusFlag">加成?削弱</param>
	public void SetBuffObj(TELRELIN.GameData._SKILLDATA_.Effect skillType, float deleteTime, bool plusFlag = true)
	{
		m_SkillType = skillType;
		m_DeleteTime = deleteTime;

		switch (skillType)
		{
		// Attack and defence bonuses share one effect type with their penalties; plusFlag false
		// switches to the Subtraction sprites.
		case TELRELIN.GameData._SKILLDATA_.Effect.AtkAddition:
			if(plusFlag) {
				m_Icon.spriteName = skillType.ToString ();
			} else {
				m_Icon.spriteName = "AtkSubtraction";
			}
			break;
		case TELRELIN.GameData._SKILLDATA_.Effect.DefAddition:
			if(plusFlag) {
				m_Icon.spriteName = skillType.ToString ();
			} else {
				m_Icon.spriteName = "DefSubtraction";
			}
			break;
		// This effect reuses the ordinary attack bonus icon.
		case TELRELIN.GameData._SKILLDATA_.Effect.MobSpecialAtkAddition:
			m_Icon.spriteName = "AtkAddition";
			break;
		default:
			m_Icon.spriteName = skillType.ToString ();
			break;
		}
	}
}
