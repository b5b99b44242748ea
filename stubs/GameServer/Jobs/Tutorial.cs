// Stand-in for the game's server: the tutorial's finished lessons.
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    public partial class GameServerStandIn
    {
        /// <summary>A finished lesson: its bit joins the player's tutorial mask, which goes back whole.</summary>
        [Handles(ProtocolID.C2M_SendTutorFlag)]
        void SendTutorFlag(Connection c, ProtocolBase request)
        {
            C2M_SendTutorFlag req = (C2M_SendTutorFlag)request;
            c.Player.TutorFlag |= req.uAddTutorFlag;
            Send(c, new M2C_SendTutorFlag { uTutorFlag = c.Player.TutorFlag });
        }

        /// <summary>
        /// The lessons' free draws (C2M_DrawCard.Colume TUTOR_FIRST_DRAW_HERO / _EQUIP), once each: one hero
        /// or equipment by that column's weights, shown on the first draw page of its kind; the lesson's
        /// bit is marked as the client marks it. False for any other draw.
        /// </summary>
        bool TutorDraw(Connection c, C2M_DrawCard req)
        {
            bool hero = req.DrawType == (byte)C2M_DrawCard.Colume.TUTOR_FIRST_DRAW_HERO;
            if (!hero && req.DrawType != (byte)C2M_DrawCard.Colume.TUTOR_FIRST_DRAW_EQUIP)
                return false;
            Player p = c.Player;
            long bit = (long)(hero ? C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_HERO : C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_EQUIP);
            if ((p.TutorFlag & bit) != 0)
            {
                Log("C2M_DrawCard: the lesson's draw " + req.DrawType + " was taken");
                return true;
            }
            M2C_DrawCard reply = new M2C_DrawCard();
            reply.DrawType = req.DrawType;
            _DRAWACTIVITY_ page = _GAMEDATA_<uint, _DRAWACTIVITY_>.GetDataList()
                .FirstOrDefault(a => a.eShowType == (hero ? _DRAWACTIVITY_.ShowType.Show1 : _DRAWACTIVITY_.ShowType.Show2));
            reply.uTarget = page == null ? 0 : page.id;
            if (hero)
            {
                int h = ShopGoods.Pick(_GAMEDATA_<uint, _DRAWCARDDATA_>.GetData(req.DrawType).nProbs);
                DB_HERO_DATA drawn = h < 0 ? null : ShopGoods.AddHero(p, (uint)_DRAWCARDDATA_.g_Hero.nProbs[h], (byte)_DRAWCARDDATA_.g_Rank.nProbs[h]);
                reply.heros = drawn == null ? new DB_HERO_DATA[0] : new[] { drawn };
                // The lesson's hero comes wearing its init_equip and init_equip2, as a new player's heroes do
                // (the change-equipment lesson swaps the first of them).
                if (drawn != null)
                {
                    uint[] initEquips = { drawn.HeroData.uInitEquip, drawn.HeroData.uInitEquip2 };
                    reply.DBEquips = initEquips.Select((id, i) =>
                    {
                        DB_EQUIP_DATA equip = ShopGoods.AddEquip(p, id, 1);
                        if (equip != null)
                            drawn.lEquipUIDs[i] = equip.lUniqueID;
                        return equip;
                    }).Where(e => e != null).ToArray();
                }
            }
            else
            {
                int e = ShopGoods.Pick(_GAMEDATA_<uint, _DRAWEQUIPDATA_>.GetData(req.DrawType).nProbs);
                DB_EQUIP_DATA drawn = e < 0 ? null : ShopGoods.AddEquip(p, (uint)_DRAWEQUIPDATA_.g_Equip.nProbs[e], (byte)_DRAWEQUIPDATA_.g_Rank.nProbs[e]);
                reply.DBEquips = reply.DrawEquips = drawn == null ? new DB_EQUIP_DATA[0] : new[] { drawn };
            }
            p.TutorFlag |= bit;
            Log("C2M_DrawCard: the lesson's draw " + req.DrawType + " on page " + reply.uTarget);
            Send(c, reply);
            return true;
        }
    }
}
