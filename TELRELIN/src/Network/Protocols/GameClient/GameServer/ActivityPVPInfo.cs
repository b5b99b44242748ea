/*
 * Serializes a PVP activity snapshot made of a type byte, one DB_PVP_DATA record, an array of
 * DB_PVP_DATA records and an integer rank, placed after the inherited members. The binary pack and
 * unpack pair and the text writer and parser all use the same four-field order. The nested records
 * go through their own DB_PVP_DATA serialization.
 */
using TELRELIN.Network.Protocols.GameClient;
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class ActivityPVPInfo : ProtocolBase
    {
        public byte bActivityType = 0; // 活动类型
        /// <summary>
        /// Initialized to an empty record, so DefaultToString can call PlayerPVP.ToString on a new
        /// message without a null check.
        /// </summary>
        public DB_PVP_DATA PlayerPVP = new DB_PVP_DATA();
        public DB_PVP_DATA[] BattlePlayers = new DB_PVP_DATA[0];
        public int nRank = 0;
       
        public ActivityPVPInfo()
        {
            this.ID = ProtocolID.ActivityPVPInfo;
        }

        static public ActivityPVPInfo Load(byte[] UnpackData)
        {

            ActivityPVPInfo Protocal = new ActivityPVPInfo();
            Protocal.Unpack(UnpackData);

            return Protocal;
        }

        static public ActivityPVPInfo Load(string p)
        {

            ActivityPVPInfo Protocal = new ActivityPVPInfo();
            Protocal.Parse(p);

            return Protocal;
        }

        public override void DefaultPack(bool packID)
        {

            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)this.ID);

            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }


        public override void PackMembers(ref BinaryPacker packer)
        {

            base.PackMembers(ref packer);
            packer.Pack_byte(bActivityType);
            // The nested record is written inline with false as the second argument.
            // GetProtocolBase on the read side receives the same false, and the two must stay in
            // agreement.
            packer.PackProtocolBase(PlayerPVP, false);
            packer.PackArray(BattlePlayers);
            packer.Pack_int32(nRank);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)unpacker.GetU32();

            this.UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            bActivityType = Unpacker.Get_byte();
            PlayerPVP = Unpacker.GetProtocolBase<DB_PVP_DATA>(false);
            BattlePlayers = Unpacker.GetArray_ProtocolBase<DB_PVP_DATA>();
            nRank = Unpacker.Get_int32();
        }


        public override string DefaultToString()
        {
            string ret = base.DefaultToString();

            if (ret != "")
            {
                ret = "{" + ret + "},";
            }
            // Numbers are written in lowercase hex: bActivityType 10 becomes "a," and nRank 255
            // becomes "ff,".
            ret += this.bActivityType.ToString("x") + ",";
            // The nested record's text is wrapped in braces and followed by a comma.
            ret += "{" + this.PlayerPVP.ToString() + "},";
            ret += ArrayToString(this.BattlePlayers) + ",";
            ret += this.nRank.ToString("x") + ",";
            return ret;
        }


        public override bool DefaultParse(ref String p)
        {
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                String str = p.Substring(1);

                if (base.DefaultParse(ref str))
                {
                    int EndIndex = str.IndexOf("},");

                    if (EndIndex >= 0)
                        p = str.Substring(EndIndex + 2);
                }
            }
            // Fields are parsed in the same order DefaultToString writes them. A false return
            // stops at the first failing field, and the fields before it are already set.
            if (!ParseByte(ref p, ref bActivityType)) return false;
            if (!ParseProtocol<DB_PVP_DATA>(ref p, out PlayerPVP)) return false;
            if (!ParseArray<DB_PVP_DATA>(ref p, out BattlePlayers)) return false;
            if (!ParseInt(ref p, ref nRank)) return false;
            return true;
        }
    };
};
