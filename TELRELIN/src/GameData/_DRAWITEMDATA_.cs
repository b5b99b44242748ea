/*
 * Load turns a list of table rows into 25 records, where record i holds column "prob"+i read from
 * every kept row, in row order. Each record's nProbs array is sized by counting the rows that
 * contain "prob0". Rows whose prob0 reads as 0 are skipped. After loading, static fields point at
 * the first 21 records by position, so the column order in the source data decides what each field
 * means.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;

#endregion
namespace TELRELIN.GameData {
public class _DRAWITEMDATA_ : _GAMEDATA_<_DRAWITEMDATA_> {
    /*导出字段*/
	/// <summary>
	/// 概率
	/// </summary>
	public int[]  nProbs;

    /*导出常量*/
	/// <summary>
	/// 声望抽卡
	/// </summary>
	public const int Reputation_DRAW = 1;
	/// <summary>
	/// GP抽卡
	/// </summary>
	public const int POINT_DRAW = 2;
	public const byte RARE_RANK = 3;

    /*特殊ID ID取值,_STRINGDATA_.cs没有生成对应的常量,请严格按照Execl文档中的顺序位置对应*/
	public static _DRAWITEMDATA_ g_Item; ///<道具
	public static _DRAWITEMDATA_ g_Number; ///<数量
	public static _DRAWITEMDATA_ g_FirstDraw; ///<首次抽卡
	public static _DRAWITEMDATA_ g_OneDraw1; ///<一次抽卡
	public static _DRAWITEMDATA_ g_TenDraw1; ///<十次抽卡
	public static _DRAWITEMDATA_ g_TenAddDraw1; ///<十次抽
	public static _DRAWITEMDATA_ g_OneDraw2; ///<一次抽卡
	public static _DRAWITEMDATA_ g_TenDraw2; ///<十次抽卡
	public static _DRAWITEMDATA_ g_TenAddDraw2; ///<十次抽
	public static _DRAWITEMDATA_ g_OneDraw3; ///<一次抽卡
	public static _DRAWITEMDATA_ g_TenDraw3; ///<十次抽卡
	public static _DRAWITEMDATA_ g_TenAddDraw3; ///<十次抽
	public static _DRAWITEMDATA_ g_OneDraw4; ///<一次抽卡
	public static _DRAWITEMDATA_ g_TenDraw4; ///<十次抽卡
	public static _DRAWITEMDATA_ g_TenAddDraw4; ///<十次抽
	public static _DRAWITEMDATA_ g_OneDraw5; ///<一次抽卡
	public static _DRAWITEMDATA_ g_TenDraw5; ///<十次抽卡
	public static _DRAWITEMDATA_ g_TenAddDraw5; ///<十次抽
	public static _DRAWITEMDATA_ g_OneDraw6; ///<一次抽卡
	public static _DRAWITEMDATA_ g_TenDraw6; ///<十次抽卡
	public static _DRAWITEMDATA_ g_TenAddDraw6; ///<十次抽

    /*装载&加密函数*/
    public static void Load(List<Hashtable> Data_list) {
        // A null list returns early and leaves the previously loaded records and static fields as
        // they were.
        if (Data_list == null) return;
        //清空原数据
        if (m_datas != null) {
            // Old records are flagged invalid before the table is emptied, so objects still
            // referenced elsewhere carry that flag.
            foreach (_DRAWITEMDATA_ data in m_datas.Values)
                data.m_Valid = false;
            m_datas.Clear();
        }
        
        m_datas = new SortedList<uint, _DRAWITEMDATA_>();
        //初始化表格数据
        int nLength = 0;
        foreach (Hashtable Data in Data_list)
            if (Data.Contains("prob0")) nLength++;
        // Keys 0 to 24 are inserted in order, so in the SortedList Values[i] is the record with id
        // i.
        for (uint i = 0; i < 25; i++) {
            _DRAWITEMDATA_ data = new _DRAWITEMDATA_();
            data.id = i;
            data.nProbs = new int[nLength];
            m_datas.Add(i, data);
        }

        // j is the next free slot in every nProbs array and advances only for kept rows; with
        // prob0 values 5, 0, 7 the first and third rows fill slots 0 and 1.
        int j = 0;
        foreach (Hashtable Data in Data_list) {
            // GetUInt and GetInt read from m_Table, so the current row must be set before them.
            m_Table = Data; //只读当前数据
            if (GetUInt("prob0") == 0) { continue; }
            for (int i = 0; i < 25; i++)
                m_datas.Values[i].nProbs[j] = GetInt("prob" + i);
            j++;
        }

        // Records 21 to 24 are loaded but get no static alias.
        g_Item = m_datas.Values[0]; ///<道具
        g_Number = m_datas.Values[1]; ///<数量
        g_FirstDraw = m_datas.Values[2]; ///<首次抽卡
        g_OneDraw1 = m_datas.Values[3]; ///<一次抽卡
        g_TenDraw1 = m_datas.Values[4]; ///<十次抽卡
        g_TenAddDraw1 = m_datas.Values[5]; ///<十次抽
        g_OneDraw2 = m_datas.Values[6]; ///<一次抽卡
        g_TenDraw2 = m_datas.Values[7]; ///<十次抽卡
        g_TenAddDraw2 = m_datas.Values[8]; ///<十次抽
        g_OneDraw3 = m_datas.Values[9]; ///<一次抽卡
        g_TenDraw3 = m_datas.Values[10]; ///<十次抽卡
        g_TenAddDraw3 = m_datas.Values[11]; ///<十次抽
        g_OneDraw4 = m_datas.Values[12]; ///<一次抽卡
        g_TenDraw4 = m_datas.Values[13]; ///<十次抽卡
        g_TenAddDraw4 = m_datas.Values[14]; ///<十次抽
        g_OneDraw5 = m_datas.Values[15]; ///<一次抽卡
        g_TenDraw5 = m_datas.Values[16]; ///<十次抽卡
        g_TenAddDraw5 = m_datas.Values[17]; ///<十次抽
        g_OneDraw6 = m_datas.Values[18]; ///<一次抽卡
        g_TenDraw6 = m_datas.Values[19]; ///<十次抽卡
        g_TenAddDraw6 = m_datas.Values[20]; ///<十次抽

    }
}
}
