/*
 * Displays one guild badge sprite: Create loads and parents the prefab, SetData swaps the sprite
 * by name and resizes it to the sprite's own pixel size, and SetAlpha fades it.
 */
using UnityEngine;
using TELRELIN.GameData;

public class GuildBadgeUnit : MonoBehaviour
{
    public UISprite m_Badge;

    public static GuildBadgeUnit Create(Transform parentTransform)
    {
        GuildBadgeUnit unit = GData.dataLoadManager.LoadUI<GuildBadgeUnit>("THSGUIEx/GuildMain/GuildBadgeUnit");
        unit.transform.SetParent(parentTransform);
        unit.transform.localPosition = Vector3.zero;
        return unit;
    }

    public void SetData(string badgeIconName)
    {
        m_Badge.spriteName = badgeIconName;
        m_Badge.MakePixelPerfect();
    }

    public void SetAlpha(float alpha)
    {
        m_Badge.alpha = alpha;
    }
}
