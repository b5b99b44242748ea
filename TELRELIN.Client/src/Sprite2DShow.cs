/*
 * Plays the battle's banner animations from prefabs cached in a static dictionary keyed by
 * resource path and shared by every instance. InitEffectObj is a coroutine that loads the six
 * banner paths ahead of time. CreateSprite2DShow instantiates from the cache, loading on a miss,
 * and returns the component with m_Sprite2DAni set. DelectobjDict empties the cache, so later
 * creates load again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Full-screen banner animations of the battle (start, next wave, boss, win, lose). The prefabs
/// are loaded once by InitEffectObj and kept until DelectobjDict.
/// </summary>
public class Sprite2DShow : MonoBehaviour
{
    public const string BATTLE_START = "Data/MERC/battleAni/battlestart/battlestart";
    public const string BATTLE_NEXT = "Data/MERC/battleAni/battlenext/battlenext";
    public const string BATTLE_BOSS = "Data/MERC/battleAni/battleboss/battleboss";
    public const string BATTLE_MID_BOSS = "Data/MERC/battleAni/battlemidboss/battlemidboss";
    public const string BATTLE_WIN = "Data/MERC/battleAni/battlewin/battlewin";
    public const string BATTLE_LOSE = "Data/MERC/battleAni/battlelose/battlelose";

    private static Dictionary<string, GameObject> objDict = new Dictionary<string, GameObject>();

    public SkeletonAnimation m_Sprite2DAni;

    public static IEnumerator InitEffectObj()
    {
        foreach (string path in new string[] { BATTLE_START, BATTLE_NEXT, BATTLE_BOSS, BATTLE_MID_BOSS, BATTLE_WIN, BATTLE_LOSE })
        {
            // A path already cached is skipped; a null entry is loaded again.
            if (!objDict.ContainsKey(path) || objDict[path] == null)
            {
                objDict[path] = GData.dataLoadManager.LoadObject(path);
                // Waits one frame after each load to spread the work.
                yield return null;
            }
        }
    }

    public static Sprite2DShow CreateSprite2DShow(Transform parent, Vector3 pos, string effectName)
    {
        GameObject prefab;
        // Any path works here, not only the six constants; a miss or null entry is loaded and
        // cached.
        if (!objDict.TryGetValue(effectName, out prefab) || prefab == null)
        {
            prefab = GData.dataLoadManager.LoadObject(effectName);
            objDict[effectName] = prefab;
        }
        // If loading gives null, an empty GameObject named after the path is used, so a
        // Sprite2DShow still comes back.
        GameObject go = prefab != null ? Instantiate(prefab) as GameObject : new GameObject(effectName);
        go.transform.SetParent(parent);
        go.transform.localPosition = pos;
        go.transform.localScale = Vector3.one;
        Sprite2DShow show = go.GetOrAddComponent<Sprite2DShow>();
        show.m_Sprite2DAni = go.GetComponentInChildren<SkeletonAnimation>();
        if (show.m_Sprite2DAni == null)
        {
            // Makes sure callers always get a non-null m_Sprite2DAni.
            show.m_Sprite2DAni = go.AddComponent<SkeletonAnimation>();
        }
        return show;
    }

    /// <summary>
    /// Forgets the preloaded prefabs.
    /// </summary>
    public void DelectobjDict()
    {
        // The dictionary is static, so this affects every instance; it only drops references and
        // leaves the loaded prefabs and created objects as they are.
        objDict.Clear();
    }
}
