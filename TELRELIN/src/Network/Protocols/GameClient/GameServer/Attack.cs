/*
 * Defines two network messages built on ProtocolBase, each convertible to and from a binary buffer
 * and a brace-delimited text form. The first carries one DB_ITEM_DATA record after the base
 * fields. The second adds no fields of its own. Binary packing writes an optional 32-bit ID, then
 * the base members, then the message's own members, and unpacking reads them back in that same
 * order.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
  public class M2C_CheckOpenEncounterBattleItem : ProtocolBase
  {
    /// <summary>
    /// Starts as a fresh instance so packing and DefaultToString have a value before any unpack;
    /// UnpackMembers and DefaultParse replace it entirely.
    /// </summary>
    public DB_ITEM_DATA DBItem = new DB_ITEM_DATA();

    public M2C_CheckOpenEncounterBattleItem()
    {
      ID = ProtocolID.M2C_CheckOpenEncounterBattleItem;
    }
    public static M2C_CheckOpenEncounterBattleItem Load(byte[] UnpackData)
    {
      M2C_CheckOpenEncounterBattleItem protocol = new M2C_CheckOpenEncounterBattleItem();

      protocol.Unpack(UnpackData);

      return protocol;
    }
    public static M2C_CheckOpenEncounterBattleItem Load(string p)
    {
      M2C_CheckOpenEncounterBattleItem protocol = new M2C_CheckOpenEncounterBattleItem();

      protocol.Parse(p);

      return protocol;
    }

    public override void DefaultPack(bool packID)
    {
      BinaryPacker packer = new BinaryPacker();

      // DefaultUnpack must be given the same flag, or every later field is read four bytes off.
      if (packID) packer.PackU32((uint)ID);

      PackMembers(ref packer);

      Data = packer.GetBuffer();
    }
    public override void PackMembers(ref BinaryPacker packer)
    {
      base.PackMembers(ref packer);

      // The nested item is packed without its own ID (false), which matches GetProtocolBase(false)
      // in UnpackMembers.
      packer.PackProtocolBase((ProtocolBase)DBItem, false);
    }

    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
    {
      BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

      if (unpackID) ID = (ProtocolID)unpacker.GetU32();

      UnpackMembers(ref unpacker);

      // Records how many bytes were consumed, so a caller can find where any trailing data begins.
      UnpackedIndex = unpacker.Index;
    }
    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    {
      base.UnpackMembers(ref Unpacker);

      DBItem = Unpacker.GetProtocolBase<DB_ITEM_DATA>(false);
    }

    public override string DefaultToString()
    {
      string p = base.DefaultToString();

      // A base text of "a" becomes "{a},", while an empty base text adds no braces at all.
      if (p != "") p = "{" + p + "},";

      p = p + "{" + DBItem.ToString() + "},";

      return p;
    }

    public override bool DefaultParse(ref string p)
    {
      // Empty input counts as success and leaves DBItem at its current value.
      if (p == "") return true;

      if (p[0] == '{')
      {
        string s = p.Substring(1);
        if (base.DefaultParse(ref s))
        {
          // Skips past the first "}," to reach the item text. If there is no leading brace or the
          // base parse fails, p is left unchanged and the item is parsed from its start.
          int pos = s.IndexOf("},");
          if (pos >= 0) p = s.Substring(pos + 2);
        }
      }

      // On success the out parameter replaces DBItem, and on failure the whole parse fails.
      if (!ParseProtocol<DB_ITEM_DATA>(ref p, out DBItem))
        return false;

      return true;
    }
  }
  /// <summary>
  /// Request message whose packed form is only the optional ID plus the base members.
  /// </summary>
  public class C2M_GetEncounterBattleAward : ProtocolBase
  {
    public C2M_GetEncounterBattleAward()
    {
      ID = ProtocolID.C2M_GetEncounterBattleAward;
    }
    public static C2M_GetEncounterBattleAward Load(byte[] UnpackData)
    {
      C2M_GetEncounterBattleAward protocol = new C2M_GetEncounterBattleAward();

      protocol.Unpack(UnpackData);

      return protocol;
    }
    public static C2M_GetEncounterBattleAward Load(string p)
    {
      C2M_GetEncounterBattleAward protocol = new C2M_GetEncounterBattleAward();

      protocol.Parse(p);

      return protocol;
    }

    public override void DefaultPack(bool packID)
    {
      BinaryPacker packer = new BinaryPacker();

      if (packID) packer.PackU32((uint)ID);

      PackMembers(ref packer);

      Data = packer.GetBuffer();
    }
    public override void PackMembers(ref BinaryPacker packer)
    {
      base.PackMembers(ref packer);
    }

    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
    {
      BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

      if (unpackID) ID = (ProtocolID)unpacker.GetU32();

      UnpackMembers(ref unpacker);

      UnpackedIndex = unpacker.Index;
    }
    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    {
      base.UnpackMembers(ref Unpacker);
    }

    public override string DefaultToString()
    {
      string p = base.DefaultToString();

      if (p != "") p = "{" + p + "},";

      return p;
    }

    public override bool DefaultParse(ref string p)
    {
      if (p == "") return true;

      if (p[0] == '{')
      {
        string s = p.Substring(1);
        if (base.DefaultParse(ref s))
        {
          int pos = s.IndexOf("},");
          if (pos >= 0) p = s.Substring(pos + 2);
        }
      }

      // Returns success whether or not a base part was found or parsed.
      return true;
    }
  }
}
