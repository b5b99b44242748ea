/*
 * Loads the text table, returns text by id, and keeps the text of row 3001 for IsFilterWord to
 * check input against.
 */
using System.Collections;
using System.Collections.Generic;

namespace TELRELIN.GameData
{

	public class _STRINGDATA_ : _GAMEDATA_<_STRINGDATA_>
	{
		public string		pString = GetString ("text"); 

		public static string GetString(uint uXID)
		{
			_STRINGDATA_ pData = GetData(uXID);
			return pData == null ? "" : pData.pString;
		}

		public static new void Load(List<Hashtable> Data_list)
		{ 
			_GAMEDATA_<_STRINGDATA_>.Load(Data_list);
			FilterWord = GetData(3001).pString;//禁词语
		}

		protected static string FilterWord = "";

		/// <summary>
		/// Matches single characters, not words: input is flagged if any of its characters occurs
		/// anywhere in FilterWord, or lies from 0xA000 up to but not including 0xF000. Example:
		/// FilterWord "ab" and input "xa" give true; empty input gives false.
		/// </summary>
		public static bool IsFilterWord(string pInput)
		{
			char [] input_chs = new char[pInput.Length];
			char [] FilterWord_chs = new char[FilterWord.Length];
			input_chs = pInput.ToCharArray();
			FilterWord_chs = FilterWord.ToCharArray();
			
			foreach(char cApiNmae in input_chs){
				foreach(char cFilterWord in FilterWord_chs){
					if(cApiNmae==cFilterWord)
						return true;
				}
				
				if(cApiNmae >= 0xa000 && cApiNmae < 0xf000) // 私用区代码范围
					return true;
			}
			return false;
		}

	}
}
