using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TELRELIN.GameData;
using UnityEngine;
using UnityEngine.Networking;

public class PatcherMainObject : MonoBehaviour {
    public static PatcherMainObject g_Instance;
    public GameObject m_BG;
    public GameObject m_GearArea;
    public GameObject m_UpArea;
    public UISprite m_HeroPic;
    public UILabel m_HeroNameLabel;
    public UILabel m_HeroComLabel;

    public GameObject m_LeftBtn;
    public GameObject m_RightBtn;

    public UILabel m_TipLabel;
    public UILabel m_LoagingLabel;
    public UISprite m_BarPic;
    public GameObject m_Bar;
    public UILabel m_BarValue;

    private const float AUTO_CHANGE_DELAY = 5;
    private int[] showHeros = new int[] { 101, 102, 103, 104, 107 };
    private int nowHero = 0;
    private List<HeroEquipAttach> m_HeroEquipAttachs = new List<HeroEquipAttach>();

    /// <summary>
    /// バーのドットは6。
    /// 600-6は6=546+48。
    /// 546は540で割り切れる。
    /// </summary>
    private const int iBarPic_min = 6;
    private const int iBarPic_max = 546;
    private const int iBarPic_long = 540;

    private float beginX;

    private bool _isDownloadFailed;

    // Obb用
    // ----
    public GameObject m_CheckBox;
    public UILabel m_Title;
    public UILabel m_Message;
    public GameObject m_ConfirmButton;
    public GameObject m_CancelButton;
    public UILabel m_ConfirmButtonLabel;
    public UILabel m_CancelButtonLabel;
    private bool _isAgreeDownloadPatch;
    // ----

    public bool IsDone { get; private set; }

    public static AssetBundleManifest Manifest { get; private set; }

    public static bool IsMaintain {
        get { return GData.g_PatchType != GData.PatchType.THSG && Manifest == null; }
    }

    public static PatcherMainObject CreatePatcherMainObject() {
        if (g_Instance != null) {
            return g_Instance;
        }

        g_Instance = GData.dataLoadManager.LoadUI<PatcherMainObject>("Data/aloaduse/Common/PatchMainObject", true);
        g_Instance.transform.parent = GData.m_MainPanel.transform;

        return g_Instance;
    }

    void Awake() {
        _GAMEDATA_.LoadDataFromXML3(XmlReaderFunc);
    }

     XmlTextReader XmlReaderFunc(string name) {
        TextAsset ta = Resources.Load("Data/aloaduse/" + name) as TextAsset;
        if (ta != null) {
            return new XmlTextReader(new System.IO.StringReader(ta.text));
        }

        return null;
    }

    IEnumerator Start() {
        UIEventListener.Get(m_LeftBtn).onClick = OnLeftBtn;
        UIEventListener.Get(m_RightBtn).onClick = OnRightBtn;
        UIEventListener.Get(m_BG).onPress = OnDragBG;
        m_TipLabel.text = GetLoadPatchString(2);
        m_LoagingLabel.text = GetLoadPatchString(3);

        RotationPicObj.CreateRotationPicObj(
            m_GearArea.transform,
            new Vector3(-301, 252, 0),
            "Data/aloaduse/AloadUseUI/AloadUseUI",
            "09",
            8,
            true);
        RotationPicObj.CreateRotationPicObj(
           m_GearArea.transform,
           new Vector3(17, 508, 0),
           "Data/aloaduse/AloadUseUI/AloadUseUI",
           "09",
           8,
           false);
        RotationPicObj.CreateRotationPicObj(
           m_GearArea.transform,
           new Vector3(525, 241, 0),
           "Data/aloaduse/AloadUseUI/AloadUseUI",
           "09",
           8,
           false);
        RotationPicObj.CreateRotationPicObj(
           m_GearArea.transform,
           new Vector3(-489, -231, 0),
           "Data/aloaduse/AloadUseUI/AloadUseUI",
           "09",
           8,
           true);
        RotationPicObj.CreateRotationPicObj(
           m_GearArea.transform,
           new Vector3(141, -291, 0),
           "Data/aloaduse/AloadUseUI/AloadUseUI",
           "09",
           8,
           true);
        RotationPicObj.CreateRotationPicObj(
           m_GearArea.transform,
           new Vector3(504, -201, 0),
           "Data/aloaduse/AloadUseUI/AloadUseUI",
           "09",
           8,
           false);

        SetHero();

        // Download Manifest and bundles.
        Manifest = null;
        IsDone = false;
        yield return DownloadManifest();

        if (Manifest == null) {
            yield break;
        }

        yield return DownloadAssetBundles();

        if (_isDownloadFailed) {
            yield break;
        }

        yield return new WaitForEndOfFrame();
        Destroy(gameObject);
    }

    /// <summary>
    /// バーを進める。
    /// </summary>
    void ShowProgress(float progress) {
        m_BarPic.width = (int)System.Math.Round(iBarPic_min + iBarPic_long * progress);
        m_BarValue.text = progress.ToString("(0%)");
    }

    /// <summary>
    /// バーを進める。
    /// </summary>
    IEnumerator ShowProgress(UnityWebRequest req, int downloadedCount, int TotalCount) {
        while (!req.isDone) {
            float progress = (downloadedCount + (req.downloadProgress < 0 ? 0 : req.downloadProgress)) / TotalCount;
            ShowProgress(progress);
            yield return new WaitForFixedUpdate();
        }
    }

    void OnDragBG(GameObject obj, bool isPress) {
        if (isPress) {
            beginX = Input.mousePosition.x;
        } else {
            if (Input.mousePosition.x > beginX) {
                OnLeftBtn(null);
            } else {
                OnRightBtn(null);
            }
        }
    }

    void ShowNextHero() {
        OnRightBtn(null);
    }

    void OnLeftBtn(GameObject obj) {
        if (nowHero <= 0) {
            nowHero = showHeros.Length - 1;
        } else {
            nowHero--;
        }
        SetHero();
    }

    void OnRightBtn(GameObject obj) {
        if (nowHero >= showHeros.Length - 1) {
            nowHero = 0;
        } else {
            nowHero++;
        }
        SetHero();
    }

    void SetHero() {
        m_HeroPic.atlas = GData.dataLoadManager.LoadAtlas("Data/aloaduse/face/" + showHeros[nowHero] + "/face", false);
        m_HeroPic.spriteName = "large-1";
        m_HeroPic.MakePixelPerfect();
        SetHeroSDObj();
        uint lid = (uint)(showHeros[nowHero] * 10);
        m_HeroNameLabel.text = GetLoadPatchString(lid);
        m_HeroComLabel.text = GetLoadPatchString(lid + 1);
        CancelInvoke("ShowNextHero");
        Invoke("ShowNextHero", 5);
    }

    public void SetHeroSDObj() {
        foreach (HeroEquipAttach hea in m_HeroEquipAttachs) { DestroyImmediate(hea.gameObject); }
        m_HeroEquipAttachs.Clear();

        for (int ii = 0; ii < 6; ii++) {
            //SD天獄マウント
            HeroEquipAttach heroEquipAttach = HeroEquipAttach.CreateSD();
            heroEquipAttach.AddHeroSDObjForPatch(showHeros[nowHero]);
            heroEquipAttach.transform.parent = m_UpArea.transform;
            heroEquipAttach.transform.localPosition = new Vector3(-555 + ii * 226, 124, -80);

            heroEquipAttach.SetHeroSDObjForPatch(ii%5);
            m_HeroEquipAttachs.Add(heroEquipAttach);
        }
    }

    IEnumerator DownloadManifest() {
        var url = GData.HttpManifestURL;
        UnityWebRequest r = UnityWebRequest.GetAssetBundle(url);
        yield return r.SendWebRequest();

        if (r.isNetworkError || r.isHttpError) {
            ShowFail(r.error);
            yield break;
        }

        AssetBundle ab = DownloadHandlerAssetBundle.GetContent(r);
        if (ab == null) {
            ShowFail("Manifest format fail");
            yield break;
        }

        AssetBundleRequest loadAsset = ab.LoadAssetAsync("AssetBundleManifest");
        yield return loadAsset;

        Manifest = loadAsset.asset as AssetBundleManifest;
        if (Manifest == null) {
            ShowFail("Manifest empty");
            yield break;
        }

        Manifest.Dump();
    }

    IEnumerator DownloadAssetBundles() {
        var cachedAssetBundles = Manifest.GetAllAssetBundles()
            .Select(ab => {
                string url = GData.HttpAssetBundleURL + ab;
                Hash128 hash = Manifest.GetAssetBundleHash(ab);
                bool cached = Caching.IsVersionCached(url, hash);
                return new { AssetBundle = ab, Url = url, Hash = hash, Cached = cached };
            })
            .ToList();

        // ダウンロード開始
        int downloadedCount = 0;
        int totalCount = cachedAssetBundles.Count(c => !c.Cached);
        foreach (var o in cachedAssetBundles.Where(o => !o.Cached)) {
#if !UNITY_EDITOR
            using (UnityWebRequest r = UnityWebRequest.GetAssetBundle(
                o.Url,
                o.Hash,
                0))
            {
                UnityWebRequestAsyncOperation async = r.SendWebRequest();
                Coroutine corotine = StartCoroutine(ShowProgress(r, downloadedCount, totalCount));
                yield return async;
                StopCoroutine(corotine);

                AssetBundle ab = DownloadHandlerAssetBundle.GetContent(r);
                if (ab == null) {
                    ShowFail(o.AssetBundle + ": format fail");
                    _isDownloadFailed = true;
                    yield break;
                }
                downloadedCount++;
            }
#endif
        }

        ShowProgress(1);
        yield break;
    }

    void ShowFail(string error = "") {
        Debug.LogError("Fail : " + error);
    }

    public static string GetLoadPatchString(uint xID) {
        _LOAD_PATCH_STRING_DATA_ xxData = _GAMEDATA_<uint, _LOAD_PATCH_STRING_DATA_>.GetData(xID);
        if (xxData != null) {
            switch (GData.g_LanguageType) {
                case GData.LanguageType.Chinese:
                    return xxData.text_ch;
                case GData.LanguageType.Japanese:
                    return xxData.text_jp;
                default:
                    break;
            }
        }
        return string.Empty;
    }

    IEnumerator CheckAgreeDownloadPatch(long neededDownloadSize)
    {
        m_CheckBox.SetActive(true);

        m_Title.text = GetLoadPatchString(11);
        m_Message.text = string.Format(GetLoadPatchString(12), (neededDownloadSize / (1024f * 1024f)).ToString("0.0"));
        m_ConfirmButtonLabel.text = GetLoadPatchString(13);
        m_CancelButtonLabel.text = GetLoadPatchString(14);

        UIEventListener.Get(m_ConfirmButton).onClick = x =>
        {
            Confirm();
        };
        UIEventListener.Get(m_CancelButton).onClick = x =>
        {
            Cancel();
        };

        while (m_CheckBox.activeSelf)
        {
            yield return null;
        }
    }

    public void Confirm()
    {
        _isAgreeDownloadPatch = true;
        Close();
    }

    public void Cancel()
    {
        _isAgreeDownloadPatch = false;
        Close();
    }

    public void Close()
    {
        m_CheckBox.SetActive(false);
    }
}
