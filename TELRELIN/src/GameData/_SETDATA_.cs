/*
 * Holds one server setup row: host address, connection settings for the main and back-end
 * databases, listening ports, set identifiers, service URLs and push-notification settings. Each
 * field reads its named column when the row is built.
 */
namespace TELRELIN.GameData
{
	public class _SETDATA_ : _GAMEDATA_<_SETDATA_>
	{
		public byte			bType			= GetByte("type");

		public string		pIP				= GetString("ip");// "ip",

		public string		pDbHost		    = GetString("DbHost"); //"DbHost",
		public string		pDbUser		    = GetString("DbUser"); //"DbUser",
		public string		pDbPasswd		= GetString("DbPasswd"); //"DbPasswd",
		public string		pDbName		    = GetString("DbName"); //"DbName",
		/// <summary>
		/// 3306 is passed as the fallback value for this column.
		/// </summary>
		public uint			uDbPort			= GetUInt("DbPort", 3306); //"DbPort",

		/// <summary>
		/// These fields are ushort, so they can only hold 0 to 65535.
		/// </summary>
		public ushort		wC2MPort		= GetUShort("c2mPort"); //"c2mPort",
		public ushort		wC2APort		= GetUShort("c2aPort");//"c2aPort",
		public ushort		wM2APort		= GetUShort("m2aPort");//"m2aPort",
		public ushort		wLPort			= GetUShort("lPort");//"lPort",

		public byte			cLogID			= GetByte("logID"); //"logID",
		public byte			cAccountID		= GetByte("accountID");//"accountID",
		public byte			cSet			= GetByte("set");//"set",
		public byte			cSubset			= GetByte("subset");//"subset",

		public string		pBackendUrl		= GetString("backendurl");
		public string		pAccountUrl		= GetString("accounturl");
		/// <summary>
		/// Any nonzero sandbox value turns this on; 0 leaves it off.
		/// </summary>
		public bool			bSandbox		= GetByte("sandbox") != 0;

		public string		pGCM_API_Key	= GetString("gcm_api_key");
		public string		pAPNS_P12		= GetString("apns_p12");
		public string		pAPNS_Passwd	= GetString("apns_passwd");

		public string		pBackDbHost		= GetString("BackDbHost"); //"BackDbHost",
		public string		pBackDbUser		= GetString("BackDbUser"); //"BackDbUser",
		public string		pBackDbPasswd	= GetString("BackDbPasswd"); //"BackDbPasswd",
		public string		pBackDbName		= GetString("BackDbName"); //"BackDbName",

		public string		pGooglePlayKey	= GetString("GooglePlayKey"); //"GooglePlayKey",
		public string		pAppleAppStoreUrl	= GetString("AppleAppStoreUrl"); //"AppleAppStoreUrl",

	}
}
