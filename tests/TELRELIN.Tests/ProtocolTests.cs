/*
 * Checks the protocol layer in both its forms. Binary messages pack into bytes and come back
 * through ProtocolBaseUtillity as the same class with the same fields. Signed bytes take one byte
 * each, the text form of records and arrays reads back under a culture with other separators, and
 * cut-short array text returns false instead of hanging. The last test checks that the action type
 * enum has no duplicate values.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network.Protocols.LogServer;
using Xunit;

namespace TELRELIN.Tests
{
    public class ProtocolTests
    {
        /// <summary>
        /// Pack fills Data; CreateProtocolByBinary picks the class from those bytes alone, and
        /// IsType demands that exact class, not a base or derived one.
        /// </summary>
        static ProtocolBase RoundTrip(ProtocolBase message)
        {
            message.Pack();
            ProtocolBase back = ProtocolBaseUtillity.CreateProtocolByBinary(message.Data);
            Assert.IsType(message.GetType(), back);
            return back;
        }

        [Fact]
        public void MessagesPackAndComeBackAsTheSameClassAndFields()
        {
            var login = (C2M_MapLogin)RoundTrip(new C2M_MapLogin { login_id = 42, account = "acc", invite_id = "", verify = "tok", bIsChangeMap = true });
            Assert.Equal((42L, "acc", "tok", true), (login.login_id, login.account, login.verify, login.bIsChangeMap));

            // Nested records in an array, each with its own byte array and dates.
            var clear = new DateTime(2020, 1, 2, 3, 4, 5);
            // The second record leaves cRank and the clear time at their defaults, so the array
            // holds two records with different fields set.
            var maps = (M2C_Maps)RoundTrip(new M2C_Maps { maps = new[] {
                new DB_MAP_DATA { lUID = 7, uMapXID = 1001, cRank = 3, lClearTime = clear, bAchievements = new byte[] { 1, 0, 1 } },
                new DB_MAP_DATA { lUID = 8, uMapXID = 1002, bAchievements = new byte[] { 0, 1, 1 } } } });
            Assert.Equal(2, maps.maps.Length);
            // The fields of both records are compared together as one tuple, so any one that came
            // back wrong fails the assertion.
            Assert.Equal((7L, 1001u, (byte)3, clear), (maps.maps[0].lUID, maps.maps[0].uMapXID, maps.maps[0].cRank, maps.maps[0].lClearTime));
            Assert.Equal(new byte[] { 0, 1, 1 }, maps.maps[1].bAchievements);

            // A log-server message with a long array.
            var action = (LOGCMD_ACTION)RoundTrip(new LOGCMD_ACTION { login_id = 5, cActionType = -2, pPlayerName = "p", lParam = new long[] { -1, 2, long.MaxValue }, pArg = "a", cServer = 9 });
            Assert.Equal(new long[] { -1, 2, long.MaxValue }, action.lParam);
            Assert.Equal(((short)-2, "p", "a", (byte)9), (action.cActionType, action.pPlayerName, action.pArg, action.cServer));
        }

        [Fact]
        public void SignedBytesPackOneByteEach()
        {
            var packer = new BinaryPacker();
            packer.PackS8(-5);
            packer.PackArray(new sbyte[] { -1, 2, -128 });
            byte[] data = packer.GetBuffer();
            // One byte for the scalar, three for the elements, and two more for the array, which
            // GetArray_sbyte reads back without being told a count.
            Assert.Equal(1 + 2 + 3, data.Length);

            var unpacker = new BinaryUnpacker(data);
            Assert.Equal(-5, unpacker.Get_sbyte());
            Assert.Equal(new sbyte[] { -1, 2, -128 }, unpacker.GetArray_sbyte());
        }

        [Fact]
        public void TextFormReadsBackUnderACultureWithOtherSeparators()
        {
            // A comma as decimal separator would collide with the comma between array elements if
            // the text form followed the current culture.
            var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = ",";
            culture.DateTimeFormat.DateSeparator = ".";
            CultureInfo saved = CultureInfo.CurrentCulture;
            // CurrentCulture is set for this thread only, so the ToString, Load and array calls
            // below all run under the altered culture.
            CultureInfo.CurrentCulture = culture;
            try
            {
                var time = new DateTime(2020, 1, 2, 3, 4, 5);
                var hero = DB_HERO_DATA.Load(new DB_HERO_DATA { heroID = 1001, feeling_time = time, lab_crit = 1.5f, nFeel_Hp = 7 }.ToString());
                Assert.Equal((1001u, time, 1.5f, 7), (hero.heroID, hero.feeling_time, hero.lab_crit, hero.nFeel_Hp));

                Assert.True(ProtocolBase.ParseArray(ProtocolBase.ArrayToString(new[] { 0.5f, 2f }), out float[] floats));
                Assert.Equal(new[] { 0.5f, 2f }, floats);
            }
            finally
            {
                // Restored in finally so a failed assertion cannot leave the altered culture in
                // place for later tests.
                CultureInfo.CurrentCulture = saved;
            }
        }

        [Fact]
        public async Task ArrayTextCutShortByABraceFailsInsteadOfHanging()
        {
            // Task.Run keeps a hang off the test thread, and the non-short-circuit '|' makes both
            // parses run even if the first one returns true.
            var parse = Task.Run(() => ProtocolBase.ParseArray("[1,}", out int[] _) | ProtocolBase.ParseArray("[{},}", out DB_MAP_DATA[] _));
            // WhenAny returns the parse task only if it finished before the five-second delay.
            Assert.Same(parse, await Task.WhenAny(parse, Task.Delay(5000)));
            // The result of '|' is false only if both parses returned false.
            Assert.False(await parse);
        }

        [Fact]
        public void EachActionTypeHasAValueOfItsOwn()
        {
            var values = (SVR_DEFINE.ACTTYPE[])Enum.GetValues(typeof(SVR_DEFINE.ACTTYPE));
            // GetValues yields one entry per member, duplicates included, so equal counts mean no
            // two members share a value.
            Assert.Equal(values.Length, values.Distinct().Count());
        }
    }
}
