/*
 * Runs a lab screen in which the player picks a hero, drags a lever bar down to spend a configured
 * item on a lab request for that hero, and then sees a before-and-after table of the hero's lab
 * stats. Create builds the window and registers its back handler, and Start fills in the item
 * counter and wires the click, drag and press listeners. OnClickSelectHero sets selectedHero,
 * which every later step reads. Releasing the bar low enough runs StartProcessHero's checks and a
 * confirm popup, and confirming makes DoStartProcessHero post the request. OnProcessHeroResult
 * then fills the comparison rows, writes the new lab values into selectedHero, takes the item cost
 * off the cached inventory and shows the result group one second later.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class LaboratoryWnd : BaseWnd
{
    /// <summary>
    /// Single live window, set by Create and read by the lambdas in DoSelectHero and
    /// OnClickSelectHero through g_Instance rather than this.
    /// </summary>
    public static LaboratoryWnd g_Instance;

    public UISprite m_BG;
    public UISprite m_Machine;
    public GameObject m_HeroGroup;
    public GameObject m_ResultGroup;

    public GameObject m_Bar;
    public UISprite m_TurnOn;
    public UISprite m_TurnOff;

    public GameObject m_PlusImg;

    public UISprite m_HeroAttack;
    public UILabel[] m_HeroValue;

    public Transform m_LeftHeroTrans;
    public Transform m_RightHeroTrans;
    /// <summary>
    /// Both cards are built on the first result and reused on every later result, each time with
    /// fresh data from selectedHero.
    /// </summary>
    private HeroUnit m_LeftHero;
    private HeroUnit m_RightHero;

    public GameObject[] m_LeftObj;
    public GameObject[] m_RightObj;
    public UISprite[] m_LeftType;
    public UISprite[] m_RightType;
    public UILabel[] m_LeftTitle;
    public UILabel[] m_RightTitle;
    public UILabel[] m_LeftVal;
    public UILabel[] m_RightVal;

    public GameObject m_ResultMask;

    /// <summary>
    /// Particle object from the most recent result; it is destroyed before a new one is made, so
    /// only one plays at a time.
    /// </summary>
    private GameObject m_Eff;

    //////////////////////////////////////////////////
    public UISprite m_HeroSprite;
    public UISprite m_ItemPic;
    public UILabel m_ItemNum;

    private SelectHero m_SelectHero;
    /// <summary>
    /// Stays null until a hero is picked in the selector. StartProcessHero refuses to run while it
    /// is null, and SetAttrDBData writes the new lab values into the object it refers to.
    /// </summary>
    private TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA selectedHero;

    //////////////////////////////////////////////////
    public Transform m_HeroSDTrans;
    public HeroEquipAttach m_SmallHeroEquipAttach;
    /// <summary>
    /// Handles to running coroutines, kept so that a restart can stop the earlier run. Without the
    /// stop, an older Dialogue could hide a newer message when its two seconds end.
    /// </summary>
    private Coroutine m_CoroutineSD;
    public GameObject[] m_Dialogue;
    public UILabel[] m_DialogueLabel;
    private Coroutine m_CoroutineDialogue1;
    private Coroutine m_CoroutineDialogue2;

    //////////////////////////////////////////////////
    private System.Action m_BackAction;

    //////////////////////////////////////////////////
    public static LaboratoryWnd Create(System.Action backAction)
    {
        // Loads the window prefab and parents it under the main panel. It then stores the back
        // callback that OnBackButtonClick needs before it will close the window.
        g_Instance = GData.dataLoadManager.LoadUI<LaboratoryWnd>("THSGUIEx/TownMain/LaboratoryWnd");
        g_Instance.transform.SetParent(GData.m_MainPanel.transform);

        g_Instance.m_BackAction = backAction;

        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;

        // 压栈
        g_Instance.m_MainScreenControll.m_BackEvent.Clear();
        // The stack is cleared first, so this handler is its only entry. OnClickSelectHero depends
        // on that when it pops only while Count is above one.
        g_Instance.m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(g_Instance.OnBackButtonClick));

        if (MainScreenControll.g_Instance != null)
        {
            // Hides entries 1, 2 and 3 of the main screen's toggle list and shows entries 6 and 7
            // while the lab is open.
            MainScreenControll.g_Instance.m_DisAbleObj[3].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[1].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[2].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        }

        return g_Instance;
    }

    /// <summary>
    /// Opening state: machine sprite idle, hero group shown, result group hidden, dialogue bubble 0
    /// showing string 6102, and the listeners attached.
    /// </summary>
    protected override void Start()
    {
        // Game value 13001 sets the cost: Val1 is the item ID and Val2 the amount that one run
        // consumes, as StartProcessHero and OnProcessHeroResult also read it.
        TELRELIN.GameData._GAMEVAL_ val = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(13001);
        uint itemID = (uint)val.Val1;
        TELRELIN.GameData._ITEMDATA_ itemData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(itemID);
        if (itemData != null)
        {
            m_ItemPic.atlas = GData.dataLoadManager.LoadAtlas(itemData.pAtlas);
            m_ItemPic.spriteName = itemData.pSprite;

            TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA itemDBData = GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemID == itemID);
            string itemNum = itemDBData != null ? itemDBData.Num.ToString() : "0";
            m_ItemNum.text = itemNum + "/" + val.Val2;
            // Example: holding 3 when Val2 is 5 shows "3/5" in red. With no item record the text
            // is "0/5" and this branch is not taken.
            if (itemDBData != null && itemDBData.Num < val.Val2)
            {
                m_ItemNum.color = Color.red;
            }
        }
        m_Machine.spriteName = "lab_09";
        m_HeroGroup.SetActive(true);
        m_ResultGroup.SetActive(false);

        // Stops any earlier bubble-0 coroutine so its timer cannot hide this message early.
        if (m_CoroutineDialogue1 != null)
        {
            StopCoroutine(m_CoroutineDialogue1);
        }
        string str = TELRELIN.GameData._STRINGDATA_.GetString(6102);
        m_CoroutineDialogue1 = StartCoroutine(Dialogue(0, str));

        UIEventListener.Get(m_HeroSDTrans.gameObject).onClick = DoSelectHero;
        UIEventListener.Get(m_PlusImg).onClick = DoSelectHero;
        UIEventListener.Get(m_ResultMask).onClick = BackToStart;
        // The bar can only be dragged vertically, and on release OnPressBar decides whether to
        // start or to snap back.
        UIEventListener.Get(m_Bar).onDrag += OnDragBar;
        UIEventListener.Get(m_Bar).onPress = (GameObject x, bool isState) => { OnPressBar(isState); };

        // The portrait on this screen is a fixed face sprite and does not depend on the selected
        // hero.
        m_HeroSprite.atlas = GData.dataLoadManager.LoadAtlas("Data/MERC/face/106/face");
        m_HeroSprite.spriteName = "large-1";
        m_HeroSprite.MakePixelPerfect();
    }

    /// <summary>
    /// Moves the bar by the drag's vertical delta and clamps its local y to the range -140 to 0,
    /// keeping x and z. Example: at y -120 a delta of -30 gives -150, which is clamped to -140.
    /// </summary>
    private void OnDragBar(GameObject go, Vector2 delta)
    {
        var pos = m_Bar.transform.localPosition;

        Vector3 offset = new Vector3(0f, delta.y, 0f);

        m_Bar.transform.localPosition += offset;

        if (m_Bar.transform.localPosition.y < -140f)
        {
            m_Bar.transform.localPosition = new Vector3(pos.x, -140f, pos.z);
        }
        if (m_Bar.transform.localPosition.y > 0f)
        {
            m_Bar.transform.localPosition = new Vector3(pos.x, 0f, pos.z);
        }
    }

    /// <summary>
    /// Only the release, when isState is false, does anything. Pressing down has no effect.
    /// </summary>
    private void OnPressBar(bool isState)
    {
        if (!isState)
        {
            // Release threshold: a bar at y -135 counts as pulled and starts processing, while one
            // at -100 snaps back up to y 0 through SetSwitch(false).
            if (m_Bar.transform.localPosition.y <= -130f)
            {
                StartProcessHero();
            }
            else
            {
                SetSwitch(false);
            }
        }
    }

    /// <summary>
    /// Clicking the result mask goes back from the result view to the hero view. It resets the
    /// lever, shows bubble 1 with string 6115 and lets the hero model be clicked again.
    /// </summary>
    private void BackToStart(GameObject go)
    {
        m_HeroGroup.SetActive(true);
        m_ResultGroup.SetActive(false);
        SetSwitch(false);

        if (m_CoroutineDialogue2 != null)
        {
            StopCoroutine(m_CoroutineDialogue2);
        }
        string str = TELRELIN.GameData._STRINGDATA_.GetString(6115);
        m_CoroutineDialogue2 = StartCoroutine(Dialogue(1, str));

        // Re-enables the collider that OnProcessHeroResult turned off, so clicking the model opens
        // the hero selector again.
        m_HeroSDTrans.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Puts the lever in one of its two end positions and greys out the label that does not apply.
    /// The "on" y of -140 matches the lower clamp in OnDragBar.
    /// </summary>
    private void SetSwitch(bool isTurnOn)
    {
        if (isTurnOn)
        {
            m_Bar.transform.localPosition = new Vector3(570f, -140f, -15f);
            m_TurnOn.color = Color.white;
            m_TurnOff.color = Color.gray;
        }
        else
        {
            m_Bar.transform.localPosition = new Vector3(570f, 0f, -15f);
            m_TurnOn.color = Color.gray;
            m_TurnOff.color = Color.white;
        }
    }

    #region 接收函数
    /// <summary>
    /// Handles the lab result packet. It fills one comparison row per LabResults entry, copies the
    /// new values into selectedHero, takes the item cost off the local inventory and refreshes the
    /// stat panel.
    /// </summary>
    internal void OnProcessHeroResult(TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult ptl)
    {
        // Stops the model from opening the hero selector while the result is shown; BackToStart
        // turns the collider back on.
        m_HeroSDTrans.GetComponent<BoxCollider>().enabled = false;

        if (m_Eff != null)
        {
            Destroy(m_Eff);
        }
        // The effect plays first, and Invoke calls ShowResultView by name after one second, so
        // renaming that method would stop the result group from appearing.
        m_Eff = GData.CreateEffectObject("Data/par/laboratory/laboratory", m_HeroSDTrans, 0, new Vector3(0f, 0f, 10f));
        Invoke("ShowResultView", 1f);
        m_Machine.spriteName = "lab_09";

        // Created lazily and then reused; both cards show the same selected hero.
        if (m_LeftHero == null)
        {
            m_LeftHero = HeroUnit.Create(m_LeftHeroTrans);
            m_LeftHero.transform.localPosition = new Vector3(0f, -42f, 0f);
            m_LeftHero.m_Leader.SetActive(false);
        }
        m_LeftHero.SetData(selectedHero, false, (HeroUnit.Click)null, (string)null);
        m_LeftHero.ShowRank(selectedHero.rank);

        if (m_RightHero == null)
        {
            m_RightHero = HeroUnit.Create(m_RightHeroTrans);
            m_RightHero.transform.localPosition = new Vector3(0f, -42f, 0f);
            m_RightHero.m_Leader.SetActive(false);
        }
        m_RightHero.SetData(selectedHero, false, (HeroUnit.Click)null, (string)null);
        m_RightHero.ShowRank(selectedHero.rank);

        // All rows are hidden first, so rows for which this result has no entry stay hidden.
        foreach (GameObject obj in m_LeftObj)
        {
            obj.SetActive(false);
        }
        foreach (GameObject obj in m_RightObj)
        {
            obj.SetActive(false);
        }
        // The order matters: ShowHeroAttrVal compares the hero's previous lab value with FinalVal,
        // so SetAttrDBData must overwrite that value only afterwards.
        for (int i = 0; i < ptl.LabResults.Length; i++)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.LabResultInfo info = ptl.LabResults[i];
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues cata = (TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues)info.CType;

            //添加解释条目
            SetCatalogName(cata, i);
            ShowHeroAttrVal(info, i);
            SetAttrDBData(cata, info.FinalVal);
        }
        TELRELIN.GameData._GAMEVAL_ data = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(13001);
        uint itemID = (uint)data.Val1;
        int itemNum = data.Val2;
        TELRELIN.GameData._ITEMDATA_ itemData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(itemID);
        if (itemData != null)
        {
            m_ItemPic.atlas = GData.dataLoadManager.LoadAtlas(itemData.pAtlas);
            m_ItemPic.spriteName = itemData.pSprite;
        }

        // Takes Val2 off the cached item count. The entry is removed from m_Items when the count
        // lands exactly on zero, and the counter text is then rebuilt from that count.
        TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA itemDBData = GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemID == itemID);
        if (itemDBData != null)
        {
            itemDBData.Num -= itemNum;
            if (itemDBData.Num == 0)
            {
                GData.PlayerParams.m_Items.Remove(itemDBData.lUniqueID);
            }
        }
        string itemNumStr = itemDBData != null ? itemDBData.Num.ToString() : "0";
        m_ItemNum.text = itemNumStr + "/" + data.Val2;

        if (itemDBData != null && itemDBData.Num < data.Val2)
        {
            m_ItemNum.color = Color.red;
        }

        // Runs after the loop, so the stat panel already shows the lab values just written into
        // selectedHero.
        SetHeroInformation();
    }

    #endregion

    private void ShowResultView()
    {
        m_ResultGroup.SetActive(true);
    }

    /// <summary>
    /// Copies a result value into the matching lab field of selectedHero. Attack, defense and HP
    /// are stored as given, and the four rate stats are divided by 100.
    /// </summary>
    private string SetAttrDBData(TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues cata, int val)
    {
        switch (cata)
        {
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.Atk:
                selectedHero.lab_atk = val;
                break;
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.Def:
                selectedHero.lab_def = val;
                break;
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.HP:
                selectedHero.lab_hp = val;
                break;
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.Crit:
                // Example: a FinalVal of 15 is stored as 0.15, the same fraction form as fCrit.
                selectedHero.lab_crit = val / 100f;
                break;
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.CritHurt:
                selectedHero.lab_critHurt = val / 100f;
                break;
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.Resist:
                selectedHero.lab_resist = val / 100f;
                break;
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.Hurt:
                selectedHero.lab_hurt = val / 100f;
                break;
            default:
                break;
        }
        return string.Empty;
    }

    /// <summary>
    /// Makes row index visible on both sides and shows the type icon for the category instead of
    /// the text title.
    /// </summary>
    private void SetCatalogName(TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues cata, int index)
    {
        // A result index past the row arrays leaves that row out, so only as many entries as there
        // are row objects are shown.
        if (index >= m_LeftObj.Length || index >= m_RightObj.Length)
        {
            return;
        }
        m_LeftObj[index].SetActive(true);
        m_RightObj[index].SetActive(true);

        switch (cata)
        {
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.Atk:
                m_LeftType[index].SetActive(true);
                m_RightType[index].SetActive(true);
                m_LeftTitle[index].SetActive(false);
                m_RightTitle[index].SetActive(false);
                m_LeftType[index].spriteName = "ATK";
                m_RightType[index].spriteName = "ATK";
                m_LeftType[index].MakePixelPerfect();
                m_RightType[index].MakePixelPerfect();
                break;
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.Def:
                m_LeftType[index].SetActive(true);
                m_RightType[index].SetActive(true);
                m_LeftTitle[index].SetActive(false);
                m_RightTitle[index].SetActive(false);
                m_LeftType[index].spriteName = "DEF";
                m_RightType[index].spriteName = "DEF";
                m_LeftType[index].MakePixelPerfect();
                m_RightType[index].MakePixelPerfect();
                break;
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.HP:
                m_LeftType[index].SetActive(true);
                m_RightType[index].SetActive(true);
                m_LeftTitle[index].SetActive(false);
                m_RightTitle[index].SetActive(false);
                m_LeftType[index].spriteName = "HP";
                m_RightType[index].spriteName = "HP";
                m_LeftType[index].MakePixelPerfect();
                m_RightType[index].MakePixelPerfect();
                break;
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.Crit:
                m_LeftType[index].SetActive(true);
                m_RightType[index].SetActive(true);
                m_LeftTitle[index].SetActive(false);
                m_RightTitle[index].SetActive(false);
                m_LeftType[index].spriteName = "CRI";
                m_RightType[index].spriteName = "CRI";
                m_LeftType[index].MakePixelPerfect();
                m_RightType[index].MakePixelPerfect();
                break;
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.CritHurt:
                m_LeftType[index].SetActive(true);
                m_RightType[index].SetActive(true);
                m_LeftTitle[index].SetActive(false);
                m_RightTitle[index].SetActive(false);
                m_LeftType[index].spriteName = "CRIDouble";
                m_RightType[index].spriteName = "CRIDouble";
                m_LeftType[index].MakePixelPerfect();
                m_RightType[index].MakePixelPerfect();
                break;
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.Resist:
                m_LeftType[index].SetActive(true);
                m_RightType[index].SetActive(true);
                m_LeftTitle[index].SetActive(false);
                m_RightTitle[index].SetActive(false);
                m_LeftType[index].spriteName = "guard";
                m_RightType[index].spriteName = "guard";
                m_LeftType[index].MakePixelPerfect();
                m_RightType[index].MakePixelPerfect();
                break;
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.Hurt:
                m_LeftType[index].SetActive(true);
                m_RightType[index].SetActive(true);
                m_LeftTitle[index].SetActive(false);
                m_RightTitle[index].SetActive(false);
                m_LeftType[index].spriteName = "DMGDouble";
                m_RightType[index].spriteName = "DMGDouble";
                m_LeftType[index].MakePixelPerfect();
                m_RightType[index].MakePixelPerfect();
                break;
            // An unknown category leaves the row active with whatever icon and title it had
            // before.
            default:
                break;
        }
    }

    /// <summary>
    /// Fills row index: the left side shows the current base value with the current lab bonus, and
    /// the right side shows the same base followed by the new bonus in green if it is higher, red
    /// if lower and black if equal. The bracketed hex codes are label colour tags, and [-] closes
    /// them.
    /// </summary>
    private void ShowHeroAttrVal(TELRELIN.Network.Protocols.GameClient.GameServer.LabResultInfo info, int index)
    {
        switch ((TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues)info.CType)
        {
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.Atk:
                {
                    // The base is the total minus the lab part. Example: nAttack 120 with lab_atk
                    // 20 gives "100(+20)" on the left, and a FinalVal of 35 makes the right "100"
                    // followed by a green "(+35)".
                    int rightAtk = selectedHero.nAttack - selectedHero.lab_atk;
                    m_LeftVal[index].text = string.Format("{0}(+{1})", rightAtk, selectedHero.lab_atk);
                    m_RightVal[index].text = "[000000]" + rightAtk + "[-]";
                    if (selectedHero.lab_atk < info.FinalVal)
                    {
                        m_RightVal[index].text += "[19691D](+" + info.FinalVal + ")[-]";
                    }
                    else if (selectedHero.lab_atk > info.FinalVal)
                    {
                        m_RightVal[index].text += "[ff0000](+" + info.FinalVal + ")[-]";
                    }
                    else
                    {
                        m_RightVal[index].text += "[000000](+" + info.FinalVal + ")[-]";
                    }
                    break;
                }
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.Def:
                {
                    int rightDef = selectedHero.nDefense - selectedHero.lab_def;
                    m_LeftVal[index].text = string.Format("{0}(+{1})", rightDef, selectedHero.lab_def);
                    m_RightVal[index].text = "[000000]" + rightDef + "[-]";
                    if (selectedHero.lab_def < info.FinalVal)
                    {
                        m_RightVal[index].text += "[19691D](+" + info.FinalVal + ")[-]";
                    }
                    else if (selectedHero.lab_def > info.FinalVal)
                    {
                        m_RightVal[index].text += "[ff0000](+" + info.FinalVal + ")[-]";
                    }
                    else
                    {
                        m_RightVal[index].text += "[000000](+" + info.FinalVal + ")[-]";
                    }
                    break;
                }
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.HP:
                {
                    int rightHP = selectedHero.nHP - selectedHero.lab_hp;
                    m_LeftVal[index].text = string.Format("{0}(+{1})", rightHP, selectedHero.lab_hp);
                    m_RightVal[index].text = "[000000]" + rightHP + "[-]";
                    if (selectedHero.lab_hp < info.FinalVal)
                    {
                        m_RightVal[index].text += "[19691D](+" + info.FinalVal + ")[-]";
                    }
                    else if (selectedHero.lab_hp > info.FinalVal)
                    {
                        m_RightVal[index].text += "[ff0000](+" + info.FinalVal + ")[-]";
                    }
                    else
                    {
                        m_RightVal[index].text += "[000000](+" + info.FinalVal + ")[-]";
                    }
                    break;
                }
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.Crit:
                {
                    // Rate stats are fractions scaled to whole percent. Example: fCrit 0.25 and
                    // lab_crit 0.05 give a left text of "20%(+5%)", and a FinalVal of 8 then shows
                    // as a green "(+8%)".
                    string rightCri = ((selectedHero.fCrit - selectedHero.lab_crit) * 100f).ToString("0") + "%";
                    m_LeftVal[index].text = string.Format("{0}(+{1})", rightCri, (selectedHero.lab_crit * 100f).ToString("0") + "%");
                    m_RightVal[index].text = "[000000]" + rightCri + "[-]";
                    // The colour check compares the old lab_crit with FinalVal turned into a fraction, as
                    // SetAttrDBData stores it; the three stats below do the same with their own lab value.
                    if (selectedHero.lab_crit < info.FinalVal / 100f)
                    {
                        m_RightVal[index].text += "[19691D](+" + info.FinalVal + "%)[-]";
                    }
                    else if (selectedHero.lab_crit > info.FinalVal / 100f)
                    {
                        m_RightVal[index].text += "[ff0000](+" + info.FinalVal + "%)[-]";
                    }
                    else
                    {
                        m_RightVal[index].text += "[000000](+" + info.FinalVal + "%)[-]";
                    }
                    break;
                }
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.CritHurt:
                {
                    string rightCriHurt = ((selectedHero.fCritHurt - selectedHero.lab_critHurt) * 100f).ToString("0") + "%";
                    m_LeftVal[index].text = string.Format("{0}(+{1})", rightCriHurt, (selectedHero.lab_critHurt * 100f).ToString("0") + "%");
                    m_RightVal[index].text = "[000000]" + rightCriHurt + "[-]";
                    if (selectedHero.lab_critHurt < info.FinalVal / 100f)
                    {
                        m_RightVal[index].text += "[19691D](+" + info.FinalVal + "%)[-]";
                    }
                    else if (selectedHero.lab_critHurt > info.FinalVal / 100f)
                    {
                        m_RightVal[index].text += "[ff0000](+" + info.FinalVal + "%)[-]";
                    }
                    else
                    {
                        m_RightVal[index].text += "[000000](+" + info.FinalVal + "%)[-]";
                    }
                    break;
                }
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.Resist:
                {
                    string rightRes = ((selectedHero.fResist - selectedHero.lab_resist) * 100f).ToString("0") + "%";
                    m_LeftVal[index].text = string.Format("{0}(+{1})", rightRes, (selectedHero.lab_resist * 100f).ToString("0") + "%");
                    m_RightVal[index].text = "[000000]" + rightRes + "[-]";
                    if (selectedHero.lab_resist < info.FinalVal / 100f)
                    {
                        m_RightVal[index].text += "[19691D](+" + info.FinalVal + "%)[-]";
                    }
                    else if (selectedHero.lab_resist > info.FinalVal / 100f)
                    {
                        m_RightVal[index].text += "[ff0000](+" + info.FinalVal + "%)[-]";
                    }
                    else
                    {
                        m_RightVal[index].text += "[000000](+" + info.FinalVal + "%)[-]";
                    }
                    break;
                }
            case TELRELIN.Network.Protocols.GameClient.GameServer.M2C_TakeSecretLabResult.ValCatalogues.Hurt:
                {
                    string rightHurt = ((selectedHero.fHurt - selectedHero.lab_hurt) * 100f).ToString("0") + "%";
                    m_LeftVal[index].text = string.Format("{0}(+{1})", rightHurt, (selectedHero.lab_hurt * 100f).ToString("0") + "%");
                    m_RightVal[index].text = "[000000]" + rightHurt + "[-]";
                    if (selectedHero.lab_hurt < info.FinalVal / 100f)
                    {
                        m_RightVal[index].text += "[19691D](+" + info.FinalVal + "%)[-]";
                    }
                    else if (selectedHero.lab_hurt > info.FinalVal / 100f)
                    {
                        m_RightVal[index].text += "[ff0000](+" + info.FinalVal + "%)[-]";
                    }
                    else
                    {
                        m_RightVal[index].text += "[000000](+" + info.FinalVal + "%)[-]";
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Runs when the lever is released at the bottom. It checks the config, the selected hero and
    /// the item stock, and only then asks for confirmation.
    /// </summary>
    private void StartProcessHero()
    {
        TELRELIN.GameData._GAMEVAL_ data = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(13001);

        if (data == null) return;
        uint itemID = (uint)data.Val1;
        TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA itemDBData = GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemID == itemID);

        // With no hero selected it shows alert 2834 and puts the lever and machine back to idle.
        if (selectedHero == null)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2834);
            SetSwitch(false);
            m_Machine.spriteName = "lab_09";
            return;
        }

        // A missing item record or fewer than Val2 items shows alert 6112 and resets the same way.
        if (itemDBData == null || itemDBData.Num < data.Val2)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(6112);
            SetSwitch(false);
            m_Machine.spriteName = "lab_09";
            return;
        }

        // The lever locks in the on position and the machine shows its active sprite while the
        // confirm popup is open.
        SetSwitch(true);
        m_Machine.spriteName = "lab_08";

        PopupWnd.Function cancelFun = () =>
        {
            SetSwitch(false);
            m_Machine.spriteName = "lab_09";
            return true;
        };

        // Confirming runs DoStartProcessHero and cancelling runs cancelFun. After a confirm the
        // lever stays on until BackToStart resets it.
        PopupWnd.Create(212, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost, DoStartProcessHero, cancelFun).SetCostData((uint)data.Val1, data.Val2, 6106, selectedHero.HeroData.pName);
    }

    /// <summary>
    /// Sends the lab request carrying only the hero's unique ID. The reply is handled by
    /// OnProcessHeroResult.
    /// </summary>
    private bool DoStartProcessHero()
    {
        TELRELIN.Network.Protocols.GameClient.GameServer.C2M_TakeSecretLab ptl = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_TakeSecretLab();
        ptl.heroUid = selectedHero.lUniqueID;
        MainScreenControll.g_Instance.PostPacket(ptl);
        return true;
    }

    /// <summary>
    /// Opens the SecretLab hero selector, using the sort order saved in PlayerPrefs under
    /// "HeroOrder". The work is handed to HeroRefreshController.Set instead of running straight
    /// away.
    /// </summary>
    public void DoSelectHero(GameObject go)
    {
        System.Action action = () =>
        {
            if (m_SelectHero == null)
            {
                // Created once under this window and afterwards only reactivated.
                m_SelectHero = SelectHero.Create(SelectHero.CreateType.SecretLab, this.transform, new Vector3(0f, 0f, -300f), 1, ((OrderObject.HeroOrderType)PlayerPrefs.GetInt("HeroOrder")));
            }
            else
            {
                m_SelectHero.SetActive(true);
            }
            m_SelectHero.m_LastWnd = this.gameObject;

            m_SelectHero.OnClickItem += OnClickSelectHero;
            // Pushed above this window's own back handler, so the back button closes the selector
            // first.
            g_Instance.m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(g_Instance.OnBackBtn));
        };
        HeroRefreshController.Set(action);
    }

    /// <summary>
    /// Back handler while the selector is open; it only hides the selector if that is active.
    /// </summary>
    private void OnBackBtn(GameObject obj)
    {
        if (m_SelectHero != null && m_SelectHero.gameObject.activeSelf)
        {
            m_SelectHero.SetActive(false);
        }
    }

    //点选英雄操作
    private void OnClickSelectHero(SelectHero heroWnd, HeroUnit hero)
    {
        // Removes the selector's back handler but never the window's own entry at the bottom of
        // the stack.
        if (g_Instance.m_MainScreenControll.m_BackEvent.Count > 1)
        {
            g_Instance.m_MainScreenControll.m_BackEvent.Pop();
        }

        // From here on selectedHero drives StartProcessHero, the model, the stat panel and the
        // result display.
        selectedHero = hero.m_DBHeroData;
        m_PlusImg.SetActive(false);
        m_HeroSDTrans.gameObject.SetActive(true);
        if (m_CoroutineSD != null)
        {
            StopCoroutine(m_CoroutineSD);
        }
        // Restarts the model build so a previous hero's model coroutine is stopped first.
        m_CoroutineSD = StartCoroutine(CreateSD());

        SetHeroInformation();
        if (m_CoroutineDialogue1 != null)
        {
            StopCoroutine(m_CoroutineDialogue1);
        }
        // Bubble 0 shows string 6114 with the hero's name inserted into its format placeholder.
        string str = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(6114), selectedHero.HeroData.pName);
        m_CoroutineDialogue1 = StartCoroutine(Dialogue(0, str));

        if (heroWnd != null)
        {
            heroWnd.SetActive(false);
        }
    }

    /// <summary>
    /// Attaches the selected hero's model, with its rotation reset, to the equip-attach object and
    /// places it 85 units below the model anchor. All of this runs on the first step, before the
    /// yield break.
    /// </summary>
    private IEnumerator CreateSD()
    {
        m_SmallHeroEquipAttach.transform.eulerAngles = Vector3.zero;
        m_SmallHeroEquipAttach.AddHeroSDObj(selectedHero.heroID, 0, 0);
        m_SmallHeroEquipAttach.SetStay();

        GameMainObject.InitTransform(this.m_HeroSDTrans.transform, this.m_SmallHeroEquipAttach.transform, new Vector3(0, -85, 0));

        yield break;
    }

    /// <summary>
    /// Shows a speech bubble for two seconds and then hides it.
    /// </summary>
    private IEnumerator Dialogue(int index, string str)
    {
        //供调用函数时做异常判断
        if (m_Dialogue.ElementAtOrDefault(index) == null)
        {
            yield break;
        }

        // An index with no bubble object, or a null or empty text, ends the coroutine without
        // showing anything.
        if (string.IsNullOrEmpty(str))
        {
            yield break;
        }
        m_Dialogue[index].SetActive(true);
        m_DialogueLabel[index].text = str;
        // The bubble is hidden after the wait unless the coroutine is stopped first, which is why
        // callers stop the old run before starting a new one.
        yield return new WaitForSeconds(2f);
        m_Dialogue[index].SetActive(false);
    }

    /// <summary>
    /// Fills the seven stat lines in the order attack, defense, HP, crit, crit damage, resist and
    /// damage, each as "base(lab/limit)". The third figure is Val5 of game values 12001 to 12007 in
    /// the same order. Nothing changes while no hero is selected.
    /// </summary>
    private void SetHeroInformation()
    {
        if (this.selectedHero != null)
        {
            m_HeroAttack.spriteName = "ATK";
            m_HeroAttack.MakePixelPerfect();
            // Example: nAttack 120, lab_atk 20 and Val5 50 give "100(20/50)".
            m_HeroValue[0].text = string.Format("{0}({1}/{2})", (selectedHero.nAttack - selectedHero.lab_atk), selectedHero.lab_atk, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(12001).Val5);
            m_HeroValue[1].text = string.Format("{0}({1}/{2})", (selectedHero.nDefense - selectedHero.lab_def), selectedHero.lab_def, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(12002).Val5);
            m_HeroValue[2].text = string.Format("{0}({1}/{2})", (selectedHero.nHP - selectedHero.lab_hp), selectedHero.lab_hp, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(12003).Val5);
            string rightCritical = ((selectedHero.fCrit - selectedHero.lab_crit) * 100f).ToString("0") + "%";
            string leftHeroCritical = (selectedHero.lab_crit * 100f).ToString("0") + "%";
            // For the rate stats the base and the lab value are scaled by 100, but Val5 is printed
            // without scaling. Example: fCrit 0.25, lab_crit 0.05 and Val5 10 give "20%(5%/10%)".
            string leftCritical = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(12004).Val5.ToString("0") + "%";
            string rightCriticalHurt = ((selectedHero.fCritHurt - selectedHero.lab_critHurt) * 100f).ToString("0") + "%";
            string leftHeroCriticalHurt = (selectedHero.lab_critHurt * 100f).ToString("0") + "%";
            string leftCriticalHurt = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(12005).Val5.ToString("0") + "%";
            string rightResist = ((selectedHero.fResist - selectedHero.lab_resist) * 100f).ToString("0") + "%";
            string leftHeroResist = (selectedHero.lab_resist * 100f).ToString("0") + "%";
            string leftResist = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(12006).Val5.ToString("0") + "%";
            string rightHurt = ((selectedHero.fHurt - selectedHero.lab_hurt) * 100f).ToString("0") + "%";
            string leftHeroHurt = (selectedHero.lab_hurt * 100f).ToString("0") + "%";
            string leftHurt = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(12007).Val5.ToString("0") + "%";
            m_HeroValue[3].text = string.Format("{0}({1}/{2})", rightCritical, leftHeroCritical, leftCritical);
            m_HeroValue[4].text = string.Format("{0}({1}/{2})", rightCriticalHurt, leftHeroCriticalHurt, leftCriticalHurt);
            m_HeroValue[5].text = string.Format("{0}({1}/{2})", rightResist, leftHeroResist, leftResist);
            m_HeroValue[6].text = string.Format("{0}({1}/{2})", rightHurt, leftHeroHurt, leftHurt);
        }
    }

    /// <summary>
    /// The window's back handler: it runs the callback passed to Create and then destroys the
    /// window. With no callback stored, nothing happens.
    /// </summary>
    public void OnBackButtonClick(GameObject button)
    {
        if (m_BackAction != null)
        {
            m_BackAction();
            Destroy(this.gameObject);
        }
    }
}
