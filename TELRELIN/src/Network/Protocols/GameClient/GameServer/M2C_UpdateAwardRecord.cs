/*
 * Defines a message that carries an array of DB_AWARD_RECORD entries in a packed binary form and
 * in a comma-separated text form. The constructor sets the message ID. Load fills a fresh instance
 * from bytes through Unpack or from text through Parse. In both forms the base-class fields come
 * first and the array follows. PackArray and GetArray_ProtocolBase must be kept paired with the
 * same element type.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_UpdateAwardRecord : TELRELIN.Network.ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array, so a new message packs and prints without a null array.
        /// </summary>
        public DB_AWARD_RECORD[] AwardRecordDatas = new DB_AWARD_RECORD[0];

        public M2C_UpdateAwardRecord()
        {
               this.ID=ProtocolID.M2C_UpdateAwardRecord;
        }

        public static M2C_UpdateAwardRecord Load(byte[] UnpackData)
        {
            M2C_UpdateAwardRecord protocol = new M2C_UpdateAwardRecord();
            protocol.Unpack(UnpackData);
            return protocol;
        }

        public static M2C_UpdateAwardRecord Load(String p)
        {
            M2C_UpdateAwardRecord protocol = new M2C_UpdateAwardRecord();
            protocol.Parse(p);
            return protocol;
        }

        #region override methods for class pack
        /// <summary>
        /// The ID is written first only when packID is true. These bytes must be unpacked with the
        /// same flag, and the result is stored in Data.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID) packer.PackU32((UInt32)this.ID);
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackArray(this.AwardRecordDatas);
        }

        #endregion


        #region override methods for class unpack
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) this.ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // UnpackedIndex keeps the unpacker's position after the last array element.
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.AwardRecordDatas = Unpacker.GetArray_ProtocolBase<DB_AWARD_RECORD>();
        }

        #endregion

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "") result = "{" + result + "},";
            // ArrayToString renders all the records as a single text field, followed by a comma.
            result = result + ProtocolBase.ArrayToString(AwardRecordDatas) + ",";
            return result;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == "") return true;
            else
            {
                // The base fields in braces are skipped only when the base parse succeeds and "},"
                // is found after them.
                if (p[0] == '{')
                {
                    String v = p.Substring(1);
                    if (base.DefaultParse(ref v))
                    {
                        int idx = v.IndexOf("},");
                        if (idx >= 0) p = v.Substring(idx + 2);
                    }
                }
                // AwardRecordDatas is an out argument, so ParseArray replaces it on return whether
                // or not it succeeds.
                if (!ParseArray(ref p, out this.AwardRecordDatas)) return false;

                return true;
            }
        }
    }

}
