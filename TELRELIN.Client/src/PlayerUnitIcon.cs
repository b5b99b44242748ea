/*
 * Drives one player hero's battle icon: the HP bar, two skill buttons with energy bars and queue
 * numbers, a mood expression and a weapon-switch button. Init binds the icon to a BattleUnit,
 * seeds skill energy, subscribes to HP changes and spell casts, and starts coroutines for the
 * one-second energy tick, the half-second ban-overlay refresh and a per-second time counter. Every
 * energy change ends in SetSkillEnergy, which recomputes readiness and drops queued skills that
 * are no longer ready. Taps add or remove entries in a skill order list held by BattleMain and
 * shared by all icons, and each change makes every icon redraw its numbers. Switching weapons
 * applies the weapon's passive buffs, grants energy and starts a cooldown countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Battle;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Linq;

/// <summary>
/// Most members read m_BattleUnit or m_UnitData, so Init must run before they are used.
/// </summary>
public class PlayerUnitIcon : Battle
{
	//回傳資料
	public UnitData m_UnitData = null; //unit資料

	//Battle Icon UI
	public UISprite _spriteFriend;

	public UILabel _labelHpValue;
	public UISprite _spriteHp;
	public UISprite _spriteHeroIcon;
	public UISprite _spriteProfessionIcon;
	public GameObject _friendFlag;
	public UISprite m_Skill_1_Button;
	public UISprite m_Skill_1_Icon;
	public UISprite m_Skill_1_OrderNumber;
	public UISprite m_Skill_1_Ban;
	public UISprite m_Skill_1_EnergyBar;
	public UISprite m_Skill_1_OK;
	public UISprite m_Skill_2_Button;
	public UISprite m_Skill_2_Icon;
	public UISprite m_Skill_2_OrderNumber;
	public UISprite m_Skill_2_Ban;
	public UISprite m_Skill_2_EnergyBar;
	public UISprite m_Skill_2_OK;
	public UISprite m_ExpressionSprite; // 表情
	[HideInInspector]
	public int _nowEquipIdx;
	/// <summary>
	/// PlaySkillEnergyLabel reads entries 0 and 1 directly, so at least two labels are needed;
	/// entry i belongs to skill i + 1.
	/// </summary>
	public UILabel[] _SkillEnergyLabel; // 法術能量增減

	protected BattleUnit m_BattleUnit = null;
	
	/// <summary>
	/// True while that skill's energy is at or above its maximum; recomputed only in SetSkillEnergy
	/// and cleared by Init.
	/// </summary>
	protected bool m_SpSpell_1_Enabled = false;
	protected bool m_SpSpell_2_Enabled = false;

	/// <summary>
	/// Set once a long press has shown the tip, so the release that follows hides the tip instead
	/// of using the skill.
	/// </summary>
	bool showingSpellTip;
	Coroutine m_UpdateUseSkill;
	public Coroutine m_AddSkillEnergyFormTime;
	public GameObject m_ChangeBtn;       // 换武器按钮
	public GameObject m_ChangeArrow;       // 换武器按钮
	public UISprite m_ChangeBtnPic;       // 换武器按钮图示
	/// <summary>
	/// Remaining weapon-switch cooldown in seconds; while above zero, OnClick_ChangeEquip does
	/// nothing. It is kept across Init so a re-bind can resume the countdown.
	/// </summary>
	float m_ChangeTime = 0;               // 换武器时间
	Coroutine m_CountDown;
	public UILabel m_ChangeLabel;
	/// <summary>
	/// Static, so it applies to every icon at once: when true, SetSkillEnergy queues each skill as
	/// soon as it becomes ready.
	/// </summary>
	internal static bool g_AutoSpell = false;
	/// <summary>
	/// Kept so that a new energy popup can stop the one still fading.
	/// </summary>
	IEnumerator m_PlaySEnergyCoroutine;
	/// <summary>
	/// Latch that limits the heartbreak expression to one showing per drop below half HP.
	/// </summary>
	bool isHeartBreak;
	/// <summary>
	/// Cleared on death; AddSkillEnergyFormEnemy checks it so a dead hero gains no energy.
	/// </summary>
	protected bool unitEnabled = true;

	/// <summary>
	/// The queue lives on BattleMain and is shared by all icons; an entry's position is the number
	/// drawn on its skill button.
	/// </summary>
	List<BattleMain.UnitIconSkill> unitIconSkillOrderList { get { return m_BattleUnit._battleMain.m_UnitIconSkillOrderList; } }

    public void Init(BattleUnit unit)
    {
		// This also stops the weapon cooldown countdown, which is why the end of Init restarts it
		// when time remains.
		StopAllCoroutines();//避免卡格切换的时候发生一些奇怪错误
        if (unit == null)
        {
            return;
        }
		// On a re-bind the new unit inherits the previous unit's energy; on the first bind each
		// skill starts at a quarter of its maximum, for example max 12 gives RoundToInt(3.0) = 3.
		var isfirst = (m_UnitData == null);
		if (!isfirst)
		{
			unit._unitData.m_Skill_1_Energy = m_UnitData.m_Skill_1_Energy;
			unit._unitData.m_Skill_2_Energy = m_UnitData.m_Skill_2_Energy;
		}
		else
		{
			unit._unitData.m_Skill_1_Energy = Mathf.RoundToInt(unit._unitData.m_Skill_1_MaxEnergy / 4f);
			unit._unitData.m_Skill_2_Energy = Mathf.RoundToInt(unit._unitData.m_Skill_2_MaxEnergy / 4f);
		}

        // Set before UpdateSkillOrderNum, which reaches the shared queue through m_BattleUnit.
        m_BattleUnit = unit;
		m_BattleUnit.icon = this;

		UpdateSkillOrderNum();

		//法術施展
		m_BattleUnit.OnCastSpell = OnCastSpell;

        // Assigned only after the energy copy above, which still had to read the previously bound
        // unit's data.
        m_UnitData = m_BattleUnit._unitData;

		// Needs m_UnitData and m_BattleUnit in place, since it reads energies and may queue
		// skills.
		SetSkillEnergy();

		//技能圖示
		var atlasSkill1 = GData.dataLoadManager.LoadAtlas("Data/ICON/Skill1/Skill1");
		m_Skill_1_Icon.atlas = atlasSkill1;
		// When no skill data is found, the button keeps whatever sprite name it had before.
		var skillXML1 = _GAMEDATA_<uint, _SKILLDATA_>.GetData(m_UnitData._heroSkillData._skillID);
		if (skillXML1 != null)
			m_Skill_1_Icon.spriteName = skillXML1.pSprite;

		m_Skill_2_Icon.atlas = atlasSkill1;
		var skillXML2 = _GAMEDATA_<uint, _SKILLDATA_>.GetData(m_UnitData._heroSkillData2._skillID);
		if (skillXML2 != null)
			m_Skill_2_Icon.spriteName = skillXML2.pSprite;

		//HP
		m_UnitData.HpChangeEvent += HpChangeEvent;
		SetHP(m_UnitData._hp, m_UnitData._maxHp);

		//英雄Icon
		_spriteHeroIcon.atlas = GData.dataLoadManager.LoadHeroAtlas("Data/MERC/face/" + m_UnitData._spriteID + "/face", gameObject);

		_spriteHeroIcon.spriteName = "battle-1";

		SetEnable (true);

		//武器圖示
		int nowEquipIdx;
		// Prefers the weapon index recorded in BattleUnit.dieWeapon for this unit's index, then
		// the stored preference, then 0; the value indexes _dbEquipData unchecked, so it must be
		// in range.
		if (!BattleUnit.dieWeapon.TryGetValue(m_BattleUnit.index, out nowEquipIdx))
		{
			nowEquipIdx = PlayerPrefs.GetInt("NowWeaponIndex", 0);
		}
		_nowEquipIdx = nowEquipIdx;
		m_ChangeBtnPic.atlas = GData.dataLoadManager.LoadAtlas(m_UnitData._dbEquipData[nowEquipIdx].EquipData.pAtlas);
		m_ChangeBtnPic.spriteName = m_UnitData._dbEquipData[nowEquipIdx].EquipData.GetEquipSpriteName(m_UnitData._dbEquipData[nowEquipIdx].cRank);
		m_ChangeBtnPic.MakePixelPerfect();
		CheckAndModifyEquipMask(m_ChangeBtnPic, m_UnitData._dbEquipData[nowEquipIdx].EquipData);
		// SwitchWeapon runs only on the first bind; a re-bind just redraws the button for the
		// index found above.
		if (isfirst)
			m_UnitData.SwitchWeapon(_nowEquipIdx);

		if (m_UpdateUseSkill != null)
			StopCoroutine(m_UpdateUseSkill);
		m_UpdateUseSkill = StartCoroutine(UpdateUseSkill());

		//職業圖示
		_spriteProfessionIcon.spriteName = m_BattleUnit._battleHero.m_DBHeroData.HeroData.GetProfessionIconName();


		//選兵卡片增加好友標記
		_friendFlag.SetActive(m_UnitData._dbHeroData.playerID != GData.PlayerParams.m_lLoginID);


		//施法提示
		UIEventListener.Get(m_Skill_1_Button.gameObject).onPress = DelayShowSpellTip1;
		UIEventListener.Get(m_Skill_2_Button.gameObject).onPress = DelayShowSpellTip2;

		m_SpSpell_1_Enabled = false;
		m_SpSpell_2_Enabled = false;
		if (m_AddSkillEnergyFormTime != null)
			StopCoroutine(m_AddSkillEnergyFormTime);
		// Restarted rather than added, so only one energy tick runs per icon.
		m_AddSkillEnergyFormTime = StartCoroutine(AddSkillEnergyFormTime());
		StartCoroutine(CalcBuff());

		UIEventListener.Get(m_ChangeBtn).onClick = OnClickChangeWeapon;        // 切換武器點擊
		// Resumes the cooldown display that StopAllCoroutines cut off.
		if (0f < this.m_ChangeTime) this.StartChangeEquipCDCountDown();
    }

	/// <summary>
	/// For equipment whose cGrowUpFormula is 10, switches the sprite to the advanced type with its
	/// right side invisible, edits the atlas sprite's border and padding and scales it to 0.3; any
	/// other value uses a simple sprite at 0.35.
	/// </summary>
	void CheckAndModifyEquipMask(UISprite sp, _EQUIPDATA_ data)
	{
		if (data.cGrowUpFormula == 10)
		{
			sp.type = UIBasicSprite.Type.Advanced;
			sp.rightType = UIBasicSprite.AdvancedType.Invisible;
			sp.GetAtlasSprite().borderRight = 35;
			sp.GetAtlasSprite().paddingTop = 8;
			sp.transform.localScale = new Vector3(0.3f, 0.3f, 1);
		}
		else
		{
			sp.type = UIBasicSprite.Type.Simple;
			sp.transform.localScale = new Vector3(0.35f, 0.35f, 1);
		}
	}

	/// <summary>
	/// Cancels both pending delayed tips and clears the tip panel by passing null.
	/// </summary>
	void HideSpellTip()
	{
		CancelInvoke("ShowSpellTip1");
		CancelInvoke("ShowSpellTip2");
		showingSpellTip = false;
		m_BattleUnit._battleMain._battleMainUI._battleSpellTip.SetData(null);
	}

	/// <summary>
	/// Example: press, release after 0.3 seconds; the pending invoke is cancelled, showingSpellTip
	/// is still false, so the release uses skill 0.
	/// </summary>
	void DelayShowSpellTip1(GameObject go, bool isPress)
	{
		CancelInvoke("ShowSpellTip1");
		if (isPress)
			Invoke("ShowSpellTip1", 0.6f);
		else
		{
			if (showingSpellTip) HideSpellTip();
			else OnClick_UseSkill(0);
		}
	}

	/// <summary>
	/// Called by name through Invoke, so the method name must match the strings used above.
	/// </summary>
	void ShowSpellTip1()
	{
		showingSpellTip = true;
		m_BattleUnit._battleMain._battleMainUI._battleSpellTip.SetData(m_UnitData._heroSkillData, m_BattleUnit.index);
	}

	public void DelayShowSpellTip2(GameObject go, bool isPress)
	{
		CancelInvoke("ShowSpellTip2");
		if (isPress)
			Invoke("ShowSpellTip2", 0.6f);
		else
		{
			if (showingSpellTip) HideSpellTip();
			else OnClick_UseSkill(1);
		}
	}

	void ShowSpellTip2()
	{
		showingSpellTip = true;
		m_BattleUnit._battleMain._battleMainUI._battleSpellTip.SetData(m_UnitData._heroSkillData2, m_BattleUnit.index);
	}

	//法術施展
	public void OnCastSpell(SkillData data)
	{
        if (data == null)
        {
            return;
        }

		bool handle = true;
        if (data._skillID == m_UnitData._heroSkillData._skillID)
		{
			m_UnitData.m_Skill_1_Energy = 0;
			SetSkillEnergy();
		}
        else if (data._skillID == m_UnitData._heroSkillData2._skillID)
		{
			m_UnitData.m_Skill_2_Energy = 0;
			SetSkillEnergy();
		}
		else
			handle = false;
    }

	//Hp改變
    private void HpChangeEvent(int damage, UnitData.DamageType damageType, bool isCrit = false, bool isCasting = false, byte cPrevailType = 0)
    {
        // Negative damage is treated as healing and shows the happy expression; at zero HP or
        // below, every coroutine on this icon stops and all its sprites turn gray.
        SetHP(m_UnitData._hp, m_UnitData._maxHp);

		if (damage < 0)
		{
			ShowExpression("emoticons_happy");
		}

		//英雄死掉
		if (m_UnitData._hp <= 0)
		{
			ShowExpression("emoticons_dot");
			StopAllCoroutines();
			SetEnable(false);
		}
    }

    /// <summary>
    /// Grays every UISprite under this object, the expression sprite included.
    /// </summary>
    private void SetEnable(bool enable)
    {
		unitEnabled = enable;
		UISprite[] sps = gameObject.GetComponentsInChildren<UISprite>();
		foreach (var sp in sps)
		{
			sp.IsGray = !enable;
		}
	}

    // Hp設置
    public void SetHP(int hp, int maxHp)
    {
		// Example: 450 of 1000 gives a fill of 0.45.
		_spriteHp.fillAmount = (float)hp / (float)maxHp;
        _labelHpValue.text = hp.ToString();

		// Example: HP falls from 600 to 450 of 1000; the fill drops below 0.5, so the expression
		// shows and the latch is set. A further drop shows nothing, and healing back to a fill of
		// 0.5 or more clears the latch.
		if (isHeartBreak)
		{
			isHeartBreak = _spriteHp.fillAmount < 0.5f;
		}
		else if (_spriteHp.fillAmount < 0.5f)
		{
			isHeartBreak = true;
			ShowExpression("emoticons_heartbreak");
		}
    }

	/// <summary>
	/// Every half second, shows a skill's ban overlay only when the skill is ready but
	/// ChackCanUseSkill refuses it; stops once the unit leaves _allUnitList. A passing check also
	/// rewrites the unit's attack target.
	/// </summary>
	public IEnumerator UpdateUseSkill()
	{
		while (true)
		{
			if (!m_BattleUnit._battleMain._allUnitList.Contains(m_BattleUnit))
			{
				yield break;
			}

			m_Skill_1_Ban.SetActive(m_SpSpell_1_Enabled && !ChackCanUseSkill(m_BattleUnit._unitData._heroSkillData));
			m_Skill_2_Ban.SetActive(m_SpSpell_2_Enabled && !ChackCanUseSkill(m_BattleUnit._unitData._heroSkillData2));

			yield return new WaitForSeconds(0.5f);
		}
	}

    /// <summary>
    /// Adds one energy to both skills each second. While the DisableHeroSkill buff is present, its
    /// iEffectAdd is taken back through ChangeEnergy; with iEffectAdd 3 the net change is -2 per
    /// second, shown in red.
    /// </summary>
    public IEnumerator AddSkillEnergyFormTime()
    {
        while (true)
        {
			//劇情關卡需要確保能量不會溢出，並且要顯示表情
			if ((TutorialWnd.g_Instance != null
			&& TutorialWnd.g_Instance.TutorialXML.uGroupID == 1
			&& TutorialWnd.g_Instance.TutorialXML.id == 6))
			{

			}
			else
			{
				m_UnitData.m_Skill_1_Energy += 1;
				m_UnitData.m_Skill_2_Energy += 1;

				//被阻斷時扣除回復能量
				BattleBuff tBuff;
				if (m_BattleUnit._battleHero.m_BattleBuffs.TryGetValue((byte)_SKILLDATA_.Effect.DisableHeroSkill, out tBuff))
				{
					ChangeEnergy(-tBuff.iEffectAdd);
				}
			}

			SetSkillEnergy();
            yield return new WaitForSeconds(1);
        }
        
    }

	/// <summary>
	/// StartCoroutine runs PlaySkillEnergyLabel up to its first yield at once, so its full-energy
	/// check sees the energies before this amount is added.
	/// </summary>
	internal void ChangeEnergy(int amount)
	{
		if (m_PlaySEnergyCoroutine != null)
		{
			StopCoroutine(m_PlaySEnergyCoroutine);
		}
		m_PlaySEnergyCoroutine = PlaySkillEnergyLabel(amount);
		StartCoroutine(m_PlaySEnergyCoroutine);
		m_UnitData.m_Skill_1_Energy += amount;
		m_UnitData.m_Skill_2_Energy += amount;
		SetSkillEnergy();
	}

	/// <summary>
	/// A gain skips the label of a skill that was already full. Gains show in green as "+n"; losses
	/// and zero show in red. Labels hold for 1.5 seconds, fade by 0.01 alpha per wait for about 100
	/// waits, then return to the origin and hide.
	/// </summary>
	public IEnumerator PlaySkillEnergyLabel(int amount)
	{
		var tweenPos = new List<TweenPosition>();
		var tweenScale = new List<TweenScale>();
		for (int i = 0; i < _SkillEnergyLabel.Length; i++)
		{
			if (i == 0 && amount > 0 && m_UnitData.m_Skill_1_Energy >= m_UnitData.m_Skill_1_MaxEnergy)
			{
				continue;
			}
			else if (i == 1 && amount > 0 && m_UnitData.m_Skill_2_Energy >= m_UnitData.m_Skill_2_MaxEnergy)
			{
				continue;
			}
			_SkillEnergyLabel[i].text = amount > 0 ? "+" + amount.ToString() : amount.ToString();
			_SkillEnergyLabel[i].color = amount > 0 ? new Color(7 / 255f, 101 / 255f, 58 / 255f) : Color.red;
			_SkillEnergyLabel[i].alpha = 1;
			tweenPos.Add(_SkillEnergyLabel[i].GetComponent<TweenPosition>());
			tweenScale.Add(_SkillEnergyLabel[i].GetComponent<TweenScale>());
			_SkillEnergyLabel[i].SetActive(true);
		}
		foreach (var item in tweenPos)
		{
			item.ResetToPlay();
		}
		foreach (var item in tweenScale)
		{
			item.ResetToPlay();
		}
		yield return new WaitForSeconds(1.5f);

		float alpha = 1;
		while (alpha > 0)
		{
			_SkillEnergyLabel[0].alpha = alpha < 0 ? 0 : alpha;
			_SkillEnergyLabel[1].alpha = alpha < 0 ? 0 : alpha;
			alpha -= 0.01f;
			yield return new WaitForSeconds(0.01f);
		}
		foreach (var item in _SkillEnergyLabel)
		{
			item.transform.localPosition = Vector3.zero;
			item.SetActive(false);
		}
	}

	/// <summary>
	/// Counts whole seconds into usTimeRecordBySecond while the hero is alive.
	/// </summary>
	public IEnumerator CalcBuff()
	{
		while (m_UnitData._hp > 0)
		{
			yield return new WaitForSeconds(1);
			m_UnitData.usTimeRecordBySecond++;
		}
	}

	/// <summary>
	/// Ignored once the hero is dead; otherwise adds two energy to both skills.
	/// </summary>
	public void AddSkillEnergyFormEnemy()
	{
		if (!unitEnabled)
		{
			return;
		}
		//敌方打击额外增加能量
		m_UnitData.m_Skill_1_Energy += 2;
		m_UnitData.m_Skill_2_Energy += 2;
		SetSkillEnergy();
	}

	//設置Icon能量
	public void SetSkillEnergy()
	{
		bool wasSpell1Enabled = m_SpSpell_1_Enabled;
		bool wasSpell2Enabled = m_SpSpell_2_Enabled;

		m_SpSpell_1_Enabled = m_UnitData.m_Skill_1_Energy >= m_UnitData.m_Skill_1_MaxEnergy;
		m_Skill_1_EnergyBar.fillAmount = m_UnitData.m_Skill_1_Energy / (float)m_UnitData.m_Skill_1_MaxEnergy;
		m_Skill_1_Button.spriteName = m_SpSpell_1_Enabled ? "Battle (48)" : "Battle (47)";
		m_Skill_1_OK.SetActive(m_SpSpell_1_Enabled);

		m_SpSpell_2_Enabled = m_UnitData.m_Skill_2_Energy >= m_UnitData.m_Skill_2_MaxEnergy;
		m_Skill_2_EnergyBar.fillAmount = m_UnitData.m_Skill_2_Energy / (float)m_UnitData.m_Skill_2_MaxEnergy;
		m_Skill_2_Button.spriteName = m_SpSpell_2_Enabled ? "Battle (48)" : "Battle (47)";
		m_Skill_2_OK.SetActive(m_SpSpell_2_Enabled);

		if (g_AutoSpell)
		{
			// OnClickSkill rejects a skill already queued, so repeated refreshes under auto spell
			// add no duplicates.
			if (m_SpSpell_1_Enabled)
				OnClickSkill(m_BattleUnit._unitData._heroSkillData);

			if (m_SpSpell_2_Enabled)
				OnClickSkill(m_BattleUnit._unitData._heroSkillData2);
		}

		if (wasSpell1Enabled && !m_SpSpell_1_Enabled)
		{
			unitIconSkillOrderList.RemoveAll(x => x.m_UnitIcon == this && x.m_IconSkill == m_BattleUnit._unitData._heroSkillData);
			OnSkillOrderListChange();
		}
		if (wasSpell2Enabled && !m_SpSpell_2_Enabled)
		{
			unitIconSkillOrderList.RemoveAll(x => x.m_UnitIcon == this && x.m_IconSkill == m_BattleUnit._unitData._heroSkillData2);
			OnSkillOrderListChange();
		}

	}

	//使用技能
	public void OnClick_UseSkill(int nIndex)
	{
		if (showingSpellTip)
			return;
		SkillData skillData = null;
		if (nIndex == 0 && m_SpSpell_1_Enabled)
			skillData = m_BattleUnit._unitData._heroSkillData;
		else if (nIndex == 1 && m_SpSpell_2_Enabled)
			skillData = m_BattleUnit._unitData._heroSkillData2;
		else
			return;

		if (unitIconSkillOrderList.Any(x => x.m_IconSkill == skillData && x.m_UnitIcon == this))
		{
			unitIconSkillOrderList.RemoveAll(x => x.m_IconSkill == skillData && x.m_UnitIcon == this);
			OnSkillOrderListChange();
		}
		else
		{
			OnClickSkill(skillData);
		}
	}

	/// <summary>
	/// Appends to the end of the shared queue, so later taps get higher numbers. It skips null
	/// data, a dead hero, a skill already queued and any skill ChackCanUseSkill refuses.
	/// </summary>
	public void OnClickSkill(SkillData skillData)
	{
		if (skillData == null)
		{
			return;
		}

		if (m_BattleUnit._unitData._hp <= 0)
		{
			return;
		}

		if (unitIconSkillOrderList.Any(x => x.m_IconSkill == skillData && x.m_UnitIcon == this))
		{
			return;
		}

		if (!ChackCanUseSkill(skillData))
		{
			return;
		}

		//加入順序
		var order = new BattleMain.UnitIconSkill();
		order.m_UnitIcon = this;
		order.m_IconSkill = skillData;
		unitIconSkillOrderList.Add(order);

		OnSkillOrderListChange();
	}

	/// <summary>
	/// Every icon is redrawn because removing one entry shifts the numbers of all entries after it.
	/// </summary>
	public void OnSkillOrderListChange()
	{
		var icon = m_BattleUnit._battleMain._battleMainUI._playerUnitIconList.Values;
		foreach (var i in icon)
		{
			i.UpdateSkillOrderNum();
		}
	}

	/// <summary>
	/// Clears both numbers, then labels each queue entry whose SkillData is one of this unit's
	/// skills with its position plus one. Example: a queue of [this.skill2, other, this.skill1]
	/// shows 1 on skill 2 and 3 on skill 1.
	/// </summary>
	internal void UpdateSkillOrderNum()
	{
		m_Skill_1_OrderNumber.spriteName = null;
		m_Skill_2_OrderNumber.spriteName = null;

		if (unitIconSkillOrderList.Any())
		{
			for (int i = 0; i < unitIconSkillOrderList.Count; i++)
			{
				var skillData = unitIconSkillOrderList[i].m_IconSkill;

				if (skillData == m_BattleUnit._unitData._heroSkillData)
				{
					m_Skill_1_OrderNumber.spriteName = (i + 1).ToString();
				}
				else if (skillData == m_BattleUnit._unitData._heroSkillData2)
				{
					m_Skill_2_OrderNumber.spriteName = (i + 1).ToString();
				}
			}
		}
	}

	/// <summary>
	/// Checks run in order and the first failure returns false. On success the first target from
	/// GetAttackTarget is written into _attackTarget, a side effect the ban-overlay loop also
	/// triggers.
	/// </summary>
	public bool ChackCanUseSkill(SkillData skillData)
	{
		//伤害计算中啥都不能点
		if (m_BattleUnit._battleMain._stateManager.GetCurStateID() != (int)BattleStates.NormalBattle)
		{
			return false;
		}

		//點數量限制
		if (m_BattleUnit._battleMain.m_UnitIconSkillOrderList.Count >= 10)
		{
			return false;
		}

		if (!m_BattleUnit._battleMain._allUnitList.Contains(m_BattleUnit))
		{
			return false;
		}

		if (m_BattleUnit._battleMain._allMonsterUnitList.Count == 0)
		{
			return false;
		}

		if (!m_BattleUnit._battleHero.CanAction())
		{
			return false;
		}

		// 暈眩時無法點擊技能
		if (m_BattleUnit._battleHero.m_BattleBuffs.ContainsKey((byte)_SKILLDATA_.Effect.Dizzy) || m_BattleUnit._battleHero.m_BattleBuffs.ContainsKey((byte)_SKILLDATA_.Effect.Silence) || m_BattleUnit._battleHero.m_BattleBuffs.ContainsKey((byte)_SKILLDATA_.Effect.DisableHeroSkill))
		{
			return false;
		}

		//取得人
		BattleUnit target = m_BattleUnit.GetAttackTarget(skillData).FirstOrDefault();
		if (target == null)
		{
			return false;
		}

		if (!m_BattleUnit._battleMain._allUnitList.Contains(target))
		{
			return false;
		}

		if (skillData.data.eWho == _SKILLDATA_.Who.Enemy && !m_BattleUnit.InAttakRange(target, skillData))
		{
			return false;
		}

		m_BattleUnit._attackTarget = target;
		return true;
	}

	/// <summary>
	/// Does nothing while the cooldown runs, without unit data, at exactly zero HP, or when the
	/// index is past the end of _dbEquipData, where ElementAtOrDefault gives null.
	/// </summary>
	public void OnClick_ChangeEquip(int weaponIndex)
	{
		if (0 < this.m_ChangeTime) return;
		if (m_UnitData == null || m_UnitData._hp == 0)
		{
			return;
		}

		var data = m_UnitData._dbEquipData.ElementAtOrDefault(weaponIndex);
		if (data == null)
		{
			return;
		}
		_nowEquipIdx = weaponIndex;
		m_UnitData.SwitchWeapon(weaponIndex);

		m_ChangeBtnPic.atlas = GData.dataLoadManager.LoadAtlas(data.EquipData.pAtlas);
		m_ChangeBtnPic.spriteName = data.EquipData.GetEquipSpriteName(data.cRank);

		m_BattleUnit._battleHero.m_EquipIndex = weaponIndex;
        m_BattleUnit._unitRender.SetunitEquip(data, true);
		SetChangeEquipAddPassiveBuff(data.EquipData);
		StartCoroutine(m_BattleUnit._unitRender.ShowEquipAbility(weaponIndex));

		StartCoroutine(m_BattleUnit._unitRender.ShowEffect("Data/par/Skill/100061/100061buff", Vector3.zero, 1.0f));

		// The weapon's energy plus the set bonus is added to both skills, for example 3 + 2 gives
		// +5.
		int resultEnergy = m_UnitData._currentDBEquipData.EquipData.iEnergy + m_BattleUnit._unitData.m_HasEquipSetEnergyAdd;
		ChangeEnergy(resultEnergy);
		byte tBuffEffect;
		// When the path is missing, TryGetValue leaves the key at 0; if the unit has that buff
		// effect registered, its timestamp is reset to now.
		BattleMain.tBuffEffectDic.TryGetValue("Data/par/Skill/00/16Disable", out tBuffEffect);
		if (m_BattleUnit.m_BuffEffectIDs.ContainsKey(tBuffEffect))
			m_BattleUnit.m_BuffEffectIDs[tBuffEffect] = Time.time;
		// The cooldown is stored in real seconds; for example, a 6 s cooldown at time scale 2 is 3
		// s, and the countdown below takes 0.5 ÷ scale off each half second of battle time.
		this.m_ChangeTime = data.EquipData.fChangeEquipCD / BattleMain.TimeScale;
		this.StartChangeEquipCDCountDown();
	}

	/// <summary>
	/// Stops any running countdown first, so only one countdown runs at a time.
	/// </summary>
	public void StartChangeEquipCDCountDown()
	{
		if (null != m_CountDown) StopCoroutine(m_CountDown);
		m_CountDown = StartCoroutine(this.CountDownChangeEquipCD());
	}

	/// <summary>
	/// Grays the button while time remains and shows the rounded seconds left, updated every half
	/// second; when it ends, the timer is pinned at zero, the label is cleared and the button turns
	/// white again.
	/// </summary>
	private IEnumerator CountDownChangeEquipCD()
	{
		if (0f < this.m_ChangeTime) this.m_ChangeBtnPic.color = Color.gray;
		else this.m_ChangeBtnPic.color = Color.white;

		while (0f < this.m_ChangeTime)
		{
			this.m_ChangeLabel.text = ((int)Math.Round(this.m_ChangeTime)).ToString();
			yield return new WaitForSeconds(0.5f);
			this.m_ChangeTime -= 0.5f / BattleMain.TimeScale;
		}

		this.m_ChangeTime = 0.0f;
		this.m_ChangeLabel.text = string.Empty;
		this.m_ChangeBtnPic.color = Color.white;
	}

	/// <summary>
	/// Each of the weapon's two passive skills can add up to two buffs, one for each nonzero eBuff
	/// slot: the first slot uses values 1 to 4 and the second uses values 5 to 8, all based on
	/// GetTotalAtk(0). The effect shown lasts as long as the longest buff; with durations 5 and 8
	/// it plays for 8 seconds, and with no positive duration a short effect plays for 1 second.
	/// </summary>
	private void SetChangeEquipAddPassiveBuff(_EQUIPDATA_ xml)
	{
		if (xml == null) return;
		var buff1 = default(BattleBuff);
		var buff2 = default(BattleBuff);
		var buff3 = default(BattleBuff);
		var buff4 = default(BattleBuff);
		var skillData1 = _GAMEDATA_<uint, _SKILLDATA_>.GetData(xml.uPassiveSkill1);
		var skillData2 = _GAMEDATA_<uint, _SKILLDATA_>.GetData(xml.uPassiveSkill2);
		var attack = m_BattleUnit._battleHero.GetTotalAtk(0);
		if (skillData1 != null)
		{
			if (skillData1.eBuff_1 != 0)
			{
				buff1 = new BattleBuff(skillData1.eBuff_1, skillData1.fValue_1, skillData1.fValue_2, skillData1.fValue_3, skillData1.fValue_4, attack, new fVector2(0.0f, 0.0f), m_BattleUnit._battleHero);
			}
			if (skillData1.eBuff_2 != 0)
			{
				buff2 = new BattleBuff(skillData1.eBuff_2, skillData1.fValue_5, skillData1.fValue_6, skillData1.fValue_7, skillData1.fValue_8, attack, new fVector2(0.0f, 0.0f), m_BattleUnit._battleHero);
			}
		}

		if (skillData2 != null)
		{
			if (skillData2.eBuff_1 != 0)
			{
				buff3 = new BattleBuff(skillData2.eBuff_1, skillData2.fValue_1, skillData2.fValue_2, skillData2.fValue_3, skillData2.fValue_4, attack, new fVector2(0.0f, 0.0f), m_BattleUnit._battleHero);
			}
			if (skillData2.eBuff_2 != 0)
			{
				buff4 = new BattleBuff(skillData2.eBuff_2, skillData2.fValue_5, skillData2.fValue_6, skillData2.fValue_7, skillData2.fValue_8, attack, new fVector2(0.0f, 0.0f), m_BattleUnit._battleHero);
			}
		}

		if (buff1 != null)
		{
			m_BattleUnit.AddBuff(buff1, m_BattleUnit);
		}
		if (buff2 != null)
		{
			m_BattleUnit.AddBuff(buff2, m_BattleUnit);
		}
		if (buff3 != null)
		{
			m_BattleUnit.AddBuff(buff3, m_BattleUnit);
		}
		if (buff4 != null)
		{
			m_BattleUnit.AddBuff(buff4, m_BattleUnit);
		}

		if (buff1 != null || buff2 != null || buff3 != null || buff4 != null)
		{
			var continueTime = 0f;
			if (buff1 != null) continueTime = buff1.fContinueTime;
			if (buff2 != null && buff2.fContinueTime > continueTime) continueTime = buff2.fContinueTime;
			if (buff3 != null && buff3.fContinueTime > continueTime) continueTime = buff3.fContinueTime;
			if (buff4 != null && buff4.fContinueTime > continueTime) continueTime = buff4.fContinueTime;
			if (continueTime > 0)
			{
				StartCoroutine(m_BattleUnit._unitRender.ShowEffect("Data/par/Skill/500881/500881atk3", new Vector3(0, -m_BattleUnit.halfHeight, -10), continueTime));
			}
			else
			{
				StartCoroutine(m_BattleUnit._unitRender.ShowEffect("Data/par/Skill/500881/500881atk1", new Vector3(0, -m_BattleUnit.halfHeight, -10), 1.0f));
			}
		}
	}

	/// <summary>
	/// Toggles between weapon 0 and weapon 1; any other index leaves the click without effect.
	/// </summary>
	public void OnClickChangeWeapon(GameObject obj)  // 換武器
	{
		if (_nowEquipIdx == 1)
		{
			OnClick_ChangeEquip(0);
		}
		else if (_nowEquipIdx == 0)
		{
			OnClick_ChangeEquip(1);
		}
	}

	/// <summary>
	/// Restarts the alpha, position and scale tweens, so all three components must be on the
	/// expression sprite.
	/// </summary>
	public void ShowExpression(string stSpriteName)
	{
		if (m_ExpressionSprite == null) return;
		m_ExpressionSprite.SetActive(true);
		m_ExpressionSprite.spriteName = stSpriteName;
		m_ExpressionSprite.MakePixelPerfect();

		m_ExpressionSprite.GetComponent<TweenAlpha>().ResetToPlay();
		m_ExpressionSprite.GetComponent<TweenPosition>().ResetToPlay();
		m_ExpressionSprite.GetComponent<TweenScale>().ResetToPlay();
	}

}
