namespace TELRELIN.GameData
{
	/// <summary>
	/// One research topic; pEffect carries its parameters as text.
	/// </summary>
	public class _Tech_ : _GAMEDATA_<_Tech_> {


		public enum TechType : byte {
			ATK		= 1, //攻击研究
			DEF		= 2, //防御研究
			MONEY	= 3, //获得金钱研究
			EXP		= 4, //获得经验研究
		}


		public string		 pName		= GetString	("name");		 //研究名字
		/// <summary>
		/// Any positive byte opens the topic; 0 or below leaves it closed.
		/// </summary>
		public bool			 bOpen		= GetByte	("open") > 0;	 //是否是测试版研究， -1表示测试版, 需要N测的才期开放 1表示不是测试版，正常使用的研究
		public byte			 cType		= GetByte	("type");		 //类型
		public string		 pEffect	= GetString ("value");		 //效果参数 0, 1, 2
		public string        pComment   = GetString ("detail");		 //描述


	}

}
