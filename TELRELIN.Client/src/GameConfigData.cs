/*
 * Holds fixed battle settings: grid size and spawn points for units, skill energy timing, equip
 * button sprite names and buff effect resource paths. Each point list is built on first access and
 * kept in a static field, so every caller gets the same list instance.
 */
using System;
using System.Collections.Generic;
using static Battle;
using UnityEngine;

public class GameConfigData
{
	public class BattleUnitCreate
	{
		/// <summary>
		/// The grid is 5 rows by 10 columns, and every point list below uses 1-based positions.
		/// </summary>
		public const int _maxColumn = 10;

		public const int _maxRow = 5;

		private static List<BattlePointData> allPoint = null;
		public static List<BattlePointData> _allPoint
		{
			get
			{
				// Builds all 50 grid points row by row, with the row number passed first: (1,1),
				// (1,2) and so on up to (5,10).
				if (allPoint == null)
				{
					allPoint = new List<BattlePointData>();
					for (int i = 0; i < _maxRow; i++)
					{
						for (int j = 0; j < _maxColumn; j++)
						{
							allPoint.Add(new BattlePointData(i + 1, j + 1));
						}
					}
				}
				return allPoint;
			}
		}

		private static List<BattlePointData> playerUnitCreatePoint;
		public static List<BattlePointData> _playerUnitCreatePoint
		{
			get
			{
				// Ten player points in columns 1 and 2; the first five alternate columns so each
				// row gets one unit before any row gets a second.
				if (playerUnitCreatePoint == null)
				{
					playerUnitCreatePoint = new List<BattlePointData>();
					playerUnitCreatePoint.Add(new BattlePointData(1, 2));
					playerUnitCreatePoint.Add(new BattlePointData(2, 1));
					playerUnitCreatePoint.Add(new BattlePointData(3, 2));
					playerUnitCreatePoint.Add(new BattlePointData(4, 1));
					playerUnitCreatePoint.Add(new BattlePointData(5, 2));
					playerUnitCreatePoint.Add(new BattlePointData(1, 1));
					playerUnitCreatePoint.Add(new BattlePointData(2, 2));
					playerUnitCreatePoint.Add(new BattlePointData(3, 1));
					playerUnitCreatePoint.Add(new BattlePointData(4, 2));
					playerUnitCreatePoint.Add(new BattlePointData(5, 1));
				}
				return playerUnitCreatePoint;
			}
		}

		/// <param name="nLocation">nLocation:固定位置，0：随机位置</param>
		public static BattlePointData GetPlayerUnitCreatePoint(int nLocation)
		{
			// nLocation is a 1-based index into the player list, so 3 returns (3,2); 0 or anything
			// above 10 picks a random entry instead. The integer Random.Range excludes its max, so
			// any of the ten can be chosen.
			if (nLocation == 0 || nLocation > _playerUnitCreatePoint.Count)
			{
				return _playerUnitCreatePoint[UnityEngine.Random.Range(0, _playerUnitCreatePoint.Count)];
			}
			else
			{
				return _playerUnitCreatePoint[nLocation - 1];
			}
		}

		private static List<BattlePointData> monsterUnitCreatePoint;
		public static List<BattlePointData> _monsterUnitCreatePoint
		{
			get
			{
				if (monsterUnitCreatePoint == null)
				{
					// Twenty monster points: rows 1 to 5, each with columns 10, 9, 8 and 7 in that
					// order.
					monsterUnitCreatePoint = new List<BattlePointData>();
					for (int i = 0; i < 5; i++)
					{
						for (int j = 0; j < 4; j++)
						{
							monsterUnitCreatePoint.Add(new BattlePointData(i + 1, (_maxColumn - j)));
						}
					}
				}
				return monsterUnitCreatePoint;
			}
		}

		private static List<BattlePointData> bossUnitCreatePoint;
		public static List<BattlePointData> _bossUnitCreatePoint
		{
			get
			{
				if (bossUnitCreatePoint == null)
				{
					// Three boss points on row 3, at columns 10, 9 and 8.
					bossUnitCreatePoint = new List<BattlePointData>();
					for (int i = 0; i < 3; i++)
					{
						bossUnitCreatePoint.Add(new BattlePointData(3, (_maxColumn - i)));
					}
				}
				return bossUnitCreatePoint;
			}
		}
	}

	public class BattleConfig
	{
		public const int _timeAddSkillEnergy = 1;

		public const float _AddSkillEnergyIntervalTime = 1.5f;

		public const int _enemyAddSkillEnergy = 2;

		public const string _spriteEquipNotSeleceted = "Battle (48)";

		public const string _spriteEquipSelected = "Battle (46)";

		public const string _spriteEquipSkillCanUse = "Battle (47)";
	}

	public class BUFF_EFECT
	{
		/// <summary>
		/// Resource paths for buff visuals, one per buff kind, all under the same folder.
		/// </summary>
		public const string BUFF_EFFECT_POI = "Data/par/Skill/00/01";

		public const string BUFF_EFFECT_FRE = "Data/par/Skill/00/02";

		public const string BUFF_EFFECT_PET = "Data/par/Skill/00/03";

		public const string BUFF_EFFECT_DEA = "Data/par/Skill/00/04";

		public const string BUFF_EFFECT_DIZ = "Data/par/Skill/00/05";

		public const string BUFF_EFFECT_PAR = "Data/par/Skill/00/06";

		public const string BUFF_EFFECT_DEF = "Data/par/Skill/00/07";

		public const string BUFF_EFFECT_ATK = "Data/par/Skill/00/08";

		public const string BUFF_EFFECT_SIL = "Data/par/Skill/00/09";

		public const string BUFF_EFFECT_LES = "Data/par/Skill/00/10";

		public const string BUFF_EFFECT_CRI = "Data/par/Skill/00/11";

		public const string BUFF_EFFECT_ADD = "Data/par/Skill/00/12";

		public const string BUFF_EFFECT_ADDC = "Data/par/Skill/00/13";

		public const string BUFF_EFFECT_VAM = "Data/par/Skill/00/14";

		public const string BUFF_EFFECT_CLE = "Data/par/Skill/00/15";

		public const string BUFF_EFFECT_FEA = "Data/par/Skill/00/16";

		public const string BUFF_EFFECT_REP = "Data/par/Skill/00/17";

		public const string BUFF_EFFECT_INV = "Data/par/Skill/00/sp02";

		public const string BUFF_EFFECT_PHY = "Data/par/Skill/00/sp03";

		public const string BUFF_EFFECT_MAG = "Data/par/Skill/00/sp04";

		public const string BUFF_EFFECT_CHG = "Data/par/Skill/00/sp01";
	}
}
