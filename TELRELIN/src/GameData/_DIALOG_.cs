using System;
using System.Collections.Generic;
using System.Collections;
using TELRELIN.GameData;

namespace TELRELIN.GameData
{
    /// <summary>
    /// One dialogue line. Lines that share an id form one conversation.
    /// </summary>
    public class _DIALOG_ : _GAMEDATA_<_DIALOG_>
    {
        // 대화의 종류
        public enum Type : byte
        {
            None,
            MainStage,
            Activity,
            Hero,

            Feel,
        }

        // 캐릭터 종류
        public enum HeroType : byte
        {
            HERO,		// 고유번호에서 찾는다
            PLAYER,
            INDEX,		// 고유번호가 일종의 index
            STATEMENT,	// 용사들의 선언
            INTRODUCTION,// 가신단 소개
        }

        // 캐릭터 위치
        public enum Pos : byte
        {
            MID,
            LEFT,
            RIGHT,
        }

        // 컷인 인아웃
        public enum Cut : byte
        {
            NORMAL,	// 일반
            CUT_IN_OUT,	// 컷인아웃 a, 씬그림 사라짐
            ORIGIN_SPOT_ALPHA,	// 씬그림 알파블랜드로 캐릭터 떨어짐
        }

        // 연출
        public enum Effect : byte
        {
            NONE,
            SHAKE_ONCE,	// 흔들림 1회
            HERO_PIC_SHAKE_LR_ONCE,	// 캐릭터(컷 등장시 x)
            HERO_PIC_SHAKE_UD_ONCE,	// 캐릭터(컷 등장시 x)
            FULL_WHITE_THEN_ALPHA_OUT,	// 전화면 화이트 아웃
            FULL_BLACK_THEN_ALPHA_OUT,	// 전화면 블랙 아웃
            FULL_WHITE_ALPHA_IN_AND_OUT,// 전화면 화이트
            FULL_BLACK_ALPHA_IN_AND_OUT,// 전화면 블랙
            SCROL_SCENE_DIALOGUE,        //滚动

        }

        public enum EmoticonsType : byte
        {
            None,
            Angry,                     //生气
            Happy,                     //高兴
            ThreeLines,                //三横线
            Dizziness,                 //眩晕
            Sweat,                     //流汗
            ForHitting,                //打号
            Exclamation,               //感叹号
            Heartbreak,                //心碎
            Shiny,                     //閃亮
            Sleep,                     //睡眠
            Insects,                   //昆虫
            Crow,                      //乌鸦
            Ghost,                     //鬼
            Fever,                     //发烧
            Cold,                      //感冒
            Cry,                       //哭泣
            Dot,                       //点
            QuestionMark,              //问号
            Singing,                   //哼歌
        }

        /// <summary>
        /// Rebuilds DialogList from scratch. Each row sets m_Table before the constructor runs,
        /// because the field initializers read from whatever m_Table holds.
        /// </summary>
        public static void Load(List<Hashtable> Data_list)
        {
            DialogList.Clear();
            foreach (Hashtable ht in Data_list) 
            {
                m_Table = ht;
                uint nID = GetUInt("id");

                // Rows with id 0 are skipped, so 0 never appears as a key.
                if (nID == 0)
                    continue;

                // 1. Find or Alloc
                if (!DialogList.ContainsKey(nID))
                    DialogList.Add(nID, new List<_DIALOG_>());

                // Lines keep their table row order within each id, and that order is the playback
                // order.
                DialogList[nID].Add(new _DIALOG_ { id = nID });
            }
        }
        public static Dictionary<uint, List<_DIALOG_>> DialogList = new Dictionary<uint, List<_DIALOG_>>();
        /// <summary>
        /// An unknown id gives a fresh empty list rather than null, so callers can iterate without
        /// checking. Adding to that list does not change DialogList.
        /// </summary>
        public static List<_DIALOG_> GetDialogs(uint DialogId)
        {
            List<_DIALOG_> pResult;
            if (DialogList.TryGetValue(DialogId, out pResult))
                return pResult;
            return new List<_DIALOG_>();
        }

        public string pTitle = GetString("title");				    // 대타이틀
        public byte bType = GetByte("type");					    // 1. 메인맵 2. 활동맵 3. 용사맵
        public string pBGAtlas = GetString("bg_atlas");			    // 배경이미지
        public string pBGPic = GetString("bg_pic");			
        public string stBGM = GetString("bgm");					    // BGM
        public string stSceneEffect = GetString("scene_effect");	// SceneEffectParam

        public HeroType cHeroType = (HeroType)GetByte("hero_type");
        public string pName = GetString("name");				    // name
        public uint uHGID = GetUInt("hg_id");						// HG_id
        public string pHGPic = GetString("hg_pic");					// HG_pic
        public Pos cPos = (Pos)GetByte("pos");						// 생성실치(영주부터문지기2) pos
        public Cut cCutIn = (Cut)GetByte("cut_in");					// 컷인아웃 방법 cut_in
        public Effect cEffect = (Effect)GetByte("effect");			// 연출 effect
        public string pSound = GetString("sound");					// 소리 sound
        public Cut cCutOut = (Cut)GetByte("cut_out");				// 컷인아웃 방법 cut_out
        /// <summary>
        /// Only the exact value 1 forces the cut-out; any other value leaves it off.
        /// </summary>
        public bool bForceOut = GetByte("force_out") == 1 ? true : false;   //강제 아웃 force_out  

        public EmoticonsType cEmoticons = (EmoticonsType)GetByte("emoticons");				// 표정 emoticons
        public int[] Emoticons_pos = GetIntArray("emoticons_pos");			// 표정 위치 emoticons_pos
        public string pTalk = GetString("talk");					// 대사 talk
        public string pVPack = GetString("vpack");					// 보이스팩 vpack
        public string pVoice = GetString("voice");					// 보이스 경로 voice
    };
}
