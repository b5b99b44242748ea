/*
 * Draws one battle unit: its HP bar and side flags, a Spine skeleton dressed with weapon sprites,
 * element particle effects that follow weapon bones, skill range hints, floating damage numbers
 * and an equipment stat comparison. Init must run first, since it stores the UnitData that nearly
 * every other method reads, subscribes to its HP change event, sizes the model and UI, dresses the
 * equipment and sets the attack clip. SetunitEquip picks the weapon sprites and the slot name that
 * SetAttach, SetAtk and SetWeaponEffect reuse later, and SwitchAniState calls SetAttach after each
 * animation change. Update then moves the element effects each frame onto the bones that
 * SetWeaponEffect found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Spine;
using UnityEngine;

/// <summary>
/// Awake and Update call the Battle base versions first, and UnitState is Battle.UnitState.
/// </summary>
public class BattleUnitRender : Battle
{
    public override void Awake()
    {
        base.Awake();
        // Caches the sprite loaded from Data/Equip/00, which SetAttach and CloseOtherEquipAttach
        // place on the wp_01 and wp_01_2 slots when the chosen weapon uses another slot.
        _spriteNullPic = GData.dataLoadManager.SpecialLoadObject<Sprite>("Data/Equip/00");
    }

    public void Init(UnitData data, bool isLeft, float halfHeight)
    {
        // With null data the render stays uninitialised, and every method that reads _unitData
        // depends on an earlier successful Init.
        if (data == null)
            return;
        _unitData = data;
        this.isLeft = isLeft;
        this.halfHeight = halfHeight;
        // A second Init with the same UnitData adds a second handler, so each HP change would then
        // spawn two numbers.
        _unitData.HpChangeEvent += HpEventChangeEvent;
        InitSize();
        SetUI(data, isLeft);
        // SetunitEquip runs before SetAtk so that _changeSlotName is set when SetAtk picks at1,
        // at2 or at3.
        SetunitEquip(data._currentDBEquipData);
        // Sets the attack clip name with looping off and records its length in
        // m_AtkAnimationEndTime.
        SetAtk(false);
    }

    public override void Update()
    {
        base.Update();
        // Effects are moved only while the current equipment has a non-zero element, which is the
        // same condition under which SetunitEquip creates them.
        if (_unitData._dbEquipData != null && _unitData._dbEquipData.Length != 0 && _unitData._currentDBEquipData.cElement != 0)
        {
            if (_weaponBone_1 != null)
            {
                // The fore and back effects share one bone and differ only by the z offset of -1
                // or +1 given at creation, which UpdateEffectObjectTransform keeps.
                UpdateEffectObjectTransform(_weaponBone_1, _weaponForeEffect01Object);
                UpdateEffectObjectTransform(_weaponBone_1, _weaponBackEffect01Object);
            }

            if (_weaponBone_2 != null)
            {
                UpdateEffectObjectTransform(_weaponBone_2, _weaponForeEffect02Object);
                UpdateEffectObjectTransform(_weaponBone_2, _weaponBackEffect02Object);
            }
        }
    }

    public void SetUI(UnitData data, bool isLeft)
    {
        // The left side gets the LeftHpBar and target_our sprite names, and the right side gets
        // RightHpBar and target_enemy.
        _spriteHp.spriteName = !isLeft ? "RightHpBar" : "LeftHpBar";
        _targetFlag.spriteName = !isLeft ? "target_enemy" : "target_our";
        SetHP(data._hp, data._maxHp);
        // The friend flag shows only for a left-side hero whose playerID differs from the
        // logged-in player's ID.
        _friendFlag.SetActive(!data.IsMonster && data._dbHeroData != null &&
                              data._dbHeroData.playerID != GData.PlayerParams.m_lLoginID && isLeft);
        // Monsters take the profession icon from their attr here, while heroes take it from the
        // equipment element in SetunitEquip.
        if (data.IsMonster)
            _spriteProfessionIcon.spriteName = GetProfessionName(data._monsterData.attr);
    }

    private void InitSize()
    {
        float modelHeight = _unitData._modelHeight;
        float modelScale = _unitData._modelScale;
        // Half the scaled model height sets the vertical offsets, for example height 200 and scale
        // 0.5 put the skeleton at y -50, the shadow and skill range parents at y -50 with z 4, and
        // the title box at 50 + 15 = 65.
        _objUnitSkeletonAnimationPos = new Vector3(0.0f, (float)-((double)modelHeight * (double)modelScale / 2.0), 0.0f);
        _unitData._objUnitSkeletonAnimation.transform.localScale = new Vector3(_unitData._modelScale,
            _unitData._modelScale, 1f);
        _unitData._objUnitSkeletonAnimation.transform.localPosition = _objUnitSkeletonAnimationPos;
        _spriteShadow.transform.parent.localPosition = new Vector3(0.0f,
            (float)-((double)modelHeight * (double)modelScale / 2.0), 4f);
        // Shadow scale grows with model size and scale, for example size 30 and scale 1 give 30 *
        // 2 / 0.3 / 312 * 1 = 200 / 312, about 0.641 on x and y.
        var num = _unitData._modelSize * 2 / 0.3f / 312f * _unitData._modelScale;
        _spriteShadow.transform.localScale = new Vector3(num, num, 1f);
        _spriteSkillRange.transform.parent.localPosition = new Vector3(0.0f,
            (float)-((double)modelHeight * (double)modelScale / 2.0), 4f);
        m_SkillHintCircleSelf.GetComponent<UISpriteAnimation>().bReSize = false;
        m_SkillHintCircleEnemy.GetComponent<UISpriteAnimation>().bReSize = false;
        _unitTitleBox.transform.localPosition = new Vector3(0.0f, (float)((double)modelHeight * (double)modelScale / 2.0) + 15f, -1f);
    }

    public void SetHP(int hp, int maxHp)
    {
        // The int hp is divided as float, so 750 of 1000 fills 0.75, and a maxHp of 0 gives
        // infinity or NaN rather than an exception.
        _spriteHp.fillAmount = hp / (float)maxHp;
        _labelHpValue.text = hp.ToString();
    }

    public void CreateDamageShow(bool isCrit, int damage, byte cPrevailType)
    {
        // Without an anchor assigned, no number is shown.
        if (_damageShow == null)
            return;
        // Each call creates a separate HitObj under _damageShow at the anchor's world position, so
        // overlapping hits each get their own number.
        HitObj dynamicComponent = GData.dataLoadManager.LoadUI<HitObj>("THSGUIEx/BattleWnd/HitObj", true);
        if (dynamicComponent == null) return;
        dynamicComponent.transform.SetParent(_damageShow);
        dynamicComponent.transform.position = _damageShow.transform.position;
        dynamicComponent.SetHitObj(isCrit, damage, cPrevailType, this.isLeft);
    }

    public void HideSkillHint(BattleUnit self)
    {
        m_SkillHintObj.SetActive(false);
        // Removes the target circle clone that ShowSkillHint created for a skill.
        Destroy(m_TarSkillHintCircle);
        BattleMain._instance.m_MonsterSkillDisplayAttacker.Remove(self);
        // BattleMain's shared attacker list keeps the danger markers on while any attacker
        // remains, and every player unit's marker is cleared only once the last attacker hides its
        // hint.
        if (BattleMain._instance.m_MonsterSkillDisplayAttacker.Count <= 0)
            foreach (BattleUnit allPlayerUnit in BattleMain._instance._allPlayerUnitList)
                allPlayerUnit._unitRender.m_Danger.SetActive(false);
    }

    public void ShowSkillHint(_SKILLDATA_.EffectRange range, BattleUnit targetUnit, Vector3 tarPos, int skillRange, bool isNormal = false)
    {
        m_SkillHintObj.SetActive(true);
        // Rotation is reset and all three hint pieces are hidden, so only the piece chosen by the
        // branch below becomes visible.
        m_SkillHintObj.transform.localEulerAngles = Vector3.zero;
        m_SkillHintPic.SetActive(false);
        m_SkillHintCircleSelf.SetActive(false);
        m_SkillHintCircleEnemy.SetActive(false);
        // Only the map image's z is used, to place the circles at map z minus 1.
        var position = BattleMain._instance._battleMap.m_MapImage1.transform.position;
        switch (range)
        {
            case _SKILLDATA_.EffectRange.Single:
                m_SkillHintObj.SetActive(false);
                return;
            case _SKILLDATA_.EffectRange.Line:
                // The line length comes from the skill range, for example range 10 gives 10 * 3 *
                // 1.43 = 42.9, which Convert.ToInt32 rounds to a height of 43.
                var width = skillRange * 3f * 1.43f;
                m_SkillHintPic.SetActive(true);
                m_SkillHintPic.spriteName = !isLeft ? "range_enemy" : "range_our";
                m_SkillHintPic.height = Convert.ToInt32(width);
                var dx = tarPos.x - base.transform.position.x;
                var dy = tarPos.y - base.transform.position.y;
                // Atan2 gives the direction to the target in radians, and the Euler angles below
                // turn it into degrees, for example dx 0 and dy 100 give pi/2, which is 90
                // degrees.
                var angle = Math.Atan2(dy, dx);
                // When the target is to the left, the whole hint is mirrored on x and the picture
                // is turned 180 degrees about y, for example dx -100 and dy 0 give a 180 degree z
                // angle.
                if (base.transform.position.x > tarPos.x)
                {
                    m_SkillHintObj.transform.localScale = new Vector3(-1f, 1f, 1f);
                    m_SkillHintPic.transform.localEulerAngles =
                        new Vector3(0.0f, 180f, (float) (angle / Math.PI * 180.0));
                }
                else
                {
                    m_SkillHintObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    m_SkillHintPic.transform.localEulerAngles =
                        new Vector3(0.0f, 0.0f, (float) (angle / Math.PI * 180.0));
                }

                m_SkillHintPic.width = 1280;
                return;
            case _SKILLDATA_.EffectRange.Circle:
                // targetUnit is read only in this branch, while the Line branch uses tarPos.
                var unitRender = targetUnit._unitRender;
                // Left units use the self circle and right units the enemy circle, placed
                // halfHeight below the caster's position at scale 0.6.
                var gameObject = !isLeft ? m_SkillHintCircleEnemy : m_SkillHintCircleSelf;
                gameObject.transform.position = new Vector3(base.transform.position.x,
                    base.transform.position.y - halfHeight, position.z - 1f);
                gameObject.SetActive(true);
                gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                // Normal attacks show only the caster circle, and skills also clone a circle under
                // the target, which HideSkillHint destroys.
                if (isNormal) return;
                m_TarSkillHintCircle = Instantiate(gameObject);
                m_TarSkillHintCircle.transform.parent = gameObject.transform.parent;
                m_TarSkillHintCircle.transform.position = new Vector3(unitRender.transform.position.x,
                    unitRender.transform.position.y - unitRender.halfHeight, position.z - 1f);
                m_TarSkillHintCircle.SetActive(true);
                // Ranges up to 128 keep the 0.6 scale copied from the original, and larger ranges
                // scale in proportion, for example 256 gives 256 / 128 * 0.6 = 1.2.
                if (skillRange <= 128) return;
                var circleScale = skillRange / 128f * 0.6f;
                m_TarSkillHintCircle.transform.localScale = new Vector3(circleScale, circleScale, 1f);
                return;
            default:
                return;
        }
    }

    public void ShowDangerAlpha(float time, float alpha)
    {
        // The danger marker and its countdown label fade together to the same alpha over the same
        // time.
        TweenAlpha.Begin(m_Danger, time, alpha);
        TweenAlpha.Begin(m_DangerReciprocal.gameObject, time, alpha);
    }


    /// <summary>
    /// The four attack damage types are shown negated, so a NORMAL_ATTACK of 120 appears as -120,
    /// while other types pass the value through unchanged.
    /// </summary>
    private void HpEventChangeEvent(int damage, UnitData.DamageType damageType, bool isCrit = false, bool isCasting = false, byte cPrevailType = 0)
    {
        int num = damage;
        switch (damageType)
        {
            case UnitData.DamageType.NORMAL_ATTACK:
            case UnitData.DamageType.HERO_SKILL:
            case UnitData.DamageType.HERO_SKILL_2:
            case UnitData.DamageType.EQUIP_SKILL:
                // The hit animation plays only when NotInterruptAtk returns false.
                if (!NotInterruptAtk(damageType, damage, isCasting))
                    SwitchAniState(UnitState.BE_HIT);
                num = -num;
                break;
        }
        CreateDamageShow(isCrit, num, cPrevailType);
        // A zero value still spawns a number but leaves the bar alone.
        if (damage == 0)
            return;
        // The bar reads the current _hp and _maxHp from UnitData instead of applying the damage
        // itself.
        SetHP(_unitData._hp, _unitData._maxHp);
        // Only in PVP does BattleMain's battle UI also refresh through UpBattleUnitAllHP.
        if (!(BattleMain._instance != null) || !BattleMain._instance.IsOpenPVP)
            return;
        BattleMain._instance._battleMainUI.UpBattleUnitAllHP();
    }

    public bool NotInterruptAtk(UnitData.DamageType damageType, int damage, bool isCasting = false)
    {
        switch (damageType)
        {
            case UnitData.DamageType.NORMAL_ATTACK:
            case UnitData.DamageType.HERO_SKILL:
            case UnitData.DamageType.HERO_SKILL_2:
            case UnitData.DamageType.EQUIP_SKILL:
                // Interruption is allowed only for positive damage while the unit is neither
                // chasing a target nor casting, for example an idle hero hit for 50 whose
                // equipment lacks cNotInterruptAtk returns false and plays BE_HIT.
                if (damage > 0 && _currentUnitAnimationState != UnitState.HAVE_TARGET &&
                    _currentUnitAnimationState != UnitState.CAST && !isCasting)
                {
                    // Heroes read the flag from their current equipment and monsters from their
                    // monster data, and either flag keeps the current animation running.
                    var heroNoInterrupt = !_unitData.IsMonster && _unitData._currentDBEquipData != null &&
                               _unitData._currentDBEquipData.EquipData.cNotInterruptAtk;
                    var monsterNoInterrupt = _unitData.IsMonster && _unitData._monsterData != null &&
                                _unitData._monsterData.cNotInterruptAtk;
                    if (!heroNoInterrupt && !monsterNoInterrupt)
                        return false;
                }

                return true;
            default:
                // All other damage types never interrupt.
                return true;
        }
    }

    internal IEnumerator ShowEffect(string path, Vector3 pos, float duration)
    {
        // The loaded asset serves only as the template for the copy made below.
        var effectObj = GData.dataLoadManager.LoadObject(path);
        if (effectObj == null)
        {
            Destroy(effectObj);
            yield break;
        }
        // Only the instance is parented, layered and destroyed later, and the loaded asset is left
        // untouched.
        effectObj = Instantiate(effectObj);
        NGUITools.SetLayer(effectObj, LayerMask.NameToLayer("Main"));
        effectObj.SetActive(true);
        effectObj.transform.parent = m_InfoTransform;
        effectObj.transform.localPosition = pos;
        // The instance is registered with RenderQueueController before the wait begins.
        RenderQueueController.AddRenderQueueController(effectObj);
        yield return new WaitForSeconds(duration);
        // The copy can already be gone if m_InfoTransform's hierarchy was destroyed during the
        // wait, and Unity's null check treats destroyed objects as null.
        if (effectObj != null)
            Destroy(effectObj);
    }

    public void HideUnitEquip()
    {
        // Destroys the element effects and resets every weapon slot to the default sprite.
        ClearElementEffect();
        CloseAllEquipAttach();
    }

    public void SetunitEquip(DB_EQUIP_DATA dbEquipData, bool stopAni = false)
    {
        if (stopAni)
            SwitchAniState(UnitState.IDLE);
        // Old effects are destroyed and bones cleared before new ones are made, so Update never
        // moves effects left over from the previous gear.
        ClearElementEffect();
        if (!_unitData.IsMonster)
            _spriteProfessionIcon.spriteName = GetProfessionName(dbEquipData.cElement);
        _dbEquipData = dbEquipData;
        // Both sprites are cleared first, so if the equipment ID is not found SetAttach does
        // nothing afterwards, because it needs _spriteChangeSprite.
        _spriteChangeSprite = null;
        _spriteChangeSprite_1 = null;
        var equipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(_dbEquipData.uEquipID);
        if (equipData == null) return;
        var pPics = equipData.pPics;
        var heroData = _unitData._dbHeroData.HeroData;
        var str = string.Empty;
        CloseAllEquipAttach();
        // The folder comes from the hero's profession, and any profession outside these six cases
        // leaves str empty.
        switch (heroData.eProfessionType)
        {
            case _HERODATA_.ProfessionType.Saber:
                str = "Data/Equip/1_Saber/" + pPics;
                break;
            case _HERODATA_.ProfessionType.Rider:
                str = "Data/Equip/2_Rider/" + pPics;
                break;
            case _HERODATA_.ProfessionType.Caster:
                str = "Data/Equip/3_Caster/" + pPics;
                break;
            case _HERODATA_.ProfessionType.Priest:
                str = "Data/Equip/4_Priest/" + pPics;
                break;
            case _HERODATA_.ProfessionType.Pope:
                str = "Data/Equip/5_Pope/" + pPics;
                break;
            case _HERODATA_.ProfessionType.Archer:
                str = "Data/Equip/6_Archer/" + pPics;
                break;
        }
        var path = str;
        // Sealable gear first tries a rank variant, for example Saber pPics 12 at rank 5 tries
        // Data/Equip/1_Saber/12_C, then Data/Equip/1_Saber/12, then the fixed Rider sprite.
        if (equipData.cCanSeal)
        {
            if (_dbEquipData.cRank == 4)
                path += "_B";
            if (_dbEquipData.cRank == 5)
                path += "_C";
        }
        var sprite = GData.dataLoadManager.SpecialLoadObject<Sprite>(path);
        if (sprite == null)
            sprite = GData.dataLoadManager.SpecialLoadObject<Sprite>(str);
        if (sprite == null)
        {
            // str is reassigned here, so the second sprite path below is also built from this
            // fallback.
            str = "Data/Equip/2_Rider/3";
            sprite = GData.dataLoadManager.SpecialLoadObject<Sprite>(str);
        }

        var path2 = string.Empty;
        // Growth formulas 3, 4 and 7 have a second sprite named str plus _2, for example
        // Data/Equip/1_Saber/12_2, and every other formula leaves path2 empty.
        switch (equipData.cGrowUpFormula)
        {
            case 3:
            case 4:
            case 7:
                path2 = str + "_2";
                break;
        }

        var path3 = path2;
        // Sealable gear adds the same rank suffix after _2, for example 12_2_C at rank 5.
        if (equipData.cCanSeal)
            switch (equipData.cGrowUpFormula)
            {
                case 3:
                case 4:
                case 7:
                    if (_dbEquipData.cRank == 4)
                        path3 += "_B";
                    if (_dbEquipData.cRank == 5)
                        path3 += "_C";
                    break;
            }

        _spriteChangeSprite_1 = GData.dataLoadManager.SpecialLoadObject<Sprite>(path3);
        if (_spriteChangeSprite_1 == null)
            _spriteChangeSprite_1 = GData.dataLoadManager.SpecialLoadObject<Sprite>(path2);
        // When neither path yields a sprite, the fixed Rider 3_2 sprite is used in its place.
        if (_spriteChangeSprite_1 == null)
        {
            path2 = "Data/Equip/2_Rider/3_2";
            _spriteChangeSprite_1 = GData.dataLoadManager.SpecialLoadObject<Sprite>(path2);
        }

        var component = _unitData._objUnitSkeletonAnimation.GetComponent<SkeletonRenderer>();
        var empty2 = string.Empty;
        // Gear exclusive to this hero uses wp_01, formulas 2, 4, 6, 8, 10 and 12 use wp_03, and
        // the rest use wp_02, which in turn makes SetAtk pick at1, at3 or at2.
        empty2 = equipData.uExclusiveHero != _unitData._dbHeroData.heroID
            ? (equipData.cGrowUpFormula == 2 || equipData.cGrowUpFormula == 4 || equipData.cGrowUpFormula == 12 ||
               equipData.cGrowUpFormula == 10 || equipData.cGrowUpFormula == 6 || equipData.cGrowUpFormula == 8
                ? "wp_03"
                : "wp_02")
            : "wp_01";
        _changeSlotName = empty2;
        _spriteChangeSprite = sprite;
        // CloseAllEquipAttach has already reset every wp slot, so only the chosen slot shows the
        // new sprite.
        component.skeleton.AttachUnitySprite(_changeSlotName, _spriteChangeSprite);
        // haveViceEquip is recomputed here for the new gear; SetAttach recomputes it as well.
        haveViceEquip = false;
        // A vice slot exists only when the skeleton has a slot named after the chosen slot plus
        // _2, and vice effects are created only then.
        if (component.skeleton.FindSlot(_changeSlotName + "_2") != null)
        {
            haveViceEquip = true;
            component.skeleton.AttachUnitySprite(_changeSlotName + "_2", _spriteChangeSprite_1);
        }

        // Element effects are built only for a non-zero element, and an element outside the five
        // cases leaves the folder at its base path.
        if (_dbEquipData != null && _dbEquipData.cElement != 0)
        {
            var gameObject = "Data/par/Sys_effect/Equip/";
            switch ((DB_EQUIP_DATA.ELEMENT_TYPE) _dbEquipData.cElement)
            {
                case DB_EQUIP_DATA.ELEMENT_TYPE.FIRE:
                    gameObject += "Fire/";
                    break;
                case DB_EQUIP_DATA.ELEMENT_TYPE.ELECTRICAL:
                    gameObject += "Electrical/";
                    break;
                case DB_EQUIP_DATA.ELEMENT_TYPE.WATER:
                    gameObject += "Water/";
                    break;
                case DB_EQUIP_DATA.ELEMENT_TYPE.LIGHT:
                    gameObject += "Light/";
                    break;
                case DB_EQUIP_DATA.ELEMENT_TYPE.DARK:
                    gameObject += "Dark/";
                    break;
            }

            // The effect index is 1 for rank 4, 2 for rank 5 and 0 otherwise, so rank 5 reads the
            // third entry of stMainEffects and stViceEffects.
            var num = 0;
            if (_dbEquipData != null)
                switch (_dbEquipData.cRank)
                {
                    case 4:
                        num = 1;
                        break;
                    case 5:
                        num = 2;
                        break;
                }

            // A fire rank 4 item with stMainEffects[1] of x loads
            // Data/par/Sys_effect/Equip/Fire/xf in front at z -1 and xb behind at z +1.
            _weaponForeEffect01Object = GData.CreateEffectObject(gameObject + equipData.stMainEffects[num] + "f", transform,
                0f, new Vector3(0.0f, 0.0f, -1f), null, null, "Main");
            _weaponBackEffect01Object = GData.CreateEffectObject(gameObject + equipData.stMainEffects[num] + "b", transform,
                0f, new Vector3(0.0f, 0.0f, 1f), null, null, "Main");
            if (haveViceEquip)
            {
                _weaponForeEffect02Object = GData.CreateEffectObject(gameObject + equipData.stViceEffects[num] + "f",
                    transform, 0f, new Vector3(0.0f, 0.0f, -1f), null, null, "Main");
                _weaponBackEffect02Object = GData.CreateEffectObject(gameObject + equipData.stViceEffects[num] + "b",
                    transform, 0f, new Vector3(0.0f, 0.0f, 1f), null, null, "Main");
            }

            // For equipment ID 114, every particle child of the main effects is turned 180 degrees
            // about z and moved to (6.5, 6.5) while keeping its own z.
            if (equipData.id == 114U)
            {
                var componentsInChildren =
                    _weaponForeEffect01Object.GetComponentsInChildren<ParticleSystem>();
                foreach (var particleSystem in componentsInChildren)
                {
                    var z = particleSystem.transform.localPosition.z;
                    particleSystem.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
                    particleSystem.transform.localPosition = new Vector3(6.5f, 6.5f, z);
                }

                componentsInChildren =
                    _weaponBackEffect01Object.GetComponentsInChildren<ParticleSystem>();
                foreach (var particleSystem2 in componentsInChildren)
                {
                    var z2 = particleSystem2.transform.localPosition.z;
                    particleSystem2.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
                    particleSystem2.transform.localPosition = new Vector3(6.5f, 6.5f, z2);
                }
            }

            // This runs after haveViceEquip and _changeSlotName are set, because the bone lookup
            // reads both.
            SetWeaponEffect();
        }
    }

    private void SetWeaponEffect()
    {
        // Equipment 112 always uses bone3, and any other gear keeps an already found bone or looks
        // up the bone named like the slot.
        if (_dbEquipData != null && _dbEquipData.EquipData.id == 112U)
            _weaponBone_1 = _unitData._unitSkeletonAnimation.skeleton.FindBone("bone3");
        else if (_weaponBone_1 == null)
            _weaponBone_1 = _unitData._unitSkeletonAnimation.skeleton.FindBone(_changeSlotName);
        // Formula 6 gear whose slot bone is missing falls back to the WP EX bone.
        if (_weaponBone_1 == null && _dbEquipData != null && _dbEquipData.EquipData.cGrowUpFormula == 6)
            _weaponBone_1 = _unitData._unitSkeletonAnimation.skeleton.FindBone("WP EX");
        if (!haveViceEquip)
            return;
        // The vice bone is looked up by the slot name plus _2, falling back to wp_02_2.
        _weaponBone_2 = _unitData._unitSkeletonAnimation.skeleton.FindBone(_changeSlotName + "_2");
        if (_weaponBone_2 == null)
            _weaponBone_2 = _unitData._unitSkeletonAnimation.skeleton.FindBone("wp_02_2");
    }

    private void ClearElementEffect()
    {
        // Clearing both bones makes SetWeaponEffect look them up again for the new gear instead of
        // keeping the cached bone.
        if (_weaponBone_1 != null)
            _weaponBone_1 = null;
        if (_weaponBone_2 != null)
            _weaponBone_2 = null;
        // The destroyed effects stay referenced, but Unity's null check then reports them as null,
        // so UpdateEffectObjectTransform skips them.
        if (_weaponForeEffect01Object != null)
            Destroy(_weaponForeEffect01Object);
        if (_weaponBackEffect01Object != null)
            Destroy(_weaponBackEffect01Object);
        if (_weaponForeEffect02Object != null)
            Destroy(_weaponForeEffect02Object);
        if (_weaponBackEffect02Object != null)
            Destroy(_weaponBackEffect02Object);
    }

    public IEnumerator ShowEquipAbility(int nCurrentIndex)
    {
        // The entry being compared is the other of the first two, so index 0 compares against 1
        // and any other index against 0.
        var nPreviousIndex = nCurrentIndex != 0 ? 0 : 1;
        var dbEquipDatas = _unitData._dbEquipData;
        var component = m_EquipAbilityLabel.GetComponent<TweenPosition>();
        m_EquipAbilityLabel.SetActive(true);
        // Formula 5 gear compares GetMagicBookCureAbility instead of nAttack.
        var nCurrentAttack = dbEquipDatas[nCurrentIndex].EquipData.cGrowUpFormula == 5
            ? dbEquipDatas[nCurrentIndex].GetMagicBookCureAbility()
            : dbEquipDatas[nCurrentIndex].nAttack;
        var nPreviousAttack = dbEquipDatas[nPreviousIndex].EquipData.cGrowUpFormula == 5
            ? dbEquipDatas[nPreviousIndex].GetMagicBookCureAbility()
            : dbEquipDatas[nPreviousIndex].nAttack;
        var nDeltaAttack = nCurrentAttack - nPreviousAttack;
        // Each non-zero difference replays the tween and waits its duration before the next stat,
        // for example attack 150 against 120 shows + 30 in green.
        if (nDeltaAttack != 0)
        {
            m_EquipAbilityLabel.text = _STRINGDATA_.GetString(423U) + (nDeltaAttack > 0 ? " + " : " - ") +
                                       Math.Abs(nDeltaAttack);
            m_EquipAbilityLabel.color = nDeltaAttack > 0
                ? new Color(0.11f, 1f, 0.34f)
                : new Color(1f, 0.0f, 0.16f);
            component.ResetToPlay(true);
            yield return new WaitForSeconds(component.duration);
        }
        // Defense 40 against 55 shows - 15 in red.
        var nDeltaDefense = dbEquipDatas[nCurrentIndex].nDefense - dbEquipDatas[nPreviousIndex].nDefense;
        if (nDeltaDefense != 0)
        {
            m_EquipAbilityLabel.text = _STRINGDATA_.GetString(424U) + (nDeltaDefense > 0 ? " + " : " - ") +
                                       Math.Abs(nDeltaDefense);
            m_EquipAbilityLabel.color = nDeltaDefense > 0
                ? new Color(0.11f, 1f, 0.34f)
                : new Color(1f, 0.0f, 0.16f);
            component.ResetToPlay(true);
            yield return new WaitForSeconds(component.duration);
        }
        // Crit, resist and hurt differences are shown as percentages, each with its own fixed
        // colour whatever the sign.
        var fDeltaCrit = dbEquipDatas[nCurrentIndex].fCrit - dbEquipDatas[nPreviousIndex].fCrit;
        if (fDeltaCrit != 0.0)
        {
            m_EquipAbilityLabel.text = _STRINGDATA_.GetString(495U) + (fDeltaCrit > 0.0 ? " + " : " - ") +
                                       Math.Abs(fDeltaCrit) + "%";
            m_EquipAbilityLabel.color = new Color(1f, 0.86f, 0.11f);
            component.ResetToPlay(true);
            yield return new WaitForSeconds(component.duration);
        }
        var fDeltaResist = dbEquipDatas[nCurrentIndex].fResist - dbEquipDatas[nPreviousIndex].fResist;
        if (fDeltaResist != 0.0)
        {
            m_EquipAbilityLabel.text = _STRINGDATA_.GetString(496U) + (fDeltaResist > 0.0 ? " + " : " - ") +
                                       Math.Abs(fDeltaResist) + "%";
            m_EquipAbilityLabel.color = new Color(0.0f, 0.94f, 1f);
            component.ResetToPlay(true);
            yield return new WaitForSeconds(component.duration);
        }
        var fDeltaHurt = dbEquipDatas[nCurrentIndex].fHurt - dbEquipDatas[nPreviousIndex].fHurt;
        if (fDeltaHurt != 0.0)
        {
            m_EquipAbilityLabel.text = _STRINGDATA_.GetString(497U) + (fDeltaHurt > 0.0 ? " + " : " - ") +
                                       Math.Abs(fDeltaHurt) + "%";
            m_EquipAbilityLabel.color = new Color(0.92f, 0.0f, 1f);
            component.ResetToPlay(true);
            yield return new WaitForSeconds(component.duration);
        }
        // If every difference is zero, the label is switched on and off with no wait in between.
        m_EquipAbilityLabel.SetActive(false);
    }

    protected void CloseAllEquipAttach()
    {
        // The check is on this component's own GameObject.
        if (gameObject == null)
            return;
        var component = _unitData._objUnitSkeletonAnimation.GetComponent<SkeletonRenderer>();
        var defaultCloth = GData.dataLoadManager.SpecialLoadObject<Sprite>("Data/Equip/00");
        // If the default sprite fails to load, every slot keeps its current attachment.
        if (defaultCloth == null)
            return;
        // Loops over wp_01 to wp_03 and their _2 slots, skipping any slot the skeleton lacks.
        for (var i = 1; i <= 3; i++)
        {
            var target = "wp_0" + i;
            var slot = component.skeleton.FindSlot(target);
            if (slot != null)
                component.skeleton.AttachUnitySprite(target, defaultCloth);
            var slot2 = component.skeleton.FindSlot(target + "_2");
            if (slot2 != null)
                component.skeleton.AttachUnitySprite(target + "_2", defaultCloth);
        }
    }

    protected void CloseOtherEquipAttach()
    {
        var component = _unitData._objUnitSkeletonAnimation.GetComponent<SkeletonRenderer>();
        var defaultCloth = GData.dataLoadManager.SpecialLoadObject<Sprite>("Data/Equip/00");
        // wp_01 gets a freshly loaded default sprite, while wp_01_2 gets the sprite cached in
        // Awake from the same path.
        var slot = component.skeleton.FindSlot("wp_01");
        if (slot != null)
            component.skeleton.AttachUnitySprite("wp_01", defaultCloth);
        var slot2 = component.skeleton.FindSlot("wp_01_2");
        if (slot2 != null)
            component.skeleton.AttachUnitySprite("wp_01_2", _spriteNullPic);
    }

    public void SwitchAniState(UnitState unitState, float startClip = 0f,
        float endClip = 0.0f, bool isAttackDisplay = false, bool bUseCastToAttack = false)
    {
        if (_unitData._unitSkeletonAnimation == null)
            return;
        // Units with hp at or below 0 accept only BE_HIT and DEATH.
        if (_unitData._hp <= 0 && unitState != UnitState.BE_HIT && unitState != UnitState.DEATH)
            return;
        var flag = false;
        var text = string.Empty;
        // flag marks a looping clip, while ATTACK, BE_HIT and DEATH play once, and ATTACK takes
        // its clip from SetAtk.
        switch (unitState)
        {
            case UnitState.IDLE:
                flag = true;
                text = "fp";
                break;
            case UnitState.HAVE_TARGET:
                flag = true;
                text = "wk";
                break;
            case UnitState.ATTACK:
                text = SetAtk(false);
                break;
            case UnitState.BE_HIT:
                flag = false;
                text = "dg";
                break;
            case UnitState.CAST:
                flag = true;
                text = "mu";
                break;
            case UnitState.DEATH:
                flag = false;
                text = "dg";
                break;
            default:
                flag = true;
                text = "fp";
                break;
        }

        // A looping state that is already current is not restarted, while one-shot states restart
        // on every call.
        if (flag && _currentUnitAnimationState == unitState)
            return;
        var state = _unitData._unitSkeletonAnimation.state;
        // All tracks are cleared, then BE_HIT plays on track 1 and every other state on track 0.
        state.ClearTracks();
        byte b = 0;
        if (unitState == UnitState.BE_HIT)
            b = 1;
        var trackEntry = state.SetAnimation(b, text, flag);
        // startClip and endClip count frames at 30 per second, so 15 gives a start of 0.5 s and 45
        // an end of 1.5 s.
        if (startClip != 0.0)
            trackEntry.Time = startClip / 30f;
        if (endClip != 0.0)
            trackEntry.EndTime = endClip / 30f;
        // One-shot clips other than death queue a looping idle behind them unless the caller
        // drives the follow-up itself through isAttackDisplay.
        if (!flag && !isAttackDisplay && unitState != UnitState.DEATH)
            state.AddAnimation(b, "fp", true, 0f);
        // A cast used as an attack queues looping fp with a delay argument of 1 instead of 0.
        if (unitState == UnitState.CAST && bUseCastToAttack)
            state.AddAnimation(b, "fp", true, 1f);
        // The state is recorded before SetAttach, so NotInterruptAtk and later calls see the new
        // state.
        _currentUnitAnimationState = unitState;
        // Each animation change reapplies the weapon sprites, the vice flag and the effect bones.
        SetAttach();
        SetHeroDedicatedWeaponShow(text);
    }

    public string SetAtk(bool bLoop = true)
    {
        // This stays 0 when there is no skeleton or the clip is missing, and otherwise holds the
        // clip duration in seconds.
        m_AtkAnimationEndTime = 0f;
        var unitSkeletonAnimation = _unitData._unitSkeletonAnimation;
        if (unitSkeletonAnimation == null)
            return "at1";
        unitSkeletonAnimation.loop = bLoop;
        var text = "at1";
        // The clip follows the slot chosen in SetunitEquip: wp_02 gives at2, wp_03 gives at3, and
        // anything else gives at1.
        if (_changeSlotName == "wp_02")
            text = "at2";
        else if (_changeSlotName == "wp_03") text = "at3";
        SetHeroDedicatedWeaponShow(text);
        unitSkeletonAnimation.AnimationName = text;
        SetTimeScale(BattleMain.TimeScale);
        var data = _unitData._unitSkeletonAnimation.state.Data;
        var animation = data.skeletonData.FindAnimation(text);
        if (animation != null) m_AtkAnimationEndTime = animation.Duration;
        return text;
    }

    public void SetCast()
    {
        SwitchAniState(UnitState.CAST);
    }

    public void SetDeath()
    {
        m_InfoTransform.SetActive(false);
        SwitchAniState(UnitState.DEATH);
    }

    public void SetAttach()
    {
        // Nothing is reattached until SetunitEquip has found a main sprite.
        if (_unitData._objUnitSkeletonAnimation != null && _spriteChangeSprite != null)
        {
            SetTimeScale(BattleMain.TimeScale);
            var component = _unitData._objUnitSkeletonAnimation.GetComponent<SkeletonRenderer>();
            // When the chosen slot is not wp_01, wp_01 gets the cached Data/Equip/00 sprite.
            if (_changeSlotName != "wp_01")
                component.skeleton.AttachUnitySprite("wp_01",
                    _spriteNullPic);
            component.skeleton.AttachUnitySprite(_changeSlotName,
                _spriteChangeSprite);
            haveViceEquip = false;
            if (component.skeleton.FindSlot(_changeSlotName + "_2") != null)
            {
                haveViceEquip = true;
                component.skeleton.AttachUnitySprite(_changeSlotName + "_2",
                    _spriteChangeSprite_1);
            }

            SetWeaponEffect();
        }
    }

    public void SetTimeScale(float timeScale = 1f)
    {
        // A time scale of exactly 0 is never overwritten, so a frozen skeleton stays frozen, for
        // example SetTimeScale(2) leaves it at 0.
        if (_unitData._unitSkeletonAnimation.timeScale == 0.0)
            return;
        _unitData._unitSkeletonAnimation.timeScale = timeScale;
    }

    private void UpdateEffectObjectTransform(Bone bone, GameObject effectObject)
    {
        if (effectObject != null)
        {
            // _directionX mirrors both x and rotation, for example a bone at WorldX 20, WorldY 100
            // and rotation 30 with direction -1 gives (-20, 40, z) and -30 degrees.
            effectObject.transform.localPosition = new Vector3(_directionX * bone.WorldX, bone.WorldY - 60f,
                effectObject.transform.localPosition.z);
            effectObject.transform.localRotation =
                Quaternion.Euler(new Vector3(0.0f, 0.0f, bone.WorldRotation * _directionX));
        }
    }

    private void SetHeroDedicatedWeaponShow(string aniName)
    {
        // Acts only for gear exclusive to this hero while the clip is at1, putting the default
        // sprite on wp_03.
        if (_dbEquipData.EquipData == null || _dbEquipData.EquipData.uExclusiveHero != _unitData._dbHeroData.heroID ||
            !(aniName == "at1"))
            return;
        var component = _unitData._objUnitSkeletonAnimation.GetComponent<SkeletonRenderer>();
        var defaultCloth = GData.dataLoadManager.SpecialLoadObject<Sprite>("Data/Equip/00");
        var slot = component.skeleton.FindSlot("wp_03");
        if (slot != null)
            component.skeleton.AttachUnitySprite("wp_03", defaultCloth);
    }

    private bool CheckTutorialMobSkillDisplay()
    {
        // True only while the tutorial window exists, in group 1, at an ID of 5 or below.
        return TutorialWnd.g_Instance != null &&
               TutorialWnd.g_Instance.TutorialXML.uGroupID == 1U && TutorialWnd.g_Instance.TutorialXML.id <= 5U;
    }

    public bool CheckTutorialDangerWarn()
    {
        // Additionally needs m_MobSkillDisplay to be false.
        return CheckTutorialMobSkillDisplay() && !TutorialWnd.g_Instance.m_MobSkillDisplay;
    }

    private string GetProfessionName(int attr)
    {
        // Used for both monster attr and equipment element: 1 maps to attr3, 2 to attr2, 3 to
        // attr5, 4 to attr1, 5 to attr4, and any other value to attr0.
        switch (attr)
        {
            case 1:
                return "attr3";
            case 2:
                return "attr2";
            case 3:
                return "attr5";
            case 4:
                return "attr1";
            case 5:
                return "attr4";
            default:
                return "attr0";
        }
    }

    /// <summary>
    /// Length in seconds of the current attack clip as set by SetAtk, or 0 when unknown.
    /// </summary>
    public float m_AtkAnimationEndTime;
    /// <summary>
    /// Last state set by SwitchAniState, read to skip restarting loops and by NotInterruptAtk.
    /// </summary>
    public Battle.UnitState _currentUnitAnimationState;
    /// <summary>
    /// Equipment last passed to SetunitEquip, separate from the _unitData._dbEquipData array that
    /// Update and ShowEquipAbility read.
    /// </summary>
    private DB_EQUIP_DATA _dbEquipData;
    /// <summary>
    /// Bones that the element effects follow in Update, where null leaves the matching effects
    /// where they are.
    /// </summary>
    private Bone _weaponBone_1;
    private Bone _weaponBone_2;
    private GameObject _weaponBackEffect01Object;
    private GameObject _weaponForeEffect01Object;
    private GameObject _weaponBackEffect02Object;
    private GameObject _weaponForeEffect02Object;
    /// <summary>
    /// Multiplies bone x and rotation in UpdateEffectObjectTransform.
    /// </summary>
    public int _directionX = 1;
    public UnitData _unitData;
    public GameObject _unitTitleBox;
    public Transform m_InfoTransform;
    public UISprite _spriteHp;
    public UISprite _spriteProfessionIcon;
    public UISprite _spriteBandAidSprite;
    public UISprite _spriteExpressionIcon;
    public UISprite _spriteShadow;
    public UISprite _spriteSkillRange;
    /// <summary>
    /// Main weapon sprite, and while it is null SetAttach does nothing.
    /// </summary>
    public Sprite _spriteChangeSprite;
    /// <summary>
    /// Sprite for the chosen slot's _2 vice slot.
    /// </summary>
    public Sprite _spriteChangeSprite_1;
    public Sprite _spriteNullPic;
    public UILabel _labelHpValue;
    public UILabel _labelName;
    public UIGrid _buffObjGrid;
    public Transform _damageShow;
    public UILabel m_EquipAbilityLabel;
    /// <summary>
    /// Slot chosen by SetunitEquip, which also decides the attack clip and the bone lookups.
    /// </summary>
    public string _changeSlotName;
    public Vector3 _objUnitSkeletonAnimationPos = Vector3.zero;
    public GameObject m_SkillHintObj;
    public UISprite m_SkillHintPic;
    public GameObject m_SkillHintCircleSelf;
    public GameObject m_SkillHintCircleEnemy;
    /// <summary>
    /// Clone under the target created by ShowSkillHint and destroyed by HideSkillHint.
    /// </summary>
    public GameObject m_TarSkillHintCircle;
    public UISprite _skillDisplay;
    public GameObject _friendFlag;
    public UISprite _targetFlag;
    public GameObject m_Danger;
    public UILabel m_DangerReciprocal;
    public IEnumerator m_DangerWarnCoroutine;
    /// <summary>
    /// Side set in Init, which picks the sprite names, the hint circle and the direction of damage
    /// numbers.
    /// </summary>
    private bool isLeft;
    /// <summary>
    /// Distance below the transform position at which the hint circles are placed.
    /// </summary>
    private float halfHeight;
    /// <summary>
    /// True when the skeleton has a _2 slot for the chosen slot, which controls the vice sprite,
    /// the vice effects and the vice bone.
    /// </summary>
    private bool haveViceEquip;
}
