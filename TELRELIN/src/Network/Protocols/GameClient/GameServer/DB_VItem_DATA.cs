/*
 * Converts one virtual item record between the binary wire form and comma-separated text. The
 * record holds a card number, four amounts, type and server bytes, a reuse flag, times and user
 * fields. PackMembers and UnpackMembers share a field order, and DefaultToString and DefaultParse
 * share the same order. Unlike the declarations, that order places cType, cSID and bReuse ahead of
 * lExpireTime. bReuse is the only bool: it is packed with Pack_boolean and printed as 1 or 0
 * rather than hex.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class DB_VItem_DATA : ProtocolBase
    {
        public uint uID;               //ItemInfo表中的Item_ID，所有虚拟物品都是储存在该表中
        public string pCardno;            //充值卡卡号，10位
        public uint uMoney;              //元宝数量
        public uint uFreindPoint;        //友情点数量点数量
        public uint uFreePoint;          //星石数量
        public uint uItem;          //物品数量

        public DateTime lExpireTime;
        public byte cType;             //充值卡类型:“0”表示城市广告“1”表示物品
        public byte cSID;              //物品SID，当type为"0"时，表示Server_ID
        public bool bReuse;              //充值卡能否重复使用
                         
        public long lAID;                //同时使用者ID，格式：账号+#+角色ID
        public byte cPlayerSID;          //玩家SID
        public DateTime lRecTime;      //充值卡被使用时间
        public DB_VItem_DATA()
        {
            ID = ProtocolID.DB_VItem_DATA;
            // The card number starts empty and both times start at DateTime.MinValue; the numeric
            // fields stay zero.
            pCardno = "";
            lExpireTime = DateTime.MinValue;
            lRecTime = DateTime.MinValue;
        }
        public static DB_VItem_DATA Load(byte[] UnpackData)
        {
            DB_VItem_DATA data = new DB_VItem_DATA();
            data.Unpack(UnpackData);
            return data;
        }
        public static DB_VItem_DATA Load(string p)
        {
            DB_VItem_DATA data = new DB_VItem_DATA();
            data.Parse(p);
            return data;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The optional ID prefix must match unpackID when the buffer is read back.
            if (packID == true) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(uID);
            packer.Pack_string(pCardno);
            packer.Pack_uint32(uMoney);
            packer.Pack_uint32(uFreindPoint);
            packer.Pack_uint32(uFreePoint);
            packer.Pack_uint32(uItem);
            // The two type bytes and the reuse flag go before lExpireTime on the wire;
            // UnpackMembers keeps the same order.
            packer.Pack_byte(cType);
            packer.Pack_byte(cSID);
            packer.Pack_boolean(bReuse);
            packer.Pack_datetime(lExpireTime);
            packer.Pack_int64(lAID);
            packer.Pack_byte(cPlayerSID);
            packer.Pack_datetime(lRecTime);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID == true) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            // Records the reader's position after lRecTime.
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            uID = Unpacker.Get_uint32();
            pCardno = Unpacker.Get_string();
            uMoney = Unpacker.Get_uint32();
            uFreindPoint = Unpacker.Get_uint32();
            uFreePoint = Unpacker.Get_uint32();
            uItem = Unpacker.Get_uint32();
            cType = Unpacker.Get_byte();
            cSID = Unpacker.Get_byte();
            bReuse = Unpacker.Get_boolean();
            lExpireTime = Unpacker.Get_datetime();
            lAID = Unpacker.Get_int64();
            cPlayerSID = Unpacker.Get_byte();
            lRecTime = Unpacker.Get_datetime();
        }
        public override string DefaultToString()
        {
            string res = base.DefaultToString();
            if (res != "")
                res = ("{" + res + "},");
            res = (res + "" + uID.ToString("x") + ",");
            // pCardno is appended as it is, without quoting.
            res = (res + "" + pCardno + ",");
            // The amounts print as lowercase hex, e.g. a uMoney of 1000 prints as 3e8.
            res = (res + "" + uMoney.ToString("x") + ",");
            res = (res + "" + uFreindPoint.ToString("x") + ",");
            res = (res + "" + uFreePoint.ToString("x") + ",");
            res = (res + "" + uItem.ToString("x") + ",");
            res = (res + "" + cType.ToString("x") + ",");
            res = (res + "" + cSID.ToString("x") + ",");
            // bReuse prints as 1 for true and 0 for false, and ParseBool reads this field back.
            res = (res + "" + (bReuse ? 1 : 0) + ",");
            res = (res + "" + lExpireTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",");
            // lAID is a signed 64-bit number here, printed in lowercase hex.
            res = (res + "" + lAID.ToString("x") + ",");
            res = (res + "" + cPlayerSID.ToString("x") + ",");
            res = (res + "" + lRecTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",");
            return res;
        }
        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds and changes nothing.
            if (p == "") return true;
            // Skips a {base}, prefix after the base parses it; if that fails or no }, follows, the
            // field parsing below starts on the brace.
            if (p[0] == '{')
            {
                string p2 = p.Substring(1);
                if (base.DefaultParse(ref p2) == true)
                {
                    int n = p2.IndexOf("},");
                    if (n >= 0)
                        p = p2.Substring(n + 2);
                }
            }
            // Fields are read in the printed order; the first failure returns false, leaving
            // earlier fields set and later ones as they were.
            if (ParseUInt(ref p, ref uID) == false) return false;
            if (ParseString(ref p, ref pCardno) == false) return false;
            if (ParseUInt(ref p, ref uMoney) == false) return false;
            if (ParseUInt(ref p, ref uFreindPoint) == false) return false;
            if (ParseUInt(ref p, ref uFreePoint) == false) return false;
            if (ParseUInt(ref p, ref uItem) == false) return false;
            if (ParseByte(ref p, ref cType) == false) return false;
            if (ParseByte(ref p, ref cSID) == false) return false;
            if (ParseBool(ref p, ref bReuse) == false) return false;
            if (ParseTime(ref p, ref lExpireTime) == false) return false;
            if (ParseLong(ref p, ref lAID) == false) return false;
            if (ParseByte(ref p, ref cPlayerSID) == false)return false;
          	if (ParseTime(ref p, ref lRecTime) == false) return false;
            return true;
        }
    }
}//namespace TELRELIN.Network.Protocols.GameClient.GameServer
