/*
 * Fills one helper card in a team list from a HERO_HELPER_DATA record: name, level, the leader
 * hero's stats, two equipment slots, time since last login and a bonus value, with a background
 * chosen by friend or NPC status. Init must run before the click handlers, which read the fields
 * it sets. Its hero and equipment child units are created once and reused. In helper mode the hero
 * unit's button routes through DelHelperFuncBtnClick, which forwards to m_DelHelperFuncBtnClick
 * and then takes the card out of helper mode.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class CUIHeroHelper : BaseWnd
{
    /// <summary>
    /// Signature for m_ClickFunc; the card passes itself, so one handler can serve many cards.
    /// </summary>
    [HideInInspector]
    public delegate void Click(CUIHeroHelper NowHeroHelper);

    /// <summary>
    /// Shared by every instance; Init adds or overwrites the entry for the owner's player name, and
    /// this class never removes entries.
    /// </summary>
    public static readonly Dictionary<string, HERO_HELPER_DATA> HERO_HELPER_DICT = new Dictionary<string, HERO_HELPER_DATA>();

    public UILabel _labelPlayerName;
    public UILabel _labelLevelNum;
    public UILabel _labelComboSkillDesc;
    public UISprite _spriteIsFriend;

    public DB_HERO_DATA _dbHeroData;
    public DB_EQUIP_DATA _dbEquipData;
    public DB_EQUIP_DATA _dbEquipData2;
    public HERO_HELPER_DATA _heroHelperData;

    private _PASSIVESKILLDATA_[] _ComboSkills;
    private int _CurComboSkillIndex;

    public UISprite m_Mask;

    public Transform m_HeroUnitTrans;
    [HideInInspector]
    public HeroUnit _HeroUnit;

    public UILabel _ComboName;

    public UILabel _LastLoginTime;

    public GameObject _FriendHeroDetailBtn;

    public UILabel _FriendAdd;
    [HideInInspector]
    public bool IsFriend { get; private set; }

    public UILabel m_HPLabel;
    public UILabel m_ATKLabel;
    public UILabel m_DEFLabel;
    public Transform m_EquipUnit1Trans;
    public Transform m_EquipUnit2Trans;
    [HideInInspector]
    public Click m_ClickFunc;

    private List<EquipUnit> _EquipUnits = new List<EquipUnit>();

    public Action<HeroUnit> m_DelHelperFuncBtnClick;
    [SerializeField]
    private UISprite m_BGPic;

    public void Init(HERO_HELPER_DATA heroHelperData, bool isHelper = false)
    {
        HERO_HELPER_DICT[heroHelperData._playerName] = heroHelperData;
        _heroHelperData = heroHelperData;
        _dbHeroData = heroHelperData._dbHeroDataLeader;
        _dbEquipData = heroHelperData._dbEquipData;
        _dbEquipData2 = heroHelperData._dbEquip2;
        _labelPlayerName.text = heroHelperData._playerName;
        _labelLevelNum.text = heroHelperData._level;
        m_IsHelper = isHelper;

        m_HPLabel.text = _heroHelperData._dbHeroDataLeader.nHP.ToString();
        m_ATKLabel.text = _heroHelperData._dbHeroDataLeader.nAttack.ToString();
        m_DEFLabel.text = _heroHelperData._dbHeroDataLeader.nDefense.ToString();
        m_Mask.SetActive(m_IsHelper);
        // Friend status is read once here, and the background, the friend icon and the bonus text
        // below all depend on it.
        IsFriend = GData.PlayerParams.m_Friends.ContainsKey(heroHelperData._inviteID);

        string spriteName = "Teammate_Base_Normal";
        if (IsFriend)
        {
            spriteName = "Teammate_Base_Friend";
        }
        else if (ALL_DEFINE.IsAssisterNpc(heroHelperData._inviteID))
        {
            spriteName = "Teammate_Base_NPC";
        }
        m_BGPic.spriteName = spriteName;
        _spriteIsFriend.SetActive(IsFriend);

        if (_HeroUnit == null)
        {
            _HeroUnit = HeroUnit.Create(m_HeroUnitTrans);
        }
        // Only in helper mode does the hero unit get a button callback and its label text;
        // otherwise both are passed as null.
        if (m_IsHelper)
        {
            _HeroUnit.SetData(heroHelperData._dbHeroDataLeader, false, DelHelperFuncBtnClick, _STRINGDATA_.GetString(3027));
        }
        else
        {
            _HeroUnit.SetData(heroHelperData._dbHeroDataLeader, false, null, null);
        }
        _HeroUnit.m_Leader.SetActive(false);
        _HeroUnit.GetComponent<BoxCollider>().enabled = false;

        EquipUnit equipUnit = null;
        // ElementAtOrDefault returns null while the list is still empty, so the first Init creates
        // slot 0 and later calls reuse it.
        if (_EquipUnits.ElementAtOrDefault(0) == null)
        {
            equipUnit = EquipUnit.Create(m_EquipUnit1Trans);
            _EquipUnits.Add(equipUnit);
        }
        _EquipUnits[0].SetData(_dbEquipData);
        _EquipUnits[0].SetRankFrameEffect(m_EquipUnit1Trans.transform.localScale.x);

        EquipUnit equipUnit2 = null;
        if (_EquipUnits.ElementAtOrDefault(1) == null)
        {
            equipUnit2 = EquipUnit.Create(m_EquipUnit2Trans);
            _EquipUnits.Add(equipUnit2);
        }
        _EquipUnits[1].SetData(_dbEquipData2);
        _EquipUnits[1].SetRankFrameEffect(m_EquipUnit2Trans.transform.localScale.x);

        TimeSpan span = DateTime.Now - heroHelperData.lastLoginTime;
        _LastLoginTime.text = string.Format(_STRINGDATA_.GetString(6), TimeSpanToString(span));

        // These defaults apply when the config entry is missing; when it is present, Val1 is the
        // friend bonus and Val2 the non-friend bonus.
        int friendAdd = 25;
        int notFriendAdd = 5;
        _GAMEVAL_ friendAddVal = _GAMEDATA_<_GAMEVAL_>.GetData(14001);
        if (friendAddVal != null)
        {
            friendAdd = friendAddVal.Val1;
            notFriendAdd = friendAddVal.Val2;
        }
        _FriendAdd.text = "+" + ((IsFriend) ? friendAdd : notFriendAdd).ToString();

        UIEventListener.Get(_FriendHeroDetailBtn).onClick = ClickOnHeroDetail;
        UIEventListener.Get(gameObject).onClick = OnClickGameObject;
    }

    /// <summary>
    /// Picks one unit by size and truncates to a whole number: up to 60 seconds shows seconds,
    /// under 60 minutes shows minutes, under 24 hours shows hours, and anything longer shows days.
    /// For 90 minutes, TotalHours is 1.5, so the hours format gets 1.
    /// </summary>
    private string TimeSpanToString(TimeSpan span)
    {
        string result = string.Empty;
        if (span.TotalSeconds <= 60)
        {
            result = string.Format(_STRINGDATA_.GetString(2), (int)span.TotalSeconds);
        }
        else if (span.TotalMinutes < 60)
        {
            result = string.Format(_STRINGDATA_.GetString(3), (int)span.TotalMinutes);
        }
        else if (span.TotalHours < 24)
        {
            result = string.Format(_STRINGDATA_.GetString(4), (int)span.TotalHours);
        }
        else
        {
            result = string.Format(_STRINGDATA_.GetString(5), (int)span.TotalDays);
        }
        return result;
    }

    private void ClickOnHeroDetail(GameObject go)
    {
        if (_heroHelperData == null)
        {
            return;
        }

        HeroDetailWnd hero = HeroDetailWnd.CreateHeroDetailWnd(false, true);
        // Zeroes the unique ID on the shared leader record itself, which is the same object stored
        // in HERO_HELPER_DICT, before passing it to the detail window.
        _heroHelperData._dbHeroDataLeader.lUniqueID = 0;
        hero.setHeroData(_heroHelperData._dbHeroDataLeader, true, _heroHelperData._dbEquip2, _heroHelperData._dbEquipData);
        hero.transform.SetParent(MainScreenControll.g_Instance.transform);
        // The next window and the action are set on the screen controller before NextStep is
        // called.
        MainScreenControll.g_Instance.m_NextWnd = hero;
        MainScreenControll.g_Instance.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
        MainScreenControll.g_Instance.NextStep();

        if (TeamWnd.g_Instance != null)
        {
            TeamWnd.g_Instance.SetActive(false);
            if (TeamWnd.g_Instance.m_SelectFriend != null)
            {
                TeamWnd.g_Instance.m_SelectFriend.gameObject.SetActive(false);
            }
        }
    }

    private void OnClickGameObject(GameObject go)
    {
        if (m_ClickFunc == null)
        {
            return;
        }
        m_ClickFunc(this);
    }

    /// <summary>
    /// Set by Init and cleared by DelHelperFuncBtnClick; it drives the mask and whether the hero
    /// unit gets a button callback.
    /// </summary>
    private bool m_IsHelper;

    /// <summary>
    /// Runs from the hero unit's function button in helper mode. After forwarding to the outside
    /// handler, it rebinds the hero unit without a callback and hides the button, so the button
    /// works once per Init.
    /// </summary>
    private void DelHelperFuncBtnClick(HeroUnit unit)
    {
        if (m_DelHelperFuncBtnClick != null)
        {
            m_DelHelperFuncBtnClick(unit);
        }
        m_IsHelper = false;
        m_Mask.SetActive(m_IsHelper);
        _HeroUnit.SetData(_heroHelperData._dbHeroDataLeader, false, null, null);
        _HeroUnit.m_FuncBtn.SetActive(false);
    }
}
