/*
 * Defines a message that carries an array of DB_DIALOG_DATA records in a packed binary form and in
 * a comma-separated text form. The constructor sets the message ID. Load creates an instance and
 * fills it through Unpack for bytes or Parse for text. Base-class fields come before the array in
 * both forms. The packing and unpacking pair, and the text writer and parser, must keep that order
 * and element type.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_UpdateDialogDatas : TELRELIN.Network.ProtocolBase
    {
        /// <summary>
        /// Starts empty, so a message that is never filled still packs and prints an array.
        /// </summary>
        public DB_DIALOG_DATA[] dbDialogDatas = new DB_DIALOG_DATA[0];

        public M2C_UpdateDialogDatas()
        {
               this.ID=ProtocolID.M2C_UpdateDialogDatas;
        }

        public static M2C_UpdateDialogDatas Load(byte[] UnpackData)
        {
            M2C_UpdateDialogDatas protocol = new M2C_UpdateDialogDatas();
            protocol.Unpack(UnpackData);
            return protocol;
        }

        public static M2C_UpdateDialogDatas Load(String p)
        {
            M2C_UpdateDialogDatas protocol = new M2C_UpdateDialogDatas();
            protocol.Parse(p);
            return protocol;
        }

        #region override methods for class pack
        /// <summary>
        /// Writes the ID only when packID is true. The matching DefaultUnpack call must use the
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
            packer.PackArray(this.dbDialogDatas);
        }

        #endregion


        #region override methods for class unpack
        /// <summary>
        /// With unpackID true, the ID read from the bytes replaces the constructor's value.
        /// UnpackedIndex records the position after the array.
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
            this.dbDialogDatas = Unpacker.GetArray_ProtocolBase<DB_DIALOG_DATA>();
        }

        #endregion

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "") result = "{" + result + "},";
            // ArrayToString produces one text field for all the records, followed by a comma.
            result = result + ProtocolBase.ArrayToString(dbDialogDatas) + ",";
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
                // dbDialogDatas is an out argument, so ParseArray replaces it on return even when
                // it reports failure.
                if (!ParseArray(ref p, out this.dbDialogDatas)) return false;

                return true;
            }
        }
    }

}
