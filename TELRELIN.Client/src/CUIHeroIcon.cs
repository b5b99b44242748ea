/*
 * Shows one hero as a selectable icon with portrait, rank frame and level, and greys it out with a
 * fixed label once it is selected.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class CUIHeroIcon : BaseWnd
{
    public UISprite _heroIcon;
    public UISprite _heroFrame;
    public UISprite _heroLeader;

    public UILabel _levelNum;

    public UnityEngine.GameObject _selectedFrame;

    public DB_HERO_DATA _dbHeroData;
    
    public void SetUIData(DB_HERO_DATA hero)
    {
        // Without a config entry for the hero, the method returns before touching any field, so
        // the previous hero stays shown.
        _HERODATA_ heroData = _GAMEDATA_<_HERODATA_>.GetData(hero.heroID);
        if (heroData == null)
        {
            return;
        }
        _dbHeroData = hero;
        _heroIcon.atlas = GData.dataLoadManager.LoadHeroAtlas("Data/ICON/merc1/merc1", gameObject);
        _heroIcon.spriteName = hero.heroID.ToString();

        _heroFrame.atlas = GData.dataLoadManager.LoadAtlas("Atlas/Atlas3", false);
        // Rank 1 and rank 2 both map to "0152"; rank 5 gives 150 + 5, formatted as "0155".
        _heroFrame.spriteName = hero.rank == 1 ? "0152" : (150 + hero.rank).ToString("0000");
        _heroFrame.MakePixelPerfect();

        _levelNum.text = "LV." + hero.level.ToString();
        _selectedFrame.SetActive(false);
    }

    public void SetIconStatus(bool isSelected)
    {
        GetComponent<UnityEngine.BoxCollider>().enabled = !isSelected;
        if (!isSelected)
        {
            // The label content depends on the sort order saved under HeroOrder, which PlayerPrefs
            // returns as 0 when unset; SetUIData must have run so that _dbHeroData is set.
            OrderObject.SetHeroOrderValueLabel(_levelNum, _dbHeroData, (OrderObject.HeroOrderType)UnityEngine.PlayerPrefs.GetInt("HeroOrder"));
        }
        else
        {
            _levelNum.text = _STRINGDATA_.GetString(3004);
        }
        _heroIcon.color = isSelected ? UnityEngine.Color.gray : UnityEngine.Color.white;
        _levelNum.color = isSelected ? UnityEngine.Color.red : UnityEngine.Color.white;
    }
}
