using UnityEngine;

/// <summary>
/// Puts a system particle effect ("Data/par/Sys_effect/" + name) under a parent, replacing the one
/// the caller held before.
/// </summary>
public static class SpecialEffectHelpr
{
    public static void CreateComponent(ref GameObject go, string effectName, Transform parent, Vector3 pos)
    {
        if (go != null)
        {
            Object.Destroy(go);
        }
        go = GData.CreateEffectObject("Data/par/Sys_effect/" + effectName, parent, 0f, pos);
    }
}
