/*
 * Defines a message that carries an array of DB_TECH_DATA records in a packed binary form and in a
 * comma-separated text form. The constructor sets the message ID. The two Load overloads create an
 * instance and fill it through Unpack for bytes or Parse for text. Base-class fields are handled
 * before the array in every method, and each writer and its reader must keep the order and element
 * type in step.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_UpdateTech : TELRELIN.Network.ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array, so a new message always has an array to pack or print.
        /// </summary>
        public DB_TECH_DATA[] TechData = new DB_TECH_DATA[0];

        public M2C_UpdateTech()
        {
               this.ID=ProtocolID.M2C_UpdateTech;
        }

        public static M2C_UpdateTech Load(byte[] UnpackData)
        {
            M2C_UpdateTech protocol = new M2C_UpdateTech();
            protocol.Unpack(UnpackData);
            return protocol;
        }

        public static M2C_UpdateTech Load(String p)
        {
            M2C_UpdateTech protocol = new M2C_UpdateTech();
            protocol.Parse(p);
            return protocol;
        }

        #region override methods for class pack
        /// <summary>
        /// The ID goes first only when packID is true. The bytes must later be unpacked with the
        /// same flag.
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
            packer.PackArray(this.TechData);
        }

        #endregion


        #region override methods for class unpack
        /// <summary>
        /// With unpackID true, the ID read from the bytes overwrites the constructor's value.
        /// UnpackedIndex keeps the read position after the array.
        /// </summary>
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
            this.TechData = Unpacker.GetArray_ProtocolBase<DB_TECH_DATA>();
        }

        #endregion

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "") result = "{" + result + "},";
            // All the records are rendered as one text field, followed by a comma.
            result = result + ProtocolBase.ArrayToString(TechData) + ",";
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
                // TechData is an out argument, so ParseArray replaces it on return even on
                // failure.
                if (!ParseArray(ref p, out this.TechData)) return false;

                return true;
            }
        }
    }

}
