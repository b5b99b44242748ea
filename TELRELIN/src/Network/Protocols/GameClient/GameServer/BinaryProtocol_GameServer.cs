/*
 * Defines the messages that carry world-boss and paid-challenge data, plus plane-geometry helpers
 * for battle movement and hit tests, and a small damage record. Each message class writes its
 * fields to a binary buffer and to a comma-separated hex text form, and reads them back. Each
 * reverse routine reads the fields in the same order the forward routine wrote them. The battle
 * helpers are stateless statics: one call builds a raw direction vector, and a second call scales
 * it by speed and elapsed time. Range checks test points against an ellipse or against a
 * horizontal band.
 */
using TELRELIN.Battle;
namespace TELRELIN.Network.Protocols.GameClient.GameServer {
	#region M2A_UpdateBattleWorldBoss
	/// <summary>
	/// Carries a boss id, its HP and three parallel-looking arrays; the arrays start empty, so a
	/// new instance has no null members.
	/// </summary>
	public class M2A_UpdateBattleWorldBoss : ProtocolBase {
		public uint MonsterBossID;
		public int iBossHP;
		public long[] LoginID = new long[0];
		public string[] TeamInviteID = new string[0];
		public int[] hit = new int[0];
		
		/// <summary>
		/// The constructor fixes ID, which DefaultPack writes as a 32-bit prefix when asked to.
		/// </summary>
		public M2A_UpdateBattleWorldBoss() {
			ID = ProtocolID.M2A_UpdateBattleWorldBoss;
		}
		/// <summary>
		/// Builds a fresh instance and fills it through the inherited Unpack; the string overload
		/// below uses Parse instead, and neither passes any failure on to the caller.
		/// </summary>
		public static M2A_UpdateBattleWorldBoss Load(byte[] UnpackData) {
            M2A_UpdateBattleWorldBoss p = new M2A_UpdateBattleWorldBoss();
			p.Unpack(UnpackData);
			return p;
		}
		public static M2A_UpdateBattleWorldBoss Load(string p) {
			M2A_UpdateBattleWorldBoss pt = new M2A_UpdateBattleWorldBoss();
			pt.Parse(p);
			return pt;
		}
		/// <summary>
		/// The packID flag must match the unpackID flag used when reading; a mismatch shifts every
		/// field by the 4-byte ID. The finished buffer is stored in Data rather than returned.
		/// </summary>
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		/// <summary>
		/// The base members come first and the fields follow in this exact order, which is the wire
		/// layout; UnpackMembers must read them in the same sequence and with the same widths.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers(ref packer);
			packer.Pack_uint32(MonsterBossID);
			packer.Pack_int32(iBossHP);
			// Each array uses the packer overload for its element type: LoginID is 64-bit,
			// TeamInviteID is strings, and hit is 32-bit. These match GetArray_int64,
			// GetArray_string and GetArray_int32 below.
			packer.PackArray(LoginID);
			packer.PackArray(TeamInviteID);
			packer.PackArray(hit);
		}
		/// <summary>
		/// UnpackedIndex records where reading stopped, so a caller can tell how many bytes this
		/// message used. For example, with the ID read, the two scalars end at byte 12, before the
		/// arrays start.
		/// </summary>
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}
		/// <summary>
		/// The read order mirrors PackMembers field by field; reordering one side alone silently
		/// corrupts every later field.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers(ref Unpacker);
			MonsterBossID = Unpacker.Get_uint32();
			iBossHP = Unpacker.Get_int32();
			LoginID = Unpacker.GetArray_int64();
			TeamInviteID = Unpacker.GetArray_string();
			hit = Unpacker.GetArray_int32();
		}
		/// <summary>
		/// Scalars are written in lowercase hex, each followed by a comma; for example,
		/// MonsterBossID 26 and iBossHP 255 give "1a,ff," before the three arrays.
		/// </summary>
		public override string DefaultToString() {
			string s = base.DefaultToString();
			// A non-empty base part is wrapped as "{...}," so DefaultParse can find and skip it.
			if (s != "")
				s = "{" + s + "},";
			s += MonsterBossID.ToString("x") + ",";
			s += iBossHP.ToString("x") + ",";
			s += ProtocolBase.ArrayToString(LoginID) + ",";
			s += ProtocolBase.ArrayToString(TeamInviteID) + ",";
			s += ProtocolBase.ArrayToString(hit) + ",";
			return s;
		}
		/// <summary>
		/// Parsing eats p from the front: each helper takes p by ref and leaves the rest of the
		/// string. An empty string counts as success and leaves all fields unchanged.
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (p == "")
				return true;
			if (p[0] == '{') {
				string str = p.Substring(1);
				if (base.DefaultParse(ref str)) {
					// p moves past the base block only when the base parse succeeds and a "}," is
					// found. Otherwise p still begins with the brace when the field parsing
					// starts.
					int n = str.IndexOf("},");
					if (n >= 0)
						p = str.Substring(n + 2);
				}
			}
			// The method returns false at the first field that fails to parse, and the fields
			// parsed before it keep their new values.
			if (!ProtocolBase.ParseUInt(ref p, ref MonsterBossID)) return false;
			if (!ProtocolBase.ParseInt(ref p, ref iBossHP)) return false;
			if (!ProtocolBase.ParseArray(ref p, out LoginID)) return false;
			if (!ProtocolBase.ParseArray(ref p, out TeamInviteID)) return false;
			if (!ProtocolBase.ParseArray(ref p, out hit)) return false;
			return true;
		}
	}
	#endregion
	#region A2M_UpdateBattleWorldBoss
	/// <summary>
	/// Pairs a 64-bit LoginID with one nested world-boss record.
	/// </summary>
	public class A2M_UpdateBattleWorldBoss : ProtocolBase {
		public long LoginID;
		public DB_WORLDBOSS_DATA WorldBosses = new DB_WORLDBOSS_DATA();
		
		public A2M_UpdateBattleWorldBoss() {
			ID = ProtocolID.A2M_UpdateBattleWorldBoss;
		}
		public static A2M_UpdateBattleWorldBoss Load(byte[] UnpackData) {
            A2M_UpdateBattleWorldBoss p = new A2M_UpdateBattleWorldBoss();
			p.Unpack(UnpackData);
			return p;
		}
		public static A2M_UpdateBattleWorldBoss Load(string p) {
			A2M_UpdateBattleWorldBoss pt = new A2M_UpdateBattleWorldBoss();
			pt.Parse(p);
			return pt;
		}
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers(ref packer);
			packer.Pack_int64(LoginID);
			// The nested record is written inline with the flag false; GetProtocolBase in
			// UnpackMembers passes the same false, and the two must agree.
			packer.PackProtocolBase(WorldBosses, false);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers(ref Unpacker);
			LoginID = Unpacker.Get_int64();
			// Reading replaces WorldBosses with the object returned by the unpacker, not a refill
			// of the existing instance.
			WorldBosses = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>(false);
		}
		public override string DefaultToString() {
			string s = base.DefaultToString();
			if (s != "")
				s = "{" + s + "},";
			s += LoginID.ToString("x") + ",";
			// The nested record's own text is wrapped in braces, so its inner commas stay grouped
			// apart from this message's fields.
			s += "{" + WorldBosses.ToString() + "},";
			return s;
		}
		public override bool DefaultParse(ref string p) {
			if (p == "")
				return true;
			if (p[0] == '{') {
				string str = p.Substring(1);
				if (base.DefaultParse(ref str)) {
					int n = str.IndexOf("},");
					if (n >= 0)
						p = str.Substring(n + 2);
				}
			}
			if (!ProtocolBase.ParseLong(ref p, ref LoginID)) return false;
			// ParseProtocol assigns WorldBosses through out, so the field is reassigned by this
			// call.
			if (!ProtocolBase.ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBosses)) return false;
			return true;
		}
	}
	#endregion
	#region M2A_AddActivityWorldBossTimes
	/// <summary>
	/// Wraps a single nested world-boss record with nothing else, so its binary body is just that
	/// record written with the flag false.
	/// </summary>
	public class M2A_AddActivityWorldBossTimes : ProtocolBase {
		public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();
		
		public M2A_AddActivityWorldBossTimes() {
			ID = ProtocolID.M2A_AddActivityWorldBossTimes;
		}
		public static M2A_AddActivityWorldBossTimes Load(byte[] UnpackData) {
            M2A_AddActivityWorldBossTimes p = new M2A_AddActivityWorldBossTimes();
			p.Unpack(UnpackData);
			return p;
		}
		public static M2A_AddActivityWorldBossTimes Load(string p) {
			M2A_AddActivityWorldBossTimes pt = new M2A_AddActivityWorldBossTimes();
			pt.Parse(p);
			return pt;
		}
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers(ref packer);
			packer.PackProtocolBase(WorldBoss, false);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers(ref Unpacker);
			WorldBoss = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>(false);
		}
		public override string DefaultToString() {
			string s = base.DefaultToString();
			if (s != "")
				s = "{" + s + "},";
			s += "{" + WorldBoss.ToString() + "},";
			return s;
		}
		public override bool DefaultParse(ref string p) {
			if (p == "")
				return true;
			if (p[0] == '{') {
				string str = p.Substring(1);
				if (base.DefaultParse(ref str)) {
					int n = str.IndexOf("},");
					if (n >= 0)
						p = str.Substring(n + 2);
				}
			}
			if (!ProtocolBase.ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss)) return false;
			return true;
		}
	}
	#endregion
	#region M2A_AddActivityWorldBossScore
	/// <summary>
	/// On the wire and in the text form the order is LoginID, then WorldBoss, then Hurt, which
	/// differs from the field declaration order below.
	/// </summary>
	public class M2A_AddActivityWorldBossScore : ProtocolBase {
		public long LoginID;
		public long Hurt;
		public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();
		
		public M2A_AddActivityWorldBossScore() {
			ID = ProtocolID.M2A_AddActivityWorldBossScore;
		}
		public static M2A_AddActivityWorldBossScore Load(byte[] UnpackData) {
            M2A_AddActivityWorldBossScore p = new M2A_AddActivityWorldBossScore();
			p.Unpack(UnpackData);
			return p;
		}
		public static M2A_AddActivityWorldBossScore Load(string p) {
			M2A_AddActivityWorldBossScore pt = new M2A_AddActivityWorldBossScore();
			pt.Parse(p);
			return pt;
		}
		public override void DefaultPack(bool packID) {
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer) {
			base.PackMembers(ref packer);
			packer.Pack_int64(LoginID);
			packer.PackProtocolBase(WorldBoss, false);
			// Hurt is written after the nested record; UnpackMembers, DefaultToString and
			// DefaultParse all keep this position.
			packer.Pack_int64(Hurt);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
			base.UnpackMembers(ref Unpacker);
			LoginID = Unpacker.Get_int64();
			WorldBoss = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>(false);
			// Hurt is read only after the nested record has been consumed, matching the pack
			// order.
			Hurt = Unpacker.Get_int64();
		}
		public override string DefaultToString() {
			string s = base.DefaultToString();
			if (s != "")
				s = "{" + s + "},";
			s += LoginID.ToString("x") + ",";
			s += "{" + WorldBoss.ToString() + "},";
			s += Hurt.ToString("x") + ",";
			return s;
		}
		public override bool DefaultParse(ref string p) {
			if (p == "")
				return true;
			if (p[0] == '{') {
				string str = p.Substring(1);
				if (base.DefaultParse(ref str)) {
					int n = str.IndexOf("},");
					if (n >= 0)
						p = str.Substring(n + 2);
				}
			}
			if (!ProtocolBase.ParseLong(ref p, ref LoginID)) return false;
			if (!ProtocolBase.ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss)) return false;
			if (!ProtocolBase.ParseLong(ref p, ref Hurt)) return false;
			return true;
		}
	}
	#endregion
    #region C2M_PayAddChallengeNum
    /// <summary>
    /// Carries a one-byte activity type and a nested record; M2C_PayAddChallengeNum below uses the
    /// same layout, differing only in ID.
    /// </summary>
    public class C2M_PayAddChallengeNum : ProtocolBase {
        public byte ActivityType;
        public DB_PVP_DATA PlayerData = new DB_PVP_DATA();

        public C2M_PayAddChallengeNum() {
            ID = ProtocolID.C2M_PayAddChallengeNum;
        }
        public static C2M_PayAddChallengeNum Load(byte[] UnpackData) {
            C2M_PayAddChallengeNum p = new C2M_PayAddChallengeNum();
            p.Unpack(UnpackData);
            return p;
        }
        public static C2M_PayAddChallengeNum Load(string p) {
            C2M_PayAddChallengeNum pt = new C2M_PayAddChallengeNum();
            pt.Parse(p);
            return pt;
        }
        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            // The byte goes first, then the nested record with the flag false; the reader takes
            // them in the same order.
            packer.Pack_byte(ActivityType);
            packer.PackProtocolBase(PlayerData, false);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
            ActivityType = Unpacker.Get_byte();
            PlayerData = Unpacker.GetProtocolBase<DB_PVP_DATA>(false);
        }
        public override string DefaultToString() {
            string s = base.DefaultToString();
            if (s != "")
                s = "{" + s + "},";
            // A byte in hex has no padding, so ActivityType 10 gives "a," and 255 gives "ff,".
            s += ActivityType.ToString("x") + ",";
            s += "{" + PlayerData.ToString() + "},";
            return s;
        }
        public override bool DefaultParse(ref string p) {
            if (p == "")
                return true;
            if (p[0] == '{') {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str)) {
                    int n = str.IndexOf("},");
                    if (n >= 0)
                        p = str.Substring(n + 2);
                }
            }
            // ActivityType is parsed as a byte before the nested record, in the same order as the
            // text output.
            if (!ProtocolBase.ParseByte(ref p, ref ActivityType)) return false;
            if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out PlayerData)) return false;
            return true;
        }
    }
    #endregion
    #region M2C_PayAddChallengeNum
    /// <summary>
    /// This layout matches C2M_PayAddChallengeNum field for field; changing one without the other
    /// makes the two stop matching.
    /// </summary>
    public class M2C_PayAddChallengeNum : ProtocolBase {
        public byte ActivityType;
        public DB_PVP_DATA PlayerData = new DB_PVP_DATA();

        public M2C_PayAddChallengeNum() {
            ID = ProtocolID.M2C_PayAddChallengeNum;
        }
        public static M2C_PayAddChallengeNum Load(byte[] UnpackData) {
            M2C_PayAddChallengeNum p = new M2C_PayAddChallengeNum();
            p.Unpack(UnpackData);
            return p;
        }
        public static M2C_PayAddChallengeNum Load(string p) {
            M2C_PayAddChallengeNum pt = new M2C_PayAddChallengeNum();
            pt.Parse(p);
            return pt;
        }
        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            packer.Pack_byte(ActivityType);
            // The nested record's flag is false here too and must match GetProtocolBase in
            // UnpackMembers.
            packer.PackProtocolBase(PlayerData, false);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
            ActivityType = Unpacker.Get_byte();
            PlayerData = Unpacker.GetProtocolBase<DB_PVP_DATA>(false);
        }
        public override string DefaultToString() {
            string s = base.DefaultToString();
            if (s != "")
                s = "{" + s + "},";
            s += ActivityType.ToString("x") + ",";
            s += "{" + PlayerData.ToString() + "},";
            return s;
        }
        public override bool DefaultParse(ref string p) {
            if (p == "")
                return true;
            if (p[0] == '{') {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str)) {
                    int n = str.IndexOf("},");
                    if (n >= 0)
                        p = str.Substring(n + 2);
                }
            }
            if (!ProtocolBase.ParseByte(ref p, ref ActivityType)) return false;
            if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out PlayerData)) return false;
            return true;
        }
    }
    #endregion

}
namespace TELRELIN.Battle {
	/// <summary>
	/// Holds battle constants and stateless geometry helpers; coordinates are floats with the
	/// origin at 0,0.
	/// </summary>
	public class BattleCalcBase {
		/// <summary>
		/// Declared with a byte base, so each state fits in one byte; the values run from 0 to 5 in
		/// the order listed.
		/// </summary>
		public enum BattleState : byte {
			WAIT_FOR_START = 0,
			RUN,
			RIGHT_WIN, //pvp right win
			LEFT_WIN,  // pvp left win
			DISCONNECTION,  //server disconnection
			NO_RIVAL,
		};

		public const float BATTLE_START_SHOW            = 3.0f;
		public const float BATTLE_CHANGE_WAVE_SHOW      = 1.0f;
		public const float BATTLE_DEATH_SHOW            = 1.5f;

		/// <summary>
		/// ActRepelMove and CorrectionPos clamp positions to 0..BATTLE_MOVE_MAX_X and
		/// 0..BATTLE_MOVE_MAX_Y.
		/// </summary>
		public const float BATTLE_MOVE_MAX_X            = 1180f;
		public const float BATTLE_MOVE_MAX_Y            = 500f;
		public const float BATTLE_MOVE_MAX_X_C          = 1280f;
		public const float BATTLE_MOVE_MAX_Y_C          = 720f;

		public const float BATTLE_CUTIN_TIME            = 1.0f;
		public const long BATTLE_WAIT_JOIN_TIME_S       = 600000000;    //10min timeout,for threads cleaer
		public const float BATTLE_ENCOUNTER_TIME_S      = 180;
        public const float BATTLE_WORLDBOSS_TIME_S      = 90;
        public const float BATTLE_ACTIVITYWORLDBOSS_TIME_S = 120;
        public const int BATTLE_REVIVE_HERO_PRICE       = 5;   // Inspire to revive using 5 diamonds per time
        public const float BATTLE_REVIVE_INVINCIBLE_TIME = 5f;

		public const float BATTLE_PVP_TIME_S            = 90;
		/// <summary>
		/// This scales ovalSize to give the ellipse's vertical radius; for example, ovalSize 100
		/// gives Convert.ToInt32(57.6), which is 58.
		/// </summary>
		public const float BATTLE_OVAL_SCALE            = 0.576f;

		/// <summary>
		/// Writes the raw difference target minus source into the ref outputs, without normalising
		/// it; ActArrowMove does the scaling later.
		/// </summary>
		public static void  CalcArrowVector(TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 source, TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 target,
													ref float fMoveX, ref float fMoveY) {
            // When the positions compare equal, the outputs are left untouched and keep whatever
            // values the caller passed in.
            if (source == target)
            {
			}
			else {
				fMoveX = target.fX - source.fX;
				fMoveY = target.fY - source.fY;
			}
		}

        /// <summary>
        /// Advances source by iFlySpeed*difTime along the direction (fMoveX, fMoveY). For example,
        /// with direction (30,40), speed 100 and difTime 0.5, the step is 50, the length is 50, and
        /// the position moves by (30,40).
        /// </summary>
        public static TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 ActArrowMove(TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 source, int iFlySpeed,
                                                        float fMoveX, float fMoveY, float difTime) {						
			float iSpeed = iFlySpeed*difTime;

			double fDis = System.Math.Sqrt(System.Math.Pow(fMoveX, 2) + System.Math.Pow(fMoveY, 2));
			// Dividing the step by the vector length turns the raw vector into a per-unit
			// multiplier, so the step size does not depend on the length of the vector passed in.
			float fSpeedPers = iSpeed/(float)fDis;

			return new TELRELIN.Network.Protocols.GameClient.GameServer.fVector2(source.fX+fMoveX*fSpeedPers, source.fY+fMoveY*fSpeedPers);
        }

		/// <summary>
		/// Works like CalcArrowVector, except that equal positions still produce a direction.
		/// </summary>
		public static void  CalcRepelVector(TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 source, TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 target, bool bDirectLeft,
													ref float fMoveX, ref float fMoveY) {
            if (source == target)
            {
                // With equal positions only the x direction is set, to +1 when bDirectLeft is true
                // and -1 otherwise; fMoveY keeps its incoming value.
                fMoveX = bDirectLeft ? 1 : -1; //just a direct
			}
			else {
				fMoveX = target.fX - source.fX;
				fMoveY = target.fY - source.fY;
			}
		}

        /// <summary>
        /// Applies the same speed-times-time step as ActArrowMove and then clamps the result to the
        /// battle area.
        /// </summary>
        public static TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 ActRepelMove(TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 source, int iMoveSeed,
                                                        float fMoveX, float fMoveY, float difTime) {
			
			float fSeed = iMoveSeed*difTime;

            double fDis = System.Math.Sqrt(System.Math.Pow(fMoveX, 2) + System.Math.Pow(fMoveY, 2));
            float fSpeedPers = fSeed / (float)fDis;
			float toX = source.fX+fMoveX*fSpeedPers;
			float toY = source.fY+fMoveY*fSpeedPers;

			// Each axis is clamped on its own. For example, x 1190 becomes BATTLE_MOVE_MAX_X
			// (1180) while y stays as it is.
			if (toX<0) toX = 0;
			if (toY <0) toY = 0;

			if (toX >BATTLE_MOVE_MAX_X) toX = BATTLE_MOVE_MAX_X;
			if (toY >BATTLE_MOVE_MAX_Y) toY = BATTLE_MOVE_MAX_Y;
			

			return new TELRELIN.Network.Protocols.GameClient.GameServer.fVector2(toX, toY);
		}

		/// <summary>
		/// Clamps each axis of vPos to the battle area, keeping in-range values; for example, (-5,
		/// 600) becomes (0, 500).
		/// </summary>
		public static TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 CorrectionPos(TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 vPos) {
            TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 vFinal = new TELRELIN.Network.Protocols.GameClient.GameServer.fVector2(0, 0);
			if (vPos.fX < 0) vFinal.fX = 0;
			else if (vPos.fX >BATTLE_MOVE_MAX_X) vFinal.fX = BATTLE_MOVE_MAX_X;
			else vFinal.fX = vPos.fX;

			if (vPos.fY < 0) vFinal.fY = 0;
			else if (vPos.fY > BATTLE_MOVE_MAX_Y) vFinal.fY = BATTLE_MOVE_MAX_Y;
			else vFinal.fY = vPos.fY;

			// The return value is a clone of the freshly built vector rather than vFinal itself.
			return vFinal.Clone();
		}

		/// <summary>
		/// calculate target position
		/// return true when targetPos in attack range, else return false;
		/// </summary>
		public static bool CheckOvalRange(float tarX, float tarY, int tarSize, float ovalX, float ovalY, int ovalSize) {
            // First, the target's centre, truncated to int, is tested against an ellipse centred
            // on the oval, with horizontal radius ovalSize and vertical radius ovalSize times
            // BATTLE_OVAL_SCALE.
            if (IsPixelInEllipse((int)tarX, (int)tarY, (int)ovalX, (int)ovalY, ovalSize, System.Convert.ToInt32(ovalSize * BATTLE_OVAL_SCALE)))
            {
                return true;
            }
            else
            {
                // A zero-size target is treated as a point, so failing the centre test is final.
                if (tarSize == 0)
                    return false;

                TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 s = new TELRELIN.Network.Protocols.GameClient.GameServer.fVector2(tarX, tarY);
                TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 e = new TELRELIN.Network.Protocols.GameClient.GameServer.fVector2(ovalX, ovalY);
                double dis = TELRELIN.Network.Protocols.GameClient.GameServer.fVector2.Distance(s, e);
                // When the target's radius reaches the oval centre, the nearest-point test below
                // has no meaning and the result is true, since the two overlap.
                if (dis <= tarSize)
                    return true;

                // The fraction tarSize/dis is below 1 here, so it picks a point on the segment
                // from the target toward the oval centre. Under linear interpolation, a target at
                // (300,0) with size 50 and an oval at (0,0) gives (250,0), the target's edge
                // nearest the oval.
                TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 vec = TELRELIN.Network.Protocols.GameClient.GameServer.fVector2.Lerp(s, e, System.Convert.ToSingle(tarSize / dis));
                return IsPixelInEllipse((int)vec.fX, (int)vec.fY, (int)ovalX, (int)ovalY, ovalSize, System.Convert.ToInt32(ovalSize * BATTLE_OVAL_SCALE));
            }
		}

        /// <summary>
        /// Tests whether a point lies inside an axis-aligned ellipse, using dx²·b² + dy²·a² &lt;=
        /// a²·b². This is the usual dx²/a² + dy²/b² &lt;= 1, rearranged to avoid division.
        /// </summary>
        private static bool IsPixelInEllipse(int ri_X, int ri_Y, int ri_CentreX, int ri_CentreY, 
                                             int ri_HRadius, int ri_VRadius) 
        { 
             bool lb_Return = false; 

             //Calculate the distance of the point from the centre of the elipse.
             //Perform this on a normalised basis: 
             //Subtracting the centre.
             int lb_DeltaX = ri_X - ri_CentreX; 
             int lb_DeltaY = ri_Y - ri_CentreY; 

             // The squares go through Convert.ToInt32, so any square above Int32.MaxValue (a value
             // over 46340) throws OverflowException; the products are then taken in long.
             long lb_X = System.Convert.ToInt32(System.Math.Pow((double)ri_HRadius,2));
             long lb_Y = System.Convert.ToInt32(System.Math.Pow((double)ri_VRadius,2));

             // With a=100, b=58, dx=50 and dy=40: 3364·2500 + 10000·1600 = 24,410,000, which is at
             // most 10000·3364 = 33,640,000, so the point is inside.
             lb_Return = (lb_Y * System.Convert.ToInt32(System.Math.Pow((double)lb_DeltaX,2)) + (lb_X * System.Convert.ToInt32(System.Math.Pow((double)lb_DeltaY,2))) <= lb_X * lb_Y);
             
             return lb_Return; 
        }
		/// <summary>
		/// hitDirection selects which side of the target the hit point must lie on. After that,
		/// only the vertical gap matters; the horizontal distance is never limited.
		/// </summary>
		public static bool CheckLineRange(bool hitDirection, float tarX, float tarY, float hitX, float hitY, int heroSize, int hitAttackRange) {
			//Targer Position
            TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 vTarget = new TELRELIN.Network.Protocols.GameClient.GameServer.fVector2(tarX, tarY);
            TELRELIN.Network.Protocols.GameClient.GameServer.fVector2 vHit  = new TELRELIN.Network.Protocols.GameClient.GameServer.fVector2(hitX, hitY);
            if (hitDirection)
            {
                // When hitDirection is true, the hit point must be at or to the right of the
                // target's x.
                if (vHit.fX >= vTarget.fX)
                {
                    // An exact y match passes without any range check.
                    if (vHit.fY == vTarget.fY)
                    {
                        return true;
                    }
                    else
                    {
                        // The three tests below pass when the vertical gap is within the attack
                        // range, under heroSize, or within heroSize plus the attack range. For
                        // example, heroSize 40, range 30 and a gap of 60 pass through the third
                        // test, since 60-40=20 <= 30.
                        float abs1 = System.Math.Abs(vTarget.fY - vHit.fY);
                        if (abs1 <= hitAttackRange)
                        {
                            return true;
                        }
                        else
                        {
                            if (abs1 < heroSize)
                            {
                                return true;
                            }
                            else
                            {
                                if ((abs1 - heroSize) <= hitAttackRange)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // This branch mirrors the one above but requires the hit point to be at or to the
                // left of the target's x.
                if (vHit.fX <= vTarget.fX)
                {
                    if (vHit.fY == vTarget.fY)
                    {
                        return true;
                    }
                    else
                    {
                        float abs2 = System.Math.Abs(vTarget.fY - vHit.fY);
                        if (abs2 <= hitAttackRange)
                        {
                            return true;
                        }
                        else
                        {
                            if (abs2 < heroSize)
                            {
                                return true;
                            }
                            else
                            {
                                if ((abs2 - heroSize) <= hitAttackRange)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
			// Reached when the hit point is on the wrong side, or when the vertical gap exceeds
			// every allowance.
			return false;
		}
    }
}
namespace TELRELIN.Battle
{
    /// <summary>
    /// A plain holder for one hit's outcome: the amount, whether it was a critical hit, and a type
    /// byte; all values start at zero or false.
    /// </summary>
    public class DamageInfo
    {
        public int damage = 0;
        public bool isCrit = false;
        public byte cPrevailType = 0;  // prevailType byte type
    }
}
