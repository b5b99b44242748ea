/*
 * A battle-effect preview tool that places a player hero and an enemy hero on a map sprite and
 * replays a chosen skill's effect rows on them. Start restores the hero, equip, skill and map ids
 * and the two unit positions from PlayerPrefs. The load button validates those ids through
 * CheckAndSaveData and the two skill checks, then rebuilds both units. The attack buttons run a
 * coroutine that sets facing, plays the attacker animation through SwitchAniState, and schedules
 * CreateEffect for the attacker's rows at once and for the defender's rows after the skill's hit
 * time. The load button must run before any attack, because the attack handlers return early while
 * either unit is null.
 */
using TELRELIN;
using TELRELIN.GameData;
using Spine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;

public class EffectEditor : MonoBehaviour
{
    /// <summary>
    /// Singleton handle. CreateEffectEditor assigns it and returns it on later calls instead of
    /// loading a second copy.
    /// </summary>
    public static EffectEditor g_Instance;

    public GameObject m_EditObjs;
    public UISprite m_BattleMap;
    public Transform m_BattleEffectArea;
    public GameObject m_BattleUnitObj;
    public GameObject[] m_SettingObjs;
    /// <summary>
    /// Fixed seven-slot arrays, the same count as the members of BtnList.
    /// </summary>
    public GameObject[] m_PActionS = new GameObject[7];
    public GameObject[] m_EActionS = new GameObject[7];

    public GameObject m_ReloadXML;
    public GameObject m_ReloadEffectEditor;

    public GameObject m_PActionBtn;
    public GameObject m_EActionBtn;
    public GameObject m_PLoop;
    public UISprite m_PLoopCheck;
    public GameObject m_ELoop;
    public UISprite m_ELoopCheck;

    /// <summary>
    /// Loop toggles. While a flag is true, each finished attack coroutine schedules the next attack
    /// for the same side.
    /// </summary>
    bool m_bPLoop = false;
    bool m_bELoop = false;
    /// <summary>
    /// Time of Start. Update ignores F12 until two seconds after this time.
    /// </summary>
    private float m_HideTime = 0;
    [HideInInspector]
    public List<EditorHero> m_ShowUnitS = new List<EditorHero>();
    private EditorHero m_PlayerUnit;
    private EditorHero m_EnemyUnit;
    /// <summary>
    /// Game-data records resolved from the ids below. They are set only by CheckAndSaveData and the
    /// two skill checks, so they keep their old values when a later lookup fails.
    /// </summary>
    public _HERODATA_ m_NowPlayerHero { get; private set; }
    public _HERODATA_ m_NowEnemyHero { get; private set; }
    public _EQUIPDATA_ m_NowPlayerEquip { get; private set; }
    public _EQUIPDATA_ m_NowEnemyEquip { get; private set; }
    public _SKILLDATA_ m_NowPlayerSkill { get; private set; }
    public _SKILLDATA_ m_NowEnemySkill { get; private set; }
    /// <summary>
    /// Raw ids. Start fills them from PlayerPrefs, and the load and attack buttons resolve them
    /// into the m_Now records.
    /// </summary>
    public uint m_PlayerHeroXID;
    public uint m_PlayerEquipXID;
    public uint m_PlayerSkillXID;
    /// <summary>
    /// Last saved local position of the player unit. It is persisted as "x,y,z" under the key eePV3
    /// and used as the spawn point on the next load.
    /// </summary>
    public Vector3 m_oldPlayerV3;
    public string m_MapSprite;
    public uint m_EnemyHeroXID;
    public uint m_EnemyEquipXID;
    public uint m_EnemySkillXID;
    public Vector3 m_oldEnemyV3;
    List<VirtualEffect> m_attEffects = new List<VirtualEffect>();
    /// <summary>
    /// Fly objects keyed by a long id. DestroyFlyObjs removes an entry and destroys its GameObject.
    /// </summary>
    Dictionary<long, FlyObj> _flyObjs = new Dictionary<long, FlyObj>();

    [HideInInspector]
    public SortedList<string, GameObject> m_PreloadEffects = new SortedList<string, GameObject>();
    [HideInInspector]
    public SortedList<string, AudioClip> m_PreloadSound = new SortedList<string, AudioClip>();

    public enum BtnList
    {
        AT1,
        AT2,
        AT3,
        FP,
        DG,
        WK,
        MU
    }

    bool haveViceEquip = false;
    #region UnityEvent
    /// <summary>
    /// Restores the last session's choices. It mutes the background music and wires the buttons,
    /// but spawns no units, so nothing can attack until the load button is clicked.
    /// </summary>
    protected void Start()
    {        

        GData.gameMainObject.m_BGMAudioSource.volume = 0;

        UIEventListener.Get(m_ReloadEffectEditor).onClick = onClickLoadBtn;
        UIEventListener.Get(m_ReloadXML).onClick = onClickReLoadXMLBtn;
        UIEventListener.Get(m_PActionBtn).onClick = onClickPlayerAttack;
        UIEventListener.Get(m_EActionBtn).onClick = onClickEnemyAttack;
        UIEventListener.Get(m_PLoop).onClick = onClickPLoop;
        UIEventListener.Get(m_ELoop).onClick = onClickELoop;



        m_HideTime = Time.time;
        // PlayerPrefs.GetInt returns 0 for a missing key, so on a first run every id is 0 until
        // the user sets them.
        uint pHeroId = (uint)PlayerPrefs.GetInt("eePHero");
        uint eHeroId = (uint)PlayerPrefs.GetInt("eeEHero");
        uint pEquipId = (uint)PlayerPrefs.GetInt("eePequip");
        uint eEquipId = (uint)PlayerPrefs.GetInt("eeEequip");
        uint pSkillId = (uint)PlayerPrefs.GetInt("eePskill");
        uint eSkillId = (uint)PlayerPrefs.GetInt("eeEskill");
        // The map name falls back to mapfogcity when no name has been saved.
        string mapSprite = PlayerPrefs.GetString("eemapname", "mapfogcity");
        string pV3 = PlayerPrefs.GetString("eePV3");
       
        // A missing key gives an empty string, which splits into one element, so the default
        // position below is used. Only exactly three parts are parsed.
        string[] pV3s = pV3.Split(',');
        if(pV3s.Length == 3)
        {
            float[] pV3f = new float[3];
            for (int i = 0; i < pV3s.Length; i++)
            {
                // A part that fails to parse leaves 0 in that component, so "5,abc,1" becomes (5,
                // 0, 1).
                float.TryParse(pV3s[i], out pV3f[i]);
            }
            m_oldPlayerV3 = new Vector3(pV3f[0], pV3f[1], pV3f[2]);
        }
        else
        {
            // The default player spot is left of the enemy's default (200, -100, -10), which
            // matches the player's mirrored scale set in onClickLoadBtn.
            m_oldPlayerV3 = new Vector3(-200, -100, -10);
        }
        string eV3 = PlayerPrefs.GetString("eeEV3");
        string[] eV3s = eV3.Split(',');
        if (eV3s.Length == 3)
        {
            float[] pE3f = new float[3];
            for (int i = 0; i < eV3s.Length; i++)
            {
                float.TryParse(eV3s[i], out pE3f[i]);
            }
            m_oldEnemyV3 = new Vector3(pE3f[0], pE3f[1], pE3f[2]);
        }
        else
        {
            m_oldEnemyV3 = new Vector3(200, -100, -10);
        }
        m_PlayerHeroXID = pHeroId;
        m_EnemyHeroXID = eHeroId;
        m_PlayerEquipXID = pEquipId;
        m_EnemyEquipXID = eEquipId;
        m_PlayerSkillXID = pSkillId;
        m_EnemySkillXID = eSkillId;
        m_MapSprite = mapSprite;
        // Both loop check marks start hidden, matching the false loop flags.
        m_PLoopCheck.SetActive(false);
        m_ELoopCheck.SetActive(false);
    }
    /// <summary>
    /// F12 shows or hides the editor panel. F11 resets both units to idle and saves their current
    /// positions.
    /// </summary>
    void Update()
    {
        // The two-second guard measures from Start only, because m_HideTime is never updated
        // afterwards.
        if (Input.GetKeyDown(KeyCode.F12) && m_HideTime + 2 <= Time.time)
        {
            m_EditObjs.SetActive(!m_EditObjs.activeInHierarchy);
        }
        // F11 needs both units to exist. Before the first load it does nothing.
        if(Input.GetKeyDown(KeyCode.F11))
        {
            if (m_PlayerUnit == null || m_EnemyUnit == null)
                return;
            m_PlayerUnit.SetStay();
            m_EnemyUnit.SetStay();
            // The saved z is rebuilt from y, the same y/10 depth rule onUnitDrag applies. A unit
            // at y = -100 is stored with z = -10.
            m_oldPlayerV3 = new Vector3(m_PlayerUnit.transform.localPosition.x, m_PlayerUnit.transform.localPosition.y, m_PlayerUnit.transform.localPosition.y / 10);
            m_oldEnemyV3 = new Vector3(m_EnemyUnit.transform.localPosition.x, m_EnemyUnit.transform.localPosition.y, m_EnemyUnit.transform.localPosition.y / 10);
            PlayerPrefs.SetString("eePV3", m_oldPlayerV3.x + "," + m_oldPlayerV3.y + "," + m_oldPlayerV3.z);
            PlayerPrefs.SetString("eeEV3", m_oldEnemyV3.x + "," + m_oldEnemyV3.y + "," + m_oldEnemyV3.z);
        }
    }
    /// <summary>
    /// Rebuilds the scene. It validates and resolves all ids first, clears old effects and units,
    /// spawns fresh units at the saved positions, and hooks up dragging. Any failed check shows a
    /// popup and leaves the previous scene untouched.
    /// </summary>
    protected void onClickLoadBtn(GameObject obj)
    {
        Debug.Log("onClickLoadBtn");
        //check target is ok ?
        //檢查是否都有選定目標
        if (!CheckAndSaveData())
        {
            return;
        }
        // Both skills are checked here so that a bad skill id is reported before the old units are
        // destroyed.
        if (!CheckplayerSkill()) return;
        if (!CheckenemySkill()) return;

        //clear obj
        //清除物件
        m_BattleEffectArea.DestroyChildren();

        // The units live under m_BattleUnitObj, not the effect area, so they are destroyed
        // separately through the tracked list.
        foreach (var v in m_ShowUnitS)
        {
            Destroy(v.gameObject);
        }
        // Clearing the references first keeps Update and the attack handlers from touching
        // destroyed units if creation below fails.
        m_PlayerUnit = null;
        m_EnemyUnit = null;
        m_ShowUnitS.Clear();


        //create 
        //建立物件
        m_PlayerUnit = EditorHero.CreateSD();
        // Both extra arguments passed to AddHeroSDObj are 0.
        m_PlayerUnit.AddHeroSDObj(m_NowPlayerHero.id, m_NowPlayerEquip.id, 0, 0);
        GameMainObject.InitTransform(m_BattleUnitObj.transform, m_PlayerUnit.transform, m_oldPlayerV3);
        // The player unit is mirrored on x. onUnitDragEnd later recomputes this scale from the
        // relative positions.
        m_PlayerUnit.transform.localScale = new Vector3(-1F, 1F, 1F);
        m_ShowUnitS.Add(m_PlayerUnit);

        m_EnemyUnit = EditorHero.CreateSD();
        m_EnemyUnit.AddHeroSDObj(m_NowEnemyHero.id, m_NowEnemyEquip.id, 0, 0);
        GameMainObject.InitTransform(m_BattleUnitObj.transform, m_EnemyUnit.transform, m_oldEnemyV3);
        m_ShowUnitS.Add(m_EnemyUnit);


        // Only the two new units get drag handlers, and dragging them is what updates the saved
        // positions.
        UIEventListener.Get(m_PlayerUnit).onDrag = onUnitDrag;
        UIEventListener.Get(m_PlayerUnit).onDragEnd = onUnitDragEnd;
        UIEventListener.Get(m_EnemyUnit).onDrag = onUnitDrag;
        UIEventListener.Get(m_EnemyUnit).onDragEnd = onUnitDragEnd;

        // The positions are saved again so that PlayerPrefs matches the spot the units were just
        // placed at.
        PlayerPrefs.SetString("eePV3", m_oldPlayerV3.x + "," + m_oldPlayerV3.y + "," + m_oldPlayerV3.z);
        PlayerPrefs.SetString("eeEV3", m_oldEnemyV3.x + "," + m_oldEnemyV3.y + "," + m_oldEnemyV3.z);
    }

    /// <summary>
    /// Moves a dragged unit by the pointer delta and keeps z at y/10. Dragging from y = -100 by +20
    /// gives y = -80 and z = -8.
    /// </summary>
    public void onUnitDrag(GameObject obj, Vector2 delta)
    {
        EditorHero unit = obj.GetComponent<EditorHero>();

        if (unit != null)
        {
            unit.SetHurt(true);
            // Depth is recomputed from the new y on every drag step.
            unit.transform.localPosition = new Vector3(unit.transform.localPosition.x + delta.x, unit.transform.localPosition.y + delta.y, (unit.transform.localPosition.y + delta.y )/10);
        }
    }

    /// <summary>
    /// Runs when a drag ends. It decides facing from the x order, returns both units to idle, and
    /// persists both positions.
    /// </summary>
    public void onUnitDragEnd(GameObject obj)
    {
        // A drag could end after a reload cleared the units, so both must exist.
        if (m_PlayerUnit == null || m_EnemyUnit == null)
            return;

        //位置判斷
        if (m_PlayerUnit.transform.localPosition.x > m_EnemyUnit.transform.localPosition.x)
        {
            // The unit with the larger x gets orientation 1 and unmirrored scale, and the other
            // gets -1 and mirrored. For example, player at x = 50 and enemy at x = -30 gives the
            // player 1.
            m_PlayerUnit._orientation = 1;
            m_EnemyUnit._orientation = -1;
            m_PlayerUnit.transform.localScale = new Vector3(1F, 1F, 1F);
            m_EnemyUnit.transform.localScale = new Vector3(-1F, 1F, 1F);
        }
        else
        {
            m_PlayerUnit._orientation = -1;
            m_EnemyUnit._orientation = 1;
            m_PlayerUnit.transform.localScale = new Vector3(-1F, 1F, 1F);
            m_EnemyUnit.transform.localScale = new Vector3(1F, 1F, 1F);
        }
        m_PlayerUnit.SetStay();
        m_EnemyUnit.SetStay();
        // Unlike F11, the stored z here is whatever the drag left, which onUnitDrag already kept
        // at y/10.
        m_oldPlayerV3 = m_PlayerUnit.transform.localPosition;
        m_oldEnemyV3 = m_EnemyUnit.transform.localPosition;
        PlayerPrefs.SetString("eePV3", m_oldPlayerV3.x + "," + m_oldPlayerV3.y + "," + m_oldPlayerV3.z);
        PlayerPrefs.SetString("eeEV3", m_oldEnemyV3.x + "," + m_oldEnemyV3.y + "," + m_oldEnemyV3.z);
    }

    /// <summary>
    /// Starts the looping cast animation from the beginning and ends at once. The wait for
    /// fAttackDisplayTime is done by the caller, not here.
    /// </summary>
    IEnumerator AttackDisplayTime(EditorHero unit, _SKILLDATA_ xmlSkill)
    {

        SwitchAniState(unit, EditorHero.HeroState.Cast, 0, 0);

        yield break;

    }
    /// <summary>
    /// Plays one player attack. It sets facing, optionally shows the cast pose for
    /// fAttackDisplayTime seconds, plays the attack animation named by the group's first effect
    /// row, then schedules the attacker's effect rows now and the defender's rows after
    /// fAttackHitTime[0] seconds.
    /// </summary>
    IEnumerator PlayerAttackCon()
    {
        // The player's skill is applied before the facing check and the display wait.
        // EnemyAttackCon applies its skill only after the wait.
        m_PlayerUnit.SetUseSkill(m_NowPlayerSkill);
        //位置判斷
        if (m_PlayerUnit.transform.localPosition.x > m_EnemyUnit.transform.localPosition.x)
        {

            m_PlayerUnit._orientation = 1;
            m_EnemyUnit._orientation = -1;
        }
        else
        {
            m_PlayerUnit._orientation = -1;
            m_EnemyUnit._orientation = 1;
        }
        // CreateEffect reads _attackTarget and _effectTargetPos from the attacker when it builds
        // throw particles, so both must be set before any effect is scheduled.
        m_PlayerUnit._attackTarget = m_EnemyUnit;
        // Effect rows of the skill's group. The first row drives the attacker animation, and its
        // nParam[0] is the loop delay.
        var datas = _EFFECTDATA_.Range(m_NowPlayerSkill.uSkillGroup);
        // A display time of 0 or less skips the cast pose entirely.
        if (m_NowPlayerSkill.fAttackDisplayTime > 0)
        {
            StartCoroutine(AttackDisplayTime(m_PlayerUnit, m_NowPlayerSkill));
            yield return new WaitForSeconds(m_NowPlayerSkill.fAttackDisplayTime);
        }


        //攻撃者動畫
        string sAniName = string.Empty;
        // A group with no rows plays no attacker animation and never loops.
        _EFFECTDATA_ firstdata = datas.FirstOrDefault();
        if (firstdata != null)
        {
            sAniName = firstdata.pParam;
            // A first row named mu plays the cast clip with bUseCastToAttack set, which queues
            // idle after it. Any other name plays the attack clip. In both cases nParam[2] and
            // nParam[3] are the start and end clip positions.
            if (sAniName == "mu")
            {
                SwitchAniState(m_PlayerUnit, EditorHero.HeroState.Cast, firstdata.nParam[2], firstdata.nParam[3], false, true);
            }
            else
            {
                SwitchAniState(m_PlayerUnit, EditorHero.HeroState.Atk, firstdata.nParam[2], firstdata.nParam[3]);
            }
        }
        // A skill aimed at its own side targets the caster's own position, and both the attacker
        // rows and the hurt rows run on the player unit.
        if (m_NowPlayerSkill.eWho == _SKILLDATA_.Who.Our)
        {
            // x and y are world coordinates, while z is the local z.
            m_PlayerUnit._effectTargetPos = new Vector3(m_PlayerUnit.transform.position.x, m_PlayerUnit.transform.position.y, m_PlayerUnit.transform.localPosition.z);


            StartCoroutine(CreateEffectAnim(0, m_PlayerUnit, m_PlayerUnit, null, m_NowPlayerSkill.id));


            // The hurt rows start fAttackHitTime[0] seconds later with an effect time scale of 1
            // and flyIndex 0, so no rows are filtered out.
            StartCoroutine(CreateEffectAnim(1, m_PlayerUnit, m_PlayerUnit, null, m_NowPlayerSkill.id, false, 0, 1, m_NowPlayerSkill.fAttackHitTime[0]));
        }
        else
        {
            m_PlayerUnit._effectTargetPos = new Vector3(m_EnemyUnit.transform.position.x, m_EnemyUnit.transform.position.y, m_EnemyUnit.transform.localPosition.z);
            // Only the two normal-attack types pass the enemy as the explicit target. Other skills
            // pass null, so trace effects fall back to each particle's own target or position.
            if (m_NowPlayerSkill.eSkillType == _SKILLDATA_.SkillType.NormalAttackSingel || m_NowPlayerSkill.eSkillType == _SKILLDATA_.SkillType.NormalAttackPlural)
            {
                StartCoroutine(CreateEffectAnim(0, m_PlayerUnit, m_EnemyUnit, null, m_NowPlayerSkill.id));
            }
            else
            {
                StartCoroutine(CreateEffectAnim(0, m_PlayerUnit, null, null, m_NowPlayerSkill.id));
            }


            // For the defender pass, the enemy is passed as the unit that receives the components,
            // and the player as the target.
            StartCoroutine(CreateEffectAnim(1, m_EnemyUnit, m_PlayerUnit, null, m_NowPlayerSkill.id, false, 0, 1, m_NowPlayerSkill.fAttackHitTime[0]));
        }
        // The loop is rescheduled only when looping is on and a first row exists.
        if (m_bPLoop && firstdata != null)
        {
            StartCoroutine(playerATKLoop(firstdata.nParam[0]));
        }

    }
    /// <summary>
    /// Waits nParam[0] of the first effect row, in 1/10000 s, then attacks again. For example,
    /// 15000 gives a 1.5 s wait.
    /// </summary>
    IEnumerator playerATKLoop(int nTime)
    {
        //攻擊時間
        float fDelayTime = nTime / 10000.0f;

        //停止時間
        yield return new WaitForSeconds(fDelayTime);
        // Going back through the click handler rechecks the units and the skill id, so the loop
        // stops if either is missing.
        onClickPlayerAttack(null);
    }

    IEnumerator enemyATKLoop(int nTime)
    {
        //攻擊時間
        float fDelayTime = nTime / 10000.0f;

        //停止時間
        yield return new WaitForSeconds(fDelayTime);
        onClickEnemyAttack(null);
    }

    /// <summary>
    /// The enemy mirror of PlayerAttackCon with the two units swapped. Here the skill is applied
    /// only after the cast-pose wait.
    /// </summary>
    IEnumerator EnemyAttackCon()
    {      
        //位置判斷
        if (m_PlayerUnit.transform.localPosition.x > m_EnemyUnit.transform.localPosition.x)
        {
            m_PlayerUnit._orientation = 1;
            m_EnemyUnit._orientation = -1;
        }
        else
        {
            m_PlayerUnit._orientation = -1;
            m_EnemyUnit._orientation = 1;
        }
        // The cast pose plays on the enemy while the wait runs. The skill and the attack target
        // are set only after it ends.
        if (m_NowEnemySkill.fAttackDisplayTime > 0)
        {
            StartCoroutine(AttackDisplayTime(m_EnemyUnit, m_NowEnemySkill));
            yield return new WaitForSeconds(m_NowEnemySkill.fAttackDisplayTime);
        }
        // SetUseSkill and _attackTarget must be set before the CreateEffectAnim calls below.
        m_EnemyUnit.SetUseSkill(m_NowEnemySkill);
        m_EnemyUnit._attackTarget = m_PlayerUnit;
        //攻撃者動畫
        string sAniName = string.Empty;
        var datas = _EFFECTDATA_.Range(m_NowEnemySkill.uSkillGroup);
        _EFFECTDATA_ firstdata = datas.FirstOrDefault();
        if (firstdata != null)
        {
            sAniName = firstdata.pParam;
            if (sAniName == "mu")
            {
                SwitchAniState(m_EnemyUnit, EditorHero.HeroState.Cast, firstdata.nParam[2], firstdata.nParam[3], false, true);
            }
            else
            {
                SwitchAniState(m_EnemyUnit, EditorHero.HeroState.Atk, firstdata.nParam[2], firstdata.nParam[3]);
            }
        }

        if (m_NowEnemySkill.eWho == _SKILLDATA_.Who.Our)
        {
            m_EnemyUnit._effectTargetPos = new Vector3(m_EnemyUnit.transform.position.x, m_EnemyUnit.transform.position.y, m_EnemyUnit.transform.localPosition.z);
            StartCoroutine(CreateEffectAnim(0, m_EnemyUnit, m_EnemyUnit, null, m_NowEnemySkill.id));
            StartCoroutine(CreateEffectAnim(1, m_EnemyUnit, m_EnemyUnit, null, m_NowEnemySkill.id, false, 0, 1, m_NowEnemySkill.fAttackHitTime[0]));

        }
        else
        {
            m_EnemyUnit._effectTargetPos = new Vector3(m_PlayerUnit.transform.position.x, m_PlayerUnit.transform.position.y, m_PlayerUnit.transform.localPosition.z);
            if (m_NowEnemySkill.eSkillType == _SKILLDATA_.SkillType.NormalAttackSingel || m_NowEnemySkill.eSkillType == _SKILLDATA_.SkillType.NormalAttackPlural)
            {
                StartCoroutine(CreateEffectAnim(0, m_EnemyUnit, m_PlayerUnit, null, m_NowEnemySkill.id));
            }
            else
            {
                StartCoroutine(CreateEffectAnim(0, m_EnemyUnit, null, null, m_NowEnemySkill.id));
            }
            StartCoroutine(CreateEffectAnim(1, m_PlayerUnit, m_EnemyUnit, null, m_NowEnemySkill.id, false, 0, 1, m_NowEnemySkill.fAttackHitTime[0]));

        }
        // This is rescheduled in the same way as the player loop, using the first row's nParam[0].
        if (m_bELoop && firstdata != null)
        {
            StartCoroutine(enemyATKLoop(firstdata.nParam[0]));
        }

    }
    /// <summary>
    /// Also called with null by the loop coroutine. It needs both units, and it re-resolves the
    /// player skill id on every call, so an edited id takes effect on the next attack.
    /// </summary>
    public void onClickPlayerAttack(GameObject obj)
    {
        Debug.Log("onClickPlayerAttack");

        // Clicks before the first successful load are ignored.
        if (m_PlayerUnit == null || m_EnemyUnit == null)
            return;

        // A bad skill id shows a popup and plays nothing.
        if (!CheckplayerSkill()) return;
        StartCoroutine(PlayerAttackCon());

    }

    public void onClickEnemyAttack(GameObject obj)
    {
        Debug.Log("onClickEnemyAttack");

        if (m_PlayerUnit == null || m_EnemyUnit == null)
            return;

        if (!CheckenemySkill()) return;

        StartCoroutine(EnemyAttackCon());

    }
    /// <summary>
    /// Toggles the player loop and its check mark. Turning the loop off does not cancel a loop
    /// coroutine that is already waiting, so one more attack can still fire.
    /// </summary>
    public void onClickPLoop(GameObject obj)
    {
        if(m_bPLoop)
        {
            m_PLoopCheck.SetActive(false);
            m_bPLoop = false;
        }
        else
        {
            m_PLoopCheck.SetActive(true);
            m_bPLoop = true;
        }
    }
    public void onClickELoop(GameObject obj)
    {
        if (m_bELoop)
        {
            m_ELoopCheck.SetActive(false);
            m_bELoop = false;
        }
        else
        {
            m_ELoopCheck.SetActive(true);
            m_bELoop = true;
        }
    }
    /// <summary>
    /// Reloads all game data from XML, unloads assets that nothing references any more, then
    /// rebuilds the scene through the load button path so that the units pick up the new data.
    /// </summary>
    protected void onClickReLoadXMLBtn(GameObject obj)
    {
        Debug.Log("onClickReLoadXMLBtn");

        //refresh xmldata
        //更新XML資料
        _GAMEDATA_.LoadDataFromXML1(XmlReaderFunc);
        // This runs after the reload so that assets only the old data used can be released.
        Resources.UnloadUnusedAssets();
        onClickLoadBtn(null);
    }

    /// <summary>
    /// Supplies the XML reader that the game-data loader asks for by table name. A null return
    /// gives that table no reader.
    /// </summary>
    XmlTextReader XmlReaderFunc(string name)
    {
        // The set and drawcard tables are never read from here.
        if (name == "set" || name == "drawcard")
        {
            return null;
        }

        TextAsset textAsset;
        // The resource folder depends on the language setting. Any language other than the two
        // handled here gets null for every table.
        if (GData.g_LanguageType == GData.LanguageType.Chinese)
        {
            textAsset = Resources.Load("setting/" + name) as TextAsset;
        }
        else if (GData.g_LanguageType == GData.LanguageType.Japanese)
        {
            textAsset = Resources.Load("setting_jp/" + name) as TextAsset;
        }
        else
        {
            textAsset = null;
        }

        if (textAsset != null)
        {
            return new XmlTextReader(new StringReader(textAsset.text));
        }

        return null;
    }
    /// <summary>
    /// Plays a state's clip on a unit's Spine skeleton. Fixed states map to fixed clips, and Atk
    /// asks the unit for its attack clip name. Clip positions are in 1/30 s units, so 45 sets a
    /// track time of 1.5 s. Non-looping clips fall back to the looping fp clip.
    /// </summary>
    public void SwitchAniState(EditorHero unit, EditorHero.HeroState unitState, float startClip = 0, float endClip = 0, bool isAttackDisplay = false, bool bUseCastToAttack = false)
    {
        if (unit == null)
        {
            return;
        }
        // Only Stay, Move, Cast and the default branch loop. Atk and Hurt play once.
        bool isLoop = false;
        string tag = string.Empty;
        switch (unitState)
        {
            case EditorHero.HeroState.Stay:
                isLoop = true;
                tag = "fp";
                break;
            case EditorHero.HeroState.Move:
                isLoop = true;
                tag = "wk";
                break;
            case EditorHero.HeroState.Atk:
                tag = unit.GetAtkStr();
                break;
            case EditorHero.HeroState.Hurt:
                isLoop = false;
                tag = "dg";
                break;
            case EditorHero.HeroState.Cast:
                isLoop = true;
                tag = "mu";
                break;
            default:
                isLoop = true;
                tag = "fp";
                break;
        }
        // GetSkeletonAnimation must be non-null here, since its state is used directly.
        Spine.AnimationState state = unit.GetSkeletonAnimation().state;
        // Clearing every track means that even a hurt animation on track 1 stops whatever track 0
        // was playing.
        state.ClearTracks();
        int trackidx = 0;
        // Hurt is placed on track 1 and every other state on track 0.
        if (unitState == EditorHero.HeroState.Hurt)
        {
            trackidx = 1;
        }
        TrackEntry track = state.SetAnimation(trackidx, tag, isLoop);
        // A value of 0 means the argument was not given, so 0 can never be passed as an explicit
        // start or end.
        if (startClip != 0)
        {
            track.Time = startClip / 30f;
        }
        if (endClip != 0)
        {
            track.EndTime = endClip / 30f;
        }

        // One-shot clips queue idle right after them. isAttackDisplay suppresses this, though no
        // call in this class sets it.
        if (!isLoop && !isAttackDisplay)
        {
            state.AddAnimation(trackidx, "fp", true, 0);
        }

        // Cast loops, so the rule above never queues idle for it. A cast used as an attack queues
        // idle with a delay of 1 instead.
        if (unitState == EditorHero.HeroState.Cast && bUseCastToAttack)
        {
            state.AddAnimation(trackidx, "fp", true, 1);
        }

        // Every animation switch re-applies the unit's equipment.
        SetAttach(unit);
    }

    /// <summary>
    /// Resets the animation speed to 1 when the unit has a skeleton and m_ChangeSprite, then calls
    /// ChangeEquip in every case.
    /// </summary>
    public void SetAttach(EditorHero unit)
    {

        if (unit.GetSkeletonAnimation() != null && unit.m_ChangeSprite != null)
        {
            SetTimeScale(unit, 1F);
        }
        unit.ChangeEquip();
        
    }
    /// <summary>
    /// Sets the skeleton's speed, except that a skeleton frozen at timeScale 0 stays frozen.
    /// </summary>
    public void SetTimeScale(EditorHero unit, float timeScale = 1f)
    {
        if (unit.GetSkeletonAnimation().timeScale == 0)
        {
            return;
        }
        unit.GetSkeletonAnimation().timeScale = timeScale;
    }
    //type 0:attacker 1:defender 2:效果前特效
    public List<VirtualEffect> CreateEffect(byte type, EditorHero attacker, EditorHero targetUnit, FlyObj flyObj, uint skillID, bool isCrit = false,int flyIndex = 0, float effectTimeScale = 1.0f)
    {

        // Builds the VirtualEffect components for one skill pass and returns them. Type 0 walks
        // the group's rows up to the first Hit row, type 1 walks the rows after it, and type 2
        // handles fly-object rows on flyObj. An unknown skill id or a null unit gives an empty
        // list.
        VirtualEffect addEffectObj = null;
        // Particle-creating rows take consecutive ids starting here. Modifier rows find their
        // particle by matching effectID - 1, the id of the most recently created particle.
        long effectID = TELRELIN.Utility.BigTime();
        List<VirtualEffect> rtnEffs = new List<VirtualEffect>();
        // idx marks the first component not yet tagged with its row, so each component ends up
        // with the row that created it.
        int idx = 0;
        int maxTime = 0;
        int endTime = 0;
        uint nGroup = 0;
        // The skill's group id decides which effect rows are read.
        _SKILLDATA_ sd = _GAMEDATA_<uint, _SKILLDATA_>.GetData(skillID);
        if (sd == null)
            return rtnEffs;
        nGroup = sd.uSkillGroup;

        //effect 
        if (type == 0)
        {
            // Type 0 puts its components on the attacker and reads its target fields.
            if (attacker == null)
                return new List<VirtualEffect>();
            bool bEnd = false;
            // The rows are read in the order Range yields them. That order matters, because a
            // modifier attaches to the particle created most recently before it.
            foreach (var data in _EFFECTDATA_.Range(nGroup))
            {
                if (bEnd)
                {
                    break;
                }

                // With a nonzero flyIndex, rows of another index are skipped, but a Hit row is
                // never skipped, so the stop point stays the same.
                if (flyIndex != 0 && data.nIndex != flyIndex && data.cType != _EFFECTDATA_.Type.Hit)
                    continue;
                switch(data.cType)
                {
                    case _EFFECTDATA_.Type.AttackerJumpAttack:
                        rtnEffs.Add(attacker.gameObject.AddComponent<VirtualEffectJumpAttack>());
                        break;
                    case _EFFECTDATA_.Type.AttackerAttack:
                        rtnEffs.Add(attacker.gameObject.AddComponent<VirtualEffectAttack>());
                        break;
                    case _EFFECTDATA_.Type.AttackerCast:
                        rtnEffs.Add(attacker.gameObject.AddComponent<VirtualEffectCast>());
                        break;
                    case _EFFECTDATA_.Type.CreateAttackerParticle:
                        addEffectObj = attacker.gameObject.AddComponent<VirtualEffectAttackerParticle>();
                        // Each particle takes the current id, and the id is advanced after it, so
                        // a following modifier row finds it as effectID - 1.
                        addEffectObj._effectID = effectID;
                        rtnEffs.Add(addEffectObj);
                        // Lifetime in milliseconds is (scaled start + scaled nParam[4]) / 10, both in
                        // 1/10000 s. For example, 20000 + 30000 at scale 1 gives 5000.
                        int time = (Mathf.RoundToInt(data.nStartTime * effectTimeScale) + (int)(data.nParam[4] * effectTimeScale) )/ 10;
                        if (time > maxTime)
                            maxTime = time;
                        effectID++;
                        break;
                    case _EFFECTDATA_.Type.CreateAttackerParticle1:
                        addEffectObj = attacker.gameObject.AddComponent<VirtualEffectAttackerParticle>();
                        addEffectObj._effectID = effectID;
                        rtnEffs.Add(addEffectObj);
                        time = (Mathf.RoundToInt(data.nStartTime * effectTimeScale) + (int)(data.nParam[4] * effectTimeScale)) / 10;
                        if (time > maxTime)
                            maxTime = time;
                        effectID++;
                        break;
                    case _EFFECTDATA_.Type.CreateWorldParticle:
                        addEffectObj = attacker.gameObject.AddComponent<VirtualEffectWorldParticle>();
                        addEffectObj._effectID = effectID;
                        rtnEffs.Add(addEffectObj);
                        time = (Mathf.RoundToInt(data.nStartTime * effectTimeScale) + (int)(data.nParam[4] * effectTimeScale)) / 10;
                        if (time > maxTime)
                            maxTime = time;
                        effectID++;
                        break;
                    case _EFFECTDATA_.Type.CreatePointParticle:
                        addEffectObj = attacker.gameObject.AddComponent<VirtualEffectPointParticle>();
                        addEffectObj._effectID = effectID;
                        rtnEffs.Add(addEffectObj);
                        time = (Mathf.RoundToInt(data.nStartTime * effectTimeScale) + (int)(data.nParam[4] * effectTimeScale)) / 10;
                        if (time > maxTime)
                            maxTime = time;
                        effectID++;
                        break;
                    case _EFFECTDATA_.Type.CreatePointAllTargetParticle:
                        addEffectObj = attacker.gameObject.AddComponent<VirtualEffectPointAllTargetParticle>();
                        addEffectObj._effectID = effectID;
                        rtnEffs.Add(addEffectObj);
                        time = (Mathf.RoundToInt(data.nStartTime * effectTimeScale) + (int)(data.nParam[4] * effectTimeScale)) / 10;
                        if (time > maxTime)
                            maxTime = time;
                        effectID++;
                        break;

                    case _EFFECTDATA_.Type.CreateThrowParticle:
                        // A throw particle copies the attacker's _attackTarget and
                        // _effectTargetPos, which the attack coroutines set before scheduling.
                        addEffectObj = attacker.gameObject.AddComponent<VirtualEffectThrowParticle>();
                        addEffectObj._effectID = effectID;
                        addEffectObj.m_targetSD = attacker._attackTarget;
                        addEffectObj._targetPos = attacker._effectTargetPos;
                        rtnEffs.Add(addEffectObj);
                        time = (Mathf.RoundToInt(data.nStartTime * effectTimeScale) + (int)(data.nParam[4] * effectTimeScale)) / 10;
                        if (time > maxTime)
                            maxTime = time;
                        effectID++;
                        break;
                    case _EFFECTDATA_.Type.ParticleMoveDir://0 : 固定方向 1:固定亂數角度 2:固定亂數角度2
                        // A modifier row adds one component beside each particle created by the
                        // latest creating row. If no particle carries that id, nothing is added.
                        foreach (var eff in rtnEffs.FindAll(r => r._effectID == effectID - 1))
                        {
                            VirtualEffectParticleMoveDir dirEff = eff.gameObject.AddComponent<VirtualEffectParticleMoveDir>();
                            dirEff._createParticle = eff;
                            rtnEffs.Add(dirEff);
                        }
                        break;
                    case _EFFECTDATA_.Type.ParticleTraceLinear:
                        // The trace target is picked in order: the explicit targetUnit, then the
                        // particle's own m_targetSD, then its fixed _targetPos.
                        foreach (var eff in rtnEffs.FindAll(r => r._effectID == effectID - 1))
                        {
                            VirtualEffectParticleTraceLinear add = eff.gameObject.AddComponent<VirtualEffectParticleTraceLinear>();
                            add._createParticle = eff;
                            add.m_TargetEffectID = eff._effectID;
                            if (targetUnit != null)
                            {
                                add.m_targetSD = targetUnit;
                            }
                            else if (eff.m_targetSD != null)
                            {
                                add.m_targetSD = eff.m_targetSD;
                            }else
                            {
                                add._targetPos = eff._targetPos;
                            }
                            // On the attacker side _isSet is set in all three cases. The
                            // defender-side trace below sets it only for the position fallback.
                            add._isSet = true;

                            rtnEffs.Add(add);
                        }
                        break;
                    case _EFFECTDATA_.Type.ParticleTraceAll:
                        foreach (var eff in rtnEffs.FindAll(r => r._effectID == effectID - 1))
                        {
                            VirtualEffectParticleTraceLinear add = eff.gameObject.AddComponent<VirtualEffectParticleTraceLinear>();
                            add._createParticle = eff;
                            // This is the same as the linear trace but with _bGetAllTarget set. It
                            // does not record m_TargetEffectID, so a later pierce row cannot find
                            // it.
                            add._bGetAllTarget = true;
                            if (targetUnit != null)
                            {
                                add.m_targetSD = targetUnit;
                            }
                            else if (eff.m_targetSD != null)
                            {
                                add.m_targetSD = eff.m_targetSD;
                            }
                            else
                            {
                                add._targetPos = eff._targetPos;
                            }
                            add._isSet = true;
                            rtnEffs.Add(add);
                        }
                        break;
                    case _EFFECTDATA_.Type.ParticleParabola:
                        foreach (var eff in rtnEffs.FindAll(r => r._effectID == effectID - 1))
                        {
                            VirtualEffectParticleParabola add = eff.gameObject.AddComponent<VirtualEffectParticleParabola>();
                            add._createParticle = eff;
                            rtnEffs.Add(add);
                        }
                        break;
                    case _EFFECTDATA_.Type.ParticleTracePierce:
                        foreach (var eff in rtnEffs.FindAll(r => r._effectID == effectID - 1))
                        {
                            // Pierce adds nothing new. It calls SetPerice with nParam[0] on the
                            // linear traces already on the particle's object whose
                            // m_TargetEffectID equals the particle's id.
                            var tt = eff.gameObject.GetComponents<VirtualEffectParticleTraceLinear>();
                            for (int i = 0; i < tt.Length; i++)
                            {
                                if (tt[i] != null && tt[i].m_TargetEffectID == eff._effectID)
                                {
                                    tt[i].SetPerice(data.nParam[0]);
                                }
                            }

                        }
                        break;
                    case _EFFECTDATA_.Type.ParticleRotate:
                        foreach (var eff in rtnEffs.FindAll(r => r._effectID == effectID - 1))
                        {
                            VirtualEffectParticleRotate add = eff.gameObject.AddComponent<VirtualEffectParticleRotate>();
                            add._createParticle = eff;
                            rtnEffs.Add(add);
                        }
                        break;
                    case _EFFECTDATA_.Type.ParticlePause:
                        foreach (var eff in rtnEffs.FindAll(r => r._effectID == effectID - 1))
                        {
                            VirtualEffectParticlePause add = eff.gameObject.AddComponent<VirtualEffectParticlePause>();
                            add._createParticle = eff;
                            rtnEffs.Add(add);
                        }
                        break;
                    case _EFFECTDATA_.Type.PlaySound:
                        // Sound is tied to the attacker and carries the crit flag.
                        VirtualEffectSound veSound = attacker.gameObject.AddComponent<VirtualEffectSound>();
                        veSound._isCrit = isCrit;
                        rtnEffs.Add(veSound);
                        break;
                    case _EFFECTDATA_.Type.EarthQuake:
                        rtnEffs.Add( attacker.gameObject.AddComponent<VirtualEffectEarthQuake>());
                        break;
                    case _EFFECTDATA_.Type.Hit:
                        // A Hit row ends the attacker pass. The next iteration breaks out, and the
                        // rows after it belong to the defender pass.
                        bEnd = true;
                        break;
                    case _EFFECTDATA_.Type.AttackerEquipChange:
                        rtnEffs.Add(attacker.gameObject.AddComponent<VirtualEffectAttackerEquipChange>());
                        break;
                    case _EFFECTDATA_.Type.AttackerEquipHide:
                        rtnEffs.Add(attacker.gameObject.AddComponent<VirtualEffectAttackerEquipHide>());
                        break;
                    case _EFFECTDATA_.Type.AttackerEquipReset:
                        rtnEffs.Add(attacker.gameObject.AddComponent<VirtualEffectAttackerEquipReset>());
                        break;
                    case _EFFECTDATA_.Type.AttackerMove:
                        rtnEffs.Add(attacker.gameObject.AddComponent<VirtualEffectAttackerMove>());
                        break;
                    case _EFFECTDATA_.Type.AttackerBack:
                        rtnEffs.Add(attacker.gameObject.AddComponent<VirtualEffectAttackerBack>());
                        break;
                    default:
                        // Rows of any other type add nothing and skip the tagging loop below.
                        continue;
                }
                // This tags only the components added by the current row, then moves idx past
                // them.
                for (; idx < rtnEffs.Count; idx++)
                {
                    rtnEffs[idx]._effectData = data;
                }
            }

            // On the attacker side, Init runs once after all rows are tagged. The time scale is
            // assigned after Init.
            foreach (var v in rtnEffs)
            {
                v.Init();
                v._effectTimeScale = effectTimeScale;
            }
            // One tick is 100 ns, so 10000 ticks per millisecond of maxTime: a maxTime of 5 adds
            // 50000 ticks. _endEffectTime is only ever pushed later, never earlier.
            long endeffTime = DateTime.Now.Ticks + 10000L * maxTime;
            // The unit's _endEffectTime is updated only when the new end time is later.
            if (endeffTime > attacker._endEffectTime)
                attacker._endEffectTime = endeffTime;
            //防守者
        }
        else if (type == 1)
        {
            // In this pass attacker is the unit being hit. The coroutines pass the defender here
            // and the striker as targetUnit.
            if (attacker == null)
                return new List<VirtualEffect>();
            // bSt stays false until the first Hit row, which is itself skipped. A group with no
            // Hit row creates nothing here.
            bool bSt = false;
            foreach (var data in _EFFECTDATA_.Range(nGroup))
            {
                if (!bSt)
                {
                    if (data.cType == _EFFECTDATA_.Type.Hit)
                        bSt = true;
                    continue;
                }
                // Unlike the attacker pass, a Hit row gets no exemption from the flyIndex filter
                // here.
                if (flyIndex != 0 && data.nIndex != flyIndex)
                    continue;
                // Every row that passes the filter restarts the hurt animation, even one whose
                // type adds nothing.
                SwitchAniState(attacker, EditorHero.HeroState.Hurt);
                switch(data.cType)
                {
                    case _EFFECTDATA_.Type.DefenderScale:
                        rtnEffs.Add(attacker.gameObject.AddComponent<VirtualEffectDefenderScale>());
                        break;
                    case _EFFECTDATA_.Type.CreateDefenderParticle:
                        addEffectObj = attacker.gameObject.AddComponent<VirtualEffectDefenderParticle>();
                        addEffectObj._effectID = effectID;
                        addEffectObj.m_targetSD = targetUnit;
                        rtnEffs.Add(addEffectObj);
                        // Only the start time is scaled on this side, and nParam[4] is added raw.
                        // Start 20000 at scale 0.5 plus 30000 gives (10000 + 30000) / 10 = 4000.
                        int time = (Mathf.RoundToInt(data.nStartTime * effectTimeScale) +  data.nParam[4]) / 10;
                        if (time > maxTime)
                            maxTime = time;
                        effectID++;
                        break;
                    case _EFFECTDATA_.Type.CreateWorldParticle:
                        addEffectObj = attacker.gameObject.AddComponent<VirtualEffectWorldParticle>();
                        addEffectObj.m_targetSD = targetUnit;
                        addEffectObj._effectID = effectID;
                        rtnEffs.Add(addEffectObj);
                        time = (Mathf.RoundToInt(data.nStartTime * effectTimeScale) + data.nParam[4]) / 10;
                        if (time > maxTime)
                            maxTime = time;
                        effectID++;
                        break;
                    case _EFFECTDATA_.Type.ParticleMoveDir://0 : 固定方向 1:固定亂數角度 2:固定亂數角度2
                        foreach (var eff in rtnEffs.FindAll(r => r._effectID == effectID - 1))
                        {
                            VirtualEffectParticleMoveDir dirEff = eff.gameObject.AddComponent<VirtualEffectParticleMoveDir>();
                            dirEff._createParticle = eff;
                            rtnEffs.Add(dirEff);
                        }
                        break;
                    case _EFFECTDATA_.Type.ParticleTraceLinear:
                        foreach (var eff in rtnEffs.FindAll(r => r._effectID == effectID - 1))
                        {
                            VirtualEffectParticleTraceLinear add = eff.gameObject.AddComponent<VirtualEffectParticleTraceLinear>();
                            add._createParticle = eff;
                            // Defender traces have no explicit target. They follow the particle's
                            // unit, or else fly to its position.
                            if (eff.m_targetSD != null)
                            {
                                add.m_targetSD = eff.m_targetSD;
                            }
                            else
                            {
                                add._targetPos = eff._targetPos;
                                add._isSet = true;
                            }
                            rtnEffs.Add(add);
                        }
                        break;
                    case _EFFECTDATA_.Type.ParticleParabola:
                        foreach (var eff in rtnEffs.FindAll(r => r._effectID == effectID - 1))
                        {
                            VirtualEffectParticleParabola add = eff.gameObject.AddComponent<VirtualEffectParticleParabola>();
                            add._createParticle = eff;
                            rtnEffs.Add(add);
                        }
                        break;
                    case _EFFECTDATA_.Type.ParticleRotate:
                        foreach (var eff in rtnEffs.FindAll(r => r._effectID == effectID - 1))
                        {
                            VirtualEffectParticleRotate add = eff.gameObject.AddComponent<VirtualEffectParticleRotate>();
                            add._createParticle = eff;
                            rtnEffs.Add(add);
                        }
                        break;
                    case _EFFECTDATA_.Type.ParticlePause:
                        foreach (var eff in rtnEffs.FindAll(r => r._effectID == effectID - 1))
                        {
                            VirtualEffectParticlePause add = eff.gameObject.AddComponent<VirtualEffectParticlePause>();
                            add._createParticle = eff;
                            rtnEffs.Add(add);
                        }
                        break;
                    case _EFFECTDATA_.Type.PlaySound:
                        VirtualEffectSound veSound = attacker.gameObject.AddComponent<VirtualEffectSound>();
                        veSound._isCrit = isCrit;
                        rtnEffs.Add(veSound);
                        break;
                    case _EFFECTDATA_.Type.EarthQuake:
                        rtnEffs.Add( attacker.gameObject.AddComponent<VirtualEffectEarthQuake>());
                        break;
                    default:
                        continue;
                }
                // Defender and fly-object components are tagged and initialised per row, right
                // after they are added.
                for (; idx < rtnEffs.Count; idx++)
                {
                    rtnEffs[idx]._effectData = data;
                    rtnEffs[idx].Init();
                    rtnEffs[idx]._effectTimeScale = effectTimeScale;
                }
            }
            // With no timed particle, maxTime stays 0, so this is the current time and updates the
            // end time only if that already lies in the past.
            long defTime = DateTime.Now.Ticks + 10000L * maxTime;
            if (defTime > attacker._endEffectTime)
                attacker._endEffectTime = defTime;
        }
        else if (type == 2)
        {
            // Type 2 ignores the units and reads only fly-object rows, so flyObj must be non-null
            // whenever the group has such a row.
            foreach (var data in _EFFECTDATA_.Range(nGroup))
            {
                if(flyIndex != 0 && data.nIndex != flyIndex)
                    continue;

                switch (data.cType)
                {
                    case _EFFECTDATA_.Type.CreateFlyObjectParticle:
                        // The particle goes on the fly object, which the attacker and defender
                        // passes never touch.
                        addEffectObj = flyObj.gameObject.AddComponent<VirtualEffectFlyObjectParticle>();
                        // nParam[4] is in 1/10000 s, so 15000 sets a removeDelay of 1.5 s.
                        flyObj.removeDelay = data.nParam[4] / 10000.0f;
                        // This is integer division, so 25 gives 2.
                        flyObj.destroyPrevEffDelay = data.nParam[5] / 10;
                        addEffectObj._effectID = effectID;
                        rtnEffs.Add(addEffectObj);
                        effectID++;
                        break;
                    default:
                        continue;
                }

                // Only the row that added a component gets here, because the default branch
                // continues.
                for (; idx < rtnEffs.Count; idx++)
                {
                    rtnEffs[idx]._effectData = data;
                    rtnEffs[idx].Init();
                    rtnEffs[idx]._effectTimeScale = effectTimeScale;
                }
            }
        }

        // The list holds every component created, including modifiers. It is empty when no row
        // matched.
        return rtnEffs;
    }
    /// <summary>
    /// Resolves the four hero and equip ids in order, stopping at the first bad one with a popup.
    /// On success it loads the map atlas and saves the ids and map name. Skill ids are saved
    /// separately by their own checks.
    /// </summary>
    private bool CheckAndSaveData()
    {
        //hero
        _HERODATA_ pHero = _GAMEDATA_<uint, _HERODATA_>.GetData(m_PlayerHeroXID);
        // Each failure returns at once, so records resolved before it stay assigned, and
        // PlayerPrefs keeps the last good values.
        if (pHero == null)
        {
            PopupWnd popWnd = PopupWnd.Create("Warring",
            PopupWnd.MainType.Alert,
            PopupWnd.MinorType.Message,
            null, null, null);
            popWnd.SetMessageData("我方英雄編號錯誤");
            return false;
        }
        m_NowPlayerHero = pHero;

        pHero = _GAMEDATA_<uint, _HERODATA_>.GetData(m_EnemyHeroXID);
        if (pHero == null)
        {
            PopupWnd popWnd = PopupWnd.Create("Warring",
            PopupWnd.MainType.Alert,
            PopupWnd.MinorType.Message,
            null, null, null);
            popWnd.SetMessageData("敵方英雄編號錯誤");
            return false;
        }
        m_NowEnemyHero = pHero;


        //equip

        _EQUIPDATA_ pEquip = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(m_PlayerEquipXID);
        if (pEquip == null)
        {
            PopupWnd popWnd = PopupWnd.Create("Warring",
            PopupWnd.MainType.Alert,
            PopupWnd.MinorType.Message,
            null, null, null);
            popWnd.SetMessageData("我方裝備編號錯誤");
            return false;
        }
        m_NowPlayerEquip = pEquip;

        pEquip = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(m_EnemyEquipXID);
        if (pEquip == null)
        {
            PopupWnd popWnd = PopupWnd.Create("Warring",
             PopupWnd.MainType.Alert,
             PopupWnd.MinorType.Message,
             null, null, null);
            popWnd.SetMessageData("敵方裝備編號錯誤");
            return false;
        }
        m_NowEnemyEquip = pEquip;

        // The atlas path repeats the map name as both folder and file, and the sprite uses that
        // name too. For example, mapfogcity gives Data/mapfogcity/mapfogcity.
        string path = "Data/" + m_MapSprite + "/" + m_MapSprite;
        m_BattleMap.atlas = GData.dataLoadManager.LoadAtlas(path, false);
        m_BattleMap.spriteName = m_MapSprite;

        //save settings
        PlayerPrefs.SetInt("eePHero", (int)m_PlayerHeroXID);
        // Ids are stored as int and cast back to uint in Start.
        PlayerPrefs.SetInt("eeEHero", (int)m_EnemyHeroXID);
        PlayerPrefs.SetInt("eePequip", (int)m_PlayerEquipXID);
        PlayerPrefs.SetInt("eeEequip", (int)m_EnemyEquipXID);
        PlayerPrefs.SetString("eemapname", m_MapSprite);
        return true;

    }

    /// <summary>
    /// Resolves the player skill id, or shows a popup and returns false. On success it stores the
    /// record and persists the id.
    /// </summary>
    private bool CheckplayerSkill()
    {
        _SKILLDATA_ pSkill = _GAMEDATA_<uint, _SKILLDATA_>.GetData(m_PlayerSkillXID);
        if (pSkill == null)
        {
            PopupWnd popWnd = PopupWnd.Create("Warring",
            PopupWnd.MainType.Alert,
            PopupWnd.MinorType.Message,
            null, null, null);
            popWnd.SetMessageData("我方技能編號錯誤");
            return false;
        }
        // Attack coroutines read m_NowPlayerSkill, so it must be set here before each attack
        // starts.
        m_NowPlayerSkill = pSkill;
        PlayerPrefs.SetInt("eePskill", (int)m_PlayerSkillXID);
        return true;
    }

    private bool CheckenemySkill()
    {
        _SKILLDATA_ pSkill = _GAMEDATA_<uint, _SKILLDATA_>.GetData(m_EnemySkillXID);
        if (pSkill == null)
        {
            PopupWnd popWnd = PopupWnd.Create("Warring",
            PopupWnd.MainType.Alert,
            PopupWnd.MinorType.Message,
            null, null, null);
            popWnd.SetMessageData("敵方技能編號錯誤");
            return false;
        }
        m_NowEnemySkill = pSkill;
        PlayerPrefs.SetInt("eeEskill", (int)m_EnemySkillXID);
        return true;
    }

    /// <summary>
    /// Destroys and forgets one fly object. The dictionary entry is removed whether or not it
    /// existed.
    /// </summary>
    public void DestroyFlyObjs(long lRemoveIDs)
    {
        if (_flyObjs.ContainsKey(lRemoveIDs))
        {
            DestroyImmediate(_flyObjs[lRemoveIDs].gameObject);
        }
        // Removing a missing key does nothing, so calling this twice with the same id is harmless.
        _flyObjs.Remove(lRemoveIDs);

    }
    /// <summary>
    /// Returns the existing editor if there is one. Otherwise it loads the editor UI under the main
    /// panel, pushed to z -1000, and destroys the title screen controller.
    /// </summary>
    public static EffectEditor CreateEffectEditor()
    {
        if (g_Instance != null)
            return g_Instance;
        // The loaded component becomes the singleton before it is positioned.
        g_Instance = GData.dataLoadManager.LoadUI<EffectEditor>("THSGUIEx/EffectEditor/EffectEditor", true);
        g_Instance.transform.parent = GData.m_MainPanel.transform;
        g_Instance.transform.localPosition = new Vector3(0, 0, -1000);

        Destroy(TitleControll.g_Instance);
       
        return g_Instance;
       
    }

    /// <summary>
    /// Waits fDelayTime seconds when it is positive, then builds the effects.
    /// </summary>
    IEnumerator CreateEffectAnim(byte type, EditorHero attacker, EditorHero targetUnit, FlyObj flyObj, uint skillID, bool isCrit = false, int flyIndex = 0, float effectTimeScale = 1, float fDelayTime = 0)
    {
        if (fDelayTime > 0)
            yield return new WaitForSeconds(fDelayTime);
        // The returned list is not kept. The components stay alive on their GameObjects.
        CreateEffect(type, attacker, targetUnit, flyObj, skillID, isCrit,flyIndex, effectTimeScale);
    }
    #endregion
}
