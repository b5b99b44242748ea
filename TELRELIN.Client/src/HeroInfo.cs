/*
 * Fills one hero's summary panel from a server hero record and the static hero table entry found
 * by its ID. SetData draws the rank stars, exceed icons, profession icon, face portrait, name,
 * experience bar, feeling percentage and level line. It returns without touching any widget when
 * the table has no entry for the hero.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
public class HeroInfo : MonoBehaviour
{
    public GameObject[] m_RankStars;
    public UISprite[] m_ExceedIcons;
    public UISprite m_HeroPic;
    public UISprite m_HeroJob;
    public UILabel m_Exp;
    public UILabel m_Level;
    public UILabel m_Feeling;
    public UILabel m_HeroName;
    public UISprite m_FeelBarL;
    public UISprite m_FeelBarLF;
    public UISprite m_Leader;
    public void SetData(DB_HERO_DATA hero)
    {
        _HERODATA_ hero_data = _GAMEDATA_<uint, _HERODATA_>.GetData(hero.heroID);
        if (hero_data == null)
            return;
        // Every star is reset first so a reused panel hides leftovers from a higher-rank hero;
        // rank 3 lights stars 0 to 2.
        for (int i = 0; i < m_RankStars.Length; ++i)
        {
            m_RankStars[i].SetActive(false);
            if (hero.rank > i)
            {
                m_RankStars[i].SetActive(true);
            }
        }

        // Integer division truncates toward zero, so nExceed 0 also gives 0 here, and the nExceed
        // != 0 check below keeps icon 0 hidden in that case. nExceed 4 gives 1, showing icons 0
        // and 1 colored by GetExceedColor(1) and GetExceedColor(4).
        int nExceedIconCount = (hero.nExceed - 1) / 3;
        for (int i = 0; i < m_ExceedIcons.Length; ++i)
        {
            if (i <= nExceedIconCount && hero.nExceed != 0)
            {
                m_ExceedIcons[i].color = GData.PlayerParams.GetExceedColor(i * 3 + 1);
                m_ExceedIcons[i].SetActive(true);
            }
            else
            {
                m_ExceedIcons[i].SetActive(false);
            }
        }

        m_HeroJob.atlas = GData.dataLoadManager.LoadAtlas("Atlas/Atlas_Battle", false);
        m_HeroJob.spriteName = hero_data.GetProfessionIconName();
        ShowLeaderIcon();
        string path = "Data/MERC/face/" + hero.heroID + "/face";
        m_HeroPic.atlas = GData.dataLoadManager.LoadHeroAtlas(path, gameObject);
        m_HeroPic.spriteName = "small-1";
        m_HeroName.text = hero_data.pName + hero.GetExceedPlus();
        m_HeroName.color = GData.PlayerParams.GetExceedColor(hero.nExceed);
        m_HeroName.effectColor = Color.black;

        float progress = 0;
        // At level 150 the ratio uses that level's own requirement rather than the next level's.
        if (hero.level == 150)
        {
            progress = (float)hero.exp / (float)_EXPDATA_.g_HeroExp.GetExp(150);
            m_Exp.text = ((int)hero.exp).ToString() + "/" + ((int)_EXPDATA_.g_HeroExp.GetExp(150)).ToString();
        }
        else
        {
            progress = (float)hero.exp / (float)_EXPDATA_.g_HeroExp.GetExp(hero.level + 1);
            m_Exp.text = ((int)hero.exp).ToString() + "/" + ((int)_EXPDATA_.g_HeroExp.GetExp(hero.level + 1)).ToString();
        }
        // The inner bar follows the outer width minus 18 and stops at 51 once the outer passes 69:
        // progress 0.5 gives 96 and 51, and progress 0.2 gives 38 and 20.
        m_FeelBarLF.width = (int)(progress * 193);
        m_FeelBarL.width = (m_FeelBarLF.width > 69) ? 51 : m_FeelBarLF.width - 18;

        // The ratio is clamped to 1, so the label tops out at 100%; the cast truncates, so 0.456
        // shows 45%.
        float val_1 = (float)hero.nFeeling / (float)_GAMEDATA_<uint, _GAMEVAL_>.GetData(51U).Val1;
        if (val_1 > 1)
        {
            val_1 = 1;
        }
        m_Feeling.text = (int)(val_1 * 100f) + "%";
        int nMaxLevel = hero.GetLevelLimit(0);
        m_Level.text = "LV. " + hero.level.ToString() + "/" + nMaxLevel.ToString();
        // The chained assignment turns both labels red together when the player params report the
        // hero at max level.
        m_Exp.color = m_Level.color = (GData.PlayerParams.IsHeroMaxLevel(hero)) ? Color.red : Color.white;
    }
    
    public void ShowLeaderIcon()
    {
    }
}
