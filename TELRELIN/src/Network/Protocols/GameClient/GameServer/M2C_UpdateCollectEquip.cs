/*
 * Defines a message that carries an array of DB_COLLECT_EQUIP_DATA records in a packed binary form
 * and in a comma-separated text form. The constructor sets the message ID. The Load overloads
 * rebuild an instance from bytes through Unpack or from text through Parse. Base-class fields are
 * handled before the array in each direction. Both sides of each form must agree on that order and
 * on the element type.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_UpdateCollectEquip : TELRELIN.Network.ProtocolBase
    {
        /// <summary>
        /// An empty array by default, so packing or printing a new message needs no extra setup.
        /// </summary>
        public DB_COLLECT_EQUIP_DATA[] CollectEquipData = new DB_COLLECT_EQUIP_DATA[0];

        public M2C_UpdateCollectEquip()
        {
               this.ID=ProtocolID.M2C_UpdateCollectEquip;
        }

        public static M2C_UpdateCollectEquip Load(byte[] UnpackData)
        {
            M2C_UpdateCollectEquip protocol = new M2C_UpdateCollectEquip();
            protocol.Unpack(UnpackData);
            return protocol;
        }

        public static M2C_UpdateCollectEquip Load(String p)
        {
            M2C_UpdateCollectEquip protocol = new M2C_UpdateCollectEquip();
            protocol.Parse(p);
            return protocol;
        }

        #region override methods for class pack
        /// <summary>
        /// The ID is written first only when packID is true. The reader must pass the same flag to
        /// DefaultUnpack, or the array is read from the wrong offset.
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
            packer.PackArray(this.CollectEquipData);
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
            // GetArray_ProtocolBase must be given the same element type that PackArray wrote.
            this.CollectEquipData = Unpacker.GetArray_ProtocolBase<DB_COLLECT_EQUIP_DATA>();
        }

        #endregion

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "") result = "{" + result + "},";
            // The whole array becomes one text field, followed by a comma.
            result = result + ProtocolBase.ArrayToString(CollectEquipData) + ",";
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
                // Because CollectEquipData is passed as out, ParseArray replaces it on return even
                // on failure.
                if (!ParseArray(ref p, out this.CollectEquipData)) return false;

                return true;
            }
        }
    }

}
