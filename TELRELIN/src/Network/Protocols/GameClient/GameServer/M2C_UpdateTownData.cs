/*
 * Defines a message that carries one nested DB_TOWN_DATA record in a packed binary form and in a
 * comma-separated text form. The constructor sets the message ID. Load fills a new instance from
 * bytes through Unpack or from text through Parse. The base-class fields come first, then the
 * nested record, which has its own fields. Each writer and its reader must keep this layout.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_UpdateTownData : TELRELIN.Network.ProtocolBase
    {
        /// <summary>
        /// Starts as a new record, so packing or printing a fresh message has a record to work
        /// with.
        /// </summary>
        public DB_TOWN_DATA dbTownData = new DB_TOWN_DATA();

        public M2C_UpdateTownData()
        {
               this.ID=ProtocolID.M2C_UpdateTownData;
        }

        public static M2C_UpdateTownData Load(byte[] UnpackData)
        {
            M2C_UpdateTownData protocol = new M2C_UpdateTownData();
            protocol.Unpack(UnpackData);
            return protocol;
        }

        public static M2C_UpdateTownData Load(String p)
        {
            M2C_UpdateTownData protocol = new M2C_UpdateTownData();
            protocol.Parse(p);
            return protocol;
        }

        #region override methods for class pack
        /// <summary>
        /// The ID is written first only when packID is true. DefaultUnpack must be called with the
        /// same flag, or the nested record is read from the wrong offset.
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
            // The same false flag is passed here and to GetProtocolBase, so the nested record is
            // written and read in the same layout.
            packer.PackProtocolBase(this.dbTownData, false);
        }

        #endregion


        #region override methods for class unpack
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) this.ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.dbTownData = Unpacker.GetProtocolBase<DB_TOWN_DATA>(false);
        }

        #endregion

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "") result = "{" + result + "},";
            // The nested record's text is wrapped in braces and followed by a comma, which keeps
            // its own comma-separated fields grouped together.
            result = result + "{" + this.dbTownData.ToString() + "},";
            return result;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == "") return true;
            else
            {
                if (p[0] == '{')
                {
                    String v = p.Substring(1);
                    if (base.DefaultParse(ref v))
                    {
                        int idx = v.IndexOf("},");
                        if (idx >= 0) p = v.Substring(idx + 2);
                    }
                }
                // dbTownData is an out argument, so ParseProtocol replaces the record on return
                // even when it returns false.
                if (!ParseProtocol(ref p, out this.dbTownData)) return false;

                return true;
            }
        }
    }

}
