/*
 * One selectable city entry for the mineral war window. Create loads and parents the prefab, and
 * SetData picks the city's sprite, its name and a _GAMEVAL_ record by a fixed ID per city. A click
 * passes the city to MineralWarWnd.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class CityUnit : MonoBehaviour
{
    public UILabel m_CityName;
    public UISprite m_CityPic;
    public UILabel m_Comment;
    
    [HideInInspector]
    public DB_MINERAL_WAR_DATA.CityType m_CityType;

    public static CityUnit Create(Transform tParent)
    {
        // LoadUI loads the prefab, and InitTransform then places it under tParent.
        CityUnit title = GData.dataLoadManager.LoadUI<CityUnit>("THSGUIEx/MineralWarWnd/CityUnit", true);
        GameMainObject.InitTransform(tParent, title.transform);
        title.SetActive(true);
        return title;
    }

    public void SetData(DB_MINERAL_WAR_DATA.CityType cityType)
    {
        this.m_CityType = cityType;

        _GAMEVAL_ xml = null;
        switch (m_CityType)
        {
            case DB_MINERAL_WAR_DATA.CityType.Wodu:
                m_CityPic.spriteName = "city_S";
                m_CityName.text = _STRINGDATA_.GetString(10561);
                xml = _GAMEDATA_<uint, _GAMEVAL_>.GetData(14255);
                break;
            case DB_MINERAL_WAR_DATA.CityType.Hengcheng:
                m_CityPic.spriteName = "city_H";
                m_CityName.text = _STRINGDATA_.GetString(10562);
                xml = _GAMEDATA_<uint, _GAMEVAL_>.GetData(14256);
                break;
            case DB_MINERAL_WAR_DATA.CityType.Huadu:
                m_CityPic.spriteName = "city_F";
                m_CityName.text = _STRINGDATA_.GetString(10563);
                xml = _GAMEDATA_<uint, _GAMEVAL_>.GetData(14257);
                break;
        }

        // An unmatched city type leaves xml null, so no comment lines are added.
        if (xml != null)
        {
            // Each nonzero value adds one line with its own label; for example, Val1 = 5 with the
            // rest 0 appends only the first label, followed by 5 and a line break.
            if (xml.Val1 != 0)
            {
                m_Comment.text += _STRINGDATA_.GetString(10557) + xml.Val1 + "\n";
            }
            if (xml.Val2 != 0)
            {
                m_Comment.text += _STRINGDATA_.GetString(10558) + xml.Val2 + "\n";
            }
            if (xml.Val3 != 0)
            {
                m_Comment.text += _STRINGDATA_.GetString(10559) + xml.Val3 + "\n";
            }
            if (xml.Val4 != 0)
            {
                m_Comment.text += _STRINGDATA_.GetString(10560) + xml.Val4 + "\n";
            }
        }

        m_CityPic.MakePixelPerfect();

        UIEventListener.Get(gameObject).onClick = OnClickCity;
    }

    private void OnClickCity(GameObject obj)
    {
        // Clicks are ignored while no window instance exists.
        if (MineralWarWnd.g_Instance == null)
        {
            return;
        }

        // The city is stored on the window before OpenCheckCity is called.
        MineralWarWnd.g_Instance.m_CityType = m_CityType;
        MineralWarWnd.g_Instance.OpenCheckCity();
    }
}
