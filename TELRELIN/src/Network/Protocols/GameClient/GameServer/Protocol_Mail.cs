/*
 * Defines the mail messages of a game-server protocol: one mail record and several request and
 * reply messages, some of which carry arrays of that record. Each class sets its protocol ID in
 * its constructor. Each class converts between its fields and two forms: a binary form written by
 * PackMembers and read back by UnpackMembers in the same field order, and a comma-separated text
 * form built by DefaultToString and read by DefaultParse. In every class the parent's fields come
 * first, and in text they are wrapped in braces. The record also keeps lock, read, reward and
 * other state as bits of one flag word, with helpers to set and test them.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //玩家邮件数据
    public class M2C_DB_MAIL_DATA : ProtocolBase
    {
        /// <summary>
        /// Reward kinds used in the type slot of get1 and get2. Numbering starts at 1, so 0 matches
        /// no kind.
        /// </summary>
        public enum GET_TYPE : byte
        {
            /// <summary>
            /// The members after HERO count up from here: ITEM is 2, REPUTATION 3, MONEY 4, POINT
            /// 5, AP 6 and EQUIP 7. Inserting a member in the middle would shift every later value
            /// and change what the ints already stored in get1 and get2 mean.
            /// </summary>
            HERO = 1,
            ITEM,
            REPUTATION,
            MONEY,
            POINT,
            AP,
            EQUIP,
        };

        /// <summary>
        /// Byte values: GOVERNMENT is 0 and PLAYER is 1.
        /// </summary>
        public enum MAIL_TYPE : byte
        {
            GOVERNMENT, //系统邮件
            PLAYER,     //玩家邮件
        }

        /// <summary>
        /// Setting ID here matters because DefaultPack writes this value as the leading tag when
        /// packID is true.
        /// </summary>
        public M2C_DB_MAIL_DATA()
        {
            this.ID = ProtocolID.M2C_DB_MAIL_DATA;
        }
        /// <summary>
        /// Written as a 64-bit integer in binary and as lowercase hex without a prefix in text. For
        /// example, 255 becomes "ff", and a negative value such as -1 becomes ffffffffffffffff.
        /// </summary>
        public long lUniqueID;//邮件ID
        /// <summary>
        /// Kept as a plain byte rather than as MAIL_TYPE, so any value from 0 to 255 survives
        /// packing and parsing, and comparisons need a cast. In text it is hex, so PLAYER (1) is
        /// written as "1".
        /// </summary>
        public byte Type;

        /// <summary>
        /// The string fields start empty rather than null. UnpackMembers and DefaultParse overwrite
        /// them with whatever they read.
        /// </summary>
        public string SenderID = "";//发送者角色ID

        public string Sender = "";//发送者角色名字

        public string ReceiverID = "";//接受者角色ID

        public string Receiver = "";//接受者角色名字

        public string Title = "";//邮件标题

        public string Content = "";//邮件内容

        /// <summary>
        /// Exactly three ints in this order: kind, data, count. Readers index positions 0 to 2, and
        /// unpacking replaces the array with whatever length was sent.
        /// </summary>
        public int[] get1 = new int[3];//3个 type+data+num

        /// <summary>
        /// Same kind, data, count layout as get1, for a second reward. For example, {2, 501, 3} is
        /// kind ITEM (2), data 501 and count 3.
        /// </summary>
        public int[] get2 = new int[3];//3个 type+data+num

        /// <summary>
        /// Bit field. Bit 31 is lock, bit 30 is read, bit 2 is reward taken, bit 0 is system mail,
        /// and bits 4 to 7 are checked by GetHeroFlagId.
        /// </summary>
        public uint flag=0;//邮件标识
        
        /// <summary>
        /// Written only by SetBossFlagAndId, and only with a nonzero id. GetHeroFlagId reads it
        /// only when bit 7 is the first of bits 4 to 7 that is set. A zero here makes that case
        /// fall back to 1001.
        /// </summary>
        public uint MailHeroId = 0;

        /// <summary>
        /// MinValue marks a mail whose time was never set.
        /// </summary>
        public DateTime SendTime=DateTime.MinValue;

        /// <summary>
        /// Builds a fresh record and fills it from bytes through Unpack. Because it is declared new
        /// static, it hides the base Load, so callers get this type without a cast.
        /// </summary>
        public new static M2C_DB_MAIL_DATA Load(byte[] UnpackData)
        {
            M2C_DB_MAIL_DATA obj = new M2C_DB_MAIL_DATA();
            obj.Unpack(UnpackData);
            return obj;
        }

        /// <summary>
        /// The text counterpart of the byte Load. Whatever Parse reports is not inspected here, so
        /// the caller receives the object either way.
        /// </summary>
        public new static M2C_DB_MAIL_DATA Load(String p)
        {
            M2C_DB_MAIL_DATA obj = new M2C_DB_MAIL_DATA();
            obj.Parse(p);
            return obj;
        }

        /// <summary>
        /// The packID setting must match the unpackID later passed to DefaultUnpack. Otherwise the
        /// reader either treats the tag as the first field or treats the first field as the tag.
        /// Each call starts a new packer and replaces Data with its buffer.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)this.ID);
            this.PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }



        /// <summary>
        /// Thirteen fields in a fixed sequence. Adding or moving one means changing UnpackMembers,
        /// DefaultToString and DefaultParse together.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Parent fields are written first; UnpackMembers reads them first in the same way, so
            // both methods must keep one order.
            base.PackMembers(ref packer);
            packer.Pack_int64(this.lUniqueID);
            packer.Pack_byte(this.Type);
            packer.Pack_string(this.SenderID);
            packer.Pack_string(this.Sender);
            packer.Pack_string(this.ReceiverID);
            packer.Pack_string(this.Receiver);
            packer.Pack_string(this.Title);
            packer.Pack_string(this.Content);
            // The arrays are written at whatever length they currently have. Nothing here holds
            // them to three entries.
            packer.PackArray(this.get1);
            packer.PackArray(this.get2);
            packer.Pack_uint32(this.flag);
            packer.Pack_uint32(this.MailHeroId);
            // A record whose time was never set sends DateTime.MinValue as is.
            packer.Pack_datetime(this.SendTime);
        }

        /// <summary>
        /// When unpackID is true, the leading tag read from the data replaces the ID the
        /// constructor set.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            // Keeps the reader position just past the last field read. That position marks where
            // this message ended inside UnpackData.
            this.UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            // The parent part is read before the thirteen own fields, mirroring PackMembers.
            base.UnpackMembers(ref Unpacker);
            this.lUniqueID = Unpacker.Get_int64();
            this.Type = Unpacker.Get_byte();
            this.SenderID = Unpacker.Get_string();
            this.Sender = Unpacker.Get_string();
            this.ReceiverID = Unpacker.Get_string();
            this.Receiver = Unpacker.Get_string();
            this.Title = Unpacker.Get_string();
            this.Content = Unpacker.Get_string();
            this.get1 = Unpacker.GetArray_int32();
            this.get2 = Unpacker.GetArray_int32();
            this.flag = Unpacker.Get_uint32();
            this.MailHeroId = Unpacker.Get_uint32();
            this.SendTime = Unpacker.Get_datetime();
        }

        /// <summary>
        /// Every field is followed by a comma, including the last one, and DefaultParse reads them
        /// back in this exact order. For example, with empty parent text, lUniqueID 255 and Type 1,
        /// the text begins "ff,1,".
        /// </summary>
        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            // Non-empty parent text becomes "{" + text + "},", and that "}," is what DefaultParse
            // searches for. Empty parent text adds nothing, so the text then starts directly with
            // lUniqueID.
            if (result != "")
            {
                result = "{" + result + "}" + ",";
            }
            result = result+ this.lUniqueID.ToString("x") + ",";
            result = result + this.Type.ToString("x") + ",";
            result = result + this.SenderID + ",";
            result = result + this.Sender + ",";
            result = result + this.ReceiverID + ",";
            result = result + this.Receiver + ",";
            result = result + this.Title + ",";
            result = result + this.Content + ",";
            // Each reward array goes through the shared ArrayToString, and ParseArray must accept
            // that same form when reading it back.
            result = result + ProtocolBase.ArrayToString(this.get1) + ",";
            result = result + ProtocolBase.ArrayToString(this.get2) + ",";
            // flag is written in hex, so bit positions can be read off directly. Lock plus read
            // gives "c0000000".
            result = result+ this.flag.ToString("x") + ",";
            result = result + this.MailHeroId.ToString("x") + ",";
            // The text form keeps only whole seconds, so sub-second parts of SendTime are lost
            // when it round-trips through text.
            result = result + this.SendTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            return result;
        }

        /// <summary>
        /// Returns true on success and false at the first field that fails. Parent text, if
        /// present, is consumed before the record's own fields.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {

            // Empty input counts as success and leaves every field with the value it already had.
            if (p == "") return true;

            // A leading brace marks parent text. The parent parses a copy of the text without the
            // brace, so p itself moves forward only after the parent succeeds.
            if (p[0] == '{')
            {
                string pSubString = p.Substring(1);//去掉“{”

                // 可能是父类还没有解析完(父类的结尾会有“},”)
                if (base.DefaultParse(ref pSubString))
                {
                    // p is advanced past the first "}," found in the copy as the parent left it,
                    // which puts the record's own fields at the front.
                    int position = pSubString.IndexOf("},");
                    if (position >= 0)
                        p = pSubString.Substring(position + 2);//去掉父类中的“},”
                }
            }

            // Fields before the failing one already hold their parsed values, and fields after it
            // keep what they had, because the method returns at once.
            if (!ProtocolBase.ParseLong(ref p, ref this.lUniqueID)) return false;
            if (!ProtocolBase.ParseByte(ref p, ref this.Type)) return false;
            if (!ProtocolBase.ParseString(ref p, ref this.SenderID)) return false;
            if (!ProtocolBase.ParseString(ref p, ref this.Sender)) return false;
            if (!ProtocolBase.ParseString(ref p, ref this.ReceiverID)) return false;
            if (!ProtocolBase.ParseString(ref p, ref this.Receiver)) return false;
            if (!ProtocolBase.ParseString(ref p, ref this.Title)) return false;
            if (!ProtocolBase.ParseString(ref p, ref this.Content)) return false;
            // get1 is passed as out, so the helper must assign it, and the array is replaced even
            // when the helper reports failure.
            if (!ProtocolBase.ParseArray(ref p, out this.get1)) return false;
            if (!ProtocolBase.ParseArray(ref p, out this.get2)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref this.flag)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref this.MailHeroId)) return false;
            if (!ProtocolBase.ParseTime(ref p, ref this.SendTime)) return false;
            return true;

        }

        /// <summary>
        /// Tests the top bit (0x80000000).
        /// </summary>
        public bool IsLock()
        {
            return ((flag & 2147483648u) != 0u);
        }
        /// <summary>
        /// Unlocking ANDs with 0x7FFFFFFF, which clears only bit 31 and leaves the read, reward and
        /// other bits as they were.
        /// </summary>
        public void SetLock(bool Lock)
        {
            // Locking ORs in bit 31, so the other bits stay as they were. For example, flag
            // 0x40000000 (read) becomes 0xC0000000 (read and locked).
            if (Lock)
                this.flag = this.flag | 2147483648u;
            else
                this.flag &= 2147483647u;
        }

        /// <summary>
        /// Tests bit 30 (0x40000000) only, whatever the lock state.
        /// </summary>
        public bool IsRead()
        {
            return ((flag & 1073741824u) != 0u);
        }
        /// <summary>
        /// Clearing ANDs with 0xBFFFFFFF, which removes only bit 30.
        /// </summary>
        public void SetRead(bool read)
        {
            // Setting ORs in bit 30. For example, SetRead(false) on 0xC0000004 gives 0x80000004:
            // read is gone, and lock and reward remain.
            if (read)
                this.flag = this.flag | 1073741824u;
            else
                this.flag &= 3221225471u;
        }

        /// <summary>
        /// There is no matching clear: once set, bit 2 stays on for this object.
        /// </summary>
        public void SetGetAward()
        {
            this.flag = this.flag | 4u;
        }
        /// <summary>
        /// Tests bit 2 (value 4) only. It does not look at the contents of get1 or get2.
        /// </summary>
        public bool IsGetAward()
        {
            return ((flag & 4u) != 0u);
        }

        /// <summary>
        /// Sets bit 0 only. The Type field is not changed.
        /// </summary>
        public void SetSystemMail()
        {
            this.flag = this.flag | 1u;
        }
        /// <summary>
        /// Reads flag bit 0 only. A mail whose Type is GOVERNMENT but whose bit 0 is clear still
        /// reports false.
        /// </summary>
        public bool IsSystemMail()
        {
            return ((flag & 1u) != 0u);
        }

        /// <summary>
        /// Sets bit 7. A BossId of 0 leaves the current MailHeroId untouched instead of overwriting
        /// it.
        /// </summary>
        public void SetBossFlagAndId(uint BossId)
        {
            // ORs in bit 7 (0x80) without touching bits 4 to 6. If any of those is set,
            // GetHeroFlagId returns their value and ignores MailHeroId.
            this.flag = this.flag | 128u;
            // Example: SetBossFlagAndId(0) on a fresh record sets bit 7 but leaves MailHeroId at
            // 0, so GetHeroFlagId returns 1001. SetBossFlagAndId(305) makes it return 305.
            if (BossId!=0)
            {
                this.MailHeroId = BossId;
            }
        }
        /// <summary>
        /// Bits are checked in priority order 4, 5, 6, 7, and the first one set wins. For example,
        /// flag 0x90 (bits 4 and 7) returns 2035, not MailHeroId. With none of these bits set, or
        /// with bit 7 and a zero MailHeroId, the result is 1001.
        /// </summary>
        public uint GetHeroFlagId()
        {
            if ((flag & 16u) != 0u)
                return 2035;
            else if ((flag & 32u) != 0u)
                return 2033;
            else if ((flag & 64u) != 0u)
                return 4031;
            else if ((flag & 128u) != 0u)
                return MailHeroId != 0 ? MailHeroId : 1001u;

            // Reached when none of bits 4 to 7 is set.
            return 1001u;
        }

    }

    //请求玩家邮件数据
    public class C2M_PlayerMail : ProtocolBase
    {
        /// <summary>
        /// This request has no fields of its own. Its binary and text forms hold only the optional
        /// ID tag and the parent part.
        /// </summary>
        public C2M_PlayerMail()
        {
            this.ID = ProtocolID.C2M_PlayerMail;
        }

        public new static C2M_PlayerMail Load(byte[] UnpackData)
        {
            C2M_PlayerMail obj = new C2M_PlayerMail();
            obj.Unpack(UnpackData);
            return obj;
        }

        public new static C2M_PlayerMail Load(String p)
        {
            C2M_PlayerMail obj = new C2M_PlayerMail();
            obj.Parse(p);
            return obj;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)this.ID);
            this.PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }



        /// <summary>
        /// Writes only the parent fields, so the packed body is just the ID tag (when packID is
        /// true) followed by whatever the parent writes.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }

        /// <summary>
        /// Reads only the parent part, mirroring PackMembers.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "")
            {
                result = "{" + result + "}" + ",";
            }
            // Empty parent text gives an empty string here, with no trailing comma.
            return result;
        }

        public override bool DefaultParse(ref string p)
        {

            // Empty input succeeds, and so does any other input once the optional parent part is
            // handled.
            if (p == "") return true;

            if (p[0] == '{')
            {
                string pSubString = p.Substring(1);//去掉“{”

                // 可能是父类还没有解析完(父类的结尾会有“},”)
                if (base.DefaultParse(ref pSubString))
                {
                    int position = pSubString.IndexOf("},");
                    if (position >= 0)
                        p = pSubString.Substring(position + 2);//去掉父类中的“},”
                }
            }

            // There are no own fields to read, so anything after the parent part is ignored.
            return true;

        }
    }

    //玩家邮件数据
    public class M2C_PlayerMail : ProtocolBase
    {
        /// <summary>
        /// Sets the ID for the list reply that carries mail records.
        /// </summary>
        public M2C_PlayerMail()
        {
            this.ID = ProtocolID.M2C_PlayerMail;
        }

        /// <summary>
        /// Starts as an empty array rather than null. Each element is a full mail record, so this
        /// message's binary and text layout changes whenever M2C_DB_MAIL_DATA's field order
        /// changes.
        /// </summary>
        public M2C_DB_MAIL_DATA[] playerMailDBData = new M2C_DB_MAIL_DATA[0];

        public new static M2C_PlayerMail Load(byte[] UnpackData)
        {
            M2C_PlayerMail obj = new M2C_PlayerMail();
            obj.Unpack(UnpackData);
            return obj;
        }

        public new static M2C_PlayerMail Load(String p)
        {
            M2C_PlayerMail obj = new M2C_PlayerMail();
            obj.Parse(p);
            return obj;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)this.ID);
            this.PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }



        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The whole array is written after the parent fields; UnpackMembers reads it back in
            // that position.
            packer.PackArray(this.playerMailDBData);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // The type argument tells the unpacker to build each element as a mail record.
            this.playerMailDBData = Unpacker.GetArray_ProtocolBase<M2C_DB_MAIL_DATA>();
        }

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "")
            {
                result = "{" + result + "}" + ",";
            }
            // The record array goes through ArrayToString, which must produce the form that
            // ParseArray<M2C_DB_MAIL_DATA> reads back.
            result = result + ProtocolBase.ArrayToString(this.playerMailDBData) + ",";
            return result;
        }

        public override bool DefaultParse(ref string p)
        {

            if (p == "") return true;

            if (p[0] == '{')
            {
                string pSubString = p.Substring(1);//去掉“{”

                // 可能是父类还没有解析完(父类的结尾会有“},”)
                if (base.DefaultParse(ref pSubString))
                {
                    int position = pSubString.IndexOf("},");
                    if (position >= 0)
                        p = pSubString.Substring(position + 2);//去掉父类中的“},”
                }
            }

            // As an out argument, the array is replaced even when parsing fails.
            if (!ProtocolBase.ParseArray<M2C_DB_MAIL_DATA>(ref p, out this.playerMailDBData)) return false;
            return true;

        }
    }

    //手动发送邮件
    public class A2M_BackendSendMail : ProtocolBase
    {
        /// <summary>
        /// Sets the ID for a request that names one login and one mail uid.
        /// </summary>
        public A2M_BackendSendMail()
        {
            this.ID = ProtocolID.A2M_BackendSendMail;
        }

        /// <summary>
        /// Both ids are packed as 64-bit integers, login_id first, and written in hex in text. For
        /// example, login_id 4096 becomes "1000,".
        /// </summary>
        public Int64 login_id;
        public Int64 MailUid;

        public new static A2M_BackendSendMail Load(byte[] UnpackData)
        {
            A2M_BackendSendMail obj = new A2M_BackendSendMail();
            obj.Unpack(UnpackData);
            return obj;
        }

        public new static A2M_BackendSendMail Load(String p)
        {
            A2M_BackendSendMail obj = new A2M_BackendSendMail();
            obj.Parse(p);
            return obj;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)this.ID);
            this.PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }



        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // UnpackMembers and DefaultParse both rely on this order, login_id then MailUid.
            packer.Pack_int64(this.login_id);
            packer.Pack_int64(this.MailUid);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.login_id = Unpacker.Get_int64();
            this.MailUid = Unpacker.Get_int64();
        }

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "")
            {
                result = "{" + result + "}" + ",";
            }
            result = result + this.login_id.ToString("x") + ",";
            result = result + this.MailUid.ToString("x") + ",";
            return result;
        }

        public override bool DefaultParse(ref string p)
        {

            if (p == "") return true;

            if (p[0] == '{')
            {
                string pSubString = p.Substring(1);//去掉“{”

                // 可能是父类还没有解析完(父类的结尾会有“},”)
                if (base.DefaultParse(ref pSubString))
                {
                    int position = pSubString.IndexOf("},");
                    if (position >= 0)
                        p = pSubString.Substring(position + 2);//去掉父类中的“},”
                }
            }

            // A failure on login_id returns before MailUid is touched.
            if (!ProtocolBase.ParseLong(ref p, ref login_id)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref MailUid)) return false;
            return true;

        }
    }

    //后台批量发邮件
    public class A2M_BackendSendAllMail : ProtocolBase
    {
        /// <summary>
        /// Sets the ID for a request carrying a pair of uids.
        /// </summary>
        public A2M_BackendSendAllMail()
        {
            this.ID = ProtocolID.A2M_BackendSendAllMail;
        }

        /// <summary>
        /// start_Uid and end_Uid are carried exactly as given. Nothing in this class relates the
        /// two values to each other.
        /// </summary>
        public Int64 start_Uid;
        public Int64 end_Uid;

        public new static A2M_BackendSendAllMail Load(byte[] UnpackData)
        {
            A2M_BackendSendAllMail obj = new A2M_BackendSendAllMail();
            obj.Unpack(UnpackData);
            return obj;
        }

        public new static A2M_BackendSendAllMail Load(String p)
        {
            A2M_BackendSendAllMail obj = new A2M_BackendSendAllMail();
            obj.Parse(p);
            return obj;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)this.ID);
            this.PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }



        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // start_Uid is written before end_Uid, and the reading methods use the same order.
            packer.Pack_int64(this.start_Uid);
            packer.Pack_int64(this.end_Uid);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.start_Uid = Unpacker.Get_int64();
            this.end_Uid = Unpacker.Get_int64();
        }

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "")
            {
                result = "{" + result + "}" + ",";
            }
            // Both values are written in hex, so start 16 and end 32 appear as "10,20,".
            result = result + this.start_Uid.ToString("x") + ",";
            result = result + this.end_Uid.ToString("x") + ",";
            return result;
        }

        public override bool DefaultParse(ref string p)
        {

            if (p == "") return true;

            if (p[0] == '{')
            {
                string pSubString = p.Substring(1);//去掉“{”

                // 可能是父类还没有解析完(父类的结尾会有“},”)
                if (base.DefaultParse(ref pSubString))
                {
                    int position = pSubString.IndexOf("},");
                    if (position >= 0)
                        p = pSubString.Substring(position + 2);//去掉父类中的“},”
                }
            }

            // A failure on start_Uid returns before end_Uid is parsed.
            if (!ProtocolBase.ParseLong(ref p, ref start_Uid)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref end_Uid)) return false;
            return true;

        }
    }

    //读取玩家邮件数据
    public class C2M_ReadMailList : ProtocolBase
    {
        /// <summary>
        /// Sets the ID for a request that lists mail ids.
        /// </summary>
        public C2M_ReadMailList()
        {
            this.ID = ProtocolID.C2M_ReadMailList;
        }

        /// <summary>
        /// Starts as an empty array rather than null. Each entry is a 64-bit mail id, matching
        /// M2C_DB_MAIL_DATA.lUniqueID.
        /// </summary>
        public Int64[] lUniqueIDS = new Int64[0];

        public new static C2M_ReadMailList Load(byte[] UnpackData)
        {
            C2M_ReadMailList obj = new C2M_ReadMailList();
            obj.Unpack(UnpackData);
            return obj;
        }

        public new static C2M_ReadMailList Load(String p)
        {
            C2M_ReadMailList obj = new C2M_ReadMailList();
            obj.Parse(p);
            return obj;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)this.ID);
            this.PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }



        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The id array is the only own field and follows the parent fields.
            packer.PackArray(this.lUniqueIDS);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // The array length comes from the data, so an empty list arrives as an array with no
            // entries.
            this.lUniqueIDS = Unpacker.GetArray_int64();
        }

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "")
            {
                result = "{" + result + "}" + ",";
            }
            result = result + ProtocolBase.ArrayToString(this.lUniqueIDS) + ",";
            return result;
        }

        public override bool DefaultParse(ref string p)
        {

            if (p == "") return true;

            if (p[0] == '{')
            {
                string pSubString = p.Substring(1);//去掉“{”

                // 可能是父类还没有解析完(父类的结尾会有“},”)
                if (base.DefaultParse(ref pSubString))
                {
                    int position = pSubString.IndexOf("},");
                    if (position >= 0)
                        p = pSubString.Substring(position + 2);//去掉父类中的“},”
                }
            }

            // As an out argument, lUniqueIDS is replaced even when parsing fails.
            if (!ProtocolBase.ParseArray(ref p, out this.lUniqueIDS)) return false;
            return true;

        }
    }

    //服务器返回的邮件
    public class M2C_ReadMailList : ProtocolBase
    {
        /// <summary>
        /// Sets the ID for the reply that returns full mail records.
        /// </summary>
        public M2C_ReadMailList()
        {
            this.ID = ProtocolID.M2C_ReadMailList;
        }

        public M2C_DB_MAIL_DATA[] mMailS = new M2C_DB_MAIL_DATA[0];        //要读取的邮件

        public new static M2C_ReadMailList Load(byte[] UnpackData)
        {
            M2C_ReadMailList obj = new M2C_ReadMailList();
            obj.Unpack(UnpackData);
            return obj;
        }

        public new static M2C_ReadMailList Load(String p)
        {
            M2C_ReadMailList obj = new M2C_ReadMailList();
            obj.Parse(p);
            return obj;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)this.ID);
            this.PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }



        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // Each element is a full mail record, so changing M2C_DB_MAIL_DATA's layout changes
            // this reply too.
            packer.PackArray(this.mMailS);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // The type argument tells the unpacker to build each element as a mail record, in the
            // order sent.
            this.mMailS = Unpacker.GetArray_ProtocolBase<M2C_DB_MAIL_DATA>();
        }

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "")
            {
                result = "{" + result + "}" + ",";
            }
            // The records go through ArrayToString, whose output must be the form that
            // ParseArray<M2C_DB_MAIL_DATA> accepts.
            result = result + ProtocolBase.ArrayToString(this.mMailS) + ",";
            return result;
        }

        public override bool DefaultParse(ref string p)
        {

            if (p == "") return true;

            if (p[0] == '{')
            {
                string pSubString = p.Substring(1);//去掉“{”

                // 可能是父类还没有解析完(父类的结尾会有“},”)
                if (base.DefaultParse(ref pSubString))
                {
                    int position = pSubString.IndexOf("},");
                    if (position >= 0)
                        p = pSubString.Substring(position + 2);//去掉父类中的“},”
                }
            }

            // As an out argument, mMailS is replaced even when parsing fails.
            if (!ProtocolBase.ParseArray<M2C_DB_MAIL_DATA>(ref p, out this.mMailS)) return false;
            return true;

        }
    }
}
