/*
 * Declares the map record's fields. The two times start at DateTime.MinValue and the achievement
 * array starts as three zero bytes, so a fresh instance packs without nulls.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public partial class DB_MAP_DATA : ProtocolBase
    {
		public long				lUID = 0;
		public long				lPlayerID = 0;		//Player
		public uint				uMapXID;	//ID

		public byte				cMapDifficulty;	    //( MAP_LEVEL_DATA )
		public byte				cRank;

		public DateTime         lClearTime = DateTime.MinValue;

        public bool             bFakeData = false;

        public byte[] bAchievements = new byte[3];

        public int nDailyNum = 0;

        public DateTime lDailyUpTime = DateTime.MinValue;


    };
}
