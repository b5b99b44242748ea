/*
 * Fills one row of the story library with an event book's title, its heroes, its reward items and
 * a read button. SetData drives the row: it reuses or creates one hero unit and one item unit per
 * preset transform, fills the slots, then sets the button's label, sprite and new marker. All
 * these states come from the player's owned heroes and recorded event books. Read either replays
 * the event's talk, if a record exists, or sends C2M_SaveEventBook once every required hero is
 * owned. A hero click forwards that hero's DB data through m_ClickFunc.
 */
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using GameData = TELRELIN.GameData;
using HeroData = TELRELIN.GameData._HERODATA_;
using ItemData = TELRELIN.GameData._ITEMDATA_;
using DialogData = TELRELIN.GameData._DIALOG_;
using MapAreaData = TELRELIN.GameData._MAPAREADATA_;
using EventBookData = TELRELIN.GameData._EVENTBOOK_;

public class LibraryStoryUnit : UnityEngine.MonoBehaviour
{
    public delegate void Click(DB_HERO_DATA heroData);
    public delegate void ItemClick(ItemData itemxml);

    public UILabel m_StoryName;
    public UnityEngine.GameObject m_ReadBtn;
    public UISprite m_ReadIcon;
    public UnityEngine.GameObject m_NewIcon;
    public UILabel m_BtnName;

    /// <summary>
    /// Indexed by item slot in SetData, so it needs an entry for every item slot that can be shown.
    /// </summary>
    public UISprite[] m_SpriteOK;


    /// <summary>
    /// Slot i in each array shows entry i of the event book's uHeroS or uItems. Entries past the
    /// number of transforms are never shown.
    /// </summary>
    public UnityEngine.Transform[] m_HeroTrans;
    public UnityEngine.Transform[] m_ItemTrans;


    [UnityEngine.HideInInspector]
    public List<HeroUnit> m_HeroUnits = new List<HeroUnit>();
    [UnityEngine.HideInInspector]
    public List<ItemUnit> m_ItemUnits = new List<ItemUnit>();


    [UnityEngine.HideInInspector]
    public Click m_ClickFunc;

    private EventBookData m_ThisXmlData;

    void Start()
    {
        UIEventListener.Get(m_ReadBtn).onClick = Read;
    }

    /// <summary>
    /// Pools units by index: an existing unit is reset and reused, and a new one is created only
    /// for a missing index. The list never grows past the transform count, and every unit starts
    /// hidden until SetData shows the filled ones.
    /// </summary>
    public void CreateHeroUnits()
    {
        for (int i = 0; i < m_HeroTrans.Length; i++)
        {
            var unit = m_HeroUnits.ElementAtOrDefault(i);
            if (unit == null)
            {
                unit = HeroUnit.Create(m_HeroTrans[i]);
                m_HeroUnits.Add(unit);
            }
            else
            {
                unit.ResetData();
            }   
            unit.SetActive(false);
        }
    }

    public void CreateItemUnits()
    {
        for (int i = 0; i < m_ItemTrans.Length; i++)
        {
            var unit = m_ItemUnits.ElementAtOrDefault(i);
            if (unit == null)
            {
                unit = ItemUnit.Create(m_ItemTrans[i]);
                // New item units sit at their slot's origin at half scale. Reused units keep their
                // existing transform.
                unit.transform.localPosition = UnityEngine.Vector3.zero;
                unit.transform.localScale = new UnityEngine.Vector3(0.5f, 0.5f, 1);
                m_ItemUnits.Add(unit);
            }
            else
            {
                unit.ResetData();
                
            }
            unit.SetActive(false);

        }
    }

    public void SetData(EventBookData EventBookXml, Click click)
    {
        // A null event book returns early, so the row keeps whatever it showed before.
        if (EventBookXml == null)
            return;
        m_ThisXmlData = EventBookXml;
        m_StoryName.text = EventBookXml.pTitle;

        m_ClickFunc = click;

        CreateHeroUnits();
        CreateItemUnits();

        for (int i = 0; i < EventBookXml.uHeroS.Length; i++)
        {
            // A hero ID of 0 marks an empty slot, which stays hidden. With five IDs and three
            // transforms, only the first three slots can appear.
            if (EventBookXml.uHeroS[i] == 0) continue;
            if (m_HeroUnits.ElementAtOrDefault(i) == null) continue;

            m_HeroUnits[i].ResetData();

            var heroData = HeroData.GetData(EventBookXml.uHeroS.ElementAtOrDefault(i));

            if (heroData == null) continue;

            // An owned hero shows the player's own data and rank in white. An unowned one shows
            // template data tinted gray.
            var hero = GData.PlayerParams.m_Heros.Values.ToList().FirstOrDefault(r => r.heroID == EventBookXml.uHeroS.ElementAtOrDefault(i));

            if (hero != null)
            {
                m_HeroUnits[i].SetData(hero);
                m_HeroUnits[i].m_HeroPic.color = UnityEngine.Color.white;
                m_HeroUnits[i].ShowRank(hero.rank);
            }
            else
            {
                m_HeroUnits[i].SetData(heroData, true);
                m_HeroUnits[i].m_HeroPic.color = UnityEngine.Color.gray;
            }

            m_HeroUnits[i].m_ClickFunc = OnClick;
            
            m_HeroUnits[i].SetRankFrameEffect(0.5f);
            m_HeroUnits[i].SetActive(true);
        }

        for (int i = 0; i < EventBookXml.uItems.Length; i++)
        {
            if (m_ItemUnits.ElementAtOrDefault(i) == null) continue;

            var itemData = ItemData.GetData(EventBookXml.uItems.ElementAtOrDefault(i));
            if (itemData == null) continue;

            m_ItemUnits[i].SetData(itemData);

            if (itemData.IsCurrencyType())
            {
                // Currency rewards show the amount stored in uParam1[0], and other items show a
                // count of 1.
                m_ItemUnits[i].SetNumber((int)itemData.uParam1[0]);
            }
            else
            {
                m_ItemUnits[i].SetNumber(1);
            }

            m_ItemUnits[i].AutoAdjustLabelScale();
            m_ItemUnits[i].SetRankFrameEffect(0.5f);

            var sprites = m_ItemUnits[i].GetComponentsInChildren<UISprite>();

            // This test depends only on the event book, not the item. Once a record exists, every
            // reward is grayed, shows message 2055 on click instead of details, and gets its OK
            // mark.
            if (GData.PlayerParams.m_EventBookDataS.Values.ToList().Exists(x=>x.uXID == EventBookXml.id))
            {
                foreach (var sp in sprites)
                {
                    sp.color = UnityEngine.Color.gray;
                }
                UIEventListener.Get(m_ItemUnits[i].gameObject).onClick = (_) =>
                {
                    var popup = PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message);
                    popup.SetMessageData(2055);
                };

                m_SpriteOK[i].SetActive( true);

            }
            else
            {
                foreach (var sp in sprites)
                {
                    sp.color = UnityEngine.Color.white;
                }

                m_ItemUnits[i].SetOnClickShowDetail();

                m_SpriteOK[i].SetActive( false);
            }

            m_ItemUnits[i].SetActive( true);
        }


        // String 4501 is the default label; string 4502 replaces it when a record exists.
        m_BtnName.text = GameData._STRINGDATA_.GetString(4501);

        if (GData.PlayerParams.m_EventBookDataS.Values.ToList().Exists(r => r.uXID == EventBookXml.id))
        {
            m_BtnName.text = GameData._STRINGDATA_.GetString(4502);
        }

        // Button state, traced: the icon starts as "story_read". A missing hero switches it to
        // "button_gray" and returns early, leaving the new marker hidden. With all heroes owned
        // and no record, it becomes "goldBtn" and the new marker shows. With all heroes owned and
        // a record, it stays "story_read" with no marker.
        m_NewIcon.SetActive(false);
        m_ReadIcon.spriteName = "story_read";

        foreach (var heroId in m_ThisXmlData.uHeroS)
        {
            if (heroId == 0) continue;

            var tmp = heroId;

            if (!GData.PlayerParams.m_Heros.Values.ToList().Exists(r => r.heroID == tmp))
            {
                m_ReadIcon.spriteName = "button_gray";
                return;
            }
        }

        if (!GData.PlayerParams.m_EventBookDataS.Values.ToList().Exists(r => r.uXID == EventBookXml.id))
        {
            m_ReadIcon.spriteName = "goldBtn";
        }

        m_NewIcon.SetActive(!GData.PlayerParams.m_EventBookDataS.Values.Any(data => data.uXID == m_ThisXmlData.id));
    }

    /// <summary>
    /// Mirrors the button states from SetData. A recorded event reopens its talk dialog. A missing
    /// hero does nothing. Otherwise a save request is posted, and no reply is handled here.
    /// </summary>
    public void Read(UnityEngine.GameObject go)
    {
        if (m_ThisXmlData == null) return;

        if (GData.PlayerParams.m_EventBookDataS.Values.ToList().Exists(r => r.uXID == m_ThisXmlData.id))
        {
            DialogWnd.Create(m_ThisXmlData.uEvnetTalk, BackDialog);
            return;
        }

        foreach (var heroId in m_ThisXmlData.uHeroS)
        {
            if (heroId == 0) continue;

            // The copy is what the lambda captures for this pass of the loop.
            var tmp = heroId;

            if (!GData.PlayerParams.m_Heros.Values.ToList().Exists(r => r.heroID == tmp))
                return;
        }

        C2M_SaveEventBook msg = new C2M_SaveEventBook();
        msg.uEventBookID = m_ThisXmlData.id;

        MainScreenControll.g_Instance.PostPacket(msg);
    }

    /// <summary>
    /// Close callback for the talk dialog. It re-enables entries 6 and 7 of m_DisAbleObj.
    /// </summary>
    void BackDialog()
    {
        MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
        MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
    }

    void OnClick(HeroUnit unit)
    {
        if (m_ClickFunc != null)
        {
            // The caller receives the clicked unit's DB hero data.
            m_ClickFunc(unit.m_DBHeroData);
        }
    }

    /// <summary>
    /// Loads the row's UI prefab, parents it under tParent with InitTransform, activates it and
    /// returns it.
    /// </summary>
    public static LibraryStoryUnit Create(UnityEngine.Transform tParent)
    {
        var pfUnit = GData.dataLoadManager.LoadUI<LibraryStoryUnit>("THSGUIEx/LibraryWnd/LibraryStoryUnit");
        GameMainObject.InitTransform(tParent, pfUnit.transform);
        pfUnit.SetActive(true);
        return pfUnit;
    }
}
