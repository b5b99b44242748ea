/*
 * Carries a full snapshot of one player's state: point balances, name and flags, map progress
 * arrays, resources, social and invite data, limits, friend and mail lists, several progress
 * records, and boss and battle data. It converts the snapshot to and from a binary buffer and a
 * comma-separated text form, and Load builds an instance from either. PackMembers, UnpackMembers,
 * DefaultToString and DefaultParse each handle the base class members and then every field in one
 * fixed order, with nothing naming the fields in between. The four methods must therefore change
 * together, field for field.
 */
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_SelfData : ProtocolBase
    {
        public M2C_SelfData()
            : base()
        {
            // Set after the base constructor runs, so the packed and printed ID is this message's
            // own.
            ID = ProtocolID.M2C_SelfData;
        }

        public static M2C_SelfData Load(byte[] UnpackData)
        {
            M2C_SelfData result = new M2C_SelfData();
            result.Unpack(UnpackData);
            return result;
        }

        public static M2C_SelfData Load(string p)
        {
            M2C_SelfData result = new M2C_SelfData();
            result.Parse(p);
            return result;
        }

        public long login_id;
        public long lPoints;
        public long lFreePoints;
        public long lTotalPoints;
        public long lTotalFreePoints;
        /// <summary>
        /// pName and pInviteId have no initializer and start as null, while pIntro starts empty. In
        /// DefaultToString a null string concatenates as an empty field.
        /// </summary>
        public string pName;
        public uint uFlag;
        /// <summary>
        /// cType and cServant travel as single bytes and print in hex, so a value of 10 prints as
        /// "a".
        /// </summary>
        public byte cType;
        public byte cServant;
        /// <summary>
        /// Map, MapN and MapH start as empty arrays. Unpack and Parse replace each of them with
        /// whatever array they read.
        /// </summary>
        public uint[] Map = new uint[0];
        public uint[] MapN = new uint[0];
        public uint[] MapH = new uint[0];
        /// <summary>
        /// ResourcesData has no initializer, so it is null on a new instance until Unpack or Parse
        /// sets it. DefaultToString calls ToString on it and needs it set first.
        /// </summary>
        public M2C_Resources ResourcesData;
        public long MomoHead;
        /// <summary>
        /// DailyActivity starts as eleven zeros, but unpacking and parsing replace it with the
        /// received array, and its length is not checked against 11.
        /// </summary>
        public int[] DailyActivity = new int[11];
        public string pIntro = "";
        public int nLastUseParty;
        public long lgovernment;
        public string pInviteId;
        public uint nChatPicXid;
        public uint nPlayerSkillID;
        public long lFriendNumber;
        public int HeroLimit;
        public int ItemLimit;
        public int FriendLimitEx;
        public long lLeader;
        public uint uBuyEnergyTimes;
        public long lBuyEnergyTimesDate;
        public uint InviteNumber;
        public bool IsInvite = false;
        public long lCostOnPoint;
        public long lLoginTime;
        /// <summary>
        /// Defaults to DateTime.MinValue, which prints in the text form as "0001/01/01 00:00:00".
        /// </summary>
        public System.DateTime lBirth_Date = System.DateTime.MinValue;
        public DB_FRIEND_DATA[] FriendList = new DB_FRIEND_DATA[0];
        public M2C_DB_CHECKFRIEND_DATA[] CheckCFriendList = new M2C_DB_CHECKFRIEND_DATA[0];
        public M2C_DB_CHECKFRIEND_DATA[] CheckAddFriendList = new M2C_DB_CHECKFRIEND_DATA[0];
        public M2C_ACTIVITYLOG_DATA[] ActivityLogData = new M2C_ACTIVITYLOG_DATA[0];
        public DB_HEROBOOK_DATA[] HeroBook = new DB_HEROBOOK_DATA[0];
        public M2C_DB_MAIL_DATA[] MailData = new M2C_DB_MAIL_DATA[0];
        public DB_EXPLOREMAP_DATA[] ExploreMaps = new DB_EXPLOREMAP_DATA[0];
        public DB_IAB_DATA[] IabDataList = new DB_IAB_DATA[0];
        public long lTutorFlag;
        public int iHeroExpand;
        public int iEquipExpand;
        public int iActivityPoint;
        public int iFightBossProb;
        public long lNextFightBossTime;
        /// <summary>
        /// The three nested records start as fresh instances, so DefaultToString can call ToString
        /// on them even on a new object. UnpackMembers and DefaultParse overwrite them with what
        /// they read.
        /// </summary>
        public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();
        public DB_WORLDBOSS_DATA ActivityWorldBoss = new DB_WORLDBOSS_DATA();
        public DB_ENCOUNTERBATTLE_DATA EncounterBattle = new DB_ENCOUNTERBATTLE_DATA();
        public int iReleaseActivityChapter;
        public override void DefaultPack(bool packID)
        {
            // Each call builds a new packer and stores its buffer in Data, replacing any bytes
            // packed earlier.
            BinaryPacker packer = new BinaryPacker();
            // The ID prefix is optional. The reader must pass the same choice as unpackID, or the
            // four ID bytes would be read as part of login_id.
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // The five point values go first as 64-bit integers, and this is the order that
            // UnpackMembers and DefaultParse expect.
            packer.Pack_int64(login_id);
            packer.Pack_int64(lPoints);
            packer.Pack_int64(lFreePoints);
            packer.Pack_int64(lTotalPoints);
            packer.Pack_int64(lTotalFreePoints);

            packer.Pack_string(pName);
            packer.Pack_uint32(uFlag);
            packer.Pack_byte(cType);
            packer.Pack_byte(cServant);
            packer.PackArray(Map);
            packer.PackArray(MapN);
            packer.PackArray(MapH);

            // Written with the same false argument that UnpackMembers passes to GetProtocolBase
            // for this field.
            packer.PackProtocolBase(ResourcesData, false);
            packer.Pack_int64(MomoHead);
            packer.PackArray(DailyActivity);

            packer.Pack_string(pIntro);

            packer.Pack_int32(nLastUseParty);
            packer.Pack_int64(lgovernment);

            packer.Pack_string(pInviteId);
            packer.Pack_uint32(nChatPicXid);
            packer.Pack_uint32(nPlayerSkillID);

            packer.Pack_int64(lFriendNumber);

            packer.Pack_int32(HeroLimit);
            packer.Pack_int32(ItemLimit);
            packer.Pack_int32(FriendLimitEx);

            packer.Pack_int64(lLeader);
            packer.Pack_uint32(uBuyEnergyTimes);
            packer.Pack_int64(lBuyEnergyTimesDate);
            packer.Pack_uint32(InviteNumber);
            packer.Pack_boolean(IsInvite);
            packer.Pack_int64(lCostOnPoint);
            packer.Pack_int64(lLoginTime);

            packer.Pack_datetime(lBirth_Date);

            // The lists follow in a fixed sequence. CheckCFriendList and CheckAddFriendList share
            // one element type, so swapping them on one side would still unpack without error but
            // put each list in the other's field.
            packer.PackArray(FriendList);
            packer.PackArray(CheckCFriendList);
            packer.PackArray(CheckAddFriendList);
            packer.PackArray(ActivityLogData);
            packer.PackArray(HeroBook);

            packer.PackArray(MailData);

            packer.PackArray(ExploreMaps);
            packer.PackArray(IabDataList);
            packer.Pack_int64(lTutorFlag);

            packer.Pack_int32(iHeroExpand);
            packer.Pack_int32(iEquipExpand);

            packer.Pack_int32(iActivityPoint);
            packer.Pack_int32(iFightBossProb);
            packer.Pack_int64(lNextFightBossTime);

            // WorldBoss and ActivityWorldBoss share a type, so only their position tells them
            // apart.
            packer.PackProtocolBase(WorldBoss, false);
            packer.PackProtocolBase(ActivityWorldBoss, false);
            packer.PackProtocolBase(EncounterBattle, false);

            // iReleaseActivityChapter is the last member, so UnpackedIndex ends just after it.
            packer.Pack_int32(iReleaseActivityChapter);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)(Unpacker.GetU32());
            UnpackMembers(ref Unpacker);

            // Stores the unpacker's position after the last member, which is the number of bytes
            // this message took from UnpackData.
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // Reads mirror PackMembers one for one with matching widths: each Pack_int64 pairs
            // with a Get_int64, each Pack_byte with a Get_byte, and so on down the list.
            login_id = Unpacker.Get_int64();
            lPoints = Unpacker.Get_int64();
            lFreePoints = Unpacker.Get_int64();
            lTotalPoints = Unpacker.Get_int64();
            lTotalFreePoints = Unpacker.Get_int64();

            pName = Unpacker.Get_string();
            uFlag = Unpacker.Get_uint32();
            cType = Unpacker.Get_byte();
            cServant = Unpacker.Get_byte();
            Map = Unpacker.GetArray_uint32();
            MapN = Unpacker.GetArray_uint32();
            MapH = Unpacker.GetArray_uint32();

            ResourcesData = Unpacker.GetProtocolBase<M2C_Resources>(false);
            MomoHead = Unpacker.Get_int64();
            // DailyActivity takes whatever length the packed array had, replacing the
            // eleven-element default.
            DailyActivity = Unpacker.GetArray_int32();

            pIntro = Unpacker.Get_string();

            nLastUseParty = Unpacker.Get_int32();
            lgovernment = Unpacker.Get_int64();

            pInviteId = Unpacker.Get_string();
            nChatPicXid = Unpacker.Get_uint32();
            nPlayerSkillID = Unpacker.Get_uint32();

            lFriendNumber = Unpacker.Get_int64();

            HeroLimit = Unpacker.Get_int32();
            ItemLimit = Unpacker.Get_int32();
            FriendLimitEx = Unpacker.Get_int32();

            lLeader = Unpacker.Get_int64();
            uBuyEnergyTimes = Unpacker.Get_uint32();
            lBuyEnergyTimesDate = Unpacker.Get_int64();
            InviteNumber = Unpacker.Get_uint32();
            IsInvite = Unpacker.Get_boolean();
            lCostOnPoint = Unpacker.Get_int64();
            lLoginTime = Unpacker.Get_int64();

            // The date sits between lLoginTime and the friend lists here, just as in PackMembers,
            // DefaultToString and DefaultParse.
            lBirth_Date = Unpacker.Get_datetime();

            FriendList = Unpacker.GetArray_ProtocolBase<DB_FRIEND_DATA>();
            CheckCFriendList = Unpacker.GetArray_ProtocolBase<M2C_DB_CHECKFRIEND_DATA>();
            CheckAddFriendList = Unpacker.GetArray_ProtocolBase<M2C_DB_CHECKFRIEND_DATA>();
            ActivityLogData = Unpacker.GetArray_ProtocolBase<M2C_ACTIVITYLOG_DATA>();
            HeroBook = Unpacker.GetArray_ProtocolBase<DB_HEROBOOK_DATA>();

            MailData = Unpacker.GetArray_ProtocolBase<M2C_DB_MAIL_DATA>();

            ExploreMaps = Unpacker.GetArray_ProtocolBase<DB_EXPLOREMAP_DATA>();
            IabDataList = Unpacker.GetArray_ProtocolBase<DB_IAB_DATA>();
            lTutorFlag = Unpacker.Get_int64();

            iHeroExpand = Unpacker.Get_int32();
            iEquipExpand = Unpacker.Get_int32();

            iActivityPoint = Unpacker.Get_int32();
            iFightBossProb = Unpacker.Get_int32();
            lNextFightBossTime = Unpacker.Get_int64();

            WorldBoss = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>(false);
            ActivityWorldBoss = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>(false);

            EncounterBattle = Unpacker.GetProtocolBase<DB_ENCOUNTERBATTLE_DATA>(false);

            iReleaseActivityChapter = Unpacker.Get_int32();
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            // Base members, if there are any, are wrapped as "{...}," so DefaultParse can detect
            // and skip them by the leading brace.
            if (ret != "")
                ret = "{" + ret + "},";

            // Integers print as lowercase hex without a prefix, so lPoints 1000 gives "3e8". A
            // negative value prints in its two's-complement form: -1 as a long gives sixteen f's,
            // while a negative int such as nLastUseParty gives eight.
            ret += login_id.ToString("x") + ",";
            ret += lPoints.ToString("x") + ",";
            ret += lFreePoints.ToString("x") + ",";
            ret += lTotalPoints.ToString("x") + ",";
            ret += lTotalFreePoints.ToString("x") + ",";

            // Strings go in as they are between commas, and a null pName yields an empty field.
            ret += pName + ",";
            ret += uFlag.ToString("x") + ",";
            ret += cType.ToString("x") + ",";
            ret += cServant.ToString("x") + ",";
            ret += ArrayToString(Map) + ",";
            ret += ArrayToString(MapN) + ",";
            ret += ArrayToString(MapH) + ",";

            // Nested records are wrapped in braces, so a resources text of "x" becomes "{x},".
            ret += "{" + ResourcesData.ToString() + "},";
            ret += MomoHead.ToString("x") + ",";
            ret += ArrayToString(DailyActivity) + ",";

            ret += pIntro + ",";

            ret += nLastUseParty.ToString("x") + ",";
            ret += lgovernment.ToString("x") + ",";

            ret += pInviteId + ",";
            ret += nChatPicXid.ToString("x") + ",";
            ret += nPlayerSkillID.ToString("x") + ",";

            ret += lFriendNumber.ToString("x") + ",";

            ret += HeroLimit.ToString("x") + ",";
            ret += ItemLimit.ToString("x") + ",";
            ret += FriendLimitEx.ToString("x") + ",";

            ret += lLeader.ToString("x") + ",";
            ret += uBuyEnergyTimes.ToString("x") + ",";
            ret += lBuyEnergyTimesDate.ToString("x") + ",";
            ret += InviteNumber.ToString("x") + ",";
            // Booleans print as "1" or "0" rather than as words.
            ret += IsInvite ? "1," : "0,";
            ret += lCostOnPoint.ToString("x") + ",";
            ret += lLoginTime.ToString("x") + ",";

            // The invariant culture keeps the slashes and colons the same on any machine locale.
            // Fractional seconds are not written into the text.
            ret += (lBirth_Date).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";

            ret += ArrayToString(FriendList) + ",";
            ret += ArrayToString(CheckCFriendList) + ",";
            ret += ArrayToString(CheckAddFriendList) + ",";
            ret += ArrayToString(ActivityLogData) + ",";
            ret += ArrayToString(HeroBook) + ",";

            ret += ArrayToString(MailData) + ",";

            ret += ArrayToString(ExploreMaps) + ",";
            ret += ArrayToString(IabDataList) + ",";
            ret += lTutorFlag.ToString("x") + ",";

            ret += iHeroExpand.ToString("x") + ",";
            ret += iEquipExpand.ToString("x") + ",";

            ret += iActivityPoint.ToString("x") + ",";
            ret += iFightBossProb.ToString("x") + ",";
            ret += lNextFightBossTime.ToString("x") + ",";

            // Both boss records and the battle record are printed in braces in the same order
            // PackMembers writes them.
            ret += "{" + WorldBoss.ToString() + "},";
            ret += "{" + ActivityWorldBoss.ToString() + "},";
            ret += "{" + EncounterBattle.ToString() + "},";

            ret += iReleaseActivityChapter.ToString("x") + ",";

            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            // Empty text counts as success and leaves every field as it was.
            if (p == "")
                return true;
            // A leading '{' marks the base block. The base parses from just after the brace, and p
            // then skips past the first "}," that remains; if the base parse fails, p is left
            // unchanged.
            if (p[0] == '{')
            {
                string x = p.Substring(1);
                if (base.DefaultParse(ref x) == true)
                {
                    int ss = x.IndexOf("},");
                    if (ss >= 0)
                        p = x.Substring(ss + 2);
                }
            }
            // Fields are read in the order DefaultToString wrote them. The first failure returns
            // false, with earlier fields already overwritten and later ones untouched.
            if (!ParseLong(ref p, ref login_id))
                return false;
            if (!ParseLong(ref p, ref lPoints))
                return false;
            if (!ParseLong(ref p, ref lFreePoints))
                return false;
            if (!ParseLong(ref p, ref lTotalPoints))
                return false;
            if (!ParseLong(ref p, ref lTotalFreePoints))
                return false;
            if (!ParseString(ref p, ref pName))
                return false;
            if (!ParseUInt(ref p, ref uFlag))
                return false;
            if (!ParseByte(ref p, ref cType))
                return false;
            if (!ParseByte(ref p, ref cServant))
                return false;
            // Array fields are out parameters, so each ParseArray call assigns its field even when
            // it returns false.
            if (!ParseArray(ref p, out Map))
                return false;
            if (!ParseArray(ref p, out MapN))
                return false;
            if (!ParseArray(ref p, out MapH))
                return false;
            // Reads the brace-wrapped block that DefaultToString writes for ResourcesData.
            if (!ParseProtocol<M2C_Resources>(ref p, out ResourcesData))
                return false;
            if (!ParseLong(ref p, ref MomoHead))
                return false;
            // Whatever array is parsed replaces the eleven-element default, whatever its length.
            if (!ParseArray(ref p, out DailyActivity))
                return false;
            if (!ParseString(ref p, ref pIntro))
                return false;

            if (!ParseInt(ref p, ref nLastUseParty))
                return false;
            if (!ParseLong(ref p, ref lgovernment))
                return false;
            if (!ParseString(ref p, ref pInviteId))
                return false;
            if (!ParseUInt(ref p, ref nChatPicXid))
                return false;
            if (!ParseUInt(ref p, ref nPlayerSkillID))
                return false;
            if (!ParseLong(ref p, ref lFriendNumber))
                return false;
            if (!ParseInt(ref p, ref HeroLimit))
                return false;
            if (!ParseInt(ref p, ref ItemLimit))
                return false;
            if (!ParseInt(ref p, ref FriendLimitEx))
                return false;
            if (!ParseLong(ref p, ref lLeader))
                return false;
            if (!ParseUInt(ref p, ref uBuyEnergyTimes))
                return false;
            if (!ParseLong(ref p, ref lBuyEnergyTimesDate))
                return false;
            if (!ParseUInt(ref p, ref InviteNumber))
                return false;
            if (!ParseBool(ref p, ref IsInvite))
                return false;
            if (!ParseLong(ref p, ref lCostOnPoint))
                return false;
            if (!ParseLong(ref p, ref lLoginTime))
                return false;

            if (!ParseTime(ref p, ref lBirth_Date))
                return false;

            // The eight lists follow in the same sequence as in PackMembers, and the two
            // check-friend lists are told apart only by position.
            if (!ParseArray<DB_FRIEND_DATA>(ref p, out FriendList))
                return false;
            if (!ParseArray<M2C_DB_CHECKFRIEND_DATA>(ref p, out CheckCFriendList))
                return false;
            if (!ParseArray<M2C_DB_CHECKFRIEND_DATA>(ref p, out CheckAddFriendList))
                return false;
            if (!ParseArray<M2C_ACTIVITYLOG_DATA>(ref p, out ActivityLogData))
                return false;
            if (!ParseArray<DB_HEROBOOK_DATA>(ref p, out HeroBook))
                return false;

            if (!ParseArray<M2C_DB_MAIL_DATA>(ref p, out MailData))
                return false;

            if (!ParseArray<DB_EXPLOREMAP_DATA>(ref p, out ExploreMaps))
                return false;
            if (!ParseArray<DB_IAB_DATA>(ref p, out IabDataList))
                return false;
            if (!ParseLong(ref p, ref lTutorFlag))
                return false;

            if (!ParseInt(ref p, ref iHeroExpand))
                return false;
            if (!ParseInt(ref p, ref iEquipExpand))
                return false;

            if (!ParseInt(ref p, ref iActivityPoint))
                return false;
            if (!ParseInt(ref p, ref iFightBossProb))
                return false;
            if (!ParseLong(ref p, ref lNextFightBossTime))
                return false;

            // ActivityWorldBoss differs from WorldBoss only by its position, just as in the binary
            // form.
            if (!ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss))
                return false;
            if (!ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out ActivityWorldBoss))
                return false;
            if (!ParseProtocol<DB_ENCOUNTERBATTLE_DATA>(ref p, out EncounterBattle))
                return false;
            // This is the last field, and the method does not check whether any text remains in p
            // afterwards.
            if (!ParseInt(ref p, ref iReleaseActivityChapter))
                return false;

            return true;

        }
    }
}
