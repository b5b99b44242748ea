/*
 * Runs the result screen of a hero draw. SetData takes the server's M2C_DrawCard reply, gives
 * every returned hero, item and equipment a random slot number, and CreateCards turns each into a
 * DrawInfoCard held in new, repeat and combined lists sorted by that slot. The reveal then moves
 * through staged steps (coach dialog, dragging the pack target, MakeHeroAnim effects, the summon
 * group animation, per-hero draw dialogs), with bool fields and coroutines recording how far it
 * has gone. Confirm rebuilds the cards, turns repeats into their exchange items and lays them out
 * in two grids, while SetPriceText works out the price for drawing again. Tapping a hero opens
 * three HeroDetailWnd panels at x -1280, 0 and 1280 that the player drags or steps through
 * m_AllDrawBDHeroDataList.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

/// <summary>
/// Single-instance window: Create keeps it in g_Instance, and OnDestroy clears that field again.
/// </summary>
public class MakeHeroWnd : BaseWnd {
    /// <summary>
    /// Set by Create, which first destroys any earlier instance; HeroInfo reads it to tie each
    /// detail panel back to this window.
    /// </summary>
    public static MakeHeroWnd g_Instance = null;

    [HideInInspector]
    public C2M_DrawCard.Colume m_DrawType; // 召唤類型
    [HideInInspector]
    public uint m_uTarget; // 目標

    /// <summary>
    /// Slot numbers filled by SetData and read by position in CreateCards, so the k-th card created
    /// receives entry k as its m_Index; a missing entry reads as 0 through ElementAtOrDefault.
    /// </summary>
    private List<int> m_CradSorts = new List<int>(); // 卡片排序
    private List<DB_HERO_DATA> m_NewDrawBDHeroDataList = new List<DB_HERO_DATA>(); // 新抽到的英雄資料
    private List<DB_HERO_DATA> m_RepeatDrawBDHeroDataList = new List<DB_HERO_DATA>(); // 重複抽到的英雄資料
    /// <summary>
    /// A non-null HeroData is how the code tells that a bonus hero was sent; every branch that
    /// touches the bonus checks it first.
    /// </summary>
    private DB_HERO_DATA m_AdditionalDrawDBHeroData = new DB_HERO_DATA(); // 抽英雄赠送的赞助商英雄
    private List<DB_ITEM_DATA> m_ChangeItems = new List<DB_ITEM_DATA>(); // 重複抽到的英雄給予的道具
    /// <summary>
    /// Chooses whether the bonus card joins the new or the repeat list, and forbids the slot swap
    /// with a matching new card when true.
    /// </summary>
    private bool m_IsAdditionalHeroRepeat; // 贈送的赞助商英雄是否重複

    /// <summary>
    /// Set when the redemption popup is first shown, so the OnBackBtn call made by that popup's Yes
    /// goes straight on to leaving.
    /// </summary>
    private bool IsCloseShowRedemption; // 是否已經關閉轉換贈品介面

    /// <summary>
    /// Kept outside the lists so ChangeItem and OnClickNextCrad can recognise the bonus card;
    /// CreateCards destroys it before building again.
    /// </summary>
    private DrawInfoCard m_AdditionalCard; // 贈送的赞助商英雄的抽卡顯示
    /// <summary>
    /// OnClickNextCrad does nothing while this is null.
    /// </summary>
    private DrawInfoCard m_NowDrawInfoCard; // 純粹紀錄現在按到的卡片

    private CardSet m_CardSet; // 五張卡的效果

    public UIGrid m_AboveHeroCardsGrid; // 上面的卡片List
    public UIGrid m_FollowingHeroCardsGrid; // 下面的卡片List
    /// <summary>
    /// Position in m_AllDrawBDHeroDataList of the centred detail panel; MakeNewLeftDetail adds one
    /// and MakeNewRightDetail subtracts one.
    /// </summary>
    private int m_HeroCardIndex; // 開啟的英雄卡片的編號

    /// <summary>
    /// Filled in creation order (new heroes, non-null repeats, then the bonus), not in slot order;
    /// detail paging walks this order.
    /// </summary>
    private List<DB_HERO_DATA> m_AllDrawBDHeroDataList = new List<DB_HERO_DATA>(); // 新抽到、重複抽到、贈送的赞助商英雄數據

    public List<DB_ITEM_DATA> m_DrawItems = new List<DB_ITEM_DATA>(); // 抽到的道具
    public List<DB_EQUIP_DATA> m_DrawEquips = new List<DB_EQUIP_DATA>(); // 抽到的裝備
    /// <summary>
    /// Shown by OnBackBtn before leaving; each entry's Num is overwritten with GetRedemptionItemNum
    /// first.
    /// </summary>
    private List<DB_ITEM_DATA> m_RedemptionItems = new List<DB_ITEM_DATA>(); // 可轉換的贈品

    private List<DrawInfoCard> m_NewCardList = new List<DrawInfoCard>(); // 新卡片列表
    /// <summary>
    /// Position i here is paired with m_ChangeItems[i] when a repeat card is turned into its
    /// exchange item.
    /// </summary>
    private List<DrawInfoCard> m_RepeatCardList = new List<DrawInfoCard>(); // 重複卡片列表
    /// <summary>
    /// Sorted by m_Index at the end of CreateCards, so its order is the shuffled display order used
    /// for the grids and for paging with the arrow buttons.
    /// </summary>
    public List<DrawInfoCard> m_AllCardList = new List<DrawInfoCard>(); // 所有卡片列表

    [HideInInspector]
    public AudioSource m_KeyBoardSound = new AudioSource(); // 鍵盤音效
    [HideInInspector]
    public AudioSource m_LightSound = new AudioSource(); // 光線音效

    /// <summary>
    /// Together with the left and right fields, one strip of up to three panels; OnDragHeroDetail
    /// and the tween methods expect this centre panel to exist whenever either neighbour does.
    /// </summary>
    private HeroDetailWnd m_HeroDetail = null; // 當前的英雄詳情
    private HeroDetailWnd m_LeftHeroDetail = null; // 左方的英雄詳情
    private HeroDetailWnd m_RightHeroDetail = null; // 右方的英雄詳情

    public GameObject m_ConfirmButton; // 確認按鈕
    public GameObject m_LinkEditPartyButton; // 聯動按鈕
    /// <summary>
    /// Threshold compared with hero, item and equipment ranks in ShowHighRank.
    /// </summary>
    private int m_RankShow; // 顯示特效的排名

    public MakeHeroAnim m_MakeHeroAnim; // 五星英雄出現動畫
    public GameObject m_Dialog; // 會話框
    public UILabel m_DialogLabel; // 會話文字
    public GameObject m_LeftBtn; // 左鍵按鈕
    public GameObject m_RightBtn; // 右鍵按鈕
    public Transform m_SDTrans; // 與教練會話觸發按鈕

    public GameObject m_SayObj; // 教練會話框
    public UILabel m_SDLabel; // 會話內容
    public GameObject m_ShowHeroCard; // 顯示英雄的卡片
    public Transform m_CardsTransform; // 卡片的位置
    public UIGrid m_CardGrid; // 卡片網格
    public GameObject m_Target; // 開啟卡包目標
    public UISprite m_TargetSprite; // 目標圖
    public GameObject m_Mask; // 顯示時的遮罩
    public GameObject m_SkipBtn; // 略過按鈕
    public GameObject m_AgainBtn; // 再來一次的按鈕

    public UISprite m_AgainSprite; // 再來一次的底圖
    public UILabel m_AgainTitle; // 再來一次的文字
    public UISprite m_CoinSprite; // 再來一次的貨幣類型圖
    public UILabel m_CoinNum; // 再來一次的貨幣數量
    /// <summary>
    /// Tween durations in seconds: a full step to the next panel uses this value, a snap back after
    /// a short drag uses the one below.
    /// </summary>
    private float m_MoblloDetailWndSpeed; // 英雄詳情窗口的移動速度
    private float m_BackDetailWndSpeed; // 英雄詳情窗口復原的速度

    /// <summary>
    /// Set in SetAgainInfo: 1 for single draws and 10 for ten draws, raised to 11 for ten draws
    /// paid in PayPoint or FreePoint.
    /// </summary>
    private int m_AddHeroNum; // 是否是十抽 是 = 10 否 = 1
    /// <summary>
    /// Written by SetPriceText, compared with the player's balance in SetAgainInfo, and shown in
    /// the cost popup of OnAgainBtn.
    /// </summary>
    private int m_Price; //再來一次價錢

    public GameObject m_LeftCradBtn; // 在展開卡片後 切換卡片用的左方按鈕
    public GameObject m_RightCradBtn; // 在展開卡片後 切換卡片用的右方按鈕
    public GameObject m_CradBtnMask; // 按鈕遮罩
    public TweenPosition m_LeftCradTween; // 左方按鈕的移動動畫
    public TweenPosition m_RightCradTween; // 右方按鈕的移動動畫

    public GameObject m_ToPlaytCardAnimBtn; // 自動播放按鈕
    public GameObject m_BackBtn; // 返回按鈕

    /// <summary>
    /// Set at the end of ShowDrawResult; it makes later calls of that method return at once and
    /// lets OpenHeroInfo(HeroCard) go ahead.
    /// </summary>
    private bool isOpenHeroInfo = false; // 是否顯示所以卡片結果
    public bool IsOpOpenScene = false; // 是否開啟到建立腳本了
    public bool IsDragTarget = false; // 是否被拖放到卡包(抽卡包)上面
    public bool IsShowInfoCard = false; // 顯示五張卡動畫是否結束
    public bool IsNextCard = false; // 現在是否是開啟第二步詳情卡
    public bool IsEndCard = false; // 再來一次動畫是否結束
    /// <summary>
    /// Kept between 0 and card count minus one by ChangeInfoCard and matched against each card's
    /// m_Index to choose the visible card.
    /// </summary>
    private int m_CardIndex = 0; // 開啟所有卡片結果時 選擇的卡片編號
    public bool IsClickCardAnim = false; // 是否按下 自動播放

    public UnitSummonGroup m_UnitSummonGroup; // 卡片組合體 = 顯示五張卡的集合
    public GameObject m_ToShowInfoCardBtn; // 前往觀看五張卡的按鈕
    public GameObject m_ToNextCardBtn; // 前往觀看特定卡片按鈕

    private DrawInfoCard m_DrawCardInfo; // 抽卡顯示界面
    /// <summary>
    /// Cleared before a draw dialog opens and set by ShowDrawDialog when its chain runs past the
    /// last new hero; ShowInfoCards and ShowDrawDialogs wait on it.
    /// </summary>
    private bool isShowDrawDialogComplete; // 是否顯示召喚後的會話已經顯示完畢

    #region function
    void Awake() {
        // A card counts as high rank at 5 or above, which turns on MakeHeroAnim's special show.
        m_RankShow = 5; // 顯示特效的排名 預設大於等於5
        m_MoblloDetailWndSpeed = 0.5f;
        m_BackDetailWndSpeed = 0.3f;
    }

    protected override void Start() {
        StartCoroutine(GData.SetBGM("112", true)); // 背景音樂
    }

    protected override void OnDestroy() {
        g_Instance = null;
    }

    // 建立視窗
    public static MakeHeroWnd Create() {
        // Destroyed at once rather than at frame end, so the old and new window never both exist
        // under MainScreenControll.
        if (g_Instance != null) {
            DestroyImmediate(g_Instance.gameObject);
        }
        g_Instance = GData.dataLoadManager.LoadUI<MakeHeroWnd>("THSGUIEx/HeroWnd/MakeHeroWnd", true);
        // Parented to the main screen at its origin; HeroInfo later parents the detail panels to
        // this same m_MainScreenControll.
        g_Instance.transform.parent = MainScreenControll.g_Instance.transform;
        g_Instance.transform.localPosition = Vector3.zero;
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        return g_Instance;
    }

    // 設置資料
    public void SetData(M2C_DrawCard protocol) {
        m_DrawType = (C2M_DrawCard.Colume)protocol.DrawType;
        m_uTarget = protocol.uTarget;
        // Each protocol array is copied to a list; the counts of these lists decide how many cards
        // and slot numbers are made.
        m_NewDrawBDHeroDataList = protocol.heros.ToList(); // 新抽到的英雄的資料
        m_ChangeItems = protocol.ChangeItems.ToList(); // 重複抽到的英雄給予的道具
        m_RepeatDrawBDHeroDataList = protocol.Repeatheros.ToList(); // 重複抽到的英雄的資料
        m_AdditionalDrawDBHeroData = protocol.additionalDBHeroData; // 贈送的英雄
        m_IsAdditionalHeroRepeat = protocol.isAdditionalHeroReapeat; // 贈送的英雄是否重複
        m_RedemptionItems = protocol.RedemptionItems.ToList(); // 可轉換的贈品道具
        m_DrawItems = protocol.DrawItems.ToList(); // 抽到的道具
        m_DrawEquips = protocol.DrawEquips.ToList(); // 抽到的裝備

        // The bonus hero, new or repeat, adds one to this count.
        int cCradnums = m_NewDrawBDHeroDataList.Count + m_RepeatDrawBDHeroDataList.Count + m_DrawItems.Count + m_DrawEquips.Count; // 網路回傳的抽卡數量
        // The bonus hero takes a slot only when its HeroData is present. Example: 8 new, 1 repeat,
        // 1 item, 0 equipment and a bonus give 11 cards.
        if (m_AdditionalDrawDBHeroData.HeroData != null) {
            cCradnums++;
        }

        // 卡片的排序
        for (int i = 0;i < cCradnums;i++) {
            int index = TELRELIN.Utility.GetRandomInt(cCradnums);
            while (m_CradSorts.Any(x => x == index)) {
                index = TELRELIN.Utility.GetRandomInt(cCradnums);
            }
            m_CradSorts.Add(index);
        }

        // Must run after the slot numbers exist, since every card takes its m_Index from
        // m_CradSorts.
        CreateCards(); // 產生卡片

        // Card stepping arrows and their mask stay hidden until ShowInfoCards finishes; the
        // autoplay button then only sets IsClickCardAnim.
        m_LeftCradBtn.SetActive(false);
        m_RightCradBtn.SetActive(false);
        m_CradBtnMask.SetActive(false);
        UIEventListener.Get(m_ToPlaytCardAnimBtn).onClick = OnClickPlayCradAnim;
    }

    // 產生卡片 並將產生的卡片加入特別的名單
    public void CreateCards() {
        // Destroys every card from a previous build so OnConfirmButtonClick can call this again; a
        // card can sit in two lists, so its object may be destroyed twice.
        foreach (DrawInfoCard card in m_AllCardList) {
            Destroy(card.gameObject);
        }

        m_AllCardList.Clear();

        foreach (DrawInfoCard card in m_NewCardList) {
            Destroy(card.gameObject);
        }

        m_NewCardList.Clear();

        foreach (DrawInfoCard card in m_RepeatCardList) {
            Destroy(card.gameObject);
        }

        m_RepeatCardList.Clear();

        m_AllDrawBDHeroDataList.Clear();

        if (m_AdditionalCard != null) {
            Destroy(m_AdditionalCard.gameObject);
        }

        // Counts cards across all loops so that the k-th card created, whatever its kind, takes
        // slot m_CradSorts[k].
        int index = 0;

        foreach (DB_HERO_DATA db_Hero in m_NewDrawBDHeroDataList) {
            int cardIndex = m_CradSorts.ElementAtOrDefault(index); // 卡片的編號
            DrawInfoCard heroCard = DrawInfoCard.Create(m_CardsTransform);
            heroCard.SetData(cardIndex, db_Hero, OnClickAwardObj);
            index++;
            m_AllDrawBDHeroDataList.Add(db_Hero);
            m_NewCardList.Add(heroCard);
            m_AllCardList.Add(heroCard);
        }

        foreach (DB_HERO_DATA dbHero in m_RepeatDrawBDHeroDataList) {
            // A null repeat entry is skipped without a card and without moving index, so later
            // cards take the slot it would have used.
            if (dbHero == null) {
                continue;
            }

            int cardIndex = m_CradSorts.ElementAtOrDefault(index); // 卡片的編號

            // 若同一英雄的新卡片排在重複卡片之後，則將其"卡片編號"與重複的"卡片編號"交換
            DrawInfoCard isContinue = m_NewCardList.Find(x => x.HeroData != null && x.HeroData.heroID == dbHero.heroID);
            if (isContinue != null) {
                // Keeps the new copy of a hero ahead of its repeat. Example: the new card holds
                // slot 4 and the repeat would get 1; since 4 > 1 they trade, the new card becomes
                // 1 and the repeat 4.
                if (isContinue.m_Index > cardIndex) {
                    int temp = isContinue.m_Index;
                    isContinue.m_Index = cardIndex;
                    cardIndex = temp;
                }
            }

            DrawInfoCard repeatCard = DrawInfoCard.Create(m_CardsTransform);
            repeatCard.SetData(cardIndex, dbHero, OnClickAwardObj);
            index++;
            m_AllDrawBDHeroDataList.Add(dbHero);
            m_RepeatCardList.Add(repeatCard);
            m_AllCardList.Add(repeatCard);
        }

        if (m_AdditionalDrawDBHeroData.HeroData != null) {
            int cardIndex = m_CradSorts.ElementAtOrDefault(index); // 卡片的編號

            // 若同一英雄的新卡片排在贈送卡片之後，則將其"卡片編號"與贈送的"卡片編號"交換
            DrawInfoCard isContinue = m_NewCardList.Find(x => x.HeroData != null && x.HeroData.heroID == m_AdditionalDrawDBHeroData.heroID);
            if (isContinue != null) {
                // The same trade for the bonus hero, but only when the bonus is itself new; a
                // repeat bonus keeps the slot it drew.
                if (isContinue.m_Index > cardIndex && !m_IsAdditionalHeroRepeat) {
                    int temp = isContinue.m_Index;
                    isContinue.m_Index = cardIndex;
                    cardIndex = temp;
                }
            }

            m_AdditionalCard = DrawInfoCard.Create(m_CardsTransform);
            m_AdditionalCard.SetData(cardIndex, m_AdditionalDrawDBHeroData, OnClickAwardObj);
            index++;
            m_AllDrawBDHeroDataList.Add(m_AdditionalDrawDBHeroData);
            // A bonus card lands in whichever list ChangeItem and OnClickNextCrad treat it by:
            // OpenNew for a new hero, exchange for a repeat.
            if (!m_IsAdditionalHeroRepeat) {
                m_NewCardList.Add(m_AdditionalCard);
            } else {
                m_RepeatCardList.Add(m_AdditionalCard);
            }
            m_AllCardList.Add(m_AdditionalCard);
        }

        // 裝備和道具
        foreach (DB_EQUIP_DATA dbEquip in m_DrawEquips) {
            int cardIndex = m_CradSorts.ElementAtOrDefault(index); // 卡片的編號

            DrawInfoCard itemCard = DrawInfoCard.Create(m_CardsTransform);
            itemCard.SetData(cardIndex, dbEquip, OnClickAwardObj);
            index++;
            m_AllCardList.Add(itemCard);
        }

        foreach (DB_ITEM_DATA dbItem in m_DrawItems) {
            int cardIndex = m_CradSorts.ElementAtOrDefault(index); // 卡片的編號

            DrawInfoCard itemCard = DrawInfoCard.Create(m_CardsTransform);
            // Unlike the exchange calls in ChangeItem and OnClickNextCrad, which pass true as the
            // last argument, a drawn item passes false.
            itemCard.SetData(cardIndex, dbItem, OnClickAwardObj, false);
            index++;
            m_AllCardList.Add(itemCard);
        }

        // Reorders by slot so that list position and m_Index agree; the grids and ShowDrawResult
        // read this order.
        m_AllCardList = m_AllCardList.OrderBy(x => x.m_Index).ToList();
    }

    // 生成"召喚教练説的話"的窗口
    public void OpenReadyDialog() {
        // The coach dialog starts only before the pack was dragged and before the animation was
        // skipped, so it cannot start again later.
        if (IsDragTarget || m_MakeHeroAnim.m_IsSkipEnd) {
            return;
        }

        IsOpOpenScene = true;
        m_SayObj.SetActive(true);

        m_SDLabel.text = _STRINGDATA_.GetString(3031);

        // Passing false makes NextStepDialog wait 1.5 s before hiding the coach line it just set.
        StartCoroutine(NextStepDialog(false));
    }

    // 开始可以点击"一键召唤"继续下一步了
    public void OnDragTarget(GameObject obj, Vector2 delta) {
        StopCoroutine(MoblloTarget(false));
        // Dragging the pack once hides the target and starts MakeHeroAnim's produce animation.
        m_Target.SetActive(false);

        IsDragTarget = true;
        m_MakeHeroAnim.OpenProduceAnim();

        // Skip is offered only if the animation has not already been skipped and no tutorial
        // window is open.
        m_SkipBtn.SetActive(m_MakeHeroAnim.m_IsSkipEnd ? false : TutorialWnd.g_Instance == null);
        UIEventListener.Get(m_SkipBtn).onClick = m_MakeHeroAnim.Skip;
    }

    /// <summary>
    /// Bobs the target sprite: each pass tweens it to y -13 over 0.8 s, waits 0.85 s and snaps it
    /// back to y -47. With true it loops until coroutines are stopped, as ShowDrawResult does.
    /// </summary>
    private IEnumerator MoblloTarget(bool flag) {
        while (flag) {
            TweenPosition.Begin(m_TargetSprite.gameObject, 0.8f, new Vector3(0, -13, 0));
            yield return new WaitForSeconds(0.85f);
            m_TargetSprite.transform.localPosition = new Vector3(0, -47, 0);
        }
    }

    public void ShowCard() {
        // 错误 没有卡片可显示...
        if (m_AllCardList.Count == 0) {
            return;
        }

        StartCoroutine(ActiveCard());
    }

    /// <summary>
    /// 召喚界面腳本教使用的會話們
    /// </summary>
    public IEnumerator NextStepDialog(bool skipFlag = false) {
        // The same guard as OpenReadyDialog: once the pack is dragged or the animation skipped,
        // the keyboard step is not replayed.
        if (IsDragTarget || m_MakeHeroAnim.m_IsSkipEnd) {
            yield break;
        }

        if (!skipFlag) {
            yield return new WaitForSeconds(1.5f);
        }

        GData.PlayAudioClip("02b", m_KeyBoardSound);

        m_SayObj.SetActive(false);
        // The coach trigger is switched off so the dialog cannot be started again while the
        // keyboard step runs.
        m_SDTrans.GetComponent<BoxCollider>().enabled = false;
        m_MakeHeroAnim.OpenHeroKeyboard();
        // The target shows only while the pack is still undragged and the animation unskipped; its
        // drag handler is added with += on each run.
        m_Target.SetActive(!IsDragTarget && !m_MakeHeroAnim.m_IsSkipEnd);
        UIEventListener.Get(m_Target).onDrag += OnDragTarget;
        StartCoroutine(MoblloTarget(true));

        // 新手教學進行到要求點擊召喚卡片了，繼續後續的教學
        GoNextTutorial("Send_OnShopDrawHero");
    }

    /// <summary>
    /// Coroutine started by ShowCard: stops the keyboard sound, plays the light sound, plays the
    /// summon group, then after a fixed wait hands over to MakeHeroAnim.OpenCardAnim.
    /// </summary>
    private IEnumerator ActiveCard() {
        if (m_KeyBoardSound != null) {
            DestroyImmediate(m_KeyBoardSound);
        }
        GData.PlayAudioClip("hit/charge003", m_LightSound);
        // Finds the card light effect among MakeHeroAnim's spawned effects by its clone name and
        // hides its child particle named light04-1.
        ParticleSystem[] effect = m_MakeHeroAnim.m_EffectObjList.FirstOrDefault(x => x.name == "sys_call02a2(Clone)").GetComponentsInChildren<ParticleSystem>(); // 卡片的光線特效
        if (effect.Length != 0) {
            ParticleSystem light = effect.FirstOrDefault(x => x.name == "light04-1"); // 光圈要隱藏
            if (light != null) {
                light.SetActive(false);
            }
        }

        // During the summon group animation this button lets the player jump straight to
        // MakeHeroAnim.ToShowInfoCards.
        m_ToShowInfoCardBtn.SetActive(true);
        UIEventListener.Get(m_ToShowInfoCardBtn).onClick = m_MakeHeroAnim.ToShowInfoCards;

        // The group is built from the slot-ordered card list, and MakeHeroAnim.m_SpecialShow (set
        // by ShowHighRank) is passed in with it.
        m_UnitSummonGroup = UnitSummonGroup.Create(m_CardsTransform);
        m_UnitSummonGroup.SetData(m_AllCardList, m_MakeHeroAnim.m_SpecialShow);
        StopCoroutine(m_UnitSummonGroup.PlayAnimator());
        StartCoroutine(m_UnitSummonGroup.PlayAnimator());

        // One card waits 2 s and several wait 4 s before the jump button is hidden and the card
        // animation opens.
        if (m_AllCardList.Count == 1) {
            yield return new WaitForSeconds(2.0f);
        } else {
            yield return new WaitForSeconds(4.0f);
        }

        m_ToShowInfoCardBtn.SetActive(false);
        m_MakeHeroAnim.OpenCardAnim();
    }

    /// <summary>
    /// Opens every new card, and turns each repeat card i into m_ChangeItems[i] while keeping its
    /// slot. The bonus card instead looks up the change item whose cType is 21 and whose first
    /// uParam3 equals the bonus hero's HeroData.id.
    /// </summary>
    public void ChangeItem() {
        foreach (DrawInfoCard card in m_NewCardList) {
            card.OpenNew();
        }

        for (int i = 0;i < m_RepeatCardList.Count;i++) {
            DB_ITEM_DATA dbItem = m_ChangeItems.ElementAtOrDefault(i);
            if (dbItem != null) {
                m_RepeatCardList[i].SetData(m_RepeatCardList[i].m_Index, dbItem, OnClickAwardObj, true);
            }
        }

        // 贈送的赞助商英雄
        if (m_AdditionalDrawDBHeroData.HeroData != null) {
            DB_ITEM_DATA dbItem = m_ChangeItems.Find(x => x.ItemData.cType == 21 && x.ItemData.uParam3[0] == m_AdditionalDrawDBHeroData.HeroData.id);
            if (dbItem != null) {
                m_AdditionalCard.SetData(m_AdditionalCard.m_Index, dbItem, OnClickAwardObj, true);
            }
        }
    }

    public void OnClickNextCrad(GameObject obj) {
        // Tapping is ignored while a tutorial window is open or when no card has been recorded.
        if (m_NowDrawInfoCard == null || TutorialWnd.g_Instance != null) {
            return;
        }

        bool haveChange = false;
        IsNextCard = true;
        if (m_CardSet != null) {
            m_CardSet.StopCardRevolve();
        }
        // A near-zero duration sets the card to 0.7 scale almost at once.
        TweenScale.Begin(m_NowDrawInfoCard.gameObject, 0.001f, new Vector3(0.7f, 0.7f, 1));

        // 英雄卡片顯示抽到時的會話
        if (m_NowDrawInfoCard.HeroData != null) {
            isShowDrawDialogComplete = false;
            DialogWnd.Create(m_NowDrawInfoCard.HeroData.HeroData.unDrawDialogXID, null);
        }

        m_NowDrawInfoCard.m_SpriteBack.SetActive(false);
        m_NowDrawInfoCard.m_InfoObj.SetActive(true);

        // A repeat card uses its position in m_RepeatCardList as the index into m_ChangeItems; the
        // bonus card uses the cType 21 lookup that ChangeItem uses.
        int index = m_RepeatCardList.IndexOf(m_NowDrawInfoCard);
        if (index != -1) {
            DB_ITEM_DATA dbItem = m_ChangeItems.ElementAtOrDefault(index);
            if (dbItem != null) {
                haveChange = true;
                m_RepeatCardList[index].SetData(m_RepeatCardList[index].m_Index, dbItem, OnClickAwardObj, true);
            }
        } else if (m_AdditionalCard == m_NowDrawInfoCard) {
            if (m_AdditionalDrawDBHeroData.HeroData != null) {
                DB_ITEM_DATA dbItem = m_ChangeItems.Find(x => x.ItemData.cType == 21 && x.ItemData.uParam3[0] == m_AdditionalDrawDBHeroData.HeroData.id);
                if (dbItem != null) {
                    haveChange = true;
                    m_AdditionalCard.SetData(m_AdditionalCard.m_Index, dbItem, OnClickAwardObj, true);
                }
            }
        }

        // Only a card that got no exchange item is opened as new, so items and equipment go
        // through OpenNew here too.
        if (!haveChange) {
            m_NowDrawInfoCard.OpenNew();
        }
    }

    /// <summary>
    /// 5張卡片出現的功能們
    /// </summary>
    public IEnumerator ShowInfoCards() {
        // Coroutine: waits for any dialog to close, shows every card face up, runs the draw
        // dialogs for the new heroes, waits for autoplay, then leaves only the first card visible
        // with the arrows ready.
        yield return new WaitUntil(() => DialogWnd.g_Instance == null);
        // 將新抽的卡片排序
        List<DB_HERO_DATA> newBDHeros = new List<DB_HERO_DATA>();
        // New hero cards only, in slot order, so the dialogs follow the order the cards are shown
        // in.
        newBDHeros.AddRange(m_NewCardList.FindAll(x => x.HeroData != null).OrderBy(x => x.m_Index).Select(x => x.HeroData).ToList());

        // 展開卡片後, 把卡片轉向正面
        foreach (DrawInfoCard card in m_AllCardList) {
            card.m_SpriteBack.SetActive(false);
            card.m_InfoObj.SetActive(true);
            card.SetActive(true);
        }

        ShowDrawDialog(newBDHeros, 0);

        // The window is hidden while the dialogs play; waiting on the autoplay flag after the
        // dialog flag means both must happen before it comes back.
        gameObject.SetActive(false);

        yield return new WaitUntil(() => isShowDrawDialogComplete);
        yield return new WaitUntil(() => IsClickCardAnim);

        foreach (DrawInfoCard card in m_AllCardList) {
            GData.Front(card.gameObject);
            // Each card is brought to the front, and all but the first in slot order are hidden
            // for stepping with the arrows.
            if (card != m_AllCardList.FirstOrDefault()) {
                card.SetActive(false);
            }
        }

        gameObject.SetActive(true);
        // There is a right arrow only when there is a second card; the left arrow starts hidden
        // since the first card is showing.
        if (m_AllCardList.Count > 1) {
            m_RightCradBtn.SetActive(true);
        }
        m_LeftCradBtn.SetActive(false);
        m_CradBtnMask.SetActive(true);
        ShowDrawResult();
    }

    // 放置英雄卡片們的父物件
    public void SetHeroCardParent(List<DrawInfoCard> heroCards) {
        // Grid layout by position: slots 0 to 4 go to the upper grid and 5 to 10 to the lower grid
        // at 0.4 scale, and any card past position 10 is destroyed. Example: 11 cards give 5 above
        // and 6 below.
        if (heroCards.Count == 0) {
            return;
        }

        for (int i = 0;i < heroCards.Count;i++) {
            if (i < 5) {
                heroCards[i].transform.SetParent(m_AboveHeroCardsGrid.transform);
                heroCards[i].transform.localScale = new Vector3(0.4f, 0.4f, 1);
                heroCards[i].SetActive(true);
            } else if (i < 11) {
                heroCards[i].transform.SetParent(m_FollowingHeroCardsGrid.transform);
                heroCards[i].transform.localScale = new Vector3(0.4f, 0.4f, 1);
                heroCards[i].SetActive(true);
            } else {
                DestroyImmediate(heroCards[i].gameObject);
            }
        }

        // Both grids are told to reposition after their children change.
        m_AboveHeroCardsGrid.repositionNow = true;
        m_FollowingHeroCardsGrid.repositionNow = true;
    }

    public void ShowDrawResult() {
        m_SkipBtn.SetActive(false);
        // Stops every coroutine on this window, including the target bobbing and any dialog waits
        // still running.
        StopAllCoroutines();

        if (isOpenHeroInfo) {
            return;
        }

        // Several cards lead to the confirm step; a single card goes straight to the back button
        // unless a tutorial step claims it.
        if (m_AllCardList.Count > 1) {
            // 執行確認動作
            UIEventListener.Get(m_ConfirmButton).onClick = (GameObject x) => OnConfirmButtonClick();
            m_ConfirmButton.SetActive(!isOpenHeroInfo);
        } else {
            // 新手教學進行到了要求點擊返回退出顯示卡的功能，進行教學
            if (GoNextTutorial("Send_OnPlayDrawHero")) {
                m_BackBtn.GetComponent<BoxCollider>().enabled = false; // 禁止點擊返回按鈕
                return;
            } else {
                UIEventListener.Get(m_BackBtn).onClick = OnBackBtn;
                m_BackBtn.SetActive(true);
            }
        }

        // 顯示抽卡結果的指定卡片的編號
        DrawInfoCard drawCard = m_AllCardList.LastOrDefault();
        if (drawCard != null) {
            m_CardIndex = drawCard.m_Index;
        }

        isOpenHeroInfo = true;
    }

    public void OnConfirmButtonClick() {
        // The back button is wired and shown here because the multi-card path of ShowDrawResult
        // did not set it up.
        UIEventListener.Get(m_BackBtn).onClick = OnBackBtn;

        m_ConfirmButton.SetActive(false);
        m_BackBtn.SetActive(true);
        m_SkipBtn.SetActive(false);
        IsEndCard = true;

        // 重新擺放卡片
        CreateCards();
        ChangeItem();

        foreach (DrawInfoCard card in m_AllCardList) {
            card.m_SpriteBack.SetActive(false);
            card.m_InfoObj.SetActive(true);
            card.SetActive(true);
        }

        // Several cards go into the grids after a frame; a single card is only scaled to 0.7 where
        // it is.
        if (m_AllCardList.Count > 1) {
            StartCoroutine(ShowDrawResultCon());
        } else {
            DrawInfoCard card = m_AllCardList.FirstOrDefault();
            if (card != null) {
                card.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            }
        }
    }

    /// <summary>
    /// Grid placement by count: exactly 11 shifts the lower grid left to x -452 since it holds 6
    /// cards, 6 to 10 cards use z -800 for both grids, and 5 or fewer centre the upper grid at y 0.
    /// </summary>
    private IEnumerator ShowDrawResultCon() {
        if (m_AllCardList.Count > 1) {
            SetHeroCardParent(m_AllCardList); // 卡片父物件的設置
            // Waits to the end of the frame after reparenting before the grids are moved and
            // repositioned.
            yield return new WaitForEndOfFrame();

            if (m_AllCardList.Count == 11) {
                m_AboveHeroCardsGrid.transform.localPosition = new Vector3(-366, 175, -100);
                m_FollowingHeroCardsGrid.transform.localPosition = new Vector3(-452, -133, -100);
            } else if (m_AllCardList.Count > 5) {
                m_AboveHeroCardsGrid.transform.localPosition = new Vector3(-366, 175, -800);
                m_FollowingHeroCardsGrid.transform.localPosition = new Vector3(-366, -133, -800);
            } else {
                m_AboveHeroCardsGrid.transform.localPosition = new Vector3(-366, 0, -100);
            }

            m_AboveHeroCardsGrid.repositionNow = true;
            m_FollowingHeroCardsGrid.repositionNow = true;
        } else {
            DrawInfoCard card = m_AllCardList.FirstOrDefault();
            if (card != null) {
                card.SetActive(true);
                card.transform.localPosition = new Vector3(0, 0, 0);
            }
        }
    }

    public void OnNextDialog() {
        StartCoroutine(ShowDrawDialogs());
    }

    /// <summary>
    /// Steps the viewed card and clamps it. Example: 3 cards at index 2, right pressed: 3 is
    /// clamped to 2 and the right arrow hides. If no card's m_Index matches, the last card is
    /// shown.
    /// </summary>
    private void ChangeInfoCard(GameObject obj) {
        if (obj == m_LeftCradBtn) {
            m_CardIndex--;
        }

        if (obj == m_RightCradBtn) {
            m_CardIndex++;
        }

        int end = m_AllCardList.Count - 1;
        // 更換卡片前先重設按鈕狀態
        m_RightCradBtn.SetActive(true);
        m_LeftCradBtn.SetActive(true);

        // Both arrow tweens are restarted before the clamping hides whichever arrow sits at an
        // end.
        m_LeftCradTween.ResetToPlay();
        m_RightCradTween.ResetToPlay();

        if (m_CardIndex >= end) {
            m_CardIndex = end;
            m_RightCradBtn.SetActive(false);
        }

        if (m_CardIndex <= 0) {
            m_CardIndex = 0;
            m_LeftCradBtn.SetActive(false);
        }

        // 先隱藏所有卡片
        foreach (DrawInfoCard card in m_AllCardList) {
            card.SetActive(false);
        }

        DrawInfoCard showDrawCard = m_AllCardList.Find(x => x.m_Index == m_CardIndex);
        if (showDrawCard != null) {
            showDrawCard.SetActive(true);
        } else {
            m_AllCardList.Last().SetActive(true);
        }
    }

    // 新抽到的英雄卡和兌換英雄卡片巡覽會話
    public IEnumerator ShowDrawDialogs() {
        // 將新抽的卡片排序
        List<DB_HERO_DATA> newBDHeros = new List<DB_HERO_DATA>();
        newBDHeros.AddRange(m_NewCardList.FindAll(x => x.HeroData != null).OrderBy(x => x.m_Index).Select(x => x.HeroData).ToList());

        ShowDrawDialog(newBDHeros, 0);

        yield return new WaitUntil(() => isShowDrawDialogComplete);
    }

    // 會話顯示DrawDialog
    private void ShowDrawDialog(List<DB_HERO_DATA> newBDHeros, int nIndex) {
        if (nIndex < newBDHeros.Count) {
            _HERODATA_ xmlHero = _GAMEDATA_<uint, _HERODATA_>.GetData(newBDHeros[nIndex].heroID); // 抽到的英雄的靜態資料
            if (xmlHero != null) {
                DialogWnd.Create(xmlHero.unDrawDialogXID, () => {
                    ShowDrawDialog(newBDHeros, ++nIndex);
                });
            }
        } else {
            isShowDrawDialogComplete = true;
        }
    }

    /// <summary>
    /// 聯動編隊畫面
    /// </summary>
    private void LinkEditPartyWindow() {
        // The action opens the team window in edit mode and hides this window;
        // HeroRefreshController.Set receives it to run.
        Action action = () => {
            TeamWnd.Create(TeamWnd.OpenType.Edit);
            gameObject.SetActive(false);
        };
        HeroRefreshController.Set(action);
    }

    public void PopupWndClose(GameObject obj) {
    }

    public void OnBackBtn(GameObject obj) {
        // 如果有贈送的，顯示贈品
        if (m_RedemptionItems.Count > 0 && !IsCloseShowRedemption) {
            PopupWnd.Function Yes = () => {
                OnBackBtn(null);
                return true;
            };

            int num = GetRedemptionItemNum();
            // Every redemption item gets the same count, worked out from the pool and the number
            // of cards.
            m_RedemptionItems.ForEach(x => x.Num = num);
            PopupWnd.Create(2532, PopupWnd.MainType.Alert, PopupWnd.MinorType.RewardsMessage, Yes).SetRewardsMessageData(m_RedemptionItems, 3553);
            IsCloseShowRedemption = true;

            // The popup's mask click is redirected to PopupWndClose.
            UIEventListener m_UIEventListener = PopupWnd.g_Instance.m_Mask.GetComponent<UIEventListener>();
            if (m_UIEventListener != null) {
                m_UIEventListener.onClick = PopupWndClose;
            }
            return;
        }

        // 返回卡池
        if (TELRELIN.ShopWnd.g_Instance != null) {
            TELRELIN.ShopWnd.g_Instance.SetActive(true);
        } else {
            MainScreenControll.g_Instance.OpenShopWnd();
        }

        // 點擊對應卡池的商店分頁
        if (TELRELIN.ShopWnd.g_Instance != null) {
            ShopPageObj page = TELRELIN.ShopWnd.g_Instance.PageObjList.FirstOrDefault(x => x.m_Xml.id == m_uTarget);
            if (page != null) {
                TELRELIN.ShopWnd.g_Instance.OnClickShopPageObj(page);
            }
        }

        // Entries 6 and 7 of the main screen's m_DisAbleObj are switched back on before the window
        // destroys itself.
        MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
        MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Sets MakeHeroAnim.m_SpecialShow when any drawn hero, bonus hero, item or equipment has rank
    /// m_RankShow or above. The bonus hero's rank is compared even when no bonus was sent.
    /// </summary>
    public void ShowHighRank() {
        bool fNewHero = m_NewDrawBDHeroDataList.Any(x => x.rank >= (byte)m_RankShow);
        bool fRepeatHero = m_RepeatDrawBDHeroDataList.Any(x => x.rank >= (byte)m_RankShow);
        bool fAdditionalHero = m_AdditionalDrawDBHeroData.rank >= (byte)m_RankShow;
        bool fDrawItems = m_DrawItems.Any(x => x.ItemData.cRank >= (byte)m_RankShow);
        bool fDrawEquips = m_DrawEquips.Any(x => x.cRank >= (byte)m_RankShow);

        m_MakeHeroAnim.m_SpecialShow = (fNewHero ? true : false) || (fRepeatHero ? true : false) || (fAdditionalHero ? true : false) || (fDrawItems ? true : false) || (fDrawEquips ? true : false);
    }

    // 點擊抽道具獲獲得的英雄
    private void OnClickAwardObj(DrawInfoCard card) {
        if (m_AllCardList.Count == 1) {
            return;
        }

        if (m_DrawCardInfo != null) {
            Destroy(m_DrawCardInfo.gameObject);
        }

        m_DrawCardInfo = DrawInfoCard.Create(transform);
        m_DrawCardInfo.transform.localPosition = new Vector3(0, 0, -1820);
        m_DrawCardInfo.transform.localScale = new Vector3(0.7f, 0.7f, 1);

        m_DrawCardInfo.m_SpriteBack.SetActive(false);
        m_DrawCardInfo.m_InfoObj.SetActive(true);
        m_DrawCardInfo.SetActive(true);
        m_DrawCardInfo.m_MaskBtn.SetActive(true);

        // A hero card shows its hero unless it was turned into an exchange item. An exchanged card
        // gets its hero data and then its item data with the ChangeItem flag; a card with no data
        // has its copy destroyed.
        if (card.HeroData != null && !card.ChangeItem) {
            m_DrawCardInfo.SetData(card.m_Index, card.HeroData, null);
        } else if (card.EquipData != null) {
            m_DrawCardInfo.SetData(card.m_Index, card.EquipData, null);
        } else if (card.ItemData != null) {
            if (card.ChangeItem) {
                m_DrawCardInfo.SetData(card.m_Index, card.HeroData, null);
            }

            m_DrawCardInfo.SetData(card.m_Index, card.ItemData, null, card.ChangeItem);
        } else {
            if (m_DrawCardInfo != null) {
                Destroy(m_DrawCardInfo.gameObject);
            }
        }
    }

    /// <summary>
    /// 觀察是否有對應的教學內容，有則繼續教學內容
    /// </summary>
    /// <param name="strNext">下一段教學腳本的請求內容</param>
    private bool GoNextTutorial(string strNext) {
        if (TutorialWnd.g_Instance != null && TutorialWnd.g_Instance.TutorialXML.pSendMessage == strNext) {
            TutorialWnd.g_Instance.ServerResponse();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Count per redemption item. It needs the pool, the value row 20253, and an existing item for
    /// the coin type; otherwise 0. Example: PayPoint with Val2 3 and 11 cards is capped at 10,
    /// giving 30; one card gives 3.
    /// </summary>
    private int GetRedemptionItemNum() {
        _DRAWACTIVITY_ xml = _GAMEDATA_<uint, _DRAWACTIVITY_>.GetData(m_uTarget);
        if (xml == null) {
            return 0;
        }

        int num = m_AllCardList.Count;
        _GAMEVAL_ xmlSelect = _GAMEDATA_<uint, _GAMEVAL_>.GetData(20253);
        if (xmlSelect == null) {
            return 0;
        }

        switch (xml.eCoinType) {
            case _DRAWACTIVITY_.CoinType.PayPoint: {
                    _ITEMDATA_ xmlItem = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)xmlSelect.Val1);
                    if (xmlItem == null || xmlSelect.Val2 <= 0) {
                        return 0;
                    }
                    return num > 10 ? xmlSelect.Val2 * 10 : xmlSelect.Val2 * num;
                }
            case _DRAWACTIVITY_.CoinType.FreePoint: {
                    _ITEMDATA_ xmlItem = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)xmlSelect.Val3);
                    if (xmlItem == null || xmlSelect.Val4 <= 0) {
                        return 0;
                    }
                    return num > 10 ? xmlSelect.Val4 * 10 : xmlSelect.Val4 * num;
                }
            default:
                return 0;
        }
    }

    // 設置按鈕事件
    private void OnClickPlayCradAnim(GameObject obj) {
        // This flag is what ShowInfoCards waits for after the draw dialogs.
        IsClickCardAnim = true;
    }

    // 設置 "再來一次" 的功能
    private void SetAgainInfo() {
        m_AgainBtn.SetActive(false);
        m_ConfirmButton.SetActive(false);

        _DRAWACTIVITY_ xml = _GAMEDATA_<uint, _DRAWACTIVITY_>.GetData(m_uTarget);
        if (xml == null) {
            return;
        }

        // 顯示選擇了10連抽或是1連抽
        switch (m_DrawType) {
            case C2M_DrawCard.Colume.ONE_DRAW_1:
            case C2M_DrawCard.Colume.ONE_DRAW_2:
            case C2M_DrawCard.Colume.ONE_DRAW_3:
            case C2M_DrawCard.Colume.ONE_DRAW_4:
            case C2M_DrawCard.Colume.ONE_DRAW_5:
            case C2M_DrawCard.Colume.ONE_DRAW_6:
                m_AgainTitle.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(3540).pString, "1");
                m_AddHeroNum = 1;
                break;
            case C2M_DrawCard.Colume.TEN_DRAW_1:
            case C2M_DrawCard.Colume.TEN_DRAW_2:
            case C2M_DrawCard.Colume.TEN_DRAW_3:
            case C2M_DrawCard.Colume.TEN_DRAW_4:
            case C2M_DrawCard.Colume.TEN_DRAW_5:
            case C2M_DrawCard.Colume.TEN_DRAW_6:
                m_AgainTitle.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(3540).pString, "10");
                m_AddHeroNum = 10;
                break;
        }

        // 顯示再來一次的價錢
        SetPriceText(xml);

        // 是否有變成贈送道具
        DB_ITEM_DATA changeItem = GData.PlayerParams.GetChangeItem(xml.eCoinType);
        switch (xml.eCoinType) {
            case _DRAWACTIVITY_.CoinType.PayPoint:
            case _DRAWACTIVITY_.CoinType.FreePoint:
                {
                    if (xml.eCoinType == _DRAWACTIVITY_.CoinType.PayPoint && GData.PlayerParams.GetPoint() < m_Price) {
                        return;
                    } else if (xml.eCoinType == _DRAWACTIVITY_.CoinType.FreePoint && GData.PlayerParams.GetFreePoint() < m_Price) {
                        return;
                    }

                    m_CoinSprite.SetActive(true);
                    // 十连抽
                    m_AddHeroNum = m_AddHeroNum == 10 ? 11 : m_AddHeroNum;

                    // With a change item in stock on a single draw, the coin icon changes to a
                    // different sprite; the Money and Reputation branches repeat this with their
                    // own sprite names.
                    if (changeItem != null && changeItem.Num > 0 && m_AddHeroNum == 1) {
                        m_CoinSprite.spriteName = "90005";
                    } else {
                        m_CoinSprite.spriteName = "shop005";
                    }
                    break;
                }
            case _DRAWACTIVITY_.CoinType.Money:
                {
                    if (GData.PlayerParams.m_lMoney < m_Price) {
                        return;
                    }

                    m_CoinSprite.SetActive(true);
                    if (changeItem != null && changeItem.Num > 0 && m_AddHeroNum == 1) {
                        m_CoinSprite.spriteName = "90006";
                    } else {
                        m_CoinSprite.spriteName = "shop004";
                    }
                    break;
                }
            case _DRAWACTIVITY_.CoinType.Reputation:
                {
                    if (GData.PlayerParams.GetFriendPoint() < m_Price) {
                        return;
                    }

                    m_CoinSprite.SetActive(true);
                    if (changeItem != null && changeItem.Num > 0 && m_AddHeroNum == 1) {
                        m_CoinSprite.spriteName = "90007";
                    } else {
                        m_CoinSprite.spriteName = "shop006";
                    }
                    break;
                }
            // An item-paid pool can only be drawn again when a change item is in stock; that path
            // hides the coin icon, and without the item the method returns.
            case _DRAWACTIVITY_.CoinType.Item:
                {
                    if (changeItem != null && changeItem.Num > 0) {
                        m_CoinSprite.SetActive(false);
                        break;
                    }

                    return;
                }
        }

        // A lone card is raised to y 50 when the again info is set.
        if (m_AllCardList.Count == 1) {
            m_AllCardList[0].transform.localPosition = new Vector3(0, 50, 0);
        }

        // The handler captures this pool's data so OnAgainBtn reuses it without another lookup.
        UIEventListener.Get(m_AgainBtn).onClick = (GameObject btn) => OnAgainBtn(xml);
    }

    // 卡池活動開啟時，檢查是否有轉換成特殊的貨幣類型
    private void SetPriceText(_DRAWACTIVITY_ xml) {
        if (xml == null) {
            return;
        }

        _PRICEDATA_ xmlPrice = new _PRICEDATA_();
        switch (xml.eDrawType) {
            case _DRAWACTIVITY_.DrawType.DrawType_1:
                xmlPrice = _GAMEDATA_<uint, _PRICEDATA_>.GetData(1);
                break;
            case _DRAWACTIVITY_.DrawType.DrawType_2:
            case _DRAWACTIVITY_.DrawType.DrawType_3:
                xmlPrice = _GAMEDATA_<uint, _PRICEDATA_>.GetData(2);
                break;
            case _DRAWACTIVITY_.DrawType.DrawType_4:
                xmlPrice = _GAMEDATA_<uint, _PRICEDATA_>.GetData(3);
                break;
            case _DRAWACTIVITY_.DrawType.DrawType_5:
                xmlPrice = _GAMEDATA_<uint, _PRICEDATA_>.GetData(4);
                break;
            case _DRAWACTIVITY_.DrawType.DrawType_6:
                xmlPrice = _GAMEDATA_<uint, _PRICEDATA_>.GetData(11);
                break;
        }

        int nPriceOne = 0;
        int nPriceTen = 0;
        bool isDis = false;
        if (xmlPrice != null) {
            switch (xml.eCoinType) {
                case _DRAWACTIVITY_.CoinType.PayPoint:
                case _DRAWACTIVITY_.CoinType.FreePoint:
                    nPriceOne = xmlPrice.Point;
                    break;
                case _DRAWACTIVITY_.CoinType.Money:
                    nPriceOne = xmlPrice.Money;
                    break;
                case _DRAWACTIVITY_.CoinType.Reputation:
                    nPriceOne = xmlPrice.Reputation;
                    break;
                case _DRAWACTIVITY_.CoinType.Item:
                    nPriceOne = 1;
                    break;
            }
            nPriceTen = nPriceOne * 10;

            // A type 2 activity active at server time and aimed at this pool overrides whichever
            // of the two prices it sets to a non-zero value.
            DB_ACTIVITY_DATA DrawOnePrice_Target = GData.PlayerParams.m_Activities.FindAll(data => data.type == 2 && data.IsActive(GData.ServerTime)).FirstOrDefault(x => x.target == xml.id);
            if (DrawOnePrice_Target != null) {
                if (DrawOnePrice_Target.DrawOnePrice != 0) {
                    nPriceOne = DrawOnePrice_Target.DrawOnePrice;
                }
                if (DrawOnePrice_Target.DrawTenPrice != 0) {
                    nPriceTen = DrawOnePrice_Target.DrawTenPrice;
                }
            }

            // Activity types 29, 30 and 31 take precedence in that order: 30 is tried only without
            // a 29, and 31 only without either. Each one applies only while this account's usage
            // count is below param2, and none apply to item-paid pools.
            DB_ACTIVITY_DATA targetPrice = GData.PlayerParams.m_Activities.Find(data => data.type == 29 && data.param0 == (int)xml.eDrawType); // 依召喚次數調整價格的活動
            if (targetPrice != null && xml.eCoinType != _DRAWACTIVITY_.CoinType.Item) {
                DB_DRAW_ACTIVITY_DATA dbDrawActivity = GetDrawActivityData(targetPrice.id);
                if (dbDrawActivity.nUsageCount < targetPrice.param2) {
                    isDis = true;
                    // Example: usage count 2, param1 50, param3 100 give 2 × 50 + 100 = 200 for
                    // one draw and 2000 for ten.
                    nPriceOne = dbDrawActivity.nUsageCount * targetPrice.param1 + targetPrice.param3;
                    nPriceTen = nPriceOne * 10;
                }
            } else if (xml.eCoinType != _DRAWACTIVITY_.CoinType.Item) {
                targetPrice = GData.PlayerParams.m_Activities.Find(data => data.type == 30 && data.param0 == (int)xml.eDrawType); // 折扣活動
                if (targetPrice != null) {
                    DB_DRAW_ACTIVITY_DATA dbDrawActivity = GetDrawActivityData(targetPrice.id);
                    if (dbDrawActivity.nUsageCount < targetPrice.param2) {
                        isDis = true;
                        // Percentage with integer division. Example: param1 80 turns 300 into 240,
                        // and 3000 into 2400; remainders are dropped.
                        nPriceOne = nPriceOne * targetPrice.param1 / 100;
                        nPriceTen = nPriceTen * targetPrice.param1 / 100;
                    }
                } else {
                    targetPrice = GData.PlayerParams.m_Activities.Find(data => data.type == 31 && data.param0 == (int)xml.eDrawType); // 固定召喚價格的活動
                    if (targetPrice != null) {
                        DB_DRAW_ACTIVITY_DATA dbDrawActivity = GetDrawActivityData(targetPrice.id);
                        if (dbDrawActivity.nUsageCount < targetPrice.param2) {
                            isDis = true;
                            nPriceOne = targetPrice.param1;
                            nPriceTen = nPriceOne * 10;
                        }
                    }
                }
            }
        }

        // Single-draw types take the single price; every other type takes the ten price.
        switch (m_DrawType) {
            case C2M_DrawCard.Colume.ONE_DRAW_1:
            case C2M_DrawCard.Colume.ONE_DRAW_2:
            case C2M_DrawCard.Colume.ONE_DRAW_3:
            case C2M_DrawCard.Colume.ONE_DRAW_4:
            case C2M_DrawCard.Colume.ONE_DRAW_5:
            case C2M_DrawCard.Colume.ONE_DRAW_6:
                m_Price = nPriceOne;
                break;
            default:
                m_Price = nPriceTen;
                break;
        }
        DB_ITEM_DATA changeItem = GData.PlayerParams.GetChangeItem(xml.eCoinType);
        // A discounted price is written after an NGUI color tag; in both branches a single draw
        // with a change item in stock shows a price of 1.
        if (isDis) {
            m_CoinNum.color = Color.white;
            if (changeItem != null && changeItem.Num > 0 && m_AddHeroNum == 1) {
                m_Price = 1;
            }
            m_CoinNum.text = "[FF0000]" + m_Price;
        } else {
            m_CoinNum.color = Color.black;
            if (changeItem != null && changeItem.Num > 0 && m_AddHeroNum == 1) {
                m_Price = 1;
            }
            m_CoinNum.text = m_Price.ToString();
        }
    }

    /// <summary>
    /// Returns this account's usage record for the activity, or a new record holding only the
    /// account and activity ids; the new record is not added to m_dbDrawActivityDataList.
    /// </summary>
    private DB_DRAW_ACTIVITY_DATA GetDrawActivityData(uint unActivityID) {
        DB_DRAW_ACTIVITY_DATA dbData = GData.PlayerParams.m_dbDrawActivityDataList.Find(data => data.unActivityID == unActivityID);
        if (dbData == null) {
            dbData = new DB_DRAW_ACTIVITY_DATA();
            dbData.lAccountID = GData.PlayerParams.m_lLoginID;
            dbData.unActivityID = unActivityID;
        }
        return dbData;
    }

    // 點擊"再來一次"的處理
    public void OnAgainBtn(_DRAWACTIVITY_ xml) {
        // On Yes, sends a new draw request for the same pool and draw type. The exchange count is
        // read from the popup's m_Value; it stays 1 without a popup, and becomes 0 if the value
        // cannot be parsed.
        PopupWnd.Function Yes = () => {
            int nItemExchangeNum = 1;
            if (PopupWnd.g_Instance != null) {
                int.TryParse(PopupWnd.g_Instance.m_Value, out nItemExchangeNum);
            }

            C2M_DrawCard request = new C2M_DrawCard();
            request.uTarget = m_uTarget; // 目標
            request.DrawType = (byte)m_DrawType; // 召唤類型
            request.nItemExchangeNum = nItemExchangeNum; // 使用道具召喚時 道具兌換個數
            MainScreenControll.g_Instance.PostPacket(request);
            return true;
        };

        // 检查，是否背包已满
        if (GData.PlayerParams.IsHeroFull(m_AddHeroNum)) {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(3034);
            return;
        }

        uint itemID = 0;
        string drawText = "";
        DB_ITEM_DATA changeItem = GData.PlayerParams.GetChangeItem(xml.eCoinType);
        // Each coin type picks a default cost item id, a sound and a text; on a single draw a
        // change item in stock replaces the cost item id.
        switch (xml.eCoinType) {
            case _DRAWACTIVITY_.CoinType.PayPoint: // 道具
                itemID = 501;
                if (m_AddHeroNum == 1) {
                    // 所需抽獎物(戰擊道具)
                    if (changeItem != null && changeItem.Num > 0) {
                        itemID = changeItem.ItemData.id;
                    }
                    GData.PlayAudioClip("013b");
                    drawText = _STRINGDATA_.GetString(3504);
                } else {
                    GData.PlayAudioClip("013c");
                    drawText = string.Format(_STRINGDATA_.GetString(3540), m_AddHeroNum);
                }
                break;
            case _DRAWACTIVITY_.CoinType.FreePoint: // 超能力
                itemID = 501;
                if (m_AddHeroNum == 1) {
                    // 所需抽獎物(戰擊道具)
                    if (changeItem != null && changeItem.Num > 0) {
                        itemID = changeItem.ItemData.id;
                    }
                    GData.PlayAudioClip("013b");
                    drawText = _STRINGDATA_.GetString(3504);
                } else {
                    GData.PlayAudioClip("013c");
                    drawText = string.Format(_STRINGDATA_.GetString(3540), m_AddHeroNum);
                }
                break;
            case _DRAWACTIVITY_.CoinType.Money: // 金錢
                itemID = 511;
                if (m_AddHeroNum == 1) {
                    // 所需抽獎物(金錢道具)
                    if (changeItem != null && changeItem.Num > 0) {
                        itemID = changeItem.ItemData.id;
                    }
                    GData.PlayAudioClip("013a");
                    drawText = _STRINGDATA_.GetString(3504);
                } else {
                    GData.PlayAudioClip("013c");
                    drawText = string.Format(_STRINGDATA_.GetString(3540), m_AddHeroNum);
                }
                break;
            case _DRAWACTIVITY_.CoinType.Reputation: // 名聲
                itemID = 521;
                if (m_AddHeroNum == 1) {
                    if (changeItem != null && changeItem.Num > 0) {
                        itemID = changeItem.ItemData.id;
                    }
                    GData.PlayAudioClip("013a");
                    drawText = _STRINGDATA_.GetString(3504);
                } else {
                    GData.PlayAudioClip("013c");
                    drawText = string.Format(_STRINGDATA_.GetString(3540), m_AddHeroNum);
                }
                break;
            // An item-paid pool cannot go on without a change item, and its own ItemID becomes the
            // cost.
            case _DRAWACTIVITY_.CoinType.Item: // 殘章道具
                if (changeItem == null) {
                    return;
                }
                itemID = changeItem.ItemID;
                GData.PlayAudioClip("013c");
                drawText = string.Format(_STRINGDATA_.GetString(3540), m_AddHeroNum);
                break;
        }

        // 使用的貨幣是獲取道具或是購入道具
        if (xml.eCoinType == _DRAWACTIVITY_.CoinType.Item) {
            PopupWnd.Create(2566, PopupWnd.MainType.Confirm, PopupWnd.MinorType.ItemExchange, Yes).SetItemExchangeData(changeItem, 1, 10);
        } else {
            PopupWnd.Create(3006, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost, Yes).SetCostData(itemID, m_Price, 3521, drawText);
        }
    }

    #region MOBILLO HeroDetail
    // 開啟英雄詳情窗口
    private void HeroInfo(DB_HERO_DATA dbHero, float posX = 0.0f) {
        HeroDetailWnd heroDetailWnd = HeroDetailWnd.CreateHeroDetailWnd(true, true); // 开启英雄详情窗口
        heroDetailWnd.transform.parent = m_MainScreenControll.transform;
        Vector3 v3 = heroDetailWnd.transform.localPosition;
        heroDetailWnd.transform.localPosition = new Vector3(posX, v3.y, 0);
        heroDetailWnd.setHeroData(dbHero, true, null, null);
        heroDetailWnd.m_WndObj = g_Instance.gameObject;
        heroDetailWnd.m_RankUpBtn.SetActive(false); // 暂不支持升级动作
        heroDetailWnd.m_ExceedBtn.SetActive(false); // 暂不支持超越动作
        heroDetailWnd.m_MainHeroInfo.m_Leader.SetActive(false); // 队长标志
        MainScreenControll.g_Instance.m_NowWnd = heroDetailWnd;
        gameObject.SetActive(false); // 暂时停止本面板活动

        if (m_AllDrawBDHeroDataList.Count > 1) {
            BoxCollider hdwBoxCollider = heroDetailWnd.gameObject.AddComponent<BoxCollider>();
            hdwBoxCollider.center = Vector3.zero;
            hdwBoxCollider.size = new Vector3(1280, 720, 1);
            UIEventListener.Get(heroDetailWnd.gameObject).onDrag += OnDragHeroDetail;
            UIEventListener.Get(heroDetailWnd.gameObject).onPress += OnPressHeroDetail;
        }

        // 呼叫英雄詳情檔，做到拖曳畫面的功能
        if (posX == 0) {
            m_HeroDetail = heroDetailWnd;
            Vector3 old = m_HeroDetail.transform.localPosition;
            m_HeroDetail.transform.localPosition = new Vector3(0, old.y, old.z);
        }
        if (posX == -1280) {
            m_LeftHeroDetail = heroDetailWnd;
            Vector3 old = m_LeftHeroDetail.transform.localPosition;
            m_LeftHeroDetail.transform.localPosition = new Vector3(posX, old.y, old.z);
        }
        if (posX == 1280) {
            m_RightHeroDetail = heroDetailWnd;
            Vector3 old = m_RightHeroDetail.transform.localPosition;
            m_RightHeroDetail.transform.localPosition = new Vector3(posX, old.y, old.z);
        }
    }

    // 點擊五張卡結果，卡片判定
    public void OpenHeroInfo(DrawInfoCard obj) {
        // Routes a result card through the shared overload with its slot and hero data.
        OpenHeroInfo(obj.m_Index, obj.HeroData);
    }

    // 點擊五張卡結果，開啟英雄詳情窗口
    public void OpenHeroInfo(HeroCard obj) {
        // Ignored until ShowDrawResult has finished.
        if (!isOpenHeroInfo) {
            return;
        }

        OpenHeroInfo(obj.m_Index, obj.m_DBHero);
    }

    // 點擊五張卡結果，開啟英雄詳情窗口
    public void OpenHeroInfo(int index, DB_HERO_DATA dbHero) {
        // Clears any earlier strip before building a new one; with more than one hero a back event
        // is pushed that closes all panels.
        if (m_HeroDetail != null) {
            DestroyImmediate(m_HeroDetail.gameObject);
        }

        if (m_LeftHeroDetail != null) {
            DestroyImmediate(m_LeftHeroDetail.gameObject);
        }

        if (m_RightHeroDetail != null) {
            DestroyImmediate(m_RightHeroDetail.gameObject);
        }

        if (m_AllDrawBDHeroDataList.Count > 1) {
            MainScreenControll.g_Instance.m_BackEvent.Push(new MainScreenControll.BackEvent(CloseAllHeroDetail));
        }

        // The hero's position in m_AllDrawBDHeroDataList gives the neighbours index-1 and index+1.
        index = m_AllDrawBDHeroDataList.IndexOf(dbHero);
        if (index > 0) {
            HeroInfo(m_AllDrawBDHeroDataList[index - 1], -1280f);
            m_LeftBtn.SetActive(true);
        }

        HeroInfo(dbHero);

        m_HeroCardIndex = index;
        if (index < m_AllDrawBDHeroDataList.Count - 1) {
            HeroInfo(m_AllDrawBDHeroDataList[index + 1], 1280f);
            m_RightBtn.SetActive(true);
        }

        m_LeftBtn.transform.parent = m_MainScreenControll.transform;
        m_RightBtn.transform.parent = m_MainScreenControll.transform;

        // The arrows are crossed on purpose: left slides the panels right to show the previous
        // hero, right slides them left to show the next.
        UIEventListener.Get(m_LeftBtn).onClick = RightMobllo;
        UIEventListener.Get(m_RightBtn).onClick = LeftMobllo;
    }

    // 在英雄詳情畫面隨著滑鼠拖動，改變英雄詳情位置
    public void OnDragHeroDetail(GameObject obj, Vector2 delta) {
        Vector3 UndateVec = new Vector3(delta.x, 0, 0);

        if (m_LeftHeroDetail == null && delta.x > 0) {
            UndateVec = Vector3.zero;
        }

        if (m_RightHeroDetail == null && delta.x < 0) {
            UndateVec = Vector3.zero;
        }

        m_HeroDetail.transform.localPosition += UndateVec;
        if (m_LeftHeroDetail != null) {
            m_LeftHeroDetail.transform.localPosition += UndateVec;
        }

        if (m_RightHeroDetail != null) {
            m_RightHeroDetail.transform.localPosition += UndateVec;
        }
    }

    // 在英雄詳情畫面按下滑鼠按鍵、放開滑鼠按鍵後，近一部改變英雄詳情位置（抽卡界面不需要判斷確認是否修改的Dialog）
    public void OnPressHeroDetail(GameObject obj, bool flag) {
        if (!flag) {
            if (m_HeroDetail.transform.localPosition.x <= -320f){
                LeftMobllo(null);
            }
            if (m_HeroDetail.transform.localPosition.x >= 320f){
                RightMobllo(null);
            }
            if (m_HeroDetail.transform.localPosition.x > -320f && m_HeroDetail.transform.localPosition.x < 320f) {
                Vector3 oldVec3 = m_HeroDetail.transform.localPosition;
                TweenPosition.Begin(m_HeroDetail.gameObject, m_BackDetailWndSpeed, new Vector3(0, oldVec3.y, oldVec3.z));

                if (m_LeftHeroDetail != null) {
                    Vector3 oldVec3L = m_LeftHeroDetail.transform.localPosition;
                    TweenPosition.Begin(m_LeftHeroDetail.gameObject, m_BackDetailWndSpeed, new Vector3(-1280f, oldVec3L.y, oldVec3L.z));
                }

                if (m_RightHeroDetail != null) {
                    Vector3 oldVec3R = m_RightHeroDetail.transform.localPosition;
                    TweenPosition.Begin(m_RightHeroDetail.gameObject, m_BackDetailWndSpeed, new Vector3(1280f, oldVec3R.y, oldVec3R.z));
                }
            }
        }
    }

    // 移動英雄詳情窗口往左一格
    private void LeftMobllo(GameObject obj) {
        // Slides the strip one width left over m_MoblloDetailWndSpeed; when the centre tween ends,
        // MakeNewLeftDetail rebuilds the panels around the next hero.
        Vector3 oldVec3 = m_HeroDetail.transform.localPosition;
        TweenPosition.Begin(m_HeroDetail.gameObject, m_MoblloDetailWndSpeed, new Vector3(-1280f, oldVec3.y, oldVec3.z))
            .AddOnFinished(new EventDelegate(MakeNewLeftDetail));
        if (m_LeftHeroDetail != null) {
            Vector3 oldVec3L = m_LeftHeroDetail.transform.localPosition;
            TweenPosition.Begin(m_LeftHeroDetail.gameObject, m_MoblloDetailWndSpeed, new Vector3(-2560f, oldVec3L.y, oldVec3L.z));
        }

        if (m_RightHeroDetail != null) {
            Vector3 oldVec3R = m_RightHeroDetail.transform.localPosition;
            TweenPosition.Begin(m_RightHeroDetail.gameObject, m_MoblloDetailWndSpeed, new Vector3(0, oldVec3R.y, oldVec3R.z));
        }
    }

    // 製作新的左方詳情窗口
    public void MakeNewLeftDetail() {
        // Rebuilds around the next hero. Example: 4 heroes at index 1 become index 2, with hero 1
        // on the left, hero 2 centred and hero 3 on the right; the old panels are destroyed and
        // the right arrow hides at the end of the list.
        DestroyImmediate(m_HeroDetail.gameObject);
        if (m_LeftHeroDetail != null) {
            DestroyImmediate(m_LeftHeroDetail.gameObject);
        }

        m_HeroCardIndex++;

        HeroInfo(m_AllDrawBDHeroDataList[m_HeroCardIndex - 1], -1280f);
        HeroInfo(m_AllDrawBDHeroDataList[m_HeroCardIndex], 0.0f);

        DestroyImmediate(m_RightHeroDetail.gameObject);
        m_LeftBtn.SetActive(true);

        if (m_HeroCardIndex + 1 < m_AllDrawBDHeroDataList.Count) {
            HeroInfo(m_AllDrawBDHeroDataList[m_HeroCardIndex + 1], 1280f);
            m_RightBtn.SetActive(true);
        } else {
            m_RightBtn.SetActive(false);
        }
    }

    // 移動英雄詳情窗口往右一格
    private void RightMobllo(GameObject obj) {
        Vector3 oldVec3 = m_HeroDetail.transform.localPosition;
        TweenPosition.Begin(m_HeroDetail.gameObject, m_MoblloDetailWndSpeed, new Vector3(1280f, oldVec3.y, oldVec3.z)).AddOnFinished(new EventDelegate(MakeNewRightDetail));

        if (m_LeftHeroDetail != null) {
            Vector3 oldVec3L = m_LeftHeroDetail.transform.localPosition;
            TweenPosition.Begin(m_LeftHeroDetail.gameObject, m_MoblloDetailWndSpeed, new Vector3(0, oldVec3L.y, oldVec3L.z));
        }

        if (m_RightHeroDetail != null) {
            Vector3 oldVec3R = m_RightHeroDetail.transform.localPosition;
            TweenPosition.Begin(m_RightHeroDetail.gameObject, m_MoblloDetailWndSpeed, new Vector3(2560f, oldVec3R.y, oldVec3R.z));
        }
    }

    // 製作新的右方詳情窗口
    private void MakeNewRightDetail() {
        // Mirror of MakeNewLeftDetail: moves one hero back, rebuilds the right and centre panels,
        // destroys the old left panel, and adds a new left panel only while index is above 0.
        DestroyImmediate(m_HeroDetail.gameObject);
        if (m_RightHeroDetail != null) {
            DestroyImmediate(m_RightHeroDetail.gameObject);
        }

        m_HeroCardIndex--;

        HeroInfo(m_AllDrawBDHeroDataList[m_HeroCardIndex + 1], 1280f);
        HeroInfo(m_AllDrawBDHeroDataList[m_HeroCardIndex], 0.0f);

        DestroyImmediate(m_LeftHeroDetail.gameObject);
        m_RightBtn.SetActive(true);

        if (m_HeroCardIndex > 0) {
            HeroInfo(m_AllDrawBDHeroDataList[m_HeroCardIndex - 1], -1280f);
            m_LeftBtn.SetActive(true);
        } else {
            m_LeftBtn.SetActive(false);
        }
    }

    private void BackFromHeroDetail() {
        // Entry 7 of the main screen's m_DisAbleObj is switched off only while the again button is
        // inactive.
        if (!m_AgainBtn.activeSelf) {
            m_MainScreenControll.m_DisAbleObj[7].SetActive(false);
        }
    }

    // 關閉英雄詳情窗口
    public void CloseAllHeroDetail(GameObject obj) {
        m_LeftBtn.transform.parent = transform;
        m_RightBtn.transform.parent = transform;
        m_LeftBtn.SetActive(false);
        m_RightBtn.SetActive(false);

        if (m_HeroDetail != null) {
            DestroyImmediate(m_HeroDetail.gameObject);
        }

        if (m_LeftHeroDetail != null) {
            DestroyImmediate(m_LeftHeroDetail.gameObject);
        }

        if (m_RightHeroDetail != null) {
            DestroyImmediate(m_RightHeroDetail.gameObject);
        }

        gameObject.SetActive(true);
    }
    #endregion
    #endregion function
}
