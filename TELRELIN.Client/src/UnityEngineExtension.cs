using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shorthands for the Unity objects the windows handle all the time.
/// </summary>
public static class UnityEngineExtension
{
    /// <summary>
    /// Shows or hides the component's whole GameObject.
    /// </summary>
    public static void SetActive(this Component component, bool active)
    {
        component.gameObject.SetActive(active);
    }

    /// <summary>
    /// Destroys every child GameObject of the component's transform. Destroy takes effect at the
    /// end of the frame, so the children are still counted until then.
    /// </summary>
    public static void DestroyChildrenObjects(this Component component)
    {
        foreach (Transform child in component.transform)
        {
            Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// The direct children of the GameObject, in transform order.
    /// </summary>
    public static IEnumerable<GameObject> Children(this GameObject go)
    {
        foreach (Transform child in go.transform)
        {
            yield return child.gameObject;
        }
    }

    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }

    public static T GetOrAddComponent<T>(this Component component) where T : Component
    {
        return component.gameObject.GetOrAddComponent<T>();
    }

    /// <summary>
    /// Logs every asset bundle the manifest lists, with its hash.
    /// </summary>
    public static void Dump(this AssetBundleManifest manifest)
    {
        foreach (string name in manifest.GetAllAssetBundles())
        {
            Debug.Log(name + " : " + manifest.GetAssetBundleHash(name));
        }
    }
}
