/*
 * Defines four messages that move purchase strings alongside 64-bit account numbers. One carries a
 * receipt, one a LoginID with a receipt, one a LoginID with a transID, and one a transID alone.
 * All four follow the same scheme: a constructor sets the protocol ID, and two Load overloads
 * build an instance from bytes or from text. The Pack and Unpack pairs write base members first
 * and then the class's own fields in declared order, and the ToString and Parse pair does the same
 * as comma-separated text. In the text form, strings are written as they are rather than
 * hex-encoded.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
   /// <summary>
   /// Holds only the receipt string, which is packed with Pack_string after the base members.
   /// </summary>
   public  class C2M_IAPResult : ProtocolBase
   {
        public string receipt;        

        public C2M_IAPResult()
		{
			ID = ProtocolID.C2M_IAPResult;
		}

		public static C2M_IAPResult Load(byte[] UnpackData)
		{
			C2M_IAPResult ret = new C2M_IAPResult();
			ret.Unpack(UnpackData);
			return ret;
		}

		public static C2M_IAPResult Load(string p)
		{
			C2M_IAPResult ret = new C2M_IAPResult();
			ret.Parse(p);
			return ret;
		}

		/// <summary>
		/// When packID is true, the buffer starts with the 32-bit ID, followed by the base members
		/// and then the receipt; Data keeps the result.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_string(receipt);          
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            this.UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			receipt = Unpacker.Get_string();           
		}

		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			if (s != "") s = "{" + s + "},";
			// The receipt is appended raw, giving 'receipt,' after any '{base},' prefix. A null
			// receipt becomes an empty field, because string concatenation treats null as empty.
			s += receipt + ",";
			return s;
		}

		public override bool DefaultParse(ref string p)
		{
			// Empty input returns true at once and leaves receipt unchanged, which is null on a
			// new instance.
			if (p == "") return true;
			if (p[0] == '{')
			{
				string ps = p.Substring(1);
				if (base.DefaultParse(ref ps))
				{
					// p skips past the first '},' only if the base section parses; the receipt is
					// then read from whatever remains.
					int pi = ps.IndexOf("},");
					if (pi >= 0) p = ps.Substring(pi + 2);
				}
			}
			if ( ! ParseString(ref p, ref receipt)) return false;
			return true;
		}
   }

   /// <summary>
   /// Pairs a LoginID with a receipt. LoginID comes first both on the wire and in text, so readers
   /// must take the 64-bit value before the string.
   /// </summary>
   public class M2A_IAPResult : ProtocolBase
   {
       public Int64 LoginID;
       public string receipt;

       public M2A_IAPResult()
       {
           ID = ProtocolID.M2A_IAPResult;
       }

       public static M2A_IAPResult Load(byte[] UnpackData)
       {
           M2A_IAPResult ret = new M2A_IAPResult();
           ret.Unpack(UnpackData);
           return ret;
       }

       public static M2A_IAPResult Load(string p)
       {
           M2A_IAPResult ret = new M2A_IAPResult();
           ret.Parse(p);
           return ret;
       }

       public override void DefaultPack(bool packID)
       {
           BinaryPacker packer = new BinaryPacker();
           if (packID) packer.PackU32((uint)ID);
           this.PackMembers(ref packer);
           Data = packer.GetBuffer();
       }

       public override void PackMembers(ref BinaryPacker packer)
       {
           base.PackMembers(ref packer);
           packer.Pack_int64(LoginID);
           packer.Pack_string(receipt);
       }

       public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
       {
           BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
           if (unpackID) ID = (ProtocolID)unpacker.GetU32();
           this.UnpackMembers(ref unpacker);
           UnpackedIndex = unpacker.Index;
       }

       public override void UnpackMembers(ref BinaryUnpacker Unpacker)
       {
           base.UnpackMembers(ref Unpacker);
           LoginID = Unpacker.Get_int64();
           receipt = Unpacker.Get_string();
       }

       public override string DefaultToString()
       {
           string s = base.DefaultToString();
           if (s != "") s = "{" + s + "},";
           // A LoginID of 4096 renders as '1000,', placed before the receipt field.
           s += LoginID.ToString("x") + ",";
           s += receipt + ",";
           return s;
       }

       public override bool DefaultParse(ref string p)
       {
           if (p == "") return true;
           if (p[0] == '{')
           {
               string ps = p.Substring(1);
               if (base.DefaultParse(ref ps))
               {
                   int pi = ps.IndexOf("},");
                   if (pi >= 0) p = ps.Substring(pi + 2);
               }
           }
           // Parsing follows the written order and stops with false at the first field that fails.
           if (!ParseLong(ref p, ref LoginID)) return false;
           if (!ParseString(ref p, ref receipt)) return false;
           return true;
       }
   }

   /// <summary>
   /// Pairs a LoginID with a transID string, using the same int64-then-string layout as
   /// M2A_IAPResult.
   /// </summary>
   public class A2M_IAPResult : ProtocolBase
   {
       public Int64 LoginID;
       public string transID;

       public A2M_IAPResult()
       {
           ID = ProtocolID.A2M_IAPResult;
       }

       public static A2M_IAPResult Load(byte[] UnpackData)
       {
           A2M_IAPResult ret = new A2M_IAPResult();
           ret.Unpack(UnpackData);
           return ret;
       }

       public static A2M_IAPResult Load(string p)
       {
           A2M_IAPResult ret = new A2M_IAPResult();
           ret.Parse(p);
           return ret;
       }

       public override void DefaultPack(bool packID)
       {
           BinaryPacker packer = new BinaryPacker();
           if (packID) packer.PackU32((uint)ID);
           this.PackMembers(ref packer);
           Data = packer.GetBuffer();
       }

       public override void PackMembers(ref BinaryPacker packer)
       {
           base.PackMembers(ref packer);
           packer.Pack_int64(LoginID);
           packer.Pack_string(transID);
       }

       public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
       {
           BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
           // unpackID must match the packID used when packing. Otherwise the four ID bytes would
           // be taken as the start of LoginID, or LoginID's first bytes would be taken as the ID.
           if (unpackID) ID = (ProtocolID)unpacker.GetU32();
           this.UnpackMembers(ref unpacker);
           UnpackedIndex = unpacker.Index;
       }

       public override void UnpackMembers(ref BinaryUnpacker Unpacker)
       {
           base.UnpackMembers(ref Unpacker);
           LoginID = Unpacker.Get_int64();
           transID = Unpacker.Get_string();
       }

       public override string DefaultToString()
       {
           string s = base.DefaultToString();
           if (s != "") s = "{" + s + "},";
           s += LoginID.ToString("x") + ",";
           s += transID + ",";
           return s;
       }

       public override bool DefaultParse(ref string p)
       {
           if (p == "") return true;
           if (p[0] == '{')
           {
               string ps = p.Substring(1);
               if (base.DefaultParse(ref ps))
               {
                   int pi = ps.IndexOf("},");
                   if (pi >= 0) p = ps.Substring(pi + 2);
               }
           }
           if (!ParseLong(ref p, ref LoginID)) return false;
           if (!ParseString(ref p, ref transID)) return false;
           return true;
       }
   }

   /// <summary>
   /// Carries the transID string alone, packed after the base members. Its text form is 'transID,'
   /// after any base prefix.
   /// </summary>
   public class M2C_IAPResult : ProtocolBase
   {
       public string transID;

       public M2C_IAPResult()
       {
           ID = ProtocolID.M2C_IAPResult;
       }

       public static M2C_IAPResult Load(byte[] UnpackData)
       {
           M2C_IAPResult ret = new M2C_IAPResult();
           ret.Unpack(UnpackData);
           return ret;
       }

       public static M2C_IAPResult Load(string p)
       {
           M2C_IAPResult ret = new M2C_IAPResult();
           ret.Parse(p);
           return ret;
       }

       public override void DefaultPack(bool packID)
       {
           BinaryPacker packer = new BinaryPacker();
           if (packID) packer.PackU32((uint)ID);
           this.PackMembers(ref packer);
           Data = packer.GetBuffer();
       }

       public override void PackMembers(ref BinaryPacker packer)
       {
           base.PackMembers(ref packer);
           packer.Pack_string(transID);
       }

       public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
       {
           BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
           if (unpackID) ID = (ProtocolID)unpacker.GetU32();
           this.UnpackMembers(ref unpacker);
           // Keeps the unpacker's final position, taken after the string has been read.
           UnpackedIndex = unpacker.Index;
       }

       public override void UnpackMembers(ref BinaryUnpacker Unpacker)
       {
           base.UnpackMembers(ref Unpacker);
           transID = Unpacker.Get_string();
       }

       public override string DefaultToString()
       {
           string s = base.DefaultToString();
           if (s != "") s = "{" + s + "},";
           s += transID + ",";
           return s;
       }

       public override bool DefaultParse(ref string p)
       {
           if (p == "") return true;
           if (p[0] == '{')
           {
               string ps = p.Substring(1);
               if (base.DefaultParse(ref ps))
               {
                   int pi = ps.IndexOf("},");
                   if (pi >= 0) p = ps.Substring(pi + 2);
               }
           }
           if (!ParseString(ref p, ref transID)) return false;
           return true;
       }
   }
}
