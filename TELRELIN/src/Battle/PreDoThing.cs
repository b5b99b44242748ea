/*
 * Holds one planned action: a Move with a target hero ID or position, or Null by default.
 */
using System;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

namespace TELRELIN.Battle
{
	public class PreDoThing
	{
		public enum Type : int
		{
			Move = 0,
			Null = 1,
		}

		public Type m_Type = Type.Null;
		public long m_TarHeroID = 0;
		public fVector2 m_vTarPos = null;
	}
}
