using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads prefabs, atlases, sprites and sounds by path. Paths under "Data/aloaduse/" always come
/// from Resources; any other path is looked up in the loaded asset bundles first and then in
/// Resources. Sits on the GameMainObject's GameObject.
/// </summary>
public class DataLoadManager : MonoBehaviour
{
    private const string ALWAYS_LOAD_USE = "Data/aloaduse/";

    private Dictionary<string, UIAtlas> m_AtlasCache = new Dictionary<string, UIAtlas>();

    /// <summary>
    /// The asset of that type at path, or null when neither a loaded bundle nor Resources has it.
    /// </summary>
    private UnityEngine.Object LoadAsset(string path, Type type)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        if (!path.StartsWith(ALWAYS_LOAD_USE))
        {
            foreach (AssetBundle assetBundle in AssetBundle.GetAllLoadedAssetBundles())
            {
                UnityEngine.Object asset = assetBundle.LoadAsset(path);
                if (asset != null)
                {
                    return asset;
                }
            }
        }
        return Resources.Load(path, type);
    }

    /// <summary>
    /// The prefab at path (not an instance), or null when there is none.
    /// </summary>
    public GameObject LoadObject(string path)
    {
        return LoadAsset(path, typeof(GameObject)) as GameObject;
    }

    public T SpecialLoadObject<T>(string path) where T : UnityEngine.Object
    {
        return LoadAsset(path, typeof(T)) as T;
    }

    /// <summary>
    /// Instantiates the prefab at path and returns its T component. With underMainPanel the copy is
    /// parented to the main panel; otherwise it has no parent and the caller places it.
    /// </summary>
    public T LoadUI<T>(string path, bool underMainPanel = false) where T : Component
    {
        GameObject go = InstantiateUI(path, underMainPanel);
        return go != null ? go.GetComponent<T>() : null;
    }

    /// <summary>
    /// Same as LoadUI&lt;T&gt;, for a prefab whose window class is named by the last part of the
    /// path.
    /// </summary>
    public MonoBehaviour LoadUI(string path, bool underMainPanel = false)
    {
        Type type = Type.GetType(path.Substring(path.LastIndexOf('/') + 1)) ?? typeof(MonoBehaviour);
        GameObject go = InstantiateUI(path, underMainPanel);
        return go != null ? go.GetComponent(type) as MonoBehaviour : null;
    }

    private GameObject InstantiateUI(string path, bool underMainPanel)
    {
        GameObject prefab = LoadObject(path);
        if (prefab == null)
        {
            Debug.LogError("LoadUI: no prefab at " + path);
            return null;
        }
        GameObject go = underMainPanel && GData.m_MainPanel != null
            ? Instantiate(prefab, GData.m_MainPanel.transform) as GameObject
            : Instantiate(prefab) as GameObject;
        go.name = prefab.name;
        return go;
    }

    public IEnumerator LoadUIAsync<T>(string path, Action<T> onLoaded) where T : Component
    {
        T ui = LoadUI<T>(path);
        if (onLoaded != null)
        {
            onLoaded(ui);
        }
        yield break;
    }

    /// <summary>
    /// The atlas of the prefab at path. Loaded atlases are kept, unless keep is false.
    /// </summary>
    public UIAtlas LoadAtlas(string path, bool keep = true)
    {
        UIAtlas atlas;
        if (m_AtlasCache.TryGetValue(path ?? string.Empty, out atlas) && atlas != null)
        {
            return atlas;
        }
        GameObject go = LoadObject(path);
        atlas = go != null ? go.GetComponent<UIAtlas>() : null;
        if (keep && atlas != null)
        {
            m_AtlasCache[path] = atlas;
        }
        return atlas;
    }

    /// <summary>
    /// A hero atlas, loaded for the owner's icon.
    /// </summary>
    public UIAtlas LoadHeroAtlas(string path, GameObject owner)
    {
        return LoadAtlas(path, false);
    }

    public AudioClip LoadAudioClip(string path)
    {
        return LoadAsset(path, typeof(AudioClip)) as AudioClip;
    }

    public IEnumerator LoadAudioClipAsync(string path, Action<AudioClip> onLoaded)
    {
        AudioClip audioClip = LoadAudioClip(path);
        if (onLoaded != null)
        {
            onLoaded(audioClip);
        }
        yield break;
    }

    /// <summary>
    /// The loaded asset bundle of that name, or null.
    /// </summary>
    public AssetBundle GetAssetBundle(string name)
    {
        foreach (AssetBundle assetBundle in AssetBundle.GetAllLoadedAssetBundles())
        {
            if (assetBundle.name == name)
            {
                return assetBundle;
            }
        }
        return null;
    }
}
