/*
 * Drives a Spine-animated hero model in an editor scene: it loads the model by hero id, switches
 * its animation by state, and attaches weapon sprites and element particle effects to the weapon
 * slots. AddHeroSDObj looks up the hero and equipment records, builds the model, then calls
 * SetStay and ChangeEquip. ChangeEquip picks the sprite paths by profession and rank, with
 * fallbacks, and picks the weapon slot name, which SetAtk and SetAttach read later. It also
 * creates effect objects and the bones they follow. Update moves those effects onto their bones
 * every frame, and ChangeDirection mirrors the hero and swaps the effects' depth.
 */
using UnityEngine;
using System.Linq;

using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

/// <summary>
/// Keeps one model, one current hero and equipment record, and up to four effect objects, all
/// replaced in place by the Add and Change methods.
/// </summary>
public class EditorHero : MonoBehaviour
{
    /// <summary>
    /// ChangeState switches on these values; SetHeroSDObjForPatch uses its own integer codes, where
    /// 1 is attack and 4 is move, so they don't match the enum order.
    /// </summary>
    public enum HeroState : byte
    {
        Stay = 0,
        Move,
        Atk,
        Hurt,
        Cast
    }

    [HideInInspector]
    public Vector3  _effectTargetPos = Vector3.one;
    [HideInInspector]
    public long     _endEffectTime = 0;

    [HideInInspector]
    public Vector3  m_OldV3 = Vector3.zero;

    /// <summary>
    /// Starts as Atk and is overwritten by every Set* method that finds a model loaded.
    /// </summary>
    [HideInInspector]
    public HeroState    m_NowState = HeroState.Atk;
    [HideInInspector]
    public HeroState    m_NextState = HeroState.Atk;
    public EditorHero _attackTarget;
    public int _orientation = 0;
    public float _animationWaitTime = 0;

    [HideInInspector]
    public float m_fStateTime = 0.0f;

    /// <summary>
    /// Returns 0 until AddHeroSDObj has stored a hero record.
    /// </summary>
    public uint NowHeroId { get { return m_NowHeroData == null ? 0 : m_NowHeroData.id; } }
    /// <summary>
    /// Written only by ChangeToExclusiveTemporary and read back by ResetToExclusiveTemporary.
    /// </summary>
    public _EQUIPDATA_ m_OldSaveEquipData { get; private set; }
    public _EQUIPDATA_ m_NowEquipData { get; private set; }
    /// <summary>
    /// Set by ChangeEquip to wp_01, wp_02 or wp_03, and null before the first ChangeEquip, which
    /// makes SetAtk pick at1.
    /// </summary>
    public string m_pSlotName { get; private set; }
    /// <summary>
    /// Sprite for the main weapon slot; m_ChangeSprite2 below goes in the same slot name with a
    /// "_2" suffix.
    /// </summary>
    public Sprite m_ChangeSprite { get; private set; }
    public Sprite m_ChangeSprite2 { get; private set; }
    /// <summary>
    /// Loaded once in Awake and used by CloseOtherEquipAttach to blank the wp_01 slots.
    /// </summary>
    public Sprite m_nullPic { get; private set; }
    public _SKILLDATA_ m_NOwUseSkill { get; private set; }

    protected GameObject            m_HeroObj; //selected hero's SD_model
    protected SkeletonAnimation     m_HeroAni; //animation

    private _HERODATA_ m_NowHeroData;
    private DB_EQUIP_DATA m_NowDBEquipData;
    /// <summary>
    /// Anything other than NONE turns on per-frame effect tracking in Update and the effect depth
    /// changes in ChangeDirection.
    /// </summary>
    private DB_EQUIP_DATA.ELEMENT_TYPE m_EquipElement = DB_EQUIP_DATA.ELEMENT_TYPE.NONE;
    /// <summary>
    /// Bone and effect pairs for the main slot (01) and the second slot (02), filled by
    /// ChangeEquip.
    /// </summary>
    private Spine.Bone m_WeaponBone01;
    private GameObject m_WeaponBackEffect01Object;
    private GameObject m_WeaponForeEffect01Object;
    private Spine.Bone m_WeaponBone02;
    private GameObject m_WeaponBackEffect02Object;
    private GameObject m_WeaponForeEffect02Object;

    void Awake()
    {
        // Loaded in Awake, so m_nullPic is ready before any model is added.
        m_nullPic = GData.dataLoadManager.SpecialLoadObject<Sprite>("Data/Equip/00");
    }

    void Update()
    {
        // Bones are checked for null because ChangeEquip may find no matching bone, and it clears
        // the second bone when the model has no second slot.
        if (m_EquipElement != DB_EQUIP_DATA.ELEMENT_TYPE.NONE)
        {
            if (m_WeaponBone01 != null)
            {
                UpdateEffectObjectTransform(m_WeaponBone01, m_WeaponForeEffect01Object);
                UpdateEffectObjectTransform(m_WeaponBone01, m_WeaponBackEffect01Object);
            }
            if (m_WeaponBone02 != null)
            {
                UpdateEffectObjectTransform(m_WeaponBone02, m_WeaponForeEffect02Object);
                UpdateEffectObjectTransform(m_WeaponBone02, m_WeaponBackEffect02Object);
            }
        }
    }

    //SetMersAnim state
    protected void ChangeState(HeroState aHeroState)
    {
        // The Atk case always plays at time scale 1 with looping, using SetAtk's defaults.
        switch (aHeroState)
        {
            case HeroState.Atk: SetAtk(1); break;
            case HeroState.Hurt: SetHurt();break;
            case HeroState.Move: SetMove(); break;
            case HeroState.Cast: SetCast(); break;
            case HeroState.Stay: SetStay(); break;
        }
    }
    public void SetStay()
    {
        // Each Set* method does nothing until a model has been loaded by one of the Add methods.
        if (m_HeroAni == null) return;
        m_NowState = HeroState.Stay;
        m_HeroAni.loop = true;
        m_HeroAni.AnimationName = "fp";
        // Each animation change ends with SetAttach, which attaches the equipment sprites again
        // after the animation name is set.
        SetColor();
        SetAttach();
    }

    // SetMersAnim Charactor's animation = Attack
    public void SetAtk(float timeScale, bool bLoop = true)
    {
        if (m_HeroAni == null) return;
        m_NowState = HeroState.Atk;
        m_HeroAni.loop = bLoop;

        // The attack clip follows the weapon slot: wp_02 gives at2, wp_03 gives at3, and anything
        // else gives at1, including wp_01 and a null slot name.
        if (m_pSlotName=="wp_02")
            m_HeroAni.AnimationName = "at2";
        else if (m_pSlotName=="wp_03")
            m_HeroAni.AnimationName = "at3";
        else
            m_HeroAni.AnimationName = "at1";

        // Equipment id 120 always uses at1, whatever slot ChangeEquip chose.
        if (m_NowEquipData != null && m_NowEquipData.id == 120)
            m_HeroAni.AnimationName = "at1";

        m_HeroAni.timeScale = timeScale;
        SetColor();
        SetAttach();
    }
    /// <summary>
    /// Repeats SetAtk's clip choice without touching the animation, so the two must be changed
    /// together; it returns an empty string when no model is loaded.
    /// </summary>
    public string GetAtkStr()
    {
        if (m_HeroAni == null) return string.Empty;

        string atkStr = string.Empty;
        if (m_pSlotName == "wp_02")                   
            atkStr = "at2";
        else if (m_pSlotName == "wp_03")
            atkStr = "at3";
        else
            atkStr = "at1";

        if (m_NowEquipData != null && m_NowEquipData.id == 120)
            atkStr = "at1";

        return atkStr;
    }

    // Set Charactor's animation = Damage
    public void SetHurt(bool bLoop = true)
    {
        if (m_HeroAni == null) return;
        m_NowState = HeroState.Hurt;
        m_HeroAni.loop = bLoop;
        m_HeroAni.AnimationName = "dg";
        SetColor();
        SetAttach();
    }

    // Set Charactor's animation = Move
    public void SetMove()
    {
        // Returns early if the hero is already moving, so repeated calls don't set the walk clip
        // and attachments again; the other Set* methods apply themselves on every call.
        if (m_HeroAni == null || m_NowState == HeroState.Move) return;
        m_NowState = HeroState.Move;
        m_HeroAni.loop = true;
        m_HeroAni.AnimationName = "wk";
        SetColor();
        SetAttach();
    }

    // Set Charactor's animation = Cast
    public void SetCast()
    {
        if (m_HeroAni == null) return;
        m_NowState = HeroState.Cast;
        // Cast is the only state set to play once instead of looping.
        m_HeroAni.loop = false;
        m_HeroAni.AnimationName = "mu";
        SetColor();
        SetAttach();
    }

    public void SetColor()
    {
    }

    /// <summary>
    /// Puts the current weapon sprites back on the model after an animation change.
    /// </summary>
    public void SetAttach()
    {
        // With no equipment, every weapon slot gets the blank sprite.
        if(m_NowEquipData == null)
        {
            CloseAllEquipAttach();
            return;
        }

        SkeletonRenderer skeletonRenderer = m_HeroObj.GetComponent<SkeletonRenderer>();

        // Equipment not exclusive to this hero never uses wp_01, so the wp_01 slots are blanked
        // before the chosen slot is filled.
        if (m_NowEquipData.uExclusiveHero != m_NowHeroData.id)
            CloseOtherEquipAttach();

        if ((m_HeroObj != null) && (m_ChangeSprite != null))
        {
            skeletonRenderer.skeleton.AttachUnitySprite(m_pSlotName, m_ChangeSprite, "Spine/SkeletonGhost");
            // The second sprite is attached only if the model has a slot named like the main one
            // plus "_2".
            if(skeletonRenderer.skeleton.FindSlot(m_pSlotName + "_2") != null)
            {
                skeletonRenderer.skeleton.AttachUnitySprite(m_pSlotName + "_2", m_ChangeSprite2, "Spine/SkeletonGhost");
            }
        }
    }

    /// <summary>
    /// Returns with no change when the hero id isn't found; a missing equipment id is allowed and
    /// leaves the hero with blank weapon slots.
    /// </summary>
    public void AddHeroSDObj(uint uHeroXID, uint uEquipXID, byte bElement = 0, long lEquipUID = 0)
    {
        _HERODATA_ kHeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(uHeroXID);
        if (kHeroData == null) return;

        _EQUIPDATA_ kEquipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(uEquipXID);

        m_NowHeroData = kHeroData;
        m_NowEquipData = kEquipData;

        if (lEquipUID != 0)
        {
            // A non-zero unique id picks the player's own equipment record; FirstOrDefault gives
            // null on no match, and ChangeEquip then skips the rank-based sprite and effect
            // variants.
            m_NowDBEquipData = GData.PlayerParams.m_Equips.Values.Where(r => r.lUniqueID == lEquipUID).FirstOrDefault();
        }
        else
        {
            // Without a unique id, a record is built from the equipment's initial rank and the
            // given element, so rank-based variants still work.
            m_NowDBEquipData = new DB_EQUIP_DATA();
            m_NowDBEquipData.uEquipID = uEquipXID;
            if (kEquipData != null)
                m_NowDBEquipData.cRank = kEquipData.cInitRank;
            m_NowDBEquipData.cElement = bElement;
        }
        // The element always comes from the argument, even when a player record was found above.
        m_EquipElement = (DB_EQUIP_DATA.ELEMENT_TYPE)bElement;
        

        string AniPath = "Data/MERC/ani/" + kHeroData.id + "/ani";
        // The model path is built from the hero id, e.g. id 7 gives "Data/MERC/ani/7/ani".
        m_HeroObj = GameObject.Instantiate(GData.dataLoadManager.LoadObject(AniPath)) as GameObject;
        m_HeroObj.layer = gameObject.layer;

        GameMainObject.InitTransform(transform, m_HeroObj.transform, Vector3.zero);
        // m_HeroObj already holds the new model, but m_HeroAni still points to the previous one,
        // so the old model is destroyed before the field is reassigned.
        if(m_HeroAni != null)
        {
            Destroy(m_HeroAni.gameObject);
        }
        m_HeroAni = m_HeroObj.GetComponent<SkeletonAnimation>();
        // Uses the hero record stored above to shift the model down by half its picture height.
        m_HeroAni.transform.localPosition = GetAnimPos();

        RenderQueueController.AddRenderQueueController(m_HeroObj);
        // ChangeEquip runs after SetStay and sets the slot name, sprites and effects for the new
        // model.
        SetStay();
        ChangeEquip();
    }

    /// <summary>
    /// Loads a model from a different folder and stores no hero or equipment record, so GetAnimPos
    /// and the equipment methods don't apply to it.
    /// </summary>
    public void AddHeroSDObjForPatch(int uHeroXID)
    {
        string AniPath = "Data/aloaduse/ani/" + uHeroXID + "/ani";

        m_HeroObj = GameObject.Instantiate(GData.dataLoadManager.LoadObject(AniPath)) as GameObject;
        m_HeroObj.layer = gameObject.layer;

        GameMainObject.InitTransform(transform, m_HeroObj.transform, Vector3.zero);
        m_HeroAni = m_HeroObj.GetComponent<SkeletonAnimation>();
    }

    // 0 stay, 1 atk, 2 hurt, 3 cast, 4 move
    public void SetHeroSDObjForPatch(int type)
    {
        // Stay, attack and hurt are frozen on their first frame by a time scale of 0; cast and
        // move keep playing.
        switch (type)
        {
            case 0:
                SetStay();
                m_HeroAni.timeScale = 0;
                break;
            case 1:
                SetAtk(1);
                m_HeroAni.timeScale = 0;
                break;
            case 2:
                SetHurt();
                m_HeroAni.timeScale = 0;
                break;
            case 3:
                SetCast();
                break;
            case 4:
                SetMove();
                break;
        }
    }

    /// <summary>
    /// Loads only the model by id, with no hero or equipment record; fScale sets x and y, and z
    /// stays 1.
    /// </summary>
    public void AddOnlySDObj(uint uXID, float fScale = 1)
    {
        string AniPath = "Data/MERC/ani/" + uXID + "/ani";

        m_HeroObj = GameObject.Instantiate(GData.dataLoadManager.LoadObject(AniPath)) as GameObject;
        m_HeroObj.layer = gameObject.layer;

        GameMainObject.InitTransform(transform, m_HeroObj.transform, Vector3.zero);
        m_HeroAni = m_HeroObj.GetComponent<SkeletonAnimation>();

        RenderQueueController.AddRenderQueueController(m_HeroObj);
        m_HeroAni.transform.localScale = new Vector3(fScale, fScale, 1);
        SetStay();
    }

    public void ChangeEquip()
    {
        // Both sprites are cleared and all slots blanked first, so null equipment leaves the model
        // without weapon sprites.
        string AniPath = string.Empty;
        // change equip
        m_ChangeSprite = null;
        m_ChangeSprite2 = null;
        string szPath2 = string.Empty;

        CloseAllEquipAttach();

        if (m_NowEquipData == null)
            return;

        // The profession picks the sprite folder; a profession not listed leaves AniPath empty.
        switch (m_NowHeroData.eProfessionType)
        {
            case _HERODATA_.ProfessionType.Saber:
                AniPath = "Data/Equip/1_Saber/" + m_NowEquipData.pPics;
                break;
            case _HERODATA_.ProfessionType.Rider:
                AniPath = "Data/Equip/2_Rider/" + m_NowEquipData.pPics;
                break;
            case _HERODATA_.ProfessionType.Caster:
                AniPath = "Data/Equip/3_Caster/" + m_NowEquipData.pPics;
                break;
            case _HERODATA_.ProfessionType.Priest:
                AniPath = "Data/Equip/4_Priest/" + m_NowEquipData.pPics;
                break;
            case _HERODATA_.ProfessionType.Pope:
                AniPath = "Data/Equip/5_Pope/" + m_NowEquipData.pPics;
                break;
            case _HERODATA_.ProfessionType.Archer:
                AniPath = "Data/Equip/6_Archer/" + m_NowEquipData.pPics;
                break;
        }

        string szPath = AniPath;
        // Sealable equipment with rank 4 or 5 first tries a "_B" or "_C" variant, e.g. Saber,
        // pPics "12", rank 5 tries "Data/Equip/1_Saber/12_C", then "Data/Equip/1_Saber/12", then a
        // fixed Rider sprite.
        if (m_NowEquipData.cCanSeal && m_NowDBEquipData != null)
        {
            switch (m_NowDBEquipData.cRank)
            {
                case 4: szPath += "_B"; break;
                case 5: szPath += "_C"; break;
            }                                 
        }

        m_ChangeSprite = GData.dataLoadManager.SpecialLoadObject<Sprite>(szPath);

        if (m_ChangeSprite == null)
        {
            szPath = AniPath;
            m_ChangeSprite = GData.dataLoadManager.SpecialLoadObject<Sprite>(szPath);
        }

        if (m_ChangeSprite == null)
        {
            szPath = "Data/Equip/2_Rider/3";
            m_ChangeSprite = GData.dataLoadManager.SpecialLoadObject<Sprite>(szPath);
        }           

        // Only grow-up formulas 3, 4 and 7 give a second sprite path; for the others szPath2 stays
        // empty.
        switch (m_NowEquipData.cGrowUpFormula)
        {
            case 3:
            case 4:
            case 7:
                szPath2 = AniPath + "_2";
                break;
        }

        // The second sprite goes through the same rank variant and fallback order as the main one,
        // ending at a fixed Rider "_2" sprite.
        string szPath3 = szPath2;
        if (m_NowEquipData.cCanSeal && m_NowDBEquipData != null)
        {
            if (m_NowEquipData.cGrowUpFormula == 3 || m_NowEquipData.cGrowUpFormula == 4 || m_NowEquipData.cGrowUpFormula == 7)
            {
                switch (m_NowDBEquipData.cRank)
                {
                    case 4: szPath3 += "_B"; break;
                    case 5: szPath3 += "_C"; break;
                }
            }
        }
        m_ChangeSprite2 = GData.dataLoadManager.SpecialLoadObject<Sprite>(szPath3);

        if (m_ChangeSprite2 == null)
        {
            m_ChangeSprite2 = GData.dataLoadManager.SpecialLoadObject<Sprite>(szPath2);
        }

        if (m_ChangeSprite2 == null)
        {
            szPath2 = "Data/Equip/2_Rider/3_2";
            m_ChangeSprite2 = GData.dataLoadManager.SpecialLoadObject<Sprite>(szPath2);
        }

        string szPSName = string.Empty;
        // Slot choice: equipment exclusive to this hero (except id 120) uses wp_01, formulas 2, 4,
        // 6, 8, 10 and 12 use wp_03, and all others use wp_02.
        if (m_NowEquipData.uExclusiveHero == m_NowHeroData.id && m_NowEquipData.id != 120)
            szPSName = "wp_01";

        else if (m_NowEquipData.cGrowUpFormula == 2 || m_NowEquipData.cGrowUpFormula == 4 ||
             m_NowEquipData.cGrowUpFormula == 12 || m_NowEquipData.cGrowUpFormula == 10 ||
             m_NowEquipData.cGrowUpFormula == 6 || m_NowEquipData.cGrowUpFormula == 8)
            szPSName = "wp_03";
        else
            szPSName = "wp_02";

        m_pSlotName = szPSName;

        // Records whether the model has a second slot, which decides below whether second-slot
        // effects are created or removed.
        bool isSecondSlot = false;
        m_HeroAni.skeleton.AttachUnitySprite(m_pSlotName, m_ChangeSprite, "Spine/SkeletonGhost");
        if (m_HeroAni.skeleton.FindSlot(m_pSlotName + "_2") != null)
        {
            isSecondSlot = true;
            m_HeroAni.skeleton.AttachUnitySprite(m_pSlotName + "_2", m_ChangeSprite2, "Spine/SkeletonGhost");
        }

        // Element effects are built only when an element is set; otherwise all four effect objects
        // are destroyed.
        if(m_EquipElement != DB_EQUIP_DATA.ELEMENT_TYPE.NONE)
        {
            string szEffectPath = "Data/par/Sys_effect/Equip/";

            switch (m_EquipElement)
            {
                case DB_EQUIP_DATA.ELEMENT_TYPE.FIRE:
                    szEffectPath += "Fire/";
                    break;
                case DB_EQUIP_DATA.ELEMENT_TYPE.ELECTRICAL:
                    szEffectPath += "Electrical/";
                    break;
                case DB_EQUIP_DATA.ELEMENT_TYPE.WATER:
                    szEffectPath += "Water/";
                    break;
                case DB_EQUIP_DATA.ELEMENT_TYPE.LIGHT:
                    szEffectPath += "Light/";
                    break;
                case DB_EQUIP_DATA.ELEMENT_TYPE.DARK:
                    szEffectPath += "Dark/";
                    break;
            }

            // Rank 4 maps to index 1, rank 5 to index 2, and any other rank or no record to index
            // 0, into stMainEffects and stViceEffects.
            int iEquipRankIndex = 0;
            if (m_NowDBEquipData != null)
            {
                switch (m_NowDBEquipData.cRank)
                {
                    case 4:
                        iEquipRankIndex = 1;
                        break;
                    case 5:
                        iEquipRankIndex = 2;
                        break;
                }
            }

            // The path appends "f" and "b" for the fore and back objects, e.g. Fire with entry "x"
            // gives ".../Equip/Fire/xf" and ".../Equip/Fire/xb".
            ShowElementEffect(ref m_WeaponForeEffect01Object, szEffectPath + m_NowEquipData.stMainEffects[iEquipRankIndex] + "f");
            ShowElementEffect(ref m_WeaponBackEffect01Object, szEffectPath + m_NowEquipData.stMainEffects[iEquipRankIndex] + "b");

            // Equipment id 114 turns every particle system in both main effects by 180 degrees
            // around z.
            if(m_NowEquipData.id == 114)
            {
                ParticleSystem[] aForeParticleSystems = m_WeaponForeEffect01Object.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem aParticleSystem in aForeParticleSystems)
                {
                    aParticleSystem.transform.localRotation = Quaternion.Euler(0, 0, 180);
                }

                ParticleSystem[] aBackParticleSystems = m_WeaponBackEffect01Object.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem aParticleSystem in aBackParticleSystems)
                {
                    aParticleSystem.transform.localRotation = Quaternion.Euler(0, 0, 180);
                }
            }

            // Equipment id 112 follows a fixed bone named "bone3" instead of the slot's bone.
            if (m_NowEquipData.id == 112)
            {
                m_WeaponBone01 = m_HeroAni.skeleton.FindBone("bone3");
            }
            else
            {
                // The bone is looked up on every change, so it follows the current weapon slot
                // and model.
                m_WeaponBone01 = m_HeroAni.skeleton.FindBone(m_pSlotName);
            }

            // If no bone matches the slot and the formula is 6, the "WP EX" bone is tried.
            if (m_WeaponBone01 == null && m_NowEquipData.cGrowUpFormula == 6)
            {
                m_WeaponBone01 = m_HeroAni.skeleton.FindBone("WP EX");
            }

            // Second-slot effects use stViceEffects, and their bone falls back to "wp_02_2" if the
            // slot-named bone isn't found.
            if (isSecondSlot)
            {
                ShowElementEffect(ref m_WeaponForeEffect02Object, szEffectPath + m_NowEquipData.stViceEffects[iEquipRankIndex] + "f");
                ShowElementEffect(ref m_WeaponBackEffect02Object, szEffectPath + m_NowEquipData.stViceEffects[iEquipRankIndex] + "b");
                m_WeaponBone02 = m_HeroAni.skeleton.FindBone(m_pSlotName + "_2");

                if (m_WeaponBone02 == null)
                {
                    m_WeaponBone02 = m_HeroAni.skeleton.FindBone("wp_02_2");
                }
            }
            else
            {
                // Without a second slot, its effects are removed and its bone is cleared so Update
                // skips it.
                Destroy(m_WeaponBackEffect02Object);
                Destroy(m_WeaponForeEffect02Object);
                m_WeaponBone02 = null;
            }
        }
        else
        {
            Destroy(m_WeaponBackEffect01Object);
            Destroy(m_WeaponBackEffect02Object);
            Destroy(m_WeaponForeEffect01Object);
            Destroy(m_WeaponForeEffect02Object);
        }
    }

    /// <summary>
    /// The previous object is destroyed in the same frame before being replaced, and the new effect
    /// is created under this hero's transform.
    /// </summary>
    private void ShowElementEffect(ref GameObject effectObject, string stPath)
    {
        if(effectObject != null)
        {
            DestroyImmediate(effectObject);
        }
        effectObject = GData.CreateEffectObject(stPath, transform, 0f);
    }

    /// <summary>
    /// Copies the bone's world x, y and rotation into the effect's local transform, keeping z,
    /// which ChangeDirection sets.
    /// </summary>
    private void UpdateEffectObjectTransform(Spine.Bone bone, GameObject effectObject)
    {
        if (effectObject != null)
        {
            effectObject.transform.localPosition = new Vector3(bone.worldX, bone.worldY, effectObject.transform.localPosition.z);
            effectObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, bone.WorldRotation));
        }
    }


    /// <summary>
    /// Facing left uses no rotation, with fore effects at z -5 and back effects at z 5; facing
    /// right turns the hero 180 degrees around y and swaps the signs, so after the mirror the fore
    /// effects still draw in front.
    /// </summary>
    public void ChangeDirection(bool isLeft)
    {
        if(isLeft)
        {
            transform.localRotation = Quaternion.Euler(Vector3.zero);
            if (m_EquipElement != DB_EQUIP_DATA.ELEMENT_TYPE.NONE)
            {
                ChangeEffectObjectLocalPositionZ(m_WeaponForeEffect01Object, -5);
                ChangeEffectObjectLocalPositionZ(m_WeaponBackEffect01Object, 5);
                ChangeEffectObjectLocalPositionZ(m_WeaponForeEffect02Object, -5);
                ChangeEffectObjectLocalPositionZ(m_WeaponBackEffect02Object, 5);
            }
        }
        else
        {
            transform.localRotation = Quaternion.Euler(Vector3.up * 180);
            if (m_EquipElement != DB_EQUIP_DATA.ELEMENT_TYPE.NONE)
            {
                ChangeEffectObjectLocalPositionZ(m_WeaponForeEffect01Object, 5);
                ChangeEffectObjectLocalPositionZ(m_WeaponBackEffect01Object, -5);
                ChangeEffectObjectLocalPositionZ(m_WeaponForeEffect02Object, 5);
                ChangeEffectObjectLocalPositionZ(m_WeaponBackEffect02Object, -5);
            }
        }
    }

    /// <summary>
    /// Missing effect objects are skipped, since the second pair may not exist.
    /// </summary>
    private void ChangeEffectObjectLocalPositionZ(GameObject effectObject, float fNewZ)
    {
        if(effectObject != null)
        {
            effectObject.transform.localPosition = new Vector3(effectObject.transform.localPosition.x, effectObject.transform.localPosition.y, fNewZ);
        }
    }

    /// <summary>
    /// Attaches the blank sprite to wp_01 through wp_03 and to any "_2" slot the model has; if that
    /// sprite can't be loaded, nothing changes.
    /// </summary>
    protected void CloseAllEquipAttach()
    {
        SkeletonRenderer skeletonRenderer = m_HeroObj.GetComponent<SkeletonRenderer>();
        Sprite sprite = GData.dataLoadManager.SpecialLoadObject<Sprite>("Data/Equip/00");
        if (sprite == null)
            return;

        Spine.Slot pSlot, pSlot2;
        for (int i = 1; i <= 3; ++i)
        {
            string szPSName = "wp_0" + i.ToString();

            pSlot = skeletonRenderer.skeleton.FindSlot(szPSName);
            if (pSlot != null)
                skeletonRenderer.skeleton.AttachUnitySprite(szPSName, sprite, "Spine/SkeletonGhost");

            pSlot2 = skeletonRenderer.skeleton.FindSlot(szPSName + "_2");
            if (pSlot2 != null)
                skeletonRenderer.skeleton.AttachUnitySprite(szPSName + "_2", sprite, "Spine/SkeletonGhost");
        }
    }

    /// <summary>
    /// Blanks only the wp_01 pair, using m_nullPic from Awake.
    /// </summary>
    protected void CloseOtherEquipAttach()
    {
        SkeletonRenderer skeletonRenderer = m_HeroObj.GetComponent<SkeletonRenderer>();

        Spine.Slot pSlot;
        pSlot = skeletonRenderer.skeleton.FindSlot("wp_01");
        if (pSlot != null)
            skeletonRenderer.skeleton.AttachUnitySprite("wp_01", m_nullPic, "Spine/SkeletonGhost");

        pSlot = skeletonRenderer.skeleton.FindSlot("wp_01_2");
        if (pSlot != null)
            skeletonRenderer.skeleton.AttachUnitySprite("wp_01_2", m_nullPic, "Spine/SkeletonGhost");
    }

    /// <summary>
    /// Takes the element and equipment id from the given record, so dbEquipData must not be null;
    /// ChangeEquip then rebuilds sprites and effects.
    /// </summary>
    public void UpdateEquipPic(DB_EQUIP_DATA dbEquipData)
    {
        m_NowDBEquipData = dbEquipData;
        m_EquipElement = (DB_EQUIP_DATA.ELEMENT_TYPE)dbEquipData.cElement;
        m_NowEquipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(m_NowDBEquipData.uEquipID);

        ChangeEquip();
    }

    public SkeletonAnimation GetSkeletonAnimation()
    {
        return m_HeroAni;
    }

    public void SetUseSkill(_SKILLDATA_ data)
    {
        m_NOwUseSkill = data;
    }

    /// <summary>
    /// The offset is half the picture height downward, e.g. iPicHight 200 gives (0, -100, 0); with
    /// no hero record it is zero.
    /// </summary>
    public Vector3 GetAnimPos()
    {
        if (m_NowHeroData != null)
            return new Vector3(0.0f, -(m_NowHeroData.iPicHight / 2.0f));
        else
            return new Vector3(0, 0);
    }

    /// <summary>
    /// Saves the current equipment and swaps in the hero's exclusive one if there is one; a second
    /// call before ResetToExclusiveTemporary saves the already swapped equipment.
    /// </summary>
    public void ChangeToExclusiveTemporary()
    {
        m_OldSaveEquipData = m_NowEquipData;

        _EQUIPDATA_ Data = _EQUIPDATA_.GetExclusiveEquip(m_NowHeroData.id);
        if (Data != null)
        {
            m_NowEquipData = Data;
        }
        ChangeEquip();
    }

    /// <summary>
    /// Only blanks the weapon slots; the equipment record and any element effects stay.
    /// </summary>
    public void HideToExclusiveTemporary()
    {
        CloseAllEquipAttach();
    }

    public void ResetToExclusiveTemporary()
    {
        // The equipment saved by ChangeToExclusiveTemporary is put back and reapplied; without
        // an earlier swap the current one is just reapplied.
        if (m_OldSaveEquipData != null)
            m_NowEquipData = m_OldSaveEquipData;

        ChangeEquip();
    }

    /// <summary>
    /// Stores the current local position in m_OldV3.
    /// </summary>
    public void SetOldV3()
    {
        m_OldV3 = transform.localPosition;
    }

    /// <summary>
    /// Loads the editor hero object through the UI loader from a fixed path.
    /// </summary>
    public static EditorHero CreateSD()
    {
        EditorHero Hero = GData.dataLoadManager.LoadUI<EditorHero>("THSGUIEx/EffectEditor/EditorHero");

        return Hero;
    }
}
