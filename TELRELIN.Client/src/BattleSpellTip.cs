/*
 * Skill description bar that shows a skill's name and detail text, or hides itself when given no
 * skill.
 */
using static Battle;
using UnityEngine;

/// <summary>
/// 技能描述条。
/// </summary>
public class BattleSpellTip : MonoBehaviour
{
    public UILabel m_SpellTitle;
    public UILabel m_SpellTip;

    internal void SetData(SkillData skillData, int index = 0)
    {
        if (skillData == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        this.gameObject.SetActive(true);
        // Slots are 210 units apart starting at x = -420; for example, index 2 gives x = 0.
        this.transform.localPosition = new Vector3(-420 + index * 210, -100, -300);
        m_SpellTitle.text = skillData._skillName;
        m_SpellTip.text = skillData._skillDetail;
    }
}
