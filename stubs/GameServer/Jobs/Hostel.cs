// Stand-in for the game's server: the hostel's daily touch of a hero (gifts are answered in Heroes.cs).
using System;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    public partial class GameServerStandIn
    {
        /// <summary>
        /// HostelHeroSD's rule: a hero is touched once a day while below the feeling limit (game value
        /// HeroFeelLimitId); the hostel shows +1 for a touch.
        /// </summary>
        [Handles(ProtocolID.C2M_HeroAddFeel)]
        void HeroAddFeel(Connection c, ProtocolBase request)
        {
            C2M_HeroAddFeel req = (C2M_HeroAddFeel)request;
            DB_HERO_DATA hero = FindHero(c.Player, req.lHeroUID);
            _GAMEVAL_ limit = _GAMEVAL_.GetData(_GAMEVAL_.HeroFeelLimitId);
            if (hero == null || limit == null || hero.feeling_time.Date == DateTime.Now.Date || hero.nFeeling >= limit.Val1)
            {
                Log("C2M_HeroAddFeel: no touch for " + req.lHeroUID);
                return;
            }
            M2C_HeroAddFeel reply = new M2C_HeroAddFeel();
            reply.nAddFeel = 1;
            hero.nFeeling += reply.nAddFeel;
            hero.feeling_time = DateTime.Now;
            reply.dbHeroData = hero;
            Log("C2M_HeroAddFeel: " + hero.heroID + " feeling " + hero.nFeeling);
            Send(c, reply);
        }
    }
}
