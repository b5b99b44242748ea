/*
 * Shows a hero skill cut-in. One shared instance is loaded and parented on demand, and two Spine
 * cut-in skeletons are built once under m_Ani. SetCutIn then fills in the skill name label and the
 * hero face, plays one of two voice clips, and destroys the whole object after fShowTime seconds.
 */
using System.Collections;
using System.Linq;
using TELRELIN.Battle;
using UnityEngine;

public class BattleHeroCutIn : MonoBehaviour {
    public static BattleHeroCutIn g_Instance;
    public GameObject m_Ani;
    public UILabel m_SkillNameLabel;
    public GameObject m_HeroPic;

    const float fShowTime = 1.0f;

    /// <summary>
    /// HeroCutInを生成
    /// </summary>
    /// <param name="Transform">親に設定するTransform</param>
    public static BattleHeroCutIn Create(Transform tParent) {
        // Reuses g_Instance while it is alive. Once CountTime has destroyed the object, Unity's
        // overloaded null comparison treats the destroyed instance as null, so the next call loads
        // and initialises a fresh copy.
        if (g_Instance == null) {
            BattleHeroCutIn battleHeroCutIn = GData.dataLoadManager.LoadUI<BattleHeroCutIn>("THSGUIEx/BattleWnd/BattleHeroCutIn", true);
            battleHeroCutIn.Init();
            g_Instance = battleHeroCutIn;
        }
        g_Instance.transform.parent = tParent;
        g_Instance.transform.localPosition = new Vector3(0, 0, -600);
        return g_Instance;
    }

    void Init() {
        GameObject Skelton1 = Instantiate(GData.dataLoadManager.LoadObject("Data/MERC/battleAni/cutin/cutin"));
        GameMainObject.InitTransform( m_Ani.transform, Skelton1.transform, new Vector3( 25f, -10f, 0f ) );
        // Copies m_Ani's layer so the instantiated skeleton is culled and drawn by the same camera
        // as the rest of the cut-in.
        Skelton1.layer = m_Ani.layer;
        RenderQueueController.AddRenderQueueController(Skelton1);
        SkeletonAnimation skeletonAnimation = Skelton1.GetComponent<SkeletonAnimation>();
        // Plays at half the battle time scale; for example, a BattleMain.TimeScale of 2 gives the
        // animation a timeScale of 1.0.
        skeletonAnimation.timeScale = 0.5f * BattleMain.TimeScale;
        skeletonAnimation.state.SetAnimation(0, "cut in", false);

        GameObject Skelton2 = Instantiate(GData.dataLoadManager.LoadObject("Data/MERC/battleAni/cutin2/cutin2"));
        GameMainObject.InitTransform( m_Ani.transform, Skelton2.transform, new Vector3( 0f, 0f, -2f ) );
        Skelton2.layer = m_Ani.layer;
        SkeletonAnimation skeletonAnimation2 = Skelton2.GetComponent<SkeletonAnimation>();
        skeletonAnimation2.timeScale = 0.5f * BattleMain.TimeScale;
        skeletonAnimation2.state.SetAnimation(0, "cut in", false);
        RenderQueueController.AddRenderQueueController(Skelton2);
    }

    public void SetCutIn(BattleHero bHero, string stSkillName) {
        StartCoroutine(CountTime(bHero, stSkillName));
    }

    IEnumerator CountTime(BattleHero bHero, string stSkillName) {
        // Shows only the text before the first 'L': "AbcLdef" shows "Abc", and a name without any
        // 'L' is shown whole.
        m_SkillNameLabel.text =  stSkillName.Split('L').FirstOrDefault();

        UISprite myTexture = m_HeroPic.GetComponent<UISprite>();
        string path = "Data/MERC/face/" + bHero.m_XmlHeroData.id + "/face";
        myTexture.atlas = GData.dataLoadManager.LoadAtlas(path, false);
        myTexture.spriteName = "large-1";
        myTexture.MakePixelPerfect();

        int num = TELRELIN.Utility.GetRandomInt();
        AudioClip audioClip = null;
		// An even random number tries HeroSkill_1 first and an odd one tries HeroSkill_2. If that
		// clip does not load, the block below tries the other, and if both are missing no voice is
		// played.
		if (num % 2 == 0) {
            audioClip = GData.dataLoadManager.LoadAudioClip(string.Format("Data/Voice/{0}/HeroSkill_1", bHero.m_XmlHeroData.id));
        } else {
            audioClip = GData.dataLoadManager.LoadAudioClip(string.Format("Data/Voice/{0}/HeroSkill_2", bHero.m_XmlHeroData.id));
        }
        // ボイスがない場合もういっぽうを再生
        if (audioClip == null) {
			if (num % 2 != 0) {
                audioClip = GData.dataLoadManager.LoadAudioClip(string.Format("Data/Voice/{0}/HeroSkill_1", bHero.m_XmlHeroData.id));
            } else {
                audioClip = GData.dataLoadManager.LoadAudioClip(string.Format("Data/Voice/{0}/HeroSkill_2", bHero.m_XmlHeroData.id));
            }
        }

        if (audioClip != null) {
            GData.PlaySound(audioClip, 1f, 1f);
        }
        // WaitForSeconds uses scaled time, so the cut-in stays for about one second of game time
        // before the object and its child skeletons are destroyed.
        yield return new WaitForSeconds(fShowTime);
        Destroy(gameObject);
	}
}
