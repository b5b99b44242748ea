/*
 * Slides a banner naming another player's hero in from the left, fades it out and then destroys
 * it. Each Create call loads a new instance, and SetCutIn fills in the owner name and hero icon
 * before starting the animation coroutine.
 */
using System.Collections;
using TELRELIN.Battle;
using UnityEngine;

public class BattleOtherPlayerAddCutIn : MonoBehaviour {
    public UILabel m_OwnerName;
    public UISprite m_HeroPic;

    /// <summary>
    /// 他プレイヤー援軍CutInを生成
    /// </summary>
    /// <param name="Transform">親に設定するTransform</param>
    public static BattleOtherPlayerAddCutIn Create(Transform tParent) {
        BattleOtherPlayerAddCutIn battleOtherPlayerAddCutIn = GData.dataLoadManager.LoadUI<BattleOtherPlayerAddCutIn>("THSGUIEx/BattleWnd/BattleOtherPlayerAddCutIn", true);
        battleOtherPlayerAddCutIn.transform.parent = tParent;
        battleOtherPlayerAddCutIn.transform.localPosition = new Vector3(-820, 240, -500);
        return battleOtherPlayerAddCutIn;
    }

    public void SetCutIn(BattleHero bHero) {
        m_OwnerName.text = bHero.m_PlayerName;
        m_HeroPic.atlas = GData.dataLoadManager.LoadHeroAtlas("Data/ICON/merc1/merc1",this.gameObject);
        m_HeroPic.spriteName = bHero.m_XmlHeroData.id.ToString();
        StartCoroutine(CountTime());
    }

    IEnumerator CountTime() {
        // Moves 35 units every 0.05 s starting from -820. After 11 steps x is exactly -435 and the
        // loop ends.
        while (this.transform.localPosition.x < -435) {
            this.transform.localPosition += new Vector3(35, 0, 0);
            yield return new WaitForSeconds(0.05f);
        }

        // Steps back once, which leaves the banner resting at x = -470.
        this.transform.localPosition -= new Vector3(35, 0, 0);

        yield return new WaitForSeconds(0.05f);

        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        // Lowers the panel alpha by 0.1 every 0.05 s, about ten steps, until it reaches zero or
        // below. It then holds for 1.5 s before the object is destroyed.
        while (panel.alpha > 0) {
            panel.alpha -= 0.1f;
            yield return new WaitForSeconds(0.05f); ;
        }
        yield return new WaitForSeconds(1.5f);

        Destroy(this.gameObject);
    }
}
