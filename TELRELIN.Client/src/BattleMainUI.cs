/*
 * Main battle HUD. Init destroys and rebuilds one portrait per hero, links the options window to
 * the BattleMain on the same GameObject, and hooks the menu button. In PVP mode it also hides the
 * wave title and the auto and speed buttons and shows a two-sided panel. Other methods update the
 * wave, box and speed labels and replay the top and bottom banner tweens. PVP totals are sums of
 * unit HP over BattleMain's player and monster lists, and the HP labels change only when
 * UpBattleUnitAllHP is called.
 */
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using UnityEngine;

/// <summary>
/// 战斗主界面类
/// </summary>
public class BattleMainUI : BaseWnd
{
    /// <summary>
    /// 战斗第一背景
    /// </summary>
    public UISprite _spriteBackground_1;
    /// <summary>
    /// 战斗第二背景
    /// </summary>
    public UISprite _spriteBackground_2;
    /// <summary>
    /// 宝箱数量
    /// </summary>
    public UILabel _labelBoxNumber;
    /// <summary>
    /// 第几波背景
    /// </summary>
    public GameObject _WaveTitleObj;
    /// <summary>
    /// 第几波 
    /// </summary>
    public UILabel _labelWaveNumber;
    /// <summary>
    /// 战斗速度
    /// </summary>
    public UILabel _labelGameSpeed;
    /// <summary>
    /// 玩家头像
    /// </summary>
    public UIGrid _gridPlayerUnitIcon;
    /// <summary>
    /// 战斗菜单按钮
    /// </summary>
    public GameObject _battleOptBtn;
    /// <summary>
    /// 战斗菜单
    /// </summary>
    public BattleOptWnd _battleOptWnd;
    /// <summary>
    /// 上弹框
    /// </summary>
    public TweenPosition _tweenBGTop;
    /// <summary>
    /// 下弹框
    /// </summary>
    public TweenPosition _tweenBGBottom;
    /// <summary>
    /// 战斗掉落界面
    /// </summary>
    public BattleLootControl _battleLootControl;
    /// <summary>
    /// 装备技能展示
    /// </summary>
    public EquipSpellCutIn _equipSpellCutIn;
    /// <summary>
    /// 战斗结束后首通奖励界面。
    /// </summary>
    public BattleFirstRewardView _battleFirstReward;
    /// <summary>
    /// 技能描述条
    /// </summary>
    public BattleSpellTip _battleSpellTip;

    public UILabel _bossCutInName;
    /// <summary>
    /// 自动战斗按钮。
    /// </summary>
    public GameObject _AutoBtn;
    /// <summary>
    /// 加速战斗按钮。
    /// </summary>
    public GameObject _SpeedUpBtn;

    /// <summary>
    /// PVP相关。
    /// </summary>
    public GameObject m_PVP;
    /// <summary>
    /// Two anchors: index 0 gets the player's first unit and index 1 the opponent's, matching the
    /// order of m_PVPName.
    /// </summary>
    public Transform[] m_PVPHeroTrans = new Transform[2];
    public UILabel[] m_PVPName;
    public UILabel m_PVPTime;
    /// <summary>
    /// Read-only views of the PVP totals. The max values are fixed in SetPVP, and the current
    /// values change only in UpBattleUnitAllHP.
    /// </summary>
    public int LeftAllMaxHP { get { return m_LeftAllMaxHP; } }
    public int RightAllMaxHP { get { return m_RightAllMaxHP; } }
    public int LeftAllHP { get { return m_LeftAllHP; } }
    public int RightAllHP { get { return m_RightAllHP; } }
    int m_LeftAllMaxHP;
    int m_RightAllMaxHP;
    int m_LeftAllHP;
    int m_RightAllHP;
    public UILabel m_LeftAllHPLabel;
    public UILabel m_RightAllHPLabel;
    public UISprite m_LeftAllHPSprite;
    public UISprite m_RightAllHPSprite;
    private BattleMain battleMain;
    List<HeroUnit> m_PVPUnit = new List<HeroUnit>();


    /// <summary>
    /// 存储玩家头像
    /// </summary>
    internal Dictionary<int, PlayerUnitIcon> _playerUnitIconList = new Dictionary<int, PlayerUnitIcon>();

    /// <summary>
    /// 初始化玩家头像。
    /// </summary>
    /// <param name="mapData"></param>
    /// <param name="heroData"></param>
    /// <param name="bOpenPVP"></param>
    public void Init(_MAPDATA_ mapData, List<BattleUnit> heroData, bool bOpenPVP = false)
    {
        // A null map returns before anything is touched, so old portraits, the battleMain link and
        // the menu handler stay as they were.
        if (mapData == null)
        {
            return;
        }

        // Old portraits are destroyed and the dictionary emptied before rebuilding, so calling
        // Init again does not stack portraits.
        foreach (var item in this._playerUnitIconList)
        {
            Destroy(item.Value.gameObject);
        }
        this._playerUnitIconList.Clear();

        SetPlayerUnitIcon(heroData);

        // BattleMain must be on the same GameObject, because both the options window and the PVP
        // code read this field.
        battleMain = gameObject.GetComponent<BattleMain>();
        this._battleOptWnd.battleMain = battleMain;

        // Assigning onClick replaces any earlier handler rather than adding one, so re-running
        // Init leaves a single handler.
        UIEventListener.Get(_battleOptBtn).onClick = BattleOptBtnOnClick;

        // pvp 相关
        if (bOpenPVP)
        {
            SetPVP();
        } 
    } 

    /// <summary>
    /// 战斗菜单按钮的onclick事件。
    /// </summary>
    /// <param name="go"></param>
    private void BattleOptBtnOnClick(GameObject go)
    {
        // Set true at the first monster with HP above zero. The menu opens only then, so it stays
        // closed when every monster is down or the list is empty.
        var aliveMonsterCount = false;
        foreach (var item in BattleMain._instance._allMonsterUnitList)
        {
            if (item._unitData._hp > 0)
            {
                aliveMonsterCount = true;
                break;
            }
        }

        if (aliveMonsterCount)
        {
            _battleOptWnd.SetActive(true);
        }
    }

    /// <summary>
    /// 重排heroData的顺序
    /// </summary>
    /// <param name="heroData"></param>
    internal void ResetHeroData(List<BattleUnit> heroData)
    {
        // Portraits are looked up by keys 0, 1, 2 and so on in nLocation order, while
        // SetPlayerUnitIcon stores them under each unit's index. A key with no portrait throws
        // KeyNotFoundException.
        int index = 0;
        foreach (var data in heroData.OrderBy(data => data.nLocation))
        {
            this._playerUnitIconList[index++].Init(data);
        }
    }

    /// <summary>
    /// 战斗开始时会调动此函数
    /// </summary>
    internal void OnBattleStart()
    {
        // Battle start plays both banners in Count style, and wave changes use PingPongCount. The
        // style is set before each ResetToPlay because both callers share the same two tweens.
        this._tweenBGTop.style = UITweener.Style.Count;
        this._tweenBGTop.ResetToPlay(false);

        this._tweenBGBottom.style = UITweener.Style.Count;
        this._tweenBGBottom.ResetToPlay(false);
    }

    public void SetBattleWaveNumber(int number, int maxNumber)
    {
        // Shown as current/max; for example, 2 and 5 give "2/5".
        this._labelWaveNumber.text = string.Format("{0}/{1}", number.ToString(), maxNumber.ToString());

        this._tweenBGTop.style = UITweener.Style.PingPongCount;
        this._tweenBGTop.ResetToPlay(true);
        this._tweenBGBottom.style = UITweener.Style.PingPongCount;
        this._tweenBGBottom.ResetToPlay(true);
    }

    public void SetBoxNumber(int number)
    {
        this._labelBoxNumber.text = number.ToString();
    }

    public void SetGameSpeedLabel(bool isOpen)
    {
        this._labelGameSpeed.text = (isOpen ? "X1" : "X2");
    }

    /// <summary>
    /// 设置英雄的头像
    /// </summary>
    /// <param name="heroData"></param>
    public void SetPlayerUnitIcon(List<BattleUnit> heroData)
    {
        foreach (var battleHero in heroData.OrderBy(data => data.nLocation))
        {
            // A new portrait is loaded for every hero, in nLocation order, and parented under the
            // grid.
            PlayerUnitIcon playerUnitIcon = GData.dataLoadManager.LoadUI<PlayerUnitIcon>("THSGUIEx/BattleWnd/PlayerUnitIcon", true);
            playerUnitIcon.transform.SetParent(this._gridPlayerUnitIcon.transform);
            playerUnitIcon.transform.localPosition = new Vector3(0, 0, -5);
            playerUnitIcon.Init(battleHero);
            // Keyed by unit index, not by position. A repeated index overwrites the entry, and the
            // earlier portrait stays in the grid untracked.
            this._playerUnitIconList[battleHero.index] = playerUnitIcon;
        }

        // Forces the grid layout now so the new icons are placed at once.
        this._gridPlayerUnitIcon.repositionNow = true;
        this._gridPlayerUnitIcon.Reposition();
    }
    #region PVP领域

    private void SetPVP()
    {
        m_PVP.SetActive(true);
        _WaveTitleObj.SetActive(false);
        _AutoBtn.SetActive(false);
        _SpeedUpBtn.SetActive(false);

        // Only the first unit on each side is shown. On an empty list FirstOrDefault yields null,
        // and the field access then throws.
        var dic = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA>
        {
            battleMain._allPlayerUnitList.FirstOrDefault()._unitData._dbHeroData,
            battleMain._allMonsterUnitList.FirstOrDefault()._unitData._dbHeroData
        };

        foreach (var item in m_PVPUnit)
        {
            Destroy(item.gameObject);
        }
        m_PVPUnit.Clear();

        // The loop bound is the anchor array length, so dic must hold at least that many entries,
        // two here.
        for (int i = 0; i < m_PVPHeroTrans.Length; i++)
        {
            var unit = HeroUnit.Create(m_PVPHeroTrans[i]);
            unit.SetData(dic[i], false, null, null);
            unit.SetRankFrameEffect(0.75f);
            unit.m_ProfessionIcon.SetActive(false);

            m_PVPUnit.Add(unit);
        }

        m_PVPName[0].text = GData.PlayerParams.m_pName;
        m_PVPName[1].text = battleMain._battleCreateProtocol.sOtherPlayerName;

        // Max totals are captured once here, so units added later are not counted in them.
        m_LeftAllMaxHP = battleMain._allPlayerUnitList.Sum(x => x._unitData._maxHp);
        m_RightAllMaxHP = battleMain._allMonsterUnitList.Sum(x => x._unitData._maxHp);

        UpBattleUnitAllHP();
    }

    public void UpBattleUnitAllHP()
    {
        // If Init has not run, battleMain is unset and the refresh is skipped.
        if (battleMain == null) return;

        m_LeftAllHP = battleMain._allPlayerUnitList.Sum(x => x._unitData._hp);
        m_RightAllHP = battleMain._allMonsterUnitList.Sum(x => x._unitData._hp);

        m_LeftAllHPLabel.text = m_LeftAllHP + " / " + m_LeftAllMaxHP;
        m_RightAllHPLabel.text = m_RightAllHP + " / " + m_RightAllMaxHP;
         
        // Float division gives the bar fraction; for example, 750 of 1000 HP fills 0.75. A zero
        // max gives NaN or infinity.
        m_LeftAllHPSprite.fillAmount = (float)m_LeftAllHP / (float)m_LeftAllMaxHP;
        m_RightAllHPSprite.fillAmount = (float)m_RightAllHP / (float)m_RightAllMaxHP;
    }
    #endregion
}
