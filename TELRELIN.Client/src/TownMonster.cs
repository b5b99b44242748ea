/*
 * Controls one treasure monster in the town scene, from spawning to death. CreateTownMonster loads
 * the prefab, and SetData then looks up the monster's table rows, builds its model, shows its
 * health and skill effects, and starts the Move coroutine wandering inside a fixed area. A click
 * posts an attack request, or is handled locally while a tutorial window is open. BeAttacked
 * applies the reply, which updates health and effects and plays the hurt sequence. When the
 * monster dies, SetHurtAnimation shows the award, and DestroyObject removes the monster from
 * TownMain's list and destroys it.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;


public class TownMonster : MonoBehaviour
{
    #region variable
    [HideInInspector]
    public DB_TOWN_TREASURE_DATA m_DBTownTreasureData;
    public GameObject m_InformationObject;      // 資訊Object
    public UISprite m_HealthBar;                // 血量
    public UILabel m_HealthValue;               // 血量數值
    public Transform m_HitObjectTransform;      // 是否攻擊到城鎮怪物的判斷物件
    public GameObject m_InvincibleObject;       // 無敵物件
    public UILabel m_InvincibleTime;            // 無敵剩餘時間

    private HeroEquipAttach m_HeroEquipAttach;
    /// <summary>
    /// Corners of the rectangle the monster may occupy, in local coordinates. GetNextPosition picks
    /// targets inside it, and Move stops a leg early if the monster is ever found outside it.
    /// </summary>
    private const float c_MinX = 80;     // 移動範圍的最小X座標
    private const float c_MinY = -700;   // 移動範圍的最小Y座標
    private const float c_MaxX = 580;    // 移動範圍的最大X座標
    private const float c_MaxY = -450;   // 移動範圍的最大Y座標
    /// <summary>
    /// The last waypoint reached, not the live position. Move sets it only when a leg finishes and
    /// uses it for the direction of the next leg.
    /// </summary>
    private Vector3 m_CurrentPosition;   // 目前所在位置
    private Vector3 m_NextPosition;      // 下一個目標位置
    /// <summary>
    /// Static table row for this treasure. Its nHP is the maximum used to scale the health bar, and
    /// its bSkillType chooses which skill effect to show.
    /// </summary>
    private _TOWN_TREASURE_DATA_ m_TownTreasureData;
    private _HERODATA_ m_HeroData;
    /// <summary>
    /// Holds at most one skill effect at a time. BeAttacked creates a new one only while this is
    /// null, so a visible effect blocks further skill visuals.
    /// </summary>
    private GameObject m_SkillEffectObject;
    /// <summary>
    /// Handles kept so SetData and BeAttacked can stop a running coroutine before starting a
    /// replacement.
    /// </summary>
    private Coroutine m_HurtAnimation;
    private Coroutine m_ShowDeadAni;
    private Coroutine m_MoveCoroutine;
    #endregion

    /// <summary>
    /// Returns null when TownMain is not present or the prefab fails to load. Otherwise it returns
    /// the parented instance, which stays unconfigured until SetData is called.
    /// </summary>
    public static TownMonster CreateTownMonster(Transform parentTransform)
    {
        if (TownMain.g_Instance != null)
        {
            TownMonster townMonster = GData.dataLoadManager.LoadUI<TownMonster>("THSGUIEx/TownMain/TownMonster", true);
            if (townMonster != null)
            {
                townMonster.transform.SetParent(parentTransform);
                return townMonster;
            }
        }

        return null;
    }

    #region SetData
    // 設定城鎮資料
    public void SetData(DB_TOWN_TREASURE_DATA dbTownTreasureData)
    {
        // Each failed lookup below destroys the whole monster through DestroyObject, which also
        // takes it out of TownMain's list, so a bad record never stays half built.
        if (TownMain.g_Instance == null)
        {
            DestroyObject();
            return;
        }

        if (dbTownTreasureData == null)
        {
            DestroyObject();
            return;
        }

        m_DBTownTreasureData = dbTownTreasureData;

        _TOWN_TREASURE_DATA_ townTreasureData = _TOWN_TREASURE_DATA_.GetData(m_DBTownTreasureData.unXID);

        if (townTreasureData == null)
        {
            DestroyObject();
            return;
        }

        m_TownTreasureData = townTreasureData;

        _HERODATA_ heroData = _HERODATA_.GetData(m_TownTreasureData.unMonsterXID);

        if (heroData == null)
        {
            DestroyObject();
            return;
        }

        m_HeroData = heroData;

        // 設定這個怪物的血量
        SetHealth(m_DBTownTreasureData.nHP);

        // 讓怪物出現在camera之中
        if (m_HeroEquipAttach == null)
        {
            // The model is created only on the first call, so SetData can be called again on the
            // same instance to reuse the model and reset the data.
            m_HeroEquipAttach = HeroEquipAttach.CreateSD();
            NGUITools.SetLayer(m_HeroEquipAttach.gameObject, LayerMask.NameToLayer("TownMain"));
            GameMainObject.InitTransform(this.transform, m_HeroEquipAttach.transform);
        }

        // 裝上角色和裝備
        m_HeroEquipAttach.AddOnlySDObj(m_TownTreasureData.unMonsterXID, m_HeroData.fScale);
        // 切換到走路動作
        m_HeroEquipAttach.SetMove();

        // 初始位置
        m_CurrentPosition = GetNextPosition();
        // The spawn point comes from the same random generator as the move targets, so it always
        // lies in the allowed triangle.
        transform.localPosition = m_CurrentPosition;

        // 怪物在Active後才執行走動的Coroutine
        gameObject.SetActive(true);

        // 是否已經有攻擊到這隻怪物，有的話就播放有特效的那隻怪物
        if (m_SkillEffectObject != null)
        {
            // A previous skill effect is removed before the switch decides whether a new one is
            // needed.
            DestroyImmediate(m_SkillEffectObject);
        }

        // On setup only Heal, ReduceAttack and a still-running Invincible get an effect.
        // AddDefense shows its effect only when BeAttacked reports a triggered skill.
        if (m_DBTownTreasureData.isDoubleReward)
        {
            switch ((_TOWN_TREASURE_DATA_.SkillType)(m_TownTreasureData.bSkillType))
            {
                // 技能
                case _TOWN_TREASURE_DATA_.SkillType.Heal:
                    m_SkillEffectObject = GData.CreateEffectObject("Data/par/Skill/00/07", transform, 0f, Vector3.zero, Vector3.zero, Vector3.one, "TownMain");
                    break;
                // 爆擊
                case _TOWN_TREASURE_DATA_.SkillType.ReduceAttack:
                    m_SkillEffectObject = GData.CreateEffectObject("Data/par/Skill/00/10", transform, 0f, Vector3.zero, Vector3.zero, Vector3.one, "TownMain");
                    break;
                // 無敵
                case _TOWN_TREASURE_DATA_.SkillType.Invincible:
                    // 如果無敵時間還沒過就顯示出來
                    if (m_DBTownTreasureData.dtInvincible > GData.ServerTime)
                    {
                        m_SkillEffectObject = GData.CreateEffectObject("Data/par/Skill/00/sp02c", transform, 0f, Vector3.zero, Vector3.zero, Vector3.one, "TownMain");
                        StartCoroutine(CountDownInvincible());
                    }
                    break;
            }
        }

        // 怪物產生在地圖上的特效
        GData.CreateEffectObject("Data/par/Skill/1141/1141hit3", transform, 0f, new Vector3(0, m_HeroData.iPicHight * m_HeroData.fScale / 2), Vector3.zero, new Vector3(0.5f,0.5f,0.5f), "TownMain");


        // 按一下就出現點擊特效並傳送訊息出去
        UIEventListener.Get(gameObject).onClick = OnClickMonster;

        // 開始移動
        if (m_MoveCoroutine != null)
        {
            StopCoroutine(m_MoveCoroutine);
        }
        // The old coroutine is stopped first so two loops never step the same transform at once.
        m_MoveCoroutine = StartCoroutine(Move());
    }

    // 倒數秒數
    private IEnumerator CountDownInvincible()
    {
        // Shows whole seconds left, refreshed about once a second. For example, 12.7 seconds
        // remaining is cast to 12 and shown as "12s". Once the deadline passes, it removes the
        // current skill effect and hides the badge.
        m_InvincibleObject.SetActive(true);

        while (m_DBTownTreasureData.dtInvincible >= GData.ServerTime)
        {
            m_InvincibleTime.text = (int)(m_DBTownTreasureData.dtInvincible - GData.ServerTime).TotalSeconds + "s";
            yield return new WaitForSeconds(1f);
        }
        DestroyImmediate(m_SkillEffectObject);
        m_InvincibleObject.SetActive(false);
    }
    #endregion

    #region Move
    // 移動
    private IEnumerator Move()
    {
        // The loop ends once TownMain is gone or the model has been destroyed. SetHurtAnimation
        // destroys the model on death, and Unity's null check then reads it as null.
        while (TownMain.g_Instance != null && m_HeroEquipAttach != null)
        {
            // 每次要漂移的量
            const float c_MoveRate = 1.6f;

            // 取得下個目標位置
            m_NextPosition = GetNextPosition();

            // 如果與現在的位置不同時就會移動
            if (m_NextPosition != m_CurrentPosition)
            {
                // 方向單位向量
                Vector3 moveToward = (m_NextPosition - m_CurrentPosition).normalized;

                // 每次移動的量
                Vector3 moveTowardUnit = moveToward * c_MoveRate;

                // 移動到下個位置
                while ((transform.localPosition - m_NextPosition).magnitude > moveTowardUnit.magnitude)
                {
                    if (transform.localPosition.x < c_MinX ||
                        transform.localPosition.x > c_MaxX ||
                        transform.localPosition.y < c_MinY ||
                        transform.localPosition.y > c_MaxY)
                    {
                        break;
                    }

                    // Movement pauses while the model is in any other state, such as the 0.6
                    // second hurt pose.
                    while (m_HeroEquipAttach.m_NowState != HeroEquipAttach.HeroState.Move)
                    { 
                        // 等待所有狀態結束和坐騎出現動畫結束
                        yield return new WaitForFixedUpdate();
                    }

                    // 隨機產生音效
                    if (TELRELIN.Utility.GetRandomInt(1, 1000) == 1)
                    {
                        if (TELRELIN.Utility.GetRandomInt(1,2) == 1)
                        {
                            GData.PlayAudioClip("021c");
                        }
                        else
                        {
                            GData.PlayAudioClip("021d");
                        }
                    }

                    // 方向改變
                    m_HeroEquipAttach.ChangeDirection(m_CurrentPosition.x >= m_NextPosition.x);

                    // 移動
                    transform.localPosition += moveTowardUnit ;

                    // 調整Z座標以修正重疊特效
                    AdjustPositionZ(m_HeroEquipAttach.transform, m_HeroEquipAttach.transform.position.y - 100f);

                    // 把目前怪物的資訊腳色顯示在頭上
                    m_InformationObject.transform.localPosition =
                        new Vector3(0,
                            (m_HeroData.iPicHight * m_HeroData.fScale + 30) * m_HeroEquipAttach.transform.localScale.x,
                            m_HeroEquipAttach.transform.position.z + 4);

                    // 有特效的話也調整Z座標
                    if (m_SkillEffectObject != null)
                    {
                        AdjustPositionZ(m_SkillEffectObject.transform, m_HeroEquipAttach.transform.position.y - 98f);
                        m_SkillEffectObject.transform.localPosition =
                            new Vector3(0, 
                                m_HeroData.iPicHight * m_HeroData.fScale / 2 * m_SkillEffectObject.transform.localScale.x, 
                                m_SkillEffectObject.transform.localPosition.z);
                    }

                    yield return new WaitForFixedUpdate();
                }
                m_CurrentPosition = m_NextPosition;
                transform.localPosition = m_CurrentPosition;
            }
        }
    }

    // 取得下一個要移動到的目標
    private Vector3 GetNextPosition()
    {
        // The upper y bound grows with x, so targets fall in a triangle below the line from
        // (80,-700) to (580,-450). For example, x = 280 gives a y range from -700 to
        // (280-80)/2-700 = -600.
        float targetLocalPositionX = TELRELIN.Utility.GetRandomFloat(c_MinX, c_MaxX);
        float targetLocalPositionY = TELRELIN.Utility.GetRandomFloat(c_MinY, (targetLocalPositionX - c_MinX) / 2 + c_MinY);
        return new Vector3(targetLocalPositionX, targetLocalPositionY);
    }

    // 調整Z座標
    private void AdjustPositionZ(Transform adjustedTransform, float fNewPositionZ)
    {
        // Only z changes. x and y are kept in world space.
        adjustedTransform.position = new Vector3(adjustedTransform.position.x, adjustedTransform.position.y, fNewPositionZ);
    }
    #endregion

    #region BeAttacked
    // 點選到怪獸
    private void OnClickMonster(GameObject monsterObject)
    {
        // While a tutorial is open, TutorialMob takes the click and nothing is sent. If it returns
        // false, the normal server request below still runs.
        if (TutorialMob()) { return; }

        // No request is sent while the invincibility deadline has not passed. Health and effects
        // are not changed here, only in BeAttacked when a matching reply is passed in.
        if (TownMain.g_Instance != null && m_DBTownTreasureData.dtInvincible < GData.ServerTime)
        {
            C2M_AttackTownMonster c2MAttackTownMonster = new C2M_AttackTownMonster();

            c2MAttackTownMonster.lTreasureUID = m_DBTownTreasureData.lUID;

            MainScreenControll.g_Instance.PostPacket(c2MAttackTownMonster);
        }
    }

    // 被攻擊
    public void BeAttacked(M2C_AttackTownMonster protocol)
    {
        DB_TOWN_TREASURE_DATA data = protocol.dbTownTreasureData;

        // Replies for other monsters, replies with no data, or replies after the model is gone are
        // ignored. Each monster checks the reply against its own UID.
        if (data == null || m_DBTownTreasureData.lUID != data.lUID || m_HeroEquipAttach == null)
        {
            return;
        }

        // The whole record is replaced, which includes HP, invincibility deadline and creation
        // time.
        m_DBTownTreasureData = data;

        // 攻擊特效
        _HERODATA_ data2 = _HERODATA_.GetData(GData.PlayerParams.m_ChatPicXid);
        // The hit effect comes from the hero row of the player's chat picture and is placed at
        // half the model's scaled height.
        if (data2 != null)
        {
            GData.CreateEffectObject(data2.stTownAttackEffect, transform, 1f, new Vector3(0, m_HeroData.iPicHight * m_HeroData.fScale / 2 * m_HeroEquipAttach.transform.localScale.x, m_HeroEquipAttach.transform.localPosition.z - 1), Vector3.zero, Vector3.one, "TownMain");
        }

        // 沒有被秒殺而且血量大於0
        if (m_DBTownTreasureData.dtCreateMonster <= GData.ServerTime && m_DBTownTreasureData.nHP > 0)
        {
            // 技能效果
            if (protocol.isTriggerSkill && m_SkillEffectObject == null)
            {
                switch ((_TOWN_TREASURE_DATA_.SkillType)(m_TownTreasureData.bSkillType))
                {
                    // 技能
                    case _TOWN_TREASURE_DATA_.SkillType.Heal:
                        m_SkillEffectObject = GData.CreateEffectObject("Data/par/Skill/00/07", transform, 0f, Vector3.zero, Vector3.zero, Vector3.one, "TownMain");
                        break;
                    // 爆擊
                    case _TOWN_TREASURE_DATA_.SkillType.ReduceAttack:
                        m_SkillEffectObject = GData.CreateEffectObject("Data/par/Skill/00/10", transform, 0f, Vector3.zero, Vector3.zero, Vector3.one, "TownMain");
                        break;
                    // 反擊，像震波爆炸
                    case _TOWN_TREASURE_DATA_.SkillType.AddDefense:
                        m_SkillEffectObject = GData.CreateEffectObject("Data/par/Skill/00/12", transform, 1f, Vector3.zero, Vector3.zero, Vector3.one, "TownMain");
                        break;
                    // 無敵
                    case _TOWN_TREASURE_DATA_.SkillType.Invincible:
                        m_SkillEffectObject = GData.CreateEffectObject("Data/par/Skill/00/sp02c", transform, 0f, Vector3.zero, Vector3.zero, Vector3.one, "TownMain");
                        StartCoroutine(CountDownInvincible());
                        break;
                }
            }

            // 設定這個怪物的血量
            SetHealth(m_DBTownTreasureData.nHP);
        }
        // 被秒了
        else
        {
            // The collider is disabled so no more clicks reach the dead monster. Because
            // SetHealth(0) sees HP at zero, when the creation time has passed it also calls
            // OnClickMonster, which posts one more request unless the monster is invincible.
            SetHealth(0);
            GetComponent<Collider>().enabled = false;
        }

        // 被攻擊到時要表現說被打了
        if (m_HurtAnimation != null)
        {
            // Cancelling a hurt pose that is still running resets the model to walking first, so
            // the new SetHurt starts from a known state.
            StopCoroutine(m_HurtAnimation);
            m_HeroEquipAttach.SetMove();
        }

        m_HurtAnimation = StartCoroutine(SetHurtAnimation(protocol));
    }

    // 設定血量
    private void SetHealth(int nHealth)
    {
        m_HealthValue.text = nHealth.ToString();
        // The fill is the current HP over the table maximum. For example, 30 of 120 gives 0.25.
        m_HealthBar.fillAmount = (float)nHealth / (float)m_TownTreasureData.nHP;

        // Reaching zero after the creation time routes into OnClickMonster, either the tutorial
        // path or one more attack request.
        if (nHealth <= 0 && m_DBTownTreasureData.dtCreateMonster <= GData.ServerTime)
        {
            OnClickMonster(null);
        }
    }

    // 被攻擊到時演出受傷的動畫
    private IEnumerator SetHurtAnimation(M2C_AttackTownMonster protocol)
    {
        m_HeroEquipAttach.SetHurt(false);

        yield return new WaitForSeconds(0.6f);

        // The check reads the record again after the wait, so a reply that arrives during the 0.6
        // seconds decides whether the monster walks on or dies.
        if (m_DBTownTreasureData.dtCreateMonster <= GData.ServerTime && m_DBTownTreasureData.nHP > 0)
        {
            m_HeroEquipAttach.SetMove();
        }
        else 
        {
            // 隱藏資訊
            m_InformationObject.SetActive(false);

            if (m_SkillEffectObject != null)
            {
                Destroy(m_SkillEffectObject);
            }

            // 藏起主角
            if (m_HeroEquipAttach != null)
            {
                // Destroying the model also ends the Move loop through its null check.
                Destroy(m_HeroEquipAttach.gameObject);
            }

            // 倒地特效
            GData.CreateEffectObject("Data/par/Skill/00/ex250w", transform, 1f, new Vector3(0, 60), Vector3.zero, Vector3.one, "TownMain");

            // 秀出獲得寶物
            ShowGetAward(protocol.unGetTownTreasureXID);

            yield return new WaitForSeconds(1f);
            // The extra second lets the death effect and the rising award play before the monster
            // and its child award unit are destroyed.
            DestroyObject();
        }

        yield break;
    }

    // 秀出獲得的東西
    private void ShowGetAward(uint townTreasureID)
    {
        _TOWN_TREASURE_DATA_ townTreasureData = _TOWN_TREASURE_DATA_.GetData(townTreasureID);

        if (townTreasureData == null)
        {
            return;
        }

        // 獲得道具
        if (townTreasureData.unItemID != 0)
        {
            _ITEMDATA_ data = _ITEMDATA_.GetData(townTreasureData.unItemID);

            if (data == null)
            {
                return;
            }

            ItemUnit itemUnit = ItemUnit.Create(transform);
            // Starts 20 units up, in front on z, at half size, then rises 90 units over one second
            // while ToAlphaZero fades it.
            itemUnit.transform.localPosition += new Vector3(0, 20, -100);
            itemUnit.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            itemUnit.SetData(data);

            Vector3 endPosition = itemUnit.transform.localPosition + new Vector3(0,90,0);
            TweenPosition.Begin(itemUnit.gameObject, 1, endPosition);
            StartCoroutine(ToAlphaZero(itemUnit.gameObject));
        }
        // 獲得裝備
        else if (townTreasureData.unEquipID != 0)
        {
            _EQUIPDATA_ data = _EQUIPDATA_.GetData(townTreasureData.unEquipID);

            if (data == null)
            {
                return;
            }

            EquipUnit equipUnit = EquipUnit.Create(transform);
            equipUnit.transform.localPosition += new Vector3(0, 20, -100);
            equipUnit.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            equipUnit.SetData(data);

            Vector3 endPosition = equipUnit.transform.localPosition + new Vector3(0, 90, 0);
            TweenPosition.Begin(equipUnit.gameObject, 1, endPosition);
            StartCoroutine(ToAlphaZero(equipUnit.gameObject));
        }
    }

    // 拿到東西後會慢慢的淡化掉
    private IEnumerator ToAlphaZero(GameObject obj)
    {
        UISprite[] sprites = obj.GetComponentsInChildren<UISprite>();
        UILabel[] labels = obj.GetComponentsInChildren<UILabel>();
        float alpha = 1;

        // Alpha drops by 0.01 per wait, about 100 steps. Each wait lasts at least a frame, so the
        // fade takes longer at low frame rates. The object is not destroyed here. It goes away
        // with the monster.
        while (alpha > 0)
        {
            alpha -= 0.01f;

            foreach (UISprite unitSprite in sprites)
            {
                unitSprite.alpha = alpha;
            }

            foreach (UILabel unitLabel in labels)
            {
                unitLabel.alpha = alpha;
            }

            yield return new WaitForSeconds(0.01f);
        }
    }

    // 消除自己
    public void DestroyObject()
    {
        // Every call clears TownMain's tutorial monster reference and re-enables its tutorial
        // collider, not only calls for a tutorial monster.
        if (TownMain.g_Instance != null)
        {
            TownMain.g_Instance.m_TownMonsterList.Remove(this);
            TownMain.g_Instance.TutorialTownMonster = null;
            TownMain.g_Instance.TutorialSetCocBoxCollider(true);
        }
        Destroy(gameObject);
    }
    #endregion

    #region Tutorial
    /// <summary>
    /// Runs the fight locally without the server. Each click on a living monster takes 10 HP, so 30
    /// HP falls to 20, 10 and 0, and the fourth click runs the death branch. It returns true when
    /// it handled the click, and false when no tutorial is open or the award item is missing.
    /// </summary>
    private bool TutorialMob()
    {
        if (TutorialWnd.g_Instance == null)
        {
            return false;
        }

        // 出現攻擊特效
        _HERODATA_ data2 = _HERODATA_.GetData(GData.PlayerParams.m_ChatPicXid);
        if (data2 != null)
        {
            GData.CreateEffectObject(data2.stTownAttackEffect, transform, 1f, new Vector3(0, m_HeroData.iPicHight * m_HeroData.fScale / 2 * m_HeroEquipAttach.transform.localScale.x, m_HeroEquipAttach.transform.localPosition.z - 1), Vector3.zero, Vector3.one, "TownMain");
        }

        // 有血量且未死亡
        if (m_DBTownTreasureData.nHP > 0)
        {
            StartCoroutine(TutorialHurt());
            // The local record is changed directly, and the label and bar are set here without
            // SetHealth, so the zero-health request path is not taken.
            m_DBTownTreasureData.nHP -= 10;

            m_SkillEffectObject = GData.CreateEffectObject("Data/par/Skill/00/10", transform, 0f, Vector3.zero, Vector3.zero, Vector3.one, "TownMain");
            m_HealthValue.text = m_DBTownTreasureData.nHP.ToString();
            m_HealthBar.fillAmount = (float)m_DBTownTreasureData.nHP / (float)m_TownTreasureData.nHP;
        }
        else
        {
            m_HealthValue.text = "0";
            m_HealthBar.fillAmount = 0;
            GetComponent<Collider>().enabled = false;

            // 隱藏資訊
            m_InformationObject.SetActive(false);

            if (m_SkillEffectObject != null)
            {
                Destroy(m_SkillEffectObject);
            }

            // 藏起主角
            if (m_HeroEquipAttach != null)
            {
                Destroy(m_HeroEquipAttach.gameObject);
            }

            GData.CreateEffectObject("Data/par/Skill/00/ex250w", transform, 1f, new Vector3(0, 60), Vector3.zero, Vector3.one, "TownMain");

            // 秀出獲得的道具
            _ITEMDATA_ data = _ITEMDATA_.GetData(517);
            if (data == null)
            {
                return false;
            }

            ItemUnit itemUnit = ItemUnit.Create(transform);
            itemUnit.transform.localPosition += new Vector3(0, 20, -100);
            itemUnit.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            itemUnit.SetData(data);

            Vector3 endPosition = itemUnit.transform.localPosition + new Vector3(0, 90, 0);
            TweenPosition.Begin(itemUnit.gameObject, 1, endPosition);
            StartCoroutine(ToAlphaZero(itemUnit.gameObject));

            // The monster is destroyed only after the one second delay in BackTutorial, so the
            // death and award effects can play first.
            StartCoroutine(BackTutorial());
        }

        return true;
    }

    private IEnumerator TutorialHurt()
    {
        m_HeroEquipAttach.SetHurt(false);
        yield return new WaitForSeconds(0.6f);
        m_HeroEquipAttach.SetMove();
    }

    private IEnumerator BackTutorial()
    {
        yield return new WaitForSeconds(1f);
        // After the delay, the tutorial window gets its collider back and is told the step
        // finished, as if a server reply had arrived, and then the monster is removed.
        TutorialWnd.g_Instance.GetComponent<BoxCollider>().enabled = true;
        TutorialWnd.g_Instance.ServerResponse();
        DestroyObject();
    }
    #endregion
}
