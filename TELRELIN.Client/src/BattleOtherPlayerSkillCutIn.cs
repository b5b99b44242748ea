/*
 * Shows a skill cut-in portrait for another player's hero, then slides it in from the left and
 * fades it out. Create loads the prefab, parents it and places it off-screen at x = -820. SetCutIn
 * then picks the hero's sprite from the hero atlas and starts the animation coroutine, which
 * destroys the object when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleOtherPlayerSkillCutIn : MonoBehaviour
{
    public UISprite m_HeroPic;
    public static BattleOtherPlayerSkillCutIn Create(Transform tParent)
    {
        BattleOtherPlayerSkillCutIn pGO = GData.dataLoadManager.LoadUI<BattleOtherPlayerSkillCutIn>("THSGUIEx/BattleWnd/BattleOtherPlayerSkillCutIn");
        pGO.transform.parent = tParent;
        pGO.transform.localPosition = new Vector3(-820f, 80f, -500f);
        return pGO;
    }

    public void SetCutIn(TELRELIN.Battle.BattleHero bHero)
    {
        // The sprite name is the hero's XML id, so the atlas must contain a sprite named after
        // that id.
        m_HeroPic.atlas = GData.dataLoadManager.LoadHeroAtlas("Data/ICON/merc1/merc1", gameObject);
        m_HeroPic.spriteName = bHero.m_XmlHeroData.id.ToString();
       
        StartCoroutine(CountTime());
    }

    /// <summary>
    /// Each step waits 0.05 s, so the animation's length comes from the step counts and not from
    /// frame rate.
    /// </summary>
    IEnumerator CountTime()
    {
        // From -820, eleven steps of 35 reach exactly -435, which ends the loop after about 0.55
        // s.
        while (this.transform.localPosition.x < -435f)
        {
            this.transform.localPosition += new Vector3(35, 0, 0);
            yield return new WaitForSeconds(0.05f);
        }
        // Steps back 35 so the portrait rests at -470.
        this.transform.localPosition -= new Vector3(35, 0, 0);
        yield return new WaitForSeconds(0.05f);

        // Needs a UIPanel on the same object, because only its alpha is faded.
        UIPanel targetPanel = gameObject.GetComponent<UIPanel>();
        // Dropping 0.1 per step takes about ten steps, roughly half a second, before the object is
        // destroyed.
        while (targetPanel.alpha > 0)
        {
            targetPanel.alpha -= 0.1f;
            yield return new WaitForSeconds(0.05f);
        }
        yield return new WaitForFixedUpdate();
        Destroy(gameObject);
    }
}
