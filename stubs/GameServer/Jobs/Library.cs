// Stand-in for the game's server: the library's event book.
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    public partial class GameServerStandIn
    {
        /// <summary>
        /// LibraryStoryUnit's rule: an open event book story is kept once every hero it names is owned;
        /// the book comes back in M2C_UpdateEventBook (M2C_SaveEventBook's answer is only acknowledged).
        /// </summary>
        [Handles(ProtocolID.C2M_SaveEventBook)]
        void SaveEventBook(Connection c, ProtocolBase request)
        {
            C2M_SaveEventBook req = (C2M_SaveEventBook)request;
            List<DB_EVENTBOOK_DATA> book = c.Player.Rows<DB_EVENTBOOK_DATA>("eventBook");
            _EVENTBOOK_ story = _GAMEDATA_<_EVENTBOOK_>.GetData(req.uEventBookID);
            if (story == null || story.cOpen == 0 || story.uHeroS.Any(h => h != 0 && !c.Player.Heroes.Any(o => o.heroID == h)))
            {
                Log("C2M_SaveEventBook: story " + req.uEventBookID + " can't be kept");
                return;
            }
            DB_EVENTBOOK_DATA saved = book.FirstOrDefault(b => b.uXID == story.id);
            if (saved == null)
            {
                saved = new DB_EVENTBOOK_DATA();
                saved.lEID = story.id;
                saved.lAID = c.Player.LoginId;
                saved.uXID = story.id;
                book.Add(saved);
            }
            Log("C2M_SaveEventBook: story " + story.id);
            Send(c, new M2C_SaveEventBook { dbEventBookData = book.ToArray() });
            Send(c, new M2C_UpdateEventBook { EventBookData = book.ToArray() });
        }
    }
}
