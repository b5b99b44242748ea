/*
 * Shows a hero's Spine skeleton under this object, dresses its weapon slots with equipment sprites
 * and keeps elemental weapon effects attached to weapon bones. AddHeroSDObj or UpdateEquipPic
 * stores the hero row, the static equip row and the per-item equip record. ChangeEquip then loads
 * the sprites, picks the weapon slot, spawns element effects and finds the bones they follow. The
 * state setters pick an animation and call SetAttach, which re-applies the stored sprites, and
 * Update copies the stored bones' positions and rotations into the effect objects each frame. The
 * chosen slot name is shared state, and it also decides which attack animation SetAtk plays.
 */
using System.Linq;

using TELRELIN;

using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;

using Spine;
using Spine.Unity;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeroEquipAttach : MonoBehaviour {
	/// <summary>
	/// Animation states. ChangeState maps each one to a setter below, and m_NowState records the
	/// last one applied.
	/// </summary>
	public enum HeroState : byte
	{
		Stay = 0,
		Move = 1,
		Atk = 2,
		Hurt = 3,
		Cast = 4,
	}
	
	[HideInInspector]
	public float m_fStateTime;	
	[HideInInspector]
	public HeroState m_NowState = HeroState.Atk;	

	[HideInInspector]
	public HeroState m_NextState = HeroState.Atk;

	/// <summary>
	/// The instantiated skeleton prefab. It is replaced on each Add call, and SetAttach and the
	/// Close*EquipAttach methods expect it to be set.
	/// </summary>
	protected GameObject m_HeroObj;
	protected SkeletonAnimation m_HeroAni;

	/// <summary>
	/// ChangeEquip reads this row's profession to choose the sprite folder and its id to decide
	/// whether the item is exclusive to this hero.
	/// </summary>
	private _HERODATA_ m_NowHeroData;
	/// <summary>
	/// Null means no weapon, and SetAttach then blanks every weapon slot.
	/// </summary>
	private _EQUIPDATA_ m_NowEquipData;
	/// <summary>
	/// The per-item record found by unique id. Its rank adds the _B or _C sprite suffix and selects
	/// the effect index. It may be null.
	/// </summary>
	private DB_EQUIP_DATA m_NowDBEquipData;

	/// <summary>
	/// NONE turns off effect creation in ChangeEquip and bone tracking in Update.
	/// </summary>
	private DB_EQUIP_DATA.ELEMENT_TYPE m_EquipElement;
	/// <summary>
	/// The weapon slot chosen by ChangeEquip. The first sprite goes into this slot and the second
	/// sprite goes into its _2 twin.
	/// </summary>
	private string m_pSlotName;
	
	/// <summary>
	/// Both sprites are kept so that SetAttach can re-apply them after every animation change.
	/// </summary>
	private Sprite m_ChangeSprite;
	private Sprite m_ChangeSprite2;
	/// <summary>
	/// The blank sprite that CloseOtherEquipAttach uses to hide the wp_01 slots.
	/// </summary>
	private Sprite m_nullPic;

	/// <summary>
	/// The bones that the first and second effect pairs follow. They are set only when the item has
	/// an element.
	/// </summary>
	private Bone m_WeaponBone01;
	private GameObject m_WeaponBackEffect01Object;
	private GameObject m_WeaponForeEffect01Object;
	private Bone m_WeaponBone02;	
	private GameObject m_WeaponBackEffect02Object;
	private GameObject m_WeaponForeEffect02Object;

	public SkeletonAnimation HeroSkeletonAni
	{
		get
		{
			return this.m_HeroAni;
		}
	}

	public uint NowHeroId
	{
		get
		{
			// Zero when no hero row is stored, as after AddOnlySDObj or before any Add call.
			return this.m_NowHeroData == null ? 0U : this.m_NowHeroData.id;
		}
	}

	private void Awake()
	{
		this.m_nullPic = GData.dataLoadManager.SpecialLoadObject<Sprite>("Data/Equip/00");
	}

	private void Update()
	{
		// Each frame, both the fore and back effects of each weapon are moved to that weapon's
		// bone, so the effects follow the animated weapon. A null bone leaves its effects where
		// they are.
		if (this.m_EquipElement != DB_EQUIP_DATA.ELEMENT_TYPE.NONE)
        {
			if (this.m_WeaponBone01 != null)
            {
				this.UpdateEffectObjectTransform(this.m_WeaponBone01, this.m_WeaponForeEffect01Object);
				this.UpdateEffectObjectTransform(this.m_WeaponBone01, this.m_WeaponBackEffect01Object);
			}
			if (this.m_WeaponBone02 != null)
            {
				this.UpdateEffectObjectTransform(this.m_WeaponBone02, this.m_WeaponForeEffect02Object);
				this.UpdateEffectObjectTransform(this.m_WeaponBone02, this.m_WeaponBackEffect02Object);
			}
		}
	}

	protected void ChangeState(HeroState aHeroState)
	{
		switch (aHeroState)
		{
		case HeroState.Atk:
			// Attack restarts at normal speed and loops.
			this.SetAtk(1, true);
			break;
		case HeroState.Hurt:
			this.SetHurt(true);
			break;
		case HeroState.Move:
			this.SetMove();
			break;
		case HeroState.Cast:
			this.SetCast();
			break;
		case HeroState.Stay:
			this.SetStay();
			break;
		}
	}

	/// <summary>
	/// Every setter returns early if there is no skeleton. Otherwise it records the state, sets
	/// looping and the animation name, and then re-applies the weapon sprites, because an
	/// animation's attachment keys can replace what a slot shows.
	/// </summary>
	public void SetStay()
	{
		if (this.m_HeroAni == null)
        {
			return;
		}
		this.m_NowState = HeroState.Stay;
		this.m_HeroAni.loop = true;
		this.m_HeroAni.AnimationName = "fp";
		this.SetColor();
		this.SetAttach();
	}

	public void SetAtk(float timeScale, bool bLoop = true)
	{
		if (this.m_HeroAni == null)
        {
			return;
		}
		this.m_NowState = HeroState.Atk;
		this.m_HeroAni.loop = bLoop;
		// The attack clip follows the slot chosen by ChangeEquip: wp_02 plays at2, wp_03 plays
		// at3, and any other slot plays at1.
		if (m_pSlotName == "wp_02")
			this.m_HeroAni.AnimationName = "at2";
		else if (m_pSlotName == "wp_03")
			this.m_HeroAni.AnimationName = "at3";
		else
			this.m_HeroAni.AnimationName = "at1";
		// timeScale stays on the skeleton. The other setters leave it unchanged, so later
		// animations keep this speed.
		this.m_HeroAni.timeScale = timeScale; 
		this.SetColor();
		this.SetAttach();
	}

	/// <summary>
	/// Uses the same slot-to-clip mapping as SetAtk but does not touch the skeleton. Returns an
	/// empty string when there is no skeleton.
	/// </summary>
	public string GetAtkStr()
	{
		if (this.m_HeroAni == null)
		{
			return string.Empty;
		}
		string result = string.Empty;
		if (m_pSlotName == "wp_02")
			result = "at2";
		else if (m_pSlotName == "wp_03")
			result = "at3";
		else
			result = "at1";
		return result;
	}

	public void SetHurt(bool bLoop = true)
	{
		if (this.m_HeroAni == null)
        {
			return;
		}
		this.m_NowState = HeroState.Hurt;
		this.m_HeroAni.loop = bLoop;
		this.m_HeroAni.AnimationName = "dg";
		this.SetColor();
		this.SetAttach();
	}

	public void SetMove()
	{
		// This guard stops a looping walk from being re-applied while the hero is already moving.
		// The other setters have no such guard.
		if (this.m_HeroAni == null || this.m_NowState == HeroState.Move)
        {
			return;
		}
		this.m_NowState = HeroState.Move;
		this.m_HeroAni.loop = true;
		this.m_HeroAni.AnimationName = "wk";
		this.SetColor();
		this.SetAttach();
	}

	public void SetCast()
	{
		if (this.m_HeroAni == null)
        {
			return;
		}
		this.m_NowState = HeroState.Cast;
		// Cast plays once, and nothing here switches to another state when it ends.
		this.m_HeroAni.loop = false;
		this.m_HeroAni.AnimationName = "mu";
		this.SetColor();
		this.SetAttach();
	}

	public void SetColor()
	{
		
	}
	
	public void SetAttach()
	{
		if (m_NowEquipData == null)
        {
			CloseAllEquipAttach();
			return;
		}

		SkeletonRenderer skeleton = this.m_HeroObj.GetComponent<SkeletonRenderer>();
		// For an item not exclusive to this hero, wp_01 and wp_01_2 are cleared, since ChangeEquip
		// uses wp_01 only for exclusive items.
		if (m_NowEquipData.uExclusiveHero != m_NowHeroData.id)
			CloseOtherEquipAttach();
		if (this.m_HeroObj != null && m_ChangeSprite != null)
        {
			skeleton.skeleton.AttachUnitySprite(this.m_pSlotName, this.m_ChangeSprite, "Spine/SkeletonGhost");
			// The second sprite is attached only when the skeleton actually has the _2 twin slot.
			if (skeleton.skeleton.FindSlot(this.m_pSlotName + "_2") != null)
            {
				skeleton.skeleton.AttachUnitySprite(this.m_pSlotName + "_2", this.m_ChangeSprite2, "Spine/SkeletonGhost");
			}
		}
	}

	/// <summary>
	/// An unknown hero id returns with nothing changed. An unknown equip id stores null, which
	/// leaves the weapon slots blank. A zero lEquipUID keeps the per-item record stored earlier.
	/// </summary>
	public void AddHeroSDObj(uint uHeroXID, uint uEquipXID, byte bElement = (byte)0, long lEquipUID = 0L)
	{
		_HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(uHeroXID);
		if (heroData == null)
		{
			return;
		}

		_EQUIPDATA_ equipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(uEquipXID);

		this.m_NowHeroData = heroData;
		this.m_NowEquipData = equipData;

		if (lEquipUID != 0L)
        {
			// Searches the player's equipment for a matching unique id and gives null when none
			// matches.
			this.m_NowDBEquipData = GData.PlayerParams.m_Equips.Values.FirstOrDefault((DB_EQUIP_DATA r) => r.lUniqueID == lEquipUID);
		}
		// Here the element comes from the caller; UpdateEquipPic takes it from the per-item record
		// instead.
		this.m_EquipElement = (DB_EQUIP_DATA.ELEMENT_TYPE)bElement;

		string pObj = "Data/MERC/ani/" + heroData.id + "/ani";
		this.m_HeroObj = Object.Instantiate<GameObject>(GData.dataLoadManager.LoadObject(pObj));
		// The new instance takes this object's layer so that it renders alongside this object.
		this.m_HeroObj.layer = base.gameObject.layer;
		GameMainObject.InitTransform(base.transform, this.m_HeroObj.transform, Vector3.zero);
        // m_HeroAni still refers to the previous skeleton at this point, so this destroys the old
        // instance's root before the new one replaces it.
        if (this.m_HeroAni != null)
        {
			Object.Destroy(this.m_HeroAni.gameObject);
		}
		this.m_HeroAni = this.m_HeroObj.GetComponent<SkeletonAnimation>();
		RenderQueueController.AddRenderQueueController(this.m_HeroObj);
		// Stay is set before ChangeEquip runs. ChangeEquip attaches its sprites directly, so they
		// show without another state change.
		this.SetStay();
		this.ChangeEquip();
    }

	/// <summary>
	/// Loads from a different asset root. It does no render queue registration, stores no hero or
	/// equip rows and does not remove an earlier instance.
	/// </summary>
	public void AddHeroSDObjForPatch(int uHeroXID)
    {
		string pObj = "Data/aloaduse/ani/" + uHeroXID + "/ani";
		this.m_HeroObj = Object.Instantiate<GameObject>(GData.dataLoadManager.LoadObject(pObj));
		this.m_HeroObj.layer = base.gameObject.layer;
		GameMainObject.InitTransform(base.transform, this.m_HeroObj.transform, Vector3.zero);
		this.m_HeroAni = this.m_HeroObj.GetComponent<SkeletonAnimation>();
	}

	/// <summary>
	/// Call AddHeroSDObjForPatch first. Types 0 to 2 show stay, attack or hurt frozen with a zero
	/// timeScale, types 3 and 4 play cast and walk, and any other value does nothing.
	/// </summary>
	public void SetHeroSDObjForPatch(int type)
    {
        switch (type)
        {
			case 0:
				SetStay();
				m_HeroAni.timeScale = 0.0f;
				break;
			case 1:
				SetAtk(1, true);
				m_HeroAni.timeScale = 0.0f;
				break;
			case 2:
				SetHurt(true);
				m_HeroAni.timeScale = 0.0f;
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
	/// Shows a bare skeleton scaled by fScale on x and y, without storing any hero or equip rows.
	/// </summary>
	public void AddOnlySDObj(uint uXID, float fScale = 1f)
	{
		string path = "Data/MERC/ani/" + uXID + "/ani";
		m_HeroObj = UnityEngine.Object.Instantiate<GameObject>(GData.dataLoadManager.LoadObject(path));
		m_HeroObj.layer = base.gameObject.layer;
		GameMainObject.InitTransform(base.transform, m_HeroObj.transform, Vector3.zero);
		m_HeroAni = m_HeroObj.GetComponent<SkeletonAnimation>();
		RenderQueueController.AddRenderQueueController(m_HeroObj);
		m_HeroAni.transform.localScale = new Vector3(fScale, fScale, 1f);
		SetStay();
	}

	/// <summary>
	/// Clearing the bones stops Update from moving the effects. The effect fields keep their
	/// destroyed references until ChangeEquip replaces them.
	/// </summary>
	private void ClearElementEffect()
	{
		if (this.m_WeaponBone01 != null)
		{
			this.m_WeaponBone01 = null;
		}
		if (this.m_WeaponBone02 != null)
		{
			this.m_WeaponBone02 = null;
		}
		if (this.m_WeaponBackEffect01Object != null)
        {
			Destroy(this.m_WeaponBackEffect01Object);
		}
		if (this.m_WeaponForeEffect01Object != null)
		{
			Destroy(this.m_WeaponForeEffect01Object);
		}
		if (this.m_WeaponBackEffect02Object != null)
        {
			Destroy(this.m_WeaponBackEffect02Object);
		}
		if (this.m_WeaponForeEffect02Object != null)
		{
			Destroy(this.m_WeaponForeEffect02Object);
		}
	}

	/// <summary>
	/// Rebuilds everything derived from the stored rows and needs a stored hero row. It clears the
	/// effects and sprites, returns if there is no equipment, and otherwise blanks every weapon
	/// slot. It then loads both sprites with fallbacks, picks the slot and attaches the sprites.
	/// For an elemental item it also spawns the effects and finds their bones.
	/// </summary>
	protected void ChangeEquip()
	{
		ClearElementEffect();

		string pPicPath = string.Empty;
		this.m_ChangeSprite = null;
        this.m_ChangeSprite2 = null;
		if (m_NowEquipData == null)
		{
			return;
		}

		CloseAllEquipAttach();

		// The profession picks the sprite folder, and pPics names the file inside that folder.
		switch (this.m_NowHeroData.eProfessionType)
		{
			case _HERODATA_.ProfessionType.Saber:
				pPicPath = "Data/Equip/1_Saber/" + this.m_NowEquipData.pPics;
				break;
			case _HERODATA_.ProfessionType.Rider:
				pPicPath = "Data/Equip/2_Rider/" + this.m_NowEquipData.pPics;
				break;
			case _HERODATA_.ProfessionType.Caster:
				pPicPath = "Data/Equip/3_Caster/" + this.m_NowEquipData.pPics;
				break;
			case _HERODATA_.ProfessionType.Priest:
				pPicPath = "Data/Equip/4_Priest/" + this.m_NowEquipData.pPics;
				break;
			case _HERODATA_.ProfessionType.Pope:
				pPicPath = "Data/Equip/5_Pope/" + this.m_NowEquipData.pPics;
				break;
			case _HERODATA_.ProfessionType.Archer:
				pPicPath = "Data/Equip/6_Archer/" + this.m_NowEquipData.pPics;
				break;
		}
		string strTexData01 = pPicPath;

		// Example: a Saber with pPics 7, a sealable item and per-item rank 5 tries
		// Data/Equip/1_Saber/7_C, then Data/Equip/1_Saber/7, then the fixed Rider sprite. Ranks
		// other than 4 or 5 add no suffix.
		if (this.m_NowEquipData.cCanSeal && m_NowDBEquipData != null)
		{
			switch (m_NowDBEquipData.cRank)
			{
				case 4:
					strTexData01 += "_B";
					break;
				case 5:
					strTexData01 += "_C";
					break;
			}
		}

		m_ChangeSprite = GData.dataLoadManager.SpecialLoadObject<Sprite>(strTexData01);
		if (m_ChangeSprite == null)
        {
			strTexData01 = pPicPath;
			m_ChangeSprite = GData.dataLoadManager.SpecialLoadObject<Sprite>(strTexData01);
		}
		if (m_ChangeSprite == null)
        {
			strTexData01 = "Data/Equip/2_Rider/3";
			m_ChangeSprite = GData.dataLoadManager.SpecialLoadObject<Sprite>(strTexData01);
		}

		string strTexData02 = string.Empty;
		// Only growth formulas 3, 4 and 7 get a second-sprite path, pPicPath followed by _2.
		switch (this.m_NowEquipData.cGrowUpFormula)
		{
			case 3:
			case 4:
			case 7:
				strTexData02 = pPicPath + "_2";
				break;
		}

		string strTexData03 = strTexData02;
		if (this.m_NowEquipData.cCanSeal)
		{
			if (this.m_NowEquipData.cGrowUpFormula == 3 || this.m_NowEquipData.cGrowUpFormula == 4 || this.m_NowEquipData.cGrowUpFormula == 7)
			{
				// Unlike the first sprite, this rank falls back to the static initial rank when no
				// per-item record is stored.
				byte b = 0;
				if (m_NowDBEquipData == null)
				{
					b = this.m_NowEquipData.cInitRank;
				}
				else
				{
					b = this.m_NowDBEquipData.cRank;
				}

				switch (b)
				{
					case 4:
						strTexData03 += "_B";
						break;
					case 5:
						strTexData03 += "_C";
						break;
				}
			}
		}

		m_ChangeSprite2 = GData.dataLoadManager.SpecialLoadObject<Sprite>(strTexData03);
		if (m_ChangeSprite2 == null)
        {
			m_ChangeSprite2 = GData.dataLoadManager.SpecialLoadObject<Sprite>(strTexData02);
		}

		// The last fallback is the fixed Rider _2 sprite, matching the first sprite's fallback.
		if (m_ChangeSprite2 == null)
		{
			strTexData02 = "Data/Equip/2_Rider/3_2";
			m_ChangeSprite2 = GData.dataLoadManager.SpecialLoadObject<Sprite>(strTexData02);
		}

		string strSlotName = string.Empty;
		// Items exclusive to this hero use wp_01. Formulas 2, 4, 6, 8, 10 and 12 use wp_03, and
		// all others use wp_02. So formula 4 both loads a second sprite and uses wp_03.
		if (this.m_NowEquipData.uExclusiveHero == this.m_NowHeroData.id)
        {
			strSlotName = "wp_01";
		}
		else if (this.m_NowEquipData.cGrowUpFormula == 2 || this.m_NowEquipData.cGrowUpFormula == 4 || 
			     this.m_NowEquipData.cGrowUpFormula == 12|| this.m_NowEquipData.cGrowUpFormula == 10 ||
            	 this.m_NowEquipData.cGrowUpFormula == 6 || this.m_NowEquipData.cGrowUpFormula == 8
		)
        {
			strSlotName = "wp_03";
		}
		else
        {
			strSlotName = "wp_02";
		}
		this.m_pSlotName = strSlotName;

		bool isSetWeapon02 = false;
		// Attached straight to the skeleton so the change shows at once. SetAttach repeats this on
		// later animation changes.
		SkeletonExtensions.AttachUnitySprite(this.m_HeroAni.skeleton, this.m_pSlotName, this.m_ChangeSprite, "Spine/SkeletonGhost");

		// isSetWeapon02 records whether the _2 twin slot exists, and it gates the second effect
		// pair and the second bone.
		if (this.m_HeroAni.skeleton.FindSlot(this.m_pSlotName + "_2") != null)
        {
			isSetWeapon02 = true;
			SkeletonExtensions.AttachUnitySprite(this.m_HeroAni.skeleton, this.m_pSlotName + "_2", this.m_ChangeSprite2, "Spine/SkeletonGhost");
		}

		if (this.m_EquipElement != DB_EQUIP_DATA.ELEMENT_TYPE.NONE)
		{
			string strElementPath = "Data/par/Sys_effect/Equip/";
			switch (this.m_EquipElement)
			{
				case DB_EQUIP_DATA.ELEMENT_TYPE.FIRE:
					strElementPath += "Fire/";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.ELECTRICAL:
					strElementPath += "Electrical/";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.WATER:
					strElementPath += "Water/";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.LIGHT:
					strElementPath += "Light/";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.DARK:
					strElementPath += "Dark/";
					break;
			}

			// The effect index comes from the per-item rank: 4 gives 1, 5 gives 2, and any other
			// rank or no record gives 0. The path is the element folder, then the stMainEffects or
			// stViceEffects entry, then f for the fore copy or b for the back copy.
			int propertyIndex = 0;
			if (m_NowDBEquipData != null)
            {
				switch (m_NowDBEquipData.cRank)
				{
					case 4:
						propertyIndex = 1;
						break;
					case 5:
						propertyIndex = 2;
						break;
				}
			}

			// Fore effects start at local z -1 and back effects at +1, so the two copies sit on
			// opposite sides of the skeleton in depth.
			m_WeaponForeEffect01Object = GData.CreateEffectObject(strElementPath + m_NowEquipData.stMainEffects[propertyIndex] + "f", base.transform, 0f, new Vector3?(new Vector3(0,0,-1)), null, null, "Main");
			m_WeaponBackEffect01Object = GData.CreateEffectObject(strElementPath + m_NowEquipData.stMainEffects[propertyIndex] + "b", base.transform, 0f, new Vector3?(new Vector3(0,0,1)), null, null, "Main");
			if (isSetWeapon02)
            {
				m_WeaponForeEffect02Object = GData.CreateEffectObject(strElementPath + m_NowEquipData.stViceEffects[propertyIndex] + "f", base.transform, 0f, new Vector3?(new Vector3(0, 0, -1)), null, null, "Main");
				m_WeaponBackEffect02Object = GData.CreateEffectObject(strElementPath + m_NowEquipData.stViceEffects[propertyIndex] + "b", base.transform, 0f, new Vector3?(new Vector3(0, 0, 1)), null, null, "Main");
			}

			// For item 114 only, each particle child of the first effect pair is turned 180
			// degrees on z and moved to (6.5, 6.5), keeping its own z.
			if (m_NowEquipData.id == 114)
            {
				ParticleSystem[] Sbullet = this.m_WeaponForeEffect01Object.GetComponentsInChildren<ParticleSystem>();
				for (int i = 0; i < Sbullet.Length; i++)
				{
					float zPos = Sbullet[i].transform.localPosition.z;
					Sbullet[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
					Sbullet[i].transform.localPosition = new Vector3(6.5f, 6.5f, zPos);
				}

				ParticleSystem[] Rbullet = this.m_WeaponBackEffect01Object.GetComponentsInChildren<ParticleSystem>();
				for (int i = 0; i < Rbullet.Length; i++)
				{
					float zPos = Rbullet[i].transform.localPosition.z;
					Rbullet[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
					Rbullet[i].transform.localPosition = new Vector3(6.5f, 6.5f, zPos);
				}
			}

			// Item 112 uses bone3, and other items use the bone named after the slot.
			// ClearElementEffect has already nulled m_WeaponBone01, so the else-if branch always
			// runs for other items.
			if (this.m_NowEquipData.id == 112)
            {
				this.m_WeaponBone01 = this.m_HeroAni.skeleton.FindBone("bone3");
			}
			else if (this.m_WeaponBone01 == null)
            {
				this.m_WeaponBone01 = this.m_HeroAni.skeleton.FindBone(this.m_pSlotName);
			}
			// For formula 6, WP EX is tried when the earlier lookup found nothing.
			if (m_WeaponBone01 == null && this.m_NowEquipData.cGrowUpFormula == 6)
			{
				this.m_WeaponBone01 = this.m_HeroAni.skeleton.FindBone("WP EX");
			}
			if (isSetWeapon02)
            {
				// The second bone is the twin slot's name, with wp_02_2 as the fallback.
				this.m_WeaponBone02 = this.m_HeroAni.skeleton.FindBone(this.m_pSlotName + "_2");
				if (this.m_WeaponBone02 == null)
                {
					this.m_WeaponBone02 = this.m_HeroAni.skeleton.FindBone("wp_02_2");
				}
			}
		}
        else
        {
			// With no element, no effects or bones are set, and Update skips tracking entirely.
			Destroy(this.m_WeaponBackEffect01Object);
			Destroy(this.m_WeaponBackEffect02Object);
			Destroy(this.m_WeaponForeEffect01Object);
			Destroy(this.m_WeaponForeEffect02Object);
		}
	}

	/// <summary>
	/// Destroys the given effect immediately and creates a new one from stPath under this
	/// transform, writing it back through the ref.
	/// </summary>
	private void ShowElementEffect(ref GameObject effectObject, string stPath)
	{
		if (effectObject != null)
		{
			DestroyImmediate(effectObject);
		}
		effectObject = GData.CreateEffectObject(stPath, this.transform, 0f, null, null, null, "Main");
	}

	private void UpdateEffectObjectTransform(Bone bone, GameObject effectObject)
	{
		if (effectObject != null)
		{
			// The bone's skeleton-space coordinates are written as the effect's local position
			// under this transform. z is kept so that the depth set by ChangeEquip or
			// ChangeDirection survives.
			effectObject.transform.localPosition = new Vector3(bone.worldX, bone.worldY, effectObject.transform.localPosition.z);
			effectObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, bone.WorldRotation));
		}
	}

    /// <summary>
    /// Facing right turns 180 degrees around y, which reverses local z in world space. So the fore
    /// and back z values swap between -5/+5 and +5/-5 to keep each effect on the same visual side.
    /// </summary>
    public void ChangeDirection(bool isLeft)
    {
		if (isLeft)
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

	private void ChangeEffectObjectLocalPositionZ(GameObject effectObject, float fNewZ)
	{
		if (effectObject != null)
		{
			effectObject.transform.localPosition = new Vector3(effectObject.transform.localPosition.x, effectObject.transform.localPosition.y, fNewZ);
		}
	}

	/// <summary>
	/// Blanks wp_01 to wp_03 and their _2 twins with the Data/Equip/00 sprite, skipping any slot
	/// the skeleton lacks. If that sprite can't be loaded, nothing changes.
	/// </summary>
	protected void CloseAllEquipAttach()
	{
		SkeletonRenderer skeleton = this.m_HeroObj.GetComponent<SkeletonRenderer>();
		Sprite pts = GData.dataLoadManager.SpecialLoadObject<Sprite>("Data/Equip/00");
		if (pts == null)
        {
			return;
		}

		for (int i = 1; i <= 3; i++)
        {
			string tmpSlotName = "wp_0" + i.ToString();
			Slot slot = skeleton.skeleton.FindSlot(tmpSlotName);
			if (slot != null)
            {
				skeleton.skeleton.AttachUnitySprite(tmpSlotName, pts, "Spine/SkeletonGhost");
			}
			
			Slot slot2 = skeleton.skeleton.FindSlot(tmpSlotName + "_2");			
			if (slot2 != null)
			{
				skeleton.skeleton.AttachUnitySprite(tmpSlotName + "_2", pts, "Spine/SkeletonGhost");
			}
		}
	}
	
	/// <summary>
	/// Blanks only wp_01 and wp_01_2, using the sprite cached in Awake.
	/// </summary>
	protected void CloseOtherEquipAttach()
	{
		SkeletonRenderer skeleton = this.m_HeroObj.GetComponent<SkeletonRenderer>();
		Slot slot = skeleton.skeleton.FindSlot("wp_01");
		if (slot != null)
			skeleton.skeleton.AttachUnitySprite("wp_01", m_nullPic, "Spine/SkeletonGhost");
		Slot slot2 = skeleton.skeleton.FindSlot("wp_01_2");
		if (slot2 != null)
			skeleton.skeleton.AttachUnitySprite("wp_01_2", m_nullPic, "Spine/SkeletonGhost");
	}

	/// <summary>
	/// Re-dresses the existing hero from a per-item record: the element and the static row both
	/// come from the record, then ChangeEquip rebuilds. Needs a hero row from AddHeroSDObj.
	/// </summary>
	public void UpdateEquipPic(DB_EQUIP_DATA dbEquipData)
    {
		this.m_NowDBEquipData = dbEquipData;
		this.m_EquipElement = (DB_EQUIP_DATA.ELEMENT_TYPE)dbEquipData.cElement;
	
		this.m_NowEquipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(this.m_NowDBEquipData.uEquipID);
		this.ChangeEquip();
	}

	/// <summary>
	/// Loads the shared prefab through the UI loader and returns its component, which one of the
	/// Add methods then fills.
	/// </summary>
	public static HeroEquipAttach CreateSD()
	{
		HeroEquipAttach item;
		item = GData.dataLoadManager.LoadUI<HeroEquipAttach>("Data/aloaduse/Common/HeroEquipAttachObj", true);
		return item;
	}
}
