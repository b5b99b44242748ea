/*
 * Plays a skill cut-in for an attacker and holds battle effects while it runs. ShowCutIn loads the
 * hero's face atlas and the skill name, resets and plays the slide tweens, waits, fades out, then
 * hides itself and tells the attacker's effects to end.
 */
using static Battle;
using TELRELIN.GameData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipSpellCutIn : MonoBehaviour
{
	public UISprite m_HeroImg;

	public UILabel m_SpellName;

	public TweenPosition m_TweenBG1;

	public TweenPosition m_TweenHero;

	public TweenPosition m_TweenName;

	public TweenAlpha[] m_TweenFadeOut;

	internal IEnumerator ShowCutIn(BattleUnit attacker, SkillData skillData)
	{
		string imgPath = "Data/MERC/face/" + attacker._battleHero.m_XmlHeroData.id + "/face";
		m_HeroImg.atlas = GData.dataLoadManager.LoadAtlas(imgPath, false);
		m_HeroImg.spriteName = "large-1";
		m_HeroImg.MakePixelPerfect();
		m_SpellName.text = skillData._skillName;
		// Reset to the local origin at z -600 each time it is shown.
		base.transform.localPosition = new Vector3(0f, 0f, -600f);
		base.gameObject.SetActive(true);
		m_TweenBG1.ResetToBeginning(b: true);
		m_TweenHero.ResetToBeginning(b: true);
		m_TweenName.ResetToBeginning(b: true);
		TweenAlpha[] tweenFadeOut = m_TweenFadeOut;
		foreach (TweenAlpha tweenAlpha in tweenFadeOut)
		{
			tweenAlpha.ResetToBeginning(b: true);
		}
		// The pause is the background, hero and first fade tween durations plus 0.5 s; for
		// example, 0.3 + 0.4 + 0.3 gives 1.5 s. m_TweenFadeOut needs at least one entry.
		float waitTime = m_TweenBG1.duration + m_TweenHero.duration + m_TweenFadeOut[0].duration + 0.5f;
		// The same pause goes to the attacker's effects and to every monster unit's effects, so
		// none run out or start during the cut-in.
		foreach (Effect item in attacker._attEffects)
		{
			item.WaitForSkillTime(waitTime);
		}
		foreach (BattleUnit battleUnit in attacker._battleMain._allMonsterUnitList)
		{
			battleUnit._attEffects.ForEach(delegate(Effect x)
			{
				x.WaitForSkillTime(waitTime);
			});
		}
		m_TweenBG1.ResetToPlay(true);
		m_TweenHero.ResetToPlay(true);
		m_TweenName.ResetToPlay(true);
		yield return new WaitForSeconds(m_TweenHero.duration + 0.4f);
		TweenAlpha[] tweenFadeOut2 = m_TweenFadeOut;
		foreach (TweenAlpha tweenAlpha2 in tweenFadeOut2)
		{
			tweenAlpha2.ResetToPlay(true);
		}
		yield return new WaitForSeconds(m_TweenFadeOut[0].duration + 0.1f);
		base.gameObject.SetActive(false);
		// Only the attacker's effects are ended here; monster effects run out their extended
		// lifetime.
		foreach (Effect attEffect in attacker._attEffects)
		{
			attEffect.CutInEndEffect();
		}
	}
}
