/*
 * Shows the outcome of one card draw sent by the server in an M2C_DrawCard message, and lets the
 * player draw again or page through drawn equipment. Create loads the window, and SetDate copies
 * the message into lists and builds a shuffled display order. CreateCards then makes one
 * DrawInfoCard per new hero, repeat hero, extra hero, equip and item, giving each an m_Index taken
 * from that order. MakeItemAnim drives the reveal, calling back into ReadyOpenWater, ChangeShow
 * and ShowEquipCards. ShowInfoCards flips the cards in m_Index order, and OnConfirmButtonClick
 * rebuilds them face up in two grids, turning repeat heroes into their exchange items.
 * SetPriceText and OnAgainBtn work out the price of another draw and post a new C2M_DrawCard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

using UnityEngine;


/// <summary>
/// Only one live window exists at a time, kept in g_Instance. Most methods read the shared lists
/// that SetDate fills, so SetDate must run before any of them.
/// </summary>
public class MakeItemWnd : BaseWnd
{
	[HideInInspector]
    public M2C_DrawCard m_M2CDrawCard;
    [HideInInspector]
    public C2M_DrawCard.Colume m_DrawType;
    [HideInInspector]
    public uint m_uTarget = 0;

    /// <summary>
    /// Copied from the server message. It decides whether the extra hero card joins the repeat list
    /// or the new list, and whether the new-card index swap in CreateCards applies to it.
    /// </summary>
    public bool m_IsAdditionalHeroRepeat;
    /// <summary>
    /// Card object for the extra hero. CreateCards destroys and recreates it on every run, so it
    /// only holds a card while m_AdditionalDrawDBHeroData.HeroData is set.
    /// </summary>
    public DrawInfoCard m_AdditionalCard;

    /// <summary>
    /// Shuffled list of distinct display slots, one per card. CreateCards reads it in order through
    /// orderIndex; a missing position reads as 0 through ElementAtOrDefault.
    /// </summary>
    private List<int> m_CradSorts = new List<int>();

    //New卡片的武將Db
    public List<DB_HERO_DATA> m_NewDrawBDHeroDataList = new List<DB_HERO_DATA>();
    //Repeat卡片的武將Db
    public List<DB_HERO_DATA> m_RepeatDrawBDHeroDataList = new List<DB_HERO_DATA>();
    //額外處理的卡片武將Db 如果武將存在為Repeat 如果不存在則會被轉為New
    public DB_HERO_DATA m_AdditionalDrawDBHeroData = new DB_HERO_DATA();
    //替換武將重複而得到的道具Db
    private List<DB_ITEM_DATA> m_ChangeItems = new List<DB_ITEM_DATA>();
    //全部卡片武將Db
    private List<DB_HERO_DATA> m_AllDrawBDHeroDataList = new List<DB_HERO_DATA>();

    //New的武將卡片
    private List<DrawInfoCard> m_NewCardList = new List<DrawInfoCard>();

    //Repeat的武將卡片
    private List<DrawInfoCard> m_RepeatCardList = new List<DrawInfoCard>();

    [HideInInspector]
    public List<EquipCard> m_EquipCardList = new List<EquipCard>();

    /// <summary>
    /// Every card sorted by ascending m_Index. This is the order ShowInfoCards reveals cards in,
    /// the order the final grid fills, and the list ChangeInfoCard pages through.
    /// </summary>
    public List<DrawInfoCard> m_AllCardList = new List<DrawInfoCard>();

    public List<DrawInfoCard> NewCardList
    {
        get { return m_NewCardList; }
    }

    /// <summary>
    /// Equip and item rewards in server order. OpenEquipInfo and the detail paging index
    /// m_DrawEquips directly with EquipCard.m_Index.
    /// </summary>
    private List<DB_EQUIP_DATA> m_DrawEquips = new List<DB_EQUIP_DATA>();
    private List<DB_ITEM_DATA> m_DrawItems = new List<DB_ITEM_DATA>();

    //重置獲得所消耗的材料
    private List<DB_ITEM_DATA> m_RedemptionItems = new List<DB_ITEM_DATA>();
    /// <summary>
    /// Makes the redemption popup appear once. The first OnBackBtn shows it and sets this flag; the
    /// popup's confirm calls OnBackBtn again, which then really leaves.
    /// </summary>
    private bool IsCloseShowRedemption = false;

    /// <summary>
    /// Effect names that ShowInfoCards passes to SpecialEffectHelpr.CreateComponent. GetRankEffect
    /// sets them from a rank; until then both stay empty.
    /// </summary>
    private string stForeLightEffectName = string.Empty;
    private string stBackLightEffectName = string.Empty;

    //卡片
    public Transform m_CardsTransform;

    //上面那排EquipCard
    public UIGrid m_AboveCardsGrid;

    //下面一排EquipCard
    public UIGrid m_FollowingCardsGrid;

    //裝備訊息按鈕
    public GameObject m_LinkEquipWindowButton;

    //扭蛋偶獎訊息介面
    private int m_EquipCardIndex = 0;
    /// <summary>
    /// Center panel of the equip detail pager. m_LeftEquipDetail sits at x = -1280 and
    /// m_RightEquipDetail at x = 1280, so a drag slides all three together.
    /// </summary>
    private EquipDetailWnd m_EquipDetail;
    private EquipDetailWnd m_LeftEquipDetail;
    private EquipDetailWnd m_RightEquipDetail;
    /// <summary>
    /// Rank threshold. A card with rank 5 or more counts as high rank for the reveal animation and
    /// for HighRank.
    /// </summary>
    private int m_RankShow;
    #region 音效烏龜裡
    //扭蛋結束武將說話
    public MakeItemAnim m_MakeItemAnim;
    public GameObject m_Solution;
    public Transform m_SDTrans;
    public GameObject m_SayObj;
    public UILabel m_SDLabel;

    public EquipCard m_EquipCard;
    //顯示裝備的卡片
    public GameObject m_ShowEquipCard;
    public UIGrid m_CardGrid;

    public GameObject m_FingerSprite;
    public GameObject m_SkipBtn;
    public GameObject m_AgainBtn;
    public UISprite m_AgainSprite;
    public UILabel m_AgainTitle;
    public UISprite m_CoinSprite;
    public UILabel m_CoinNum;
    public GameObject m_LeftBtn;
    public GameObject m_RightBtn;
    public GameObject m_ToNextCardBtn;
    public GameObject m_ConfirmButton;
    public GameObject m_LeftCradBtn;
    public GameObject m_RightCradBtn;
    public GameObject m_CradBtnMask;
    public TweenPosition m_LeftCradTween;
    public TweenPosition m_RightCradTween;
    public GameObject m_BackBtn;
    public GameObject m_ToPlaytCardAnimBtn;
    #endregion

    #region 武將裝備說話
    /// <summary>
    /// Tween durations in seconds, set in Awake. m_PlayMobSpeed is split 40/60 around the shake in
    /// ShowInfoCards.
    /// </summary>
    private float m_EquipMobSpeed;
    private float m_PlayMobSpeed;
    private float m_FingerMobSpeed;
    private float m_MoblloDetailWndSpeed;
    private float m_BackDetailWndSpeed;
    /// <summary>
    /// Number of cards for a repeat draw: SetAgainInfo sets 1 for single draws and 11 for ten
    /// draws. OnAgainBtn later sets 10 or 11 by currency, and several price and sprite checks test
    /// for exactly 1.
    /// </summary>
    private int m_AddNum;
    /// <summary>
    /// Price of another draw, worked out by SetPriceText and shown on the cost popup in OnAgainBtn.
    /// </summary>
    private int m_Price;
    /// <summary>
    /// Card that OnClickNextCrad flips. That method returns at once while this is null.
    /// </summary>
    private DrawInfoCard m_NowDrawInfoCard;
    /// <summary>
    /// Enlarged copy that OnClickAwardObj builds. It is destroyed and rebuilt on every click, so at
    /// most one copy exists.
    /// </summary>
    private DrawInfoCard m_DrawCardInfo;
    #endregion

    //CardSet
    private CardSet m_CardSet;

    //開關點擊卡片播放動畫的按紐
    private bool isOpenInfo;
    private bool IsNextCard;

    //是否可以顯示說話UI
    private bool isShowDrawDialogComplete;

    //是否可以撰寫Reward訊息
    public bool IsEndCard = false;

    //防止點擊卡片過快的機制
    public bool IsClickCardAnim = false;

    /// <summary>
    /// Light effects made at the end of ShowInfoCards. OnClickNextCrad destroys them when the next
    /// card is turned.
    /// </summary>
    private GameObject m_BackLightEffectObject = null;
    private GameObject m_ForeLightEffectObject = null;

    /// <summary>
    /// m_Index of the card ChangeInfoCard shows. ShowDrawResult and OnConfirmButtonClick start it
    /// at the last card's index.
    /// </summary>
    private int m_CardIndex = 0;

    /// <summary>
    /// Set once MakeItemAnim.Show has started, so OpenWaterFlow cannot start the reveal a second
    /// time.
    /// </summary>
    public IEnumerator m_CoroutineAnimShow;
    void Awake()
    {
        // Cards ranked at or above this value trigger the special reveal; the speeds below are
        // tween durations in seconds.
        m_RankShow = 5;
        m_EquipMobSpeed = 0.8f;
        m_PlayMobSpeed = 0.03f;
        m_FingerMobSpeed = 0.85f;
        m_MoblloDetailWndSpeed = 0.5f;
        m_BackDetailWndSpeed = 0.3f;
    }

    public static MakeItemWnd g_Instance = null;
    /// <summary>
    /// Destroys any earlier window at once, so the static instance never points at two windows. It
    /// then loads the prefab, parents it to the main screen, stores the message and runs SetDate.
    /// The loading overlay is removed only after the cards exist.
    /// </summary>
    public static MakeItemWnd Create(M2C_DrawCard data)
    {
        if (g_Instance != null)
        {
            DestroyImmediate(g_Instance.gameObject);
        }
        g_Instance = GData.dataLoadManager.LoadUI<MakeItemWnd>("THSGUIEx/ItemWnd/MakeItemWnd", true);
        g_Instance.transform.parent = MainScreenControll.g_Instance.transform;
        g_Instance.transform.localPosition = Vector3.zero;
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_M2CDrawCard = data;
        g_Instance.SetDate();
        NowLoading.DestroyNowLoading();
        return g_Instance;
    }
    /// <summary>
    /// Clears the static handle, so Open and Resume can tell that the window is gone and build a
    /// new one.
    /// </summary>
    void OnDestroy()
    {
        g_Instance = null;
    }

    /// <summary>
    /// Copies the server arrays into lists and counts the cards: new, repeat, item and equip
    /// entries, plus one for the extra hero. It then builds the shuffled order and the cards, and
    /// hooks up the tap-to-speed-up and skip buttons.
    /// </summary>
    private void SetDate()
    {
        StartCoroutine(GData.SetBGM("113"));
        m_DrawType = (C2M_DrawCard.Colume)m_M2CDrawCard.DrawType;
        m_uTarget = m_M2CDrawCard.uTarget;
        //New卡片武將Db
        m_NewDrawBDHeroDataList = m_M2CDrawCard.heros.ToList<DB_HERO_DATA>();
        //替換武將重複而得到的道具Db
        m_ChangeItems = m_M2CDrawCard.ChangeItems.ToList<DB_ITEM_DATA>();
        //重複卡片武將Db
        m_RepeatDrawBDHeroDataList = m_M2CDrawCard.Repeatheros.ToList<DB_HERO_DATA>();
        //特別卡片武将Db
        m_AdditionalDrawDBHeroData = m_M2CDrawCard.additionalDBHeroData;
        //特別卡片武將檢查Repeat狀況
        m_IsAdditionalHeroRepeat = m_M2CDrawCard.isAdditionalHeroReapeat;
        //道具卡Db
        m_DrawItems = m_M2CDrawCard.DrawItems.ToList<DB_ITEM_DATA>();
        //裝備卡Db
        m_DrawEquips = m_M2CDrawCard.DrawEquips.ToList<DB_EQUIP_DATA>();
        //重置獲得
        m_RedemptionItems = m_M2CDrawCard.RedemptionItems.ToList<DB_ITEM_DATA>();
        //卡片順序陣列數量
        int cardCount = m_NewDrawBDHeroDataList.Count + m_RepeatDrawBDHeroDataList.Count + m_DrawItems.Count + m_DrawEquips.Count;

        // An extra hero, new or repeat, gets a slot of its own.
        if (m_AdditionalDrawDBHeroData.HeroData != null)
        {
            cardCount += 1;
        }

        //設置卡片數量的亂數序列
        for (int i = 0; i < cardCount; i++)
        {
            // Rejection sampling: a random slot is drawn again until it is not already in
            // m_CradSorts, so no two cards share an index. For example, with 3 cards, after slots
            // 2 and 0 are taken, draws repeat until 1 comes up.
            int index = TELRELIN.Utility.GetRandomInt(cardCount);
            while (m_CradSorts.Any(x => x == index))
            {
                index = TELRELIN.Utility.GetRandomInt(cardCount);
            }
            m_CradSorts.Add(index);
        }

        // Must run after m_CradSorts is filled, because every card reads its slot from it.
        CreateCards();
       
        // The paging arrows and their mask stay hidden until the final layout.
        m_LeftCradBtn.SetActive(false);
        m_RightCradBtn.SetActive(false);
        m_CradBtnMask.SetActive(false);
        // A tap here sets IsClickCardAnim, which ShowInfoCards checks before each card to switch
        // to the fast path.
        UIEventListener.Get(m_ToPlaytCardAnimBtn).onClick = OnClickPlayCradAnim;

        //可以skip轉動時光之門
        UIEventListener.Get(m_SkipBtn).onClick = (btn) => { StartCoroutine(m_MakeItemAnim.Skip()); };
    }

    //初始化卡片
    public void CreateCards()
    {
        //先刪除上次的資料
        foreach (var item in m_AllCardList)
        {
            // CreateCards runs both from SetDate and from OnConfirmButtonClick, so card objects
            // from an earlier run are destroyed and the lists emptied before new ones are built.
            Destroy(item.gameObject);
        }

        m_AllCardList.Clear();

        foreach (var item in m_NewCardList)
        {
            Destroy(item.gameObject);
        }

        m_NewCardList.Clear();

        foreach (var item in m_RepeatCardList)
        {
            Destroy(item.gameObject);
        }

        m_RepeatCardList.Clear();

        m_AllDrawBDHeroDataList.Clear();

        if (m_AdditionalCard != null)
        {
            Destroy(m_AdditionalCard.gameObject);
        }

        // Built locally and assigned to m_AllCardList only at the end, after all index swaps are
        // done, so the final sort sees settled indices.
        var allCardList = new List<DrawInfoCard>();

        // Position in m_CradSorts. It goes up by one for each card built, in this order: new
        // heroes, repeat heroes, extra hero, equips, items.
        int orderIndex = 0;


        //全部的武將資料整合
        foreach (var dbHero in m_NewDrawBDHeroDataList)
        {
            int index = m_CradSorts.ElementAtOrDefault(orderIndex);
            var card = DrawInfoCard.Create(m_CardsTransform);
            card.SetData(index, dbHero, OnClickAwardObj);
            orderIndex++;
            m_AllDrawBDHeroDataList.Add(dbHero);
            m_NewCardList.Add(card);
            allCardList.Add(card);
        }

        foreach (var dbHero in m_RepeatDrawBDHeroDataList)
        {
            // A null repeat entry is skipped without moving orderIndex forward, so the next card
            // takes the unused slot.
            if (dbHero == null)
                continue;
            int index = m_CradSorts.ElementAtOrDefault(orderIndex);

            // If a new card of the same hero was given a later slot than this repeat card, the two
            // slots are traded so the new card shows first. Example: new hero 7 at slot 4 and
            // repeat hero 7 at slot 1 become 1 and 4.
            var newCard = m_NewCardList.Find(x => x.HeroData != null && x.HeroData.heroID == dbHero.heroID);

            if (newCard != null && newCard.m_Index > index)
            {
                int oldIndex = newCard.m_Index;
                newCard.m_Index = index;
                index = oldIndex;
            }

            var card = DrawInfoCard.Create(m_CardsTransform);
            card.SetData(index, dbHero, OnClickAwardObj);
            orderIndex++;
            m_AllDrawBDHeroDataList.Add(dbHero);
            m_RepeatCardList.Add(card);
            allCardList.Add(card);
        }

        //額外的武將
        if (m_AdditionalDrawDBHeroData.HeroData != null)
        {
            int index = m_CradSorts.ElementAtOrDefault(orderIndex);

            // Same trade as for repeats, but only when the extra hero is new. The existing new
            // card keeps the earlier slot and the extra card takes the later one.
            var newCard = m_NewCardList.Find(x => x.HeroData != null && x.HeroData.heroID == m_AdditionalDrawDBHeroData.heroID);

            if (newCard != null && newCard.m_Index > index && !m_IsAdditionalHeroRepeat)
            {
                int oldIndex = newCard.m_Index;
                newCard.m_Index = index;
                index = oldIndex;
            }

            m_AdditionalCard = DrawInfoCard.Create(m_CardsTransform);
            m_AdditionalCard.SetData(index, m_AdditionalDrawDBHeroData, OnClickAwardObj);
            orderIndex++;
            m_AllDrawBDHeroDataList.Add(m_AdditionalDrawDBHeroData);
            // The server flag alone decides which list the extra card joins. ChangeItem and
            // OnClickNextCrad convert only cards on the repeat side.
            if (!m_IsAdditionalHeroRepeat)
            {
                m_NewCardList.Add(m_AdditionalCard);
            }
            else
            {
                m_RepeatCardList.Add(m_AdditionalCard);
            }

            allCardList.Add(m_AdditionalCard);
        }

        //裝備
        foreach (var dbEquip in m_DrawEquips)
        {
            int index = m_CradSorts.ElementAtOrDefault(orderIndex);

            var card = DrawInfoCard.Create(m_CardsTransform);
            card.SetData(index, dbEquip, OnClickAwardObj);
            orderIndex++;
            allCardList.Add(card);
        }

        //道具
        foreach (var item in m_DrawItems)
        {
            int index = m_CradSorts.ElementAtOrDefault(orderIndex);

            var card = DrawInfoCard.Create(m_CardsTransform);
            // Items are built after equips, so they take the last positions in m_CradSorts.
            card.SetData(index, item, OnClickAwardObj, false);
            orderIndex++;
            allCardList.Add(card);
        }

        //新卡片和轉換為碎片的卡片進行交換
        for (int i = 0; i < allCardList.Count; i++)
        {
            if (allCardList[i].HeroData == null)
            {
                continue;
            }
            var cards = allCardList.FindAll(x => x.HeroData != null &&
                                                (x.HeroData.HeroData).id == (allCardList[i].HeroData.HeroData).id &&
                                                x.m_Index < allCardList[i].m_Index &&
                                                m_RepeatCardList.Any(y => y == x));
            if (cards.Count > 0)
            {
                var repeatCard = cards.OrderBy(x => x.m_Index).FirstOrDefault();

                if (repeatCard != null)
                {
                    var index = allCardList[i].m_Index;
                    allCardList[i].m_Index = repeatCard.m_Index;
                    repeatCard.m_Index = index;
                }
            }
        }
        // Sorting by m_Index sets the reveal and grid order. Because the slots came from
        // m_CradSorts, a rebuild gives the same order.
        m_AllCardList = allCardList.OrderBy(x => x.m_Index).ToList();
    }
    /// <summary>
    /// Rebuilds the window from the stored message if it was destroyed, or reactivates it if
    /// hidden, then unlocks the main screen. Resume does the same.
    /// </summary>
    public override void Open()
    {
        if (g_Instance == null)
        {
            Create(m_M2CDrawCard);
        }
        else if (g_Instance != null && g_Instance.gameObject.activeInHierarchy == false)
        {
            g_Instance.gameObject.SetActive(true);
        }
        MainScreenControll.SetLock(false);
    }
    public override void Resume()
    {
        if (g_Instance == null)
        {
            Create(m_M2CDrawCard);
        }
        else if (g_Instance != null && g_Instance.gameObject.activeInHierarchy == false)
        {
            g_Instance.gameObject.SetActive(true);
        }
        MainScreenControll.SetLock(false);
    }
    /// <summary>
    /// Plays the hero's speak animation once and shows the speech bubble.
    /// </summary>
    public void OpenReadyDialog()
    {
        m_MakeItemAnim.m_HeroAni.loop = false;
        m_MakeItemAnim.m_HeroAni.AnimationName = "speak";
        m_SayObj.SetActive(true);
    }

    /// <summary>
    /// Does nothing more if the animation was skipped or the pond is closed. Otherwise it turns off
    /// the tutorial's blocking collider, shows the finger hint, and makes a tap on the character
    /// start OpenWaterFlow.
    /// </summary>
    public void ReadyOpenWater()
    {
        m_MakeItemAnim.m_CloseDoorBtn.SetActive(false);
        if (m_MakeItemAnim.isSkip || m_MakeItemAnim.IsClosePond)
        {
            return;
        }

        CloseTutorialWndCollider();

        m_FingerSprite.SetActive(true);

        UIEventListener.Get(m_SDTrans.gameObject).onClick = OpenWaterFlow;
    }

    private void OpenWaterFlow(GameObject obj)
    {
        // The collider is turned off first so further taps cannot run this handler again.
        BoxCollider js = m_SDTrans.GetComponent<BoxCollider>();
        if (js != null)
        {
            js.enabled = false;
        }

        if (m_MakeItemAnim.isSkip || m_MakeItemAnim.IsClosePond)
        {
            return;
        }

        // Skip is offered only when no tutorial is running.
        m_SkipBtn.SetActive(TutorialWnd.g_Instance == null);

        // One flag for each of HeroData, EquipData and ItemData that a card has set, in
        // m_AllCardList order. The flag is true when that rank is 5 or more. MakeItemAnim.Show
        // gets these flags together with the card count.
        List<bool> isCardHighRanks = new List<bool>();

        foreach (DrawInfoCard dic in m_AllCardList)
        {
            if (dic.HeroData != null)
            {
                isCardHighRanks.Add(dic.HeroData.rank >= m_RankShow);
            }

            if (dic.EquipData != null)
            {
                isCardHighRanks.Add(dic.EquipData.cRank >= m_RankShow);
            }

            if (dic.ItemData != null)
            {
                isCardHighRanks.Add(dic.ItemData.ItemData.cRank >= m_RankShow);
            }
        }

        m_FingerSprite.SetActive(false);

        // The null check on m_CoroutineAnimShow makes sure the reveal coroutine starts only once.
        if (!m_MakeItemAnim.IsClosePond && m_CoroutineAnimShow == null)
        {
            m_CoroutineAnimShow = m_MakeItemAnim.Show(m_AllCardList.Count, isCardHighRanks);
            StartCoroutine(m_CoroutineAnimShow);
        }
    }

    /// <summary>
    /// Lets taps reach this window while a tutorial is running; NextStepDialog turns the collider
    /// back on.
    /// </summary>
    public void CloseTutorialWndCollider()
    {
        if (TutorialWnd.g_Instance != null)
        {
            TutorialWnd.g_Instance.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Hands input back to the tutorial, hides the bubble, sets the next line of text and blocks
    /// taps on the character.
    /// </summary>
    public void NextStepDialog()
    {
        if (TutorialWnd.g_Instance != null)
        {
            TutorialWnd.g_Instance.GetComponent<BoxCollider>().enabled = true;
        }

        m_SayObj.SetActive(false);
        m_SDLabel.text = _STRINGDATA_.GetString(3031);
        m_SDTrans.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Hides the pond button, then plays the effect and card animation unless the sequence was
    /// skipped.
    /// </summary>
    public void ChangeShow(GameObject obj = null)
    {
        m_MakeItemAnim.m_ClosePondWateBtn.SetActive(false);

        if (m_MakeItemAnim.isSkip)
        {
            return;
        }
        StartCoroutine(ShowEquip());
    }

    /// <summary>
    /// Does all its work on the first step and yields nothing. It runs as a coroutine only because
    /// ChangeShow starts it that way.
    /// </summary>
    private IEnumerator ShowEquip()
    {
        //SpecialEffect - obj special
        m_MakeItemAnim.SpecialEffect("sys_call04ex", m_MakeItemAnim.m_PondWate.transform, new Vector3(0, -46, -180), 0);
        m_MakeItemAnim.AniCard();
        yield break;
    }

    /// <summary>
    /// New cards get their new marker. Repeat card i is turned into exchange item i, so the
    /// server's ChangeItems order must match the repeat order.
    /// </summary>
    public void ChangeItem()
    {
        foreach (DrawInfoCard card in m_NewCardList)
        {
            card.OpenNew();
        }

        for (int i = 0; i < m_RepeatCardList.Count; i++)
        {
            DB_ITEM_DATA dbItem = m_ChangeItems.ElementAtOrDefault(i);

            if (dbItem != null)
            {
                m_RepeatCardList[i].SetData(m_RepeatCardList[i].m_Index, dbItem, OnClickAwardObj, true);
            }
        }

        //額外處理的卡片武將Db 如果武將存在為Repeat 如果不存在則會被轉為New
        if (m_AdditionalDrawDBHeroData.HeroData != null)
        {
            // The extra hero's item is matched by content, not by position: an item whose cType is
            // 0x15 and whose first uParam3 equals the hero's id.
            var dbItem = m_ChangeItems.Find(x => x.ItemData.cType == (byte)0x15 && x.ItemData.uParam3[0] == (m_AdditionalDrawDBHeroData.HeroData).id);
            if (dbItem != null)
            {
                m_AdditionalCard.SetData(m_AdditionalCard.m_Index, dbItem, OnClickAwardObj, true);
            }
        }
    }

    /// <summary>
    /// Starts the card-by-card reveal unless the animation was skipped.
    /// </summary>
    public void ShowEquipCards()
    {
        if (m_MakeItemAnim.isSkip)
        {
            return;
        }

        StartCoroutine(ShowInfoCards());
    }

    /// <summary>
    /// Turns m_NowDrawInfoCard face up. chechIsNotfind ends up true when the reward is already
    /// owned: the player holds more than one of the same equip, the item stack is above 1, or the
    /// card became an exchange item. Only when it stays false is the new marker shown.
    /// </summary>
    public void OnClickNextCrad(GameObject obj)
    {
        if (m_NowDrawInfoCard == null)
        {
            return;
        }

        bool chechIsNotfind = false;
        IsNextCard = true;

        if (m_ForeLightEffectObject != null)
        {
            Destroy(m_ForeLightEffectObject);
        }
        if (m_BackLightEffectObject != null)
        {
            Destroy(m_BackLightEffectObject);
        }
        if (m_NowDrawInfoCard.EquipData != null)
        {

            int equipCount = GData.PlayerParams.m_Equips.Values.ToList().FindAll(x => x.uEquipID == m_NowDrawInfoCard.EquipData.uEquipID).Count();

            chechIsNotfind = equipCount > 1;
        }
        else if (m_NowDrawInfoCard.ItemData != null)
        {
            var dbItem = GData.PlayerParams.m_Items.Values.ToList().Find(x => x.ItemID == m_NowDrawInfoCard.ItemData.ItemID);

            chechIsNotfind = dbItem != null && dbItem.Num > 1;
        }

        // Three quick tweens on the same card. The last position call sets the resting place (0,
        // 50, -800), at 0.7 scale.
        TweenPosition.Begin(m_NowDrawInfoCard.gameObject, 0.0001f, new Vector3(0, 294 * -1, -800));
        TweenScale.Begin(m_NowDrawInfoCard.gameObject, 0.001f, new Vector3(0.7f, 0.7f, 1));
        TweenPosition.Begin(m_NowDrawInfoCard.gameObject, 0.001f, new Vector3(0, 50, -800));
        if (m_NowDrawInfoCard.HeroData != null)
        {
            // Cleared while the hero's draw dialog is open.
            isShowDrawDialogComplete = false;
            DialogWnd.Create((m_NowDrawInfoCard.HeroData.HeroData).unDrawDialogXID, null);
        }
        StartCoroutine(m_NowDrawInfoCard.ResSlider());
        m_NowDrawInfoCard.m_SpriteBack.SetActive(false);
        m_NowDrawInfoCard.m_InfoObj.SetActive(true);


        // A repeat card's list position pairs it with the exchange item at the same position, the
        // same pairing ChangeItem uses.
        var index = m_RepeatCardList.IndexOf(m_NowDrawInfoCard);

        if (index != -1)
        {
            var dbItem = m_ChangeItems.ElementAtOrDefault(index);
            if (dbItem != null)
            {
                chechIsNotfind = true;
                m_RepeatCardList[index].SetData(m_RepeatCardList[index].m_Index, dbItem, OnClickAwardObj, true);
            }
        }
        else if (m_AdditionalCard == m_NowDrawInfoCard)
        {
            if (m_AdditionalDrawDBHeroData.HeroData != null )
            {
                var dbItem = m_ChangeItems.Find(x => x.ItemData.cType == (byte)0x15 && x.ItemData.uParam3[0] == (m_AdditionalDrawDBHeroData.HeroData).id);
                if (dbItem != null)
                {
                    chechIsNotfind = true;
                    m_AdditionalCard.SetData(m_AdditionalCard.m_Index, dbItem, OnClickAwardObj, true);
                }
            }
        }

        if (!chechIsNotfind)
        {
            m_NowDrawInfoCard.OpenNew();
        }
    }

    //播出卡片順序
    public IEnumerator ShowInfoCards()
    {
        // For each card in order, IsClickCardAnim picks between the full animation and a quick
        // move that hides the card. It is checked per card, so a tap partway through sends all
        // remaining cards down the quick path.
        foreach (DrawInfoCard card in m_AllCardList)
        {
            if (!IsClickCardAnim)
            {
                // Flies the card up, waits 40% of m_PlayMobSpeed (0.03 × 0.4 = 0.012 s), then
                // starts the spin, shake and sound.
                TweenPosition.Begin(card.gameObject, m_PlayMobSpeed, new Vector3(-20, 294, -800), true);
                yield return new WaitForSeconds(m_PlayMobSpeed * 0.4f);
                TweenRotation.Begin(card.gameObject, m_PlayMobSpeed, new Quaternion(0, 350, 0, 0), true);
                ShakeAndTwinkleObj ShakeAndLight = card.gameObject.AddComponent<ShakeAndTwinkleObj>();
                ShakeAndLight.Run(0.05f, 0f, 0.1f, 13, 12, false);
				GData.PlayAudioClip("0112");

                // The remaining 60% is counted with unscaled time and cut short by a tap. The
                // shake is stopped before its component is destroyed so its coroutine does not run
                // on.
                float time = m_PlayMobSpeed * 0.6f;

                while (!IsClickCardAnim && time > 0f)
                {
                    yield return null;
					time -= Time.unscaledDeltaTime;
                }

                if (ShakeAndLight != null)
                {
                    StopCoroutine(ShakeAndLight.start);
                    Destroy(ShakeAndLight);
                }
                TweenRotation.Begin(card.gameObject, 0.001f, new Quaternion(0, 170, 0, 0));
                yield return null;
            }
            else
            {
                // Quick path: the card is tweened to the result pose, snapped there, and hidden.
                // OnConfirmButtonClick shows it again later.
                TweenPosition.Begin(card.gameObject, m_PlayMobSpeed, new Vector3(0, 50, -800), true);
                TweenScale.Begin(card.gameObject, m_PlayMobSpeed, new Vector3(0.7f, 0.7f, 1), true);
                TweenRotation.Begin(card.gameObject, m_PlayMobSpeed, new Quaternion(0, 170, 0, 0), true);
                yield return new WaitForSeconds(m_PlayMobSpeed);
                TweenPosition.Begin(card.gameObject, 0.001f, new Vector3(0, 50, -800), true);
                TweenScale.Begin(card.gameObject, 0.001f, new Vector3(0.7f, 0.7f, 1), true);
                TweenRotation.Begin(card.gameObject, 0.001f, new Quaternion(0, 170, 0, 0));
                card.gameObject.SetActive(false);
                yield return null;
            }
        }

        // Moves to the result buttons. The light effects below use the names last set by
        // GetRankEffect, centered on the card area and turned 270° about X.
        ShowDrawResult();

        //燈光迴旋吧
        SpecialEffectHelpr.CreateComponent(ref m_BackLightEffectObject, stBackLightEffectName, m_CardsTransform, new Vector3(0, 15, -280));
        m_BackLightEffectObject.transform.rotation = Quaternion.Euler(270, 0, 0);
        SpecialEffectHelpr.CreateComponent(ref m_ForeLightEffectObject, stForeLightEffectName, m_CardsTransform, new Vector3(0, 15, -280));
        m_ForeLightEffectObject.transform.rotation = Quaternion.Euler(270, 0, 0);
    }
    public void ShowDrawResult()
    {
        // Stops the coroutines started on this component, which include the reveal coroutine. If
        // the final layout is already open, nothing else happens.
        StopAllCoroutines();
        if (isOpenInfo)
        {
            return;
        }
        // With more than one card the player confirms to see the grid. A single card is already on
        // show, so only the back button appears and the tutorial is notified.
        if (m_AllCardList.Count > 1)
        {
            UIEventListener.Get(m_ConfirmButton).onClick = (btn) => { OnConfirmButtonClick(); };
            m_ConfirmButton.SetActive(!isOpenInfo);
        }
        else
        {
            if (TutorialWnd.g_Instance != null)
            {
                TutorialWnd.g_Instance.ServerResponse();
            }
            UIEventListener.Get(m_BackBtn).onClick = OnBackBtn;
            m_BackBtn.SetActive(true);
            m_SkipBtn.SetActive(false);
        }
        // Paging starts from the last card in display order.
        var card = m_AllCardList.LastOrDefault();
        if (card != null)
        {
            m_CardIndex = card.m_Index;
        }
    }

    /// <summary>
    /// Final layout. The cards are rebuilt, so the quick-path hidden objects are discarded, and
    /// ChangeItem converts repeats into items. All cards are then shown face up. IsEndCard lets
    /// card clicks open the enlarged view.
    /// </summary>
    public void OnConfirmButtonClick()
    {
        BoxCollider js = m_SDTrans.GetComponent<BoxCollider>();
        if (js != null)
        {
            js.enabled = false;
        }

        m_BackBtn.SetActive(true);
        UIEventListener.Get(m_BackBtn).onClick = OnBackBtn;
        m_ConfirmButton.SetActive(false);
        m_SkipBtn.SetActive(false);
        IsEndCard = true;

        CreateCards();
        ChangeItem();

        foreach (DrawInfoCard item in m_AllCardList)
        {
            item.m_SpriteBack.SetActive(false);
            item.m_InfoObj.SetActive(true);
            item.gameObject.SetActive(true);
        }

        var card = m_AllCardList.LastOrDefault();
        if (card != null)
        {
            m_CardIndex = card.m_Index;
        }

        isOpenInfo = true;

        // The first five cards go to the upper grid and the next six to the lower one. With 11
        // cards the lower row starts further left (-452), since it holds six. With 6–10 both rows
        // start at -366, and with 2–5 the single row is centered vertically at y = 0.
        if (m_AllCardList.Count > 1)
        {
            ShowEquipCardAndSetParent(m_AllCardList);
            m_AboveCardsGrid.repositionNow = true;
            m_FollowingCardsGrid.repositionNow = true;

            if (m_AllCardList.Count == 11)
            {
                m_AboveCardsGrid.transform.localPosition = new Vector3(-366, 175, -800);
                m_FollowingCardsGrid.transform.localPosition = new Vector3(-452, -133, -800);
            }
            else if (m_AllCardList.Count > 5)
            {
                m_AboveCardsGrid.transform.localPosition = new Vector3(-366, 175, -800);
                m_FollowingCardsGrid.transform.localPosition = new Vector3(-366, -133, -800);
            }
            else
            {
                m_AboveCardsGrid.transform.localPosition = new Vector3(-366, 0, -800);
            }
        }
        else if (card != null)
        {
            card.transform.localPosition = new Vector3(0, 50, -800);
            card.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            card.gameObject.SetActive(true);
            StartCoroutine(card.ResSlider());

        }
        // Advances the tutorial only when its current step waits for this message.
        if (TutorialWnd.g_Instance != null && TutorialWnd.g_Instance.TutorialXML.pSendMessage == "Send_OnShopDrawEquip")
        {
            TutorialWnd.g_Instance.ServerResponse();
        }
    }

    /// <summary>
    /// Chains the draw dialogs. Each dialog's close callback opens the next hero's, and
    /// isShowDrawDialogComplete becomes true once nIndex reaches the end. If a hero has no game
    /// data, the chain stops there without setting the flag.
    /// </summary>
    public void ShowDrawDialog(List<DB_HERO_DATA> newBDHeros, int nIndex)
    {
        if (nIndex < newBDHeros.Count)
        {
            var hero = _GAMEDATA_<uint, _HERODATA_>.GetData(newBDHeros[nIndex].heroID);
            if (hero != null)
            {
                DialogWnd.Create(hero.unDrawDialogXID, delegate
                {
                    ShowDrawDialog(newBDHeros, nIndex + 1);
                });
            }
        }
        else
        {
            isShowDrawDialogComplete = true;
        }
    }

    /// <summary>
    /// Cards 0–4 go under the upper grid and 5–10 under the lower grid, at 0.4 scale. Any card
    /// after the eleventh is left where it is.
    /// </summary>
    public void ShowEquipCardAndSetParent(List<DrawInfoCard> heroCards)
    {
        if (heroCards.Count == 0)
        {
            return;
        }

        for (int i = 0; i < heroCards.Count; i++)
        {
            if (i < 5)
            {
                heroCards[i].transform.SetParent(m_AboveCardsGrid.transform);
                heroCards[i].transform.localScale = new Vector3(0.4f, 0.4f, 1);
                heroCards[i].gameObject.SetActive(true);
            }
            else if (i < 11)
            {
                heroCards[i].transform.SetParent(m_FollowingCardsGrid.transform);
                heroCards[i].transform.localScale = new Vector3(0.4f, 0.4f, 1);
                heroCards[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Turns on the special reveal when any drawn hero, extra hero, item or equip ranks above the
    /// threshold, as each check below compares it.
    /// </summary>
    public void HighRank()
    {
        bool newDrawHero = m_NewDrawBDHeroDataList.Any(x => x.rank >= m_RankShow);
        bool repeatDrawHero = m_RepeatDrawBDHeroDataList.Any(x => x.rank >= m_RankShow);
        bool additionalDrawHero = m_AdditionalDrawDBHeroData.rank > m_RankShow;
        bool drawItem = m_DrawItems.Any(x => x.ItemData.cRank >= m_RankShow);
        bool drawEquip = m_DrawEquips.Any(x => x.cRank >= m_RankShow);
        m_MakeItemAnim.m_SpecialShow = newDrawHero || repeatDrawHero || additionalDrawHero || drawItem || drawEquip;
    }

    //卡片點擊後打開能夠左右滑動的卡片放大效果
    void OnClickAwardObj(DrawInfoCard card)
    {
        // Only works after the final layout, and not for a single card, which is already enlarged.
        // Each click replaces the earlier enlarged copy with a new one at z = -1820.
        if (m_AllCardList.Count == 1 || !IsEndCard)
        {
            return;
        }

        if (m_DrawCardInfo != null)
        {
            Destroy(m_DrawCardInfo.gameObject);
        }

        m_DrawCardInfo = DrawInfoCard.Create(transform);
        m_DrawCardInfo.transform.localPosition = new Vector3(0, 0, -1820);
        m_DrawCardInfo.transform.localScale = new Vector3(0.7f, 0.7f, 1);
        m_DrawCardInfo.m_SpriteBack.SetActive(false);
        m_DrawCardInfo.m_InfoObj.SetActive(true);
        m_DrawCardInfo.gameObject.SetActive(true);
        m_DrawCardInfo.m_MaskBtn.SetActive(true);

        if (card.HeroData != null && !card.ChangeItem)
        {
            m_DrawCardInfo.SetData(card.m_Index, card.HeroData, null);
        }
        else if (card.EquipData != null)
        {
            m_DrawCardInfo.SetData(card.m_Index, card.EquipData, null);
        }
        else if (card.ItemData != null)
        {
            // An exchanged repeat gets the hero data first and then the item data with the
            // exchange flag, so the item call sets the final face.
            if (card.ChangeItem)
            {
                m_DrawCardInfo.SetData(card.m_Index, card.HeroData, null);
            }

            m_DrawCardInfo.SetData(card.m_Index, card.ItemData, null, card.ChangeItem);
        }
        else if (m_DrawCardInfo != null)
        {
            Destroy(m_DrawCardInfo.gameObject);
        }
    }
    //讓卡片可以左右滑動
    void ChangeInfoCard(GameObject obj)
    {
        // Moves m_CardIndex one step for the arrow that was pressed and clamps it to 0..Count-1.
        // An arrow is hidden at its end; for example, with 3 cards, pressing right at index 2
        // stays at 2 and hides the right arrow. Only the card whose m_Index matches is shown, or
        // the last card if none matches.
        if (obj == m_LeftCradBtn)
        {
            m_CardIndex = m_CardIndex - 1;
        }
        if (obj == m_RightCradBtn)
        {
            m_CardIndex = m_CardIndex + 1;
        }

        var maxCardCount = m_AllCardList.Count - 1;

        m_RightCradBtn.SetActive(true);
        m_LeftCradBtn.SetActive(true);

        m_LeftCradTween.ResetToPlay(true);
        m_RightCradTween.ResetToPlay(true);

        if (m_CardIndex >= maxCardCount)
        {
            m_CardIndex = maxCardCount;
            m_RightCradBtn.SetActive(false);

        }
        if (m_CardIndex <= 0)
        {
            m_CardIndex = 0;
            m_LeftCradBtn.SetActive(false);
        }

        foreach (DrawInfoCard card in m_AllCardList)
        {
            card.gameObject.SetActive(false);
        }

        var allCardList = m_AllCardList.Find(x => x.m_Index == m_CardIndex);

        if (allCardList != null)
        {
            allCardList.gameObject.SetActive(true);
        }
        else
        {
            m_AllCardList.Last().gameObject.SetActive(true);
        }
    }
    //搜尋卡片上面的星數來改變特效的顏色
    void GetRankEffect(byte cRank)
    {
        // Ranks 1 and 2 share red effects; 3, 4 and 5 each have their own. Any other value keeps
        // the names set before.
        switch (cRank)
        {
            case 1:
            case 2:
                {
                    stForeLightEffectName = "sys_light09r";
                    stBackLightEffectName = "sys_light10r";
                    break;
                }
            case 3:
                {
                    stForeLightEffectName = "sys_light09b";
                    stBackLightEffectName = "sys_light10b";
                    break;
                }
            case 4:
                {
                    stForeLightEffectName = "sys_light09y";
                    stBackLightEffectName = "sys_light10y";
                    break;
                }
            case 5:
                {
                    stForeLightEffectName = "sys_light09rbw";
                    stBackLightEffectName = "sys_light10rbw";
                    break;
                }
        }
    }

    /// <summary>
    /// Put on the popup's mask so that tapping outside the popup does nothing; the player has to
    /// use the confirm button.
    /// </summary>
    public void PopupWndClose(GameObject obj)
    {
    }
    /// <summary>
    /// Two steps. If there are redemption items, the first call shows them in a popup, and that
    /// popup's confirm calls this method again. The second call reopens the shop on the page for
    /// this activity and destroys the window.
    /// </summary>
    public void OnBackBtn(GameObject obj)
    {
        if (m_RedemptionItems.Count > 0 && !IsCloseShowRedemption)
        {
            PopupWnd.Function confimConvoy = () =>
            {
                OnBackBtn(null);
                return true;
            };

            var num = GetRedemptionItemNum();

            // Each redemption entry shows the same total from GetRedemptionItemNum.
            m_RedemptionItems.ForEach(x => x.Num = num);
            PopupWnd.Create(2532, PopupWnd.MainType.Alert, PopupWnd.MinorType.RewardsMessage, confimConvoy).SetRewardsMessageData(m_RedemptionItems, 3553);
            IsCloseShowRedemption = true;
            UIEventListener closePopupWnd = PopupWnd.g_Instance.m_Mask.GetComponent<UIEventListener>();
            if (closePopupWnd != null)
            {
                closePopupWnd.onClick = PopupWndClose;
            }
            return;
        }

        m_SDTrans.GetComponent<BoxCollider>().enabled = false;
        MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
        if (ShopWnd.g_Instance != null)
        {
            ShopWnd.g_Instance.gameObject.SetActive(true);
        }
        else
        {
            MainScreenControll.g_Instance.OpenShopWnd();
        }

        if (ShopWnd.g_Instance != null)
        {
            // Selects the shop page whose id matches the activity that started this draw.
            var data = ShopWnd.g_Instance.PageObjList.FirstOrDefault(x => (x.m_Xml).id == m_uTarget);
            if (data != null)
            {
                ShopWnd.g_Instance.OnClickShopPageObj(data);
            }
        }

        MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
        MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        // Destroying the window runs OnDestroy, which clears g_Instance.
        DestroyImmediate(gameObject);
    }

    //取得獲得重置材料的數量
    int GetRedemptionItemNum()
    {
        // Redemption count is per card and capped at 10 cards. PayPoint uses Val2 per card with
        // the item from Val1, and FreePoint uses Val4 with the item from Val3. Example: Val2 = 3
        // gives 12 for 4 cards and 30 for 11 cards. A missing record, missing item, non-positive
        // rate or other coin type gives 0.
        _DRAWACTIVITY_ target = _GAMEDATA_<uint, _DRAWACTIVITY_>.GetData(m_uTarget);

        if (target == null)
        {
            return 0;
        }

        var cardNum = m_AllCardList.Count;

        _GAMEVAL_ redemption = _GAMEDATA_<uint, _GAMEVAL_>.GetData(20253);

        if (redemption == null)
        {
            return 0;
        }

        switch (target.eCoinType)
        {
            case _DRAWACTIVITY_.CoinType.PayPoint:
                {
                    _ITEMDATA_ item = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)redemption.Val1);

                    if (item == null || redemption.Val2 <= 0)
                    {
                        return 0;
                    }

                    return cardNum > 10 ? redemption.Val2 * 10 : redemption.Val2 * cardNum;
                }
            case _DRAWACTIVITY_.CoinType.FreePoint:
                {
                    _ITEMDATA_ item = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)redemption.Val3);

                    if (item == null || redemption.Val4 <= 0)
                    {
                        return 0;
                    }

                    return cardNum > 10 ? redemption.Val4 * 10 : redemption.Val4 * cardNum;
                }
            default:
                {
                    return 0;
                }
        }
    }

    /// <summary>
    /// Read by ShowInfoCards before each card.
    /// </summary>
    private void OnClickPlayCradAnim(GameObject obj)
    {
        IsClickCardAnim = true;
    }

    void SetAgainInfo()
    {
        // The again button stays hidden unless every check below passes, so a player who cannot
        // pay never sees it.
        m_AgainBtn.SetActive(false);
        _DRAWACTIVITY_ xml = _GAMEDATA_<uint, _DRAWACTIVITY_>.GetData(m_uTarget);

        if (xml == null)
        {
            return;
        }

        switch (m_DrawType)
        {
            case C2M_DrawCard.Colume.ONE_DRAW_1:
            case C2M_DrawCard.Colume.ONE_DRAW_2:
            case C2M_DrawCard.Colume.ONE_DRAW_3:
            case C2M_DrawCard.Colume.ONE_DRAW_4:
            case C2M_DrawCard.Colume.ONE_DRAW_5:
            case C2M_DrawCard.Colume.ONE_DRAW_6:

                m_AgainTitle.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(3540).pString, "1");
                // m_AddNum must be set before SetPriceText, because the single-draw price override
                // there tests m_AddNum == 1.
                m_AddNum = 1;
                break;
            case C2M_DrawCard.Colume.TEN_DRAW_1:
            case C2M_DrawCard.Colume.TEN_DRAW_2:
            case C2M_DrawCard.Colume.TEN_DRAW_3:
            case C2M_DrawCard.Colume.TEN_DRAW_4:
            case C2M_DrawCard.Colume.TEN_DRAW_5:
            case C2M_DrawCard.Colume.TEN_DRAW_6:
                m_AgainTitle.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(3540).pString, "10");
                m_AddNum = 11;
                break;
        }

        SetPriceText(xml);

        // The player's exchange item for this currency. When one is held and the draw is single, a
        // different coin sprite is shown and the price becomes 1.
        DB_ITEM_DATA dbItem = GData.PlayerParams.GetChangeItem(xml.eCoinType);
        switch (xml.eCoinType)
        {

            case _DRAWACTIVITY_.CoinType.PayPoint:
            case _DRAWACTIVITY_.CoinType.FreePoint:

                if (xml.eCoinType == _DRAWACTIVITY_.CoinType.PayPoint)
                {
                    if (GData.PlayerParams.GetPoint() < m_Price)
                    {
                        return;
                    }
                }
                else
                {
                    if (GData.PlayerParams.GetFreePoint() < m_Price)
                    {
                        return;
                    }
                }
                m_CoinSprite.SetActive(true);
                if (dbItem != null && dbItem.Num > 0 && m_AddNum == 1)
                {
                    m_CoinSprite.spriteName = @"90005";
                }
                else
                {
                    m_CoinSprite.spriteName = @"shop005";
                }
                break;
            case _DRAWACTIVITY_.CoinType.Money:

                if (GData.PlayerParams.m_lMoney < m_Price)
                {
                    return;
                }
                m_CoinSprite.SetActive(true);
                if (dbItem != null && dbItem.Num > 0 && m_AddNum == 1)
                {
                    m_CoinSprite.spriteName = @"90006";
                }
                else
                {
                    m_CoinSprite.spriteName = @"shop004";
                }
                break;
            case _DRAWACTIVITY_.CoinType.Reputation:

                if (GData.PlayerParams.GetFriendPoint() < m_Price)
                {
                    return;
                }
                m_CoinSprite.SetActive(true);
                if (dbItem != null && dbItem.Num > 0 && m_AddNum == 1)
                {
                    m_CoinSprite.spriteName = @"90007";
                }
                else
                {
                    m_CoinSprite.spriteName = @"shop006";
                }
                break;
            // Paying with items needs at least one held, and no coin icon is shown.
            case _DRAWACTIVITY_.CoinType.Item:

                if (dbItem == null || dbItem.Num <= 0)
                {
                    return;
                }

                m_CoinSprite.SetActive(false);
                break;
        }

        UIEventListener.Get(m_AgainBtn).onClick = (btn) => { OnAgainBtn(xml); };
        m_AgainBtn.SetActive(TutorialWnd.g_Instance == null);
    }

    //取得抽卡活動的資訊
    TELRELIN.Network.Protocols.GameClient.GameServer.DB_DRAW_ACTIVITY_DATA GetDrawActivityData(uint unActivityID)
    {
        // Returns the player's usage record for the activity. If there is none, it returns a new
        // record with only the account and activity ids set; that record is not added to the list.
        TELRELIN.Network.Protocols.GameClient.GameServer.DB_DRAW_ACTIVITY_DATA dbdrawActivityData =
            GData.PlayerParams.m_dbDrawActivityDataList.Find(data => data.unActivityID == unActivityID);

        if (dbdrawActivityData == null)
        {
            dbdrawActivityData = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_DRAW_ACTIVITY_DATA();
            dbdrawActivityData.lAccountID = GData.PlayerParams.m_lLoginID;
            dbdrawActivityData.unActivityID = unActivityID;
        }

        return dbdrawActivityData;
    }

    //讓扭蛋的價格能夠正確的顯示出來
    private void SetPriceText(_DRAWACTIVITY_ xml)
    {
        // Works out m_Price and its label. The base unit comes from the price table, then an
        // active DRAW activity for this draw can override it, and then at most one of the limited
        // discounts A, B or C applies.
        if (xml == null)
        {
            return;
        }

        // Draw types 2 and 3 share price entry 2.
        _PRICEDATA_ price = new _PRICEDATA_();

        //根據類別選擇次將卡抽下去需要多少錢
        switch (xml.eDrawType)
        {
            case _DRAWACTIVITY_.DrawType.DrawType_1:
                price = _GAMEDATA_<uint, _PRICEDATA_>.GetData(1);
                break;
            case _DRAWACTIVITY_.DrawType.DrawType_2:
                price = _GAMEDATA_<uint, _PRICEDATA_>.GetData(2);
                break;
            case _DRAWACTIVITY_.DrawType.DrawType_3:
                price = _GAMEDATA_<uint, _PRICEDATA_>.GetData(2);
                break;
            case _DRAWACTIVITY_.DrawType.DrawType_4:
                price = _GAMEDATA_<uint, _PRICEDATA_>.GetData(3);
                break;
            case _DRAWACTIVITY_.DrawType.DrawType_5:
                price = _GAMEDATA_<uint, _PRICEDATA_>.GetData(4);
                break;
            case _DRAWACTIVITY_.DrawType.DrawType_6:
                price = _GAMEDATA_<uint, _PRICEDATA_>.GetData(11);
		        break;
        }

        int unitOne = 0;
        int unitArrTen = 0;
        bool checkFreeTimes = false;

        if (price != null)
        {
            switch (xml.eCoinType)
            {
                case _DRAWACTIVITY_.CoinType.PayPoint:
                case _DRAWACTIVITY_.CoinType.FreePoint:
                    unitOne = (int)price.Point;
                    break;
                case _DRAWACTIVITY_.CoinType.Money:
                    unitOne = (int)price.Money;
                    break;
                case _DRAWACTIVITY_.CoinType.Reputation:
                    unitOne = (int)price.Reputation;
                    break;
                case _DRAWACTIVITY_.CoinType.Item:
                    unitOne = 1;
                    break;
            }

            // Ten draws cost ten units unless an override below replaces the figure.
            unitArrTen = unitOne * 10;

            var drawDiscount = GData.PlayerParams.m_Activities.Where(x => x.type == (byte)DB_ACTIVITY_DATA.DRAW &&
                                                                         x.IsActive(GData.ServerTime))
                                                              .FirstOrDefault(data => data.target == xml.id);

            // A non-zero DrawOnePrice or DrawTenPrice replaces the base price; a zero leaves it.
            if (drawDiscount != null)
            {
                if (drawDiscount.DrawOnePrice != 0)
                {
                    unitOne = drawDiscount.DrawOnePrice;
                }
                if (drawDiscount.DrawTenPrice != 0)
                {
                    unitArrTen = drawDiscount.DrawTenPrice;
                }
            }

            //看看是否有限定活動
            var item = GData.PlayerParams.m_Activities.Find(data => data.type == (byte)DB_ACTIVITY_DATA.DRAW_DISCOUNT_A
                                                                && data.param0 == (int)xml.eDrawType);
            // Discount A, which never applies to item currency, raises the price with each use:
            // nUsageCount × param1 + param3 while uses stay below param2. Example: 2 uses, param1
            // 50, param3 100 gives 200, and 2000 for ten. B is checked only when no A activity
            // exists at all, even if A's limit is used up.
            if (item != null && xml.eCoinType != _DRAWACTIVITY_.CoinType.Item)
            {
                TELRELIN.Network.Protocols.GameClient.GameServer.DB_DRAW_ACTIVITY_DATA dbDraw = GetDrawActivityData(item.id);

                if (dbDraw.nUsageCount < item.param2)
                {
                    checkFreeTimes = true;
                    unitOne = (dbDraw.nUsageCount * item.param1) + item.param3;
                    unitArrTen = unitOne * 10;
                }
            }
            else if (xml.eCoinType != _DRAWACTIVITY_.CoinType.Item)
            {
                // Discount B is a percentage: param1 = 80 turns 300 into 240, with integer
                // division rounding down.
                item = GData.PlayerParams.m_Activities.Find(data => data.type == (byte)DB_ACTIVITY_DATA.DRAW_DISCOUNT_B
                                                                  && data.param0 == (int)xml.eDrawType);
                if (item != null)
                {
                    TELRELIN.Network.Protocols.GameClient.GameServer.DB_DRAW_ACTIVITY_DATA dbDraw = GetDrawActivityData(item.id);
                    if (dbDraw.nUsageCount < item.param2)
                    {
                        checkFreeTimes = true;
                        unitOne = (unitOne * item.param1) / 100;
                        unitArrTen = (unitArrTen * item.param1) / 100;
                    }
                }
                else
                {
                    // Discount C, checked only when neither A nor B exists, sets a flat param1 per
                    // draw.
                    item = GData.PlayerParams.m_Activities.Find(data => data.type == (byte)DB_ACTIVITY_DATA.DRAW_DISCOUNT_C
                                                                      && data.param0 == (int)xml.eDrawType);
                    if (item != null)
                    {
                        TELRELIN.Network.Protocols.GameClient.GameServer.DB_DRAW_ACTIVITY_DATA dbDraw = GetDrawActivityData(item.id);
                        if (dbDraw.nUsageCount < item.param2)
                        {
                            checkFreeTimes = true;
                            unitOne = item.param1;
                            unitArrTen = unitOne * 10;
                        }
                    }
                }
            }
        }

        // Single draw types take the one-draw price; every other type takes the ten-draw price.
        switch (m_DrawType)
        {
            case C2M_DrawCard.Colume.ONE_DRAW_5:
            case C2M_DrawCard.Colume.ONE_DRAW_6:
            case C2M_DrawCard.Colume.ONE_DRAW_1:
            case C2M_DrawCard.Colume.ONE_DRAW_2:
            case C2M_DrawCard.Colume.ONE_DRAW_3:
            case C2M_DrawCard.Colume.ONE_DRAW_4:
                m_Price = unitOne;
                break;
            default:
                m_Price = unitArrTen;
                break;
        }

        DB_ITEM_DATA dbItem = GData.PlayerParams.GetChangeItem(xml.eCoinType);

        // Under a limited discount the number is shown with a red color tag. In both branches,
        // holding an exchange item on a single draw shows a price of 1.
        if (checkFreeTimes)
        {
            m_CoinNum.color = Color.white;
            if (dbItem != null && dbItem.Num > 0 && m_AddNum == 1)
            {
                m_Price = 1;
            }

            m_CoinNum.text = "[FF0000]" + m_Price;
        }
        else
        {
            m_CoinNum.color = Color.black;
            if (dbItem != null && dbItem.Num > 0 && m_AddNum == 1)
            {
                m_Price = 1;
            }
            m_CoinNum.text = m_Price.ToString();
        }
    }

    public void OnAgainBtn(_DRAWACTIVITY_ xml)
    {
		// Confirm callback for the cost popup. The count is 1 when no popup is open; otherwise it
		// is what TryParse gets from the popup's m_Value. It then posts the same activity and draw
		// type again and pops the back event.
		PopupWnd.Function method = delegate
		{
			int itemExchangeNum = 1;
			if (PopupWnd.g_Instance != null)
			{
				int.TryParse(PopupWnd.g_Instance.m_Value, out itemExchangeNum);
			}

			C2M_DrawCard c2mDrawCard = new C2M_DrawCard();

			c2mDrawCard.uTarget = m_uTarget;
			c2mDrawCard.DrawType = (byte)m_DrawType;
			c2mDrawCard.nItemExchangeNum = itemExchangeNum;

			MainScreenControll.g_Instance.PostPacket(c2mDrawCard, true);
			g_Instance.m_MainScreenControll.m_BackEvent.Pop();
			return true;
		};

		// A ten-draw counts as 11 cards for point currencies and 10 for the others, which the
		// equipment check below needs.
		if (m_AddNum > 1)
		{
			if (xml.eCoinType == _DRAWACTIVITY_.CoinType.PayPoint || xml.eCoinType == _DRAWACTIVITY_.CoinType.FreePoint)
			{
				m_AddNum = 11;
			}
			else
			{
				m_AddNum = 10;
			}
		}

		int playerParamEquip = GData.PlayerParams.m_Equips.Count;
		// Stops the draw when the current equipment count plus the card count comes to exactly
		// 10000 (9999 + 1, 9990 + 10, 9989 + 11), and shows a message instead.
		if (m_AddNum == 1 && playerParamEquip == 9999
			|| m_AddNum == 10 && playerParamEquip == 9990
			|| m_AddNum == 11 && playerParamEquip == 9989) //特別對於新年卡池 會扭出兩張武將1張裝備
		{
			PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(3035);
			return;
		}

		uint itemId = 0;
		string drawNumString = string.Empty;

		DB_ITEM_DATA dbItem;
		dbItem = GData.PlayerParams.GetChangeItem(xml.eCoinType);

		// Each currency has a default cost item id for the popup. On a single draw, a held
		// exchange item replaces it, and the sound and wording also change with draw size.
		switch (xml.eCoinType)
		{
			case _DRAWACTIVITY_.CoinType.PayPoint:
				{
					itemId = 501;

					if (m_AddNum == 1)
					{
						if (dbItem != null && dbItem.Num > 0)
						{
							itemId = dbItem.ItemData.id;
						}

						GData.PlayAudioClip("013b");
						drawNumString = _STRINGDATA_.GetString(3504);
					}
					else
					{
						GData.PlayAudioClip("013c");
						drawNumString = string.Format(_STRINGDATA_.GetString(3540), m_AddNum);
					}
					break;
				}
			case _DRAWACTIVITY_.CoinType.FreePoint:
				{
					itemId = 501;

					if (m_AddNum == 1)
					{
						if (dbItem != null && dbItem.Num > 0)
						{
							itemId = dbItem.ItemData.id;
						}

						GData.PlayAudioClip("013b");
						drawNumString = _STRINGDATA_.GetString(3504);
					}
					else
					{
						GData.PlayAudioClip("013c");
						drawNumString = string.Format(_STRINGDATA_.GetString(3540), m_AddNum);
					}
					break;
				}
			case _DRAWACTIVITY_.CoinType.Money:
				{
					itemId = 511;

					if (m_AddNum == 1)
					{
						if (dbItem != null && dbItem.Num > 0)
						{
							itemId = dbItem.ItemData.id;
						}

						GData.PlayAudioClip("013a");
						drawNumString = _STRINGDATA_.GetString(3504);
					}
					else
					{
						GData.PlayAudioClip("013c");
						drawNumString = string.Format(_STRINGDATA_.GetString(3540), m_AddNum);
					}
					break;
				}
			case _DRAWACTIVITY_.CoinType.Reputation:
				{
					itemId = 521;
					if (m_AddNum == 1)
					{
						if (dbItem != null && dbItem.Num > 0)
						{
							itemId = dbItem.ItemData.id;
						}
						GData.PlayAudioClip("013a");
						drawNumString = _STRINGDATA_.GetString(3504);
					}
					else
					{
						GData.PlayAudioClip("013c");
						drawNumString = string.Format(_STRINGDATA_.GetString(3540), m_AddNum);
					}
					break;
				}
			case _DRAWACTIVITY_.CoinType.Item:
				{
					// Item currency needs a held item; without one no popup opens.
					if (dbItem == null)
					{
						return;
					}
					itemId = dbItem.ItemData.id;
					GData.PlayAudioClip("013c");
					drawNumString = string.Format(_STRINGDATA_.GetString(3540), m_AddNum);
					break;
				}
		}

		// Item currency opens the exchange popup, whose value becomes the count in the callback.
		// Other currencies open a cost popup with m_Price.
		if (xml.eCoinType == _DRAWACTIVITY_.CoinType.Item)
		{
			PopupWnd.Create(2566, PopupWnd.MainType.Confirm, PopupWnd.MinorType.ItemExchange, method).SetItemExchangeData(dbItem, 1, 10);
		}
		else
		{
			PopupWnd.Create(3006, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost, method).SetCostData(itemId, m_Price, 3521, drawNumString);
		}
	}

    #region 武將裝備上下飄點

    /// <summary>
    /// Tweens the object to posY, then bobs it up and down for as long as the coroutine runs, since
    /// flag never changes inside the loop. At or above posY + 10 the next target is posY; otherwise
    /// it is posY + 20 (10 + mobY).
    /// </summary>
    IEnumerator EquipMobllo(GameObject equipObj, float posY, bool flag = true)
    {
        Vector3 pos = equipObj.transform.localPosition;

        float mobY = 10;

        TweenPosition.Begin(equipObj, m_EquipMobSpeed, new Vector3(pos.x, posY, pos.z));
        yield return new WaitForSeconds(m_EquipMobSpeed);

        while (flag)
        {
            TweenPosition.Begin(equipObj, m_EquipMobSpeed, new Vector3(pos.x, posY + mobY, pos.z));
            yield return new WaitForSeconds(m_EquipMobSpeed);

            if (equipObj.transform.localPosition.y >= posY + 10)
            {
                mobY = -10;
            }
            else if (equipObj.transform.localPosition.y >= posY - 10)
            {
                mobY = 10;
            }
        }
    }

    #endregion

    #region 武將裝備訊息點擊後開啟訊息頁面左右滑動

    public void EquipInfo(DB_EQUIP_DATA dbEquip, float posX = 0)
    {
        // Hides this window while the detail panel is open; CloseAllEquipDetail shows it again.
        g_Instance.gameObject.SetActive(false);

        var equipDetailwnd = EquipDetailWnd.Create(true);
        equipDetailwnd.m_WndObj = g_Instance.gameObject;
        equipDetailwnd.transform.parent = m_MainScreenControll.transform;
        equipDetailwnd.transform.localPosition = new Vector3(0, 0, -5);
        equipDetailwnd.SetData(dbEquip);

        // With several equips, a full-screen 1280×720 collider takes drag and release for paging.
        if (m_DrawEquips.Count > 1)
        {
            BoxCollider box = equipDetailwnd.gameObject.AddComponent<BoxCollider>();
            box.center = Vector3.zero;
            box.size = new Vector3(1280, 720, 1);
            UIEventListener.Get(equipDetailwnd.gameObject).onDrag += OnDragEquipDetail;
            UIEventListener.Get(equipDetailwnd.gameObject).onPress += OnPressEquipDetail;
            m_MainScreenControll.m_BackEvent.Pop();
        }

        // posX chooses the slot: 0 is the center, -1280 the left neighbour, 1280 the right
        // neighbour. Any other value creates a panel that no slot field holds.
        if (posX == 0)
        {
            m_EquipDetail = equipDetailwnd;
            Vector3 ptLook = m_EquipDetail.transform.localPosition;
            m_EquipDetail.transform.localPosition = new Vector3(0, ptLook.y, ptLook.z);
        }
        else if (posX == -1280)
        {
            m_LeftEquipDetail = equipDetailwnd;
            Vector3 ptLook = m_LeftEquipDetail.transform.localPosition;
            m_LeftEquipDetail.transform.localPosition = new Vector3(posX, ptLook.y, ptLook.z);
        }
        else if (posX == 1280)
        {
            m_RightEquipDetail = equipDetailwnd;
            Vector3 ptLook = m_RightEquipDetail.transform.localPosition;
            m_RightEquipDetail.transform.localPosition = new Vector3(posX, ptLook.y, ptLook.z);
        }

        if (MainScreenControll.g_Instance != null)
        {
            m_MainScreenControll.m_DisAbleObj[7].SetActive(true);
        }
    }

    public void OpenEquipInfo(EquipCard obj)
    {
        // Earlier panels are destroyed at once, so only the three for the chosen equip exist.
        if (m_EquipDetail != null)
        {
            DestroyImmediate(m_EquipDetail.gameObject);
        }

        if (m_LeftEquipDetail != null)
        {
            DestroyImmediate(m_LeftEquipDetail.gameObject);
        }

        if (m_RightEquipDetail != null)
        {
            DestroyImmediate(m_RightEquipDetail.gameObject);
        }

        if (obj.m_DBEquip == null)
        {
            return;
        }

        if (m_DrawEquips.Count > 1)
        {
            MainScreenControll.g_Instance.m_BackEvent.Push(CloseAllEquipDetail);
        }
        // The neighbours are built only where an equip exists at m_Index - 1 or m_Index + 1, and
        // their arrows are shown to match.
        if (obj.m_Index > 0)
        {
            EquipInfo(m_DrawEquips[obj.m_Index - 1], -1280);
            m_LeftBtn.SetActive(true);
        }

        EquipInfo(obj.m_DBEquip);
        m_EquipCardIndex = obj.m_Index;

        if (obj.m_Index < m_DrawEquips.Count - 1)
        {
            EquipInfo(m_DrawEquips[obj.m_Index + 1], 1280);
            m_RightBtn.SetActive(true);
        }

        m_LeftBtn.transform.parent = m_MainScreenControll.transform;
        m_RightBtn.transform.parent = m_MainScreenControll.transform;

        // The left arrow calls RightMobllo because the panels move right to show the previous
        // equip; the right arrow does the opposite.
        UIEventListener.Get(m_LeftBtn).onClick = RightMobllo;
        UIEventListener.Get(m_RightBtn).onClick = LeftMobllo;
    }

    /// <summary>
    /// Moves all panels by the horizontal drag. A drag toward a side with no neighbour panel is
    /// ignored.
    /// </summary>
    public void OnDragEquipDetail(GameObject obj, Vector2 delta)
    {
        Vector3 pos = new Vector3(delta.x, 0, 0);

        if (m_LeftEquipDetail == null && delta.x > 0)
        {
            pos = Vector3.zero;
        }

        if (m_RightEquipDetail == null && delta.x < 0)
        {
            pos = Vector3.zero;
        }

        m_EquipDetail.transform.localPosition += pos;

        if (m_LeftEquipDetail != null)
        {
            m_LeftEquipDetail.transform.localPosition += pos;
        }

        if (m_RightEquipDetail != null)
        {
            m_RightEquipDetail.transform.localPosition += pos;
        }
    }

    public void OnPressEquipDetail(GameObject obj, bool flag)
    {
        // On release, a center panel dragged 320 or more off center pages to that side; anything
        // less snaps every panel back to 0 and ±1280.
        if (!flag)
        {
            if (m_EquipDetail.transform.localPosition.x <= -320)
            {
                LeftMobllo(null);
            }
            if (m_EquipDetail.transform.localPosition.x >= 320)
            {
                RightMobllo(null);
            }
            if (m_EquipDetail.transform.localPosition.x > -320
                && m_EquipDetail.transform.localPosition.x < 320)
            {
                Vector3 pos = m_EquipDetail.transform.localPosition;
                TweenPosition.Begin(m_EquipDetail.gameObject, m_BackDetailWndSpeed, new Vector3(0, pos.y, pos.z));

                if (m_LeftEquipDetail != null)
                {
                    Vector3 leftPos = m_LeftEquipDetail.transform.localPosition;
                    TweenPosition.Begin(m_LeftEquipDetail.gameObject, m_BackDetailWndSpeed, new Vector3(-1280, leftPos.y, leftPos.z));
                }

                if (m_RightEquipDetail != null)
                {
                    Vector3 rightPos = m_RightEquipDetail.transform.localPosition;
                    TweenPosition.Begin(m_RightEquipDetail.gameObject, m_BackDetailWndSpeed, new Vector3(1280, rightPos.y, rightPos.z));
                }
            }
        }
    }

    private void LeftMobllo(GameObject obj)
    {
        // Slides all panels 1280 to the left. When the center tween finishes, MakeNewLeftrDetail
        // rebuilds the three panels around the next equip.
        Vector3 ptLook = m_EquipDetail.transform.localPosition;
        TweenPosition.Begin(m_EquipDetail.gameObject, m_MoblloDetailWndSpeed, new Vector3(-1280, ptLook.y, ptLook.z)).AddOnFinished(MakeNewLeftrDetail);

        if (m_LeftEquipDetail != null)
        {
            Vector3 pos = m_LeftEquipDetail.transform.localPosition;
            TweenPosition.Begin(m_LeftEquipDetail.gameObject, m_MoblloDetailWndSpeed, new Vector3(-2560, pos.y, pos.z));
        }

        if (m_RightEquipDetail != null)
        {
            Vector3 pos = m_RightEquipDetail.transform.localPosition;
            TweenPosition.Begin(m_RightEquipDetail.gameObject, m_MoblloDetailWndSpeed, new Vector3(0, pos.y, pos.z));
        }
    }

    public void MakeNewLeftrDetail()
    {
        // Moves to the next equip. The old center and left panels are destroyed, new left and
        // center panels are built, and the old right panel goes. A new right panel is made only if
        // another equip follows.
        DestroyImmediate(m_EquipDetail.gameObject);
        if (m_LeftEquipDetail != null)
        {
            DestroyImmediate(m_LeftEquipDetail.gameObject);
        }

        m_EquipCardIndex = m_EquipCardIndex + 1;
        EquipInfo(m_DrawEquips[m_EquipCardIndex - 1], -1280);
        EquipInfo(m_DrawEquips[m_EquipCardIndex]);

        DestroyImmediate(m_RightEquipDetail.gameObject);
        m_LeftBtn.SetActive(true);

        if (m_EquipCardIndex + 1 < m_DrawEquips.Count)
        {
            EquipInfo(m_DrawEquips[m_EquipCardIndex + 1], 1280);
            m_RightBtn.SetActive(true);
        }
        else
        {
            m_RightBtn.SetActive(false);
        }
    }

    private void RightMobllo(GameObject obj)
    {
        // Mirror of LeftMobllo: slides everything 1280 to the right and rebuilds around the
        // previous equip when done.
        Vector3 ptLook = m_EquipDetail.transform.localPosition;
        TweenPosition.Begin(m_EquipDetail.gameObject, m_MoblloDetailWndSpeed, new Vector3(1280, ptLook.y, ptLook.z)).AddOnFinished(MakeNewRightDetail);

        if (m_LeftEquipDetail != null)
        {
            Vector3 pos = m_LeftEquipDetail.transform.localPosition;
            TweenPosition.Begin(m_LeftEquipDetail.gameObject, m_MoblloDetailWndSpeed, new Vector3(0, pos.y, pos.z));
        }

        if (m_RightEquipDetail != null)
        {
            Vector3 pos = m_RightEquipDetail.transform.localPosition;
            TweenPosition.Begin(m_RightEquipDetail.gameObject, m_MoblloDetailWndSpeed, new Vector3(2560, pos.y, pos.z));
        }
    }

    private void MakeNewRightDetail()
    {
        // Moves back one equip, rebuilding the right and center panels. A new left panel is made
        // only while an earlier equip exists.
        DestroyImmediate(m_EquipDetail.gameObject);
        if (m_RightEquipDetail != null)
        {
            DestroyImmediate(m_RightEquipDetail.gameObject);
        }

        m_EquipCardIndex = m_EquipCardIndex - 1;
        EquipInfo(m_DrawEquips[m_EquipCardIndex + 1], 1280);
        EquipInfo(m_DrawEquips[m_EquipCardIndex]);

        DestroyImmediate(m_LeftEquipDetail.gameObject);
        m_RightBtn.SetActive(true);
        if (m_EquipCardIndex > 0)
        {
            EquipInfo(m_DrawEquips[m_EquipCardIndex - 1], -1280);
            m_LeftBtn.SetActive(true);
        }
        else
        {
            m_LeftBtn.SetActive(false);
        }
    }

    public void CloseAllEquipDetail(GameObject obj)
    {
        // Moves the arrows back under this window and hides them, destroys every detail panel, and
        // reactivates the window that EquipInfo hid.
        m_LeftBtn.transform.parent = this.transform;
        m_RightBtn.transform.parent = this.transform;

        m_LeftBtn.SetActive(false);
        m_RightBtn.SetActive(false);

        if (m_EquipDetail != null)
        {
            DestroyImmediate(m_EquipDetail.gameObject);
        }

        if (m_LeftEquipDetail != null)
        {
            DestroyImmediate(m_LeftEquipDetail.gameObject);
        }

        if (m_RightEquipDetail != null)
        {
            DestroyImmediate(m_RightEquipDetail.gameObject);
        }

        gameObject.SetActive(true);
    }
    #endregion
}
