/*
 * Holds a 2D point of two floats that can travel as a protocol message and also serves as a small
 * vector type. The pack, unpack, print and parse methods move fX and then fY through the binary
 * and text forms. The calculation helpers build new vectors instead of changing their inputs.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class fVector2 : ProtocolBase
    {
        public float fX;
        public float fY;
        public fVector2()
        {
            ID = ProtocolID.fVector2;
        }
        public static fVector2 Load(byte[] UnpackData)
        {
            fVector2 data = new fVector2();
            data.Unpack(UnpackData);
            return data;
        }
        public static fVector2 Load(string p)
        {
            fVector2 data = new fVector2();
            data.Parse(p);
            return data;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID == true) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // Each coordinate is packed as a single, fX first, and UnpackMembers reads them in
            // that order.
            packer.Pack_single(fX);
            packer.Pack_single(fY);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID == true) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            // Records the reader's position after fY.
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            fX = Unpacker.Get_single();
            fY = Unpacker.Get_single();
        }
        public override string DefaultToString()
        {
            string res = base.DefaultToString();
            if (res != "")
                res = ("{" + res + "},");
            // The floats use the invariant culture, so a locale with a comma decimal separator
            // does not add a field to this comma-separated form.
            res = (res + "" + fX.ToString(CultureInfo.InvariantCulture) + ",");
            res = (res + "" + fY.ToString(CultureInfo.InvariantCulture) + ",");
            return res;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            // Empty text succeeds; a {base}, prefix is skipped only after the base parses it.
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
            if (ParseFloat(ref p, ref fX) == false) return false;
            if (ParseFloat(ref p, ref fY) == false) return false;
            return true;
        }

        #region functions for vector2 calc
        /// <summary>
        /// Sets the coordinates directly; Clone and the operators use it to return fresh objects.
        /// </summary>
        public fVector2(float x, float y)
        {
            this.fX = x;
            this.fY = y;
        }
        /// <summary>
        /// deep coppy
        /// </summary>
        public fVector2 Clone()
        {
            return new fVector2(fX, fY);
        }
        /// <summary>
        /// If vPos's x and y same as this, return true, otherwize return false;
        /// </summary>
        public bool IsEqual(fVector2 vPos)
        {
            // A null argument is unequal; otherwise both coordinates must match exactly, with no
            // tolerance, so a vector holding NaN equals nothing, itself included.
            if (vPos == null) return false;
            return vPos.fX == fX && vPos.fY == fY;
        }
        /// <summary>
        /// Distance between V1 to V2
        /// </summary>
        public static double Distance(fVector2 V1, fVector2 V2)
        {
            // Euclidean length of the difference, e.g. (0,0) and (3,4) give 5.
            return System.Math.Sqrt(System.Math.Pow((V1.fX - V2.fX), 2) + System.Math.Pow((V1.fY - V2.fY), 2));
        }
        /// <summary>
        /// ascent
        /// </summary>
        public static double Ascent(fVector2 vS, fVector2 vT)
        {
            // Slope dy/dx computed in double after the float subtractions, e.g. (1,1) to (3,5)
            // gives 2; equal x values divide by zero, giving an infinity, or NaN when the points
            // coincide.
            return (double)(vT.fY - vS.fY) / (double)(vT.fX - vS.fX);
        }
        /// <summary>
        /// Linear interpolation
        /// </summary>
        public static fVector2 Lerp(fVector2 vS, fVector2 vT, float value)
        {
            // Computes vS plus value times (vT - vS): 0 gives vS and 1 gives vT. value is not
            // clamped, so numbers outside 0..1 extrapolate. For example, (0,0) to (10,20) at 0.25
            // gives (2.5,5).
            return vS + Mult((vT - vS), value);
        }
        /// <summary>
        /// v1 plus v2
        /// </summary>
        public static fVector2 operator +(fVector2 v1, fVector2 v2)
        {
            // Adds component by component; both operands must be non-null, since their fields are
            // read directly.
            return new fVector2(v1.fX + v2.fX, v1.fY + v2.fY);
        }
        /// <summary>
        /// v1 minus v2
        /// </summary>
        public static fVector2 operator -(fVector2 v1, fVector2 v2)
        {
            return new fVector2(v1.fX - v2.fX, v1.fY - v2.fY);
        }
        /// <summary>
        /// Scales both coordinates by value into a new vector; Lerp uses it on the difference
        /// vector.
        /// </summary>
        public static fVector2 Mult(fVector2 v1, float value)
        {
            return new fVector2(v1.fX * value, v1.fY * value);

        }
        #endregion        
    }
}//namespace TELRELIN.Network.Protocols.GameClient.GameServer
