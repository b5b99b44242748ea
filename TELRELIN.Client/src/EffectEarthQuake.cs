/*
 * Shakes the battle view for nParam[0] time units by moving the main camera along two sine waves
 * and moving a duplicate of the current background sprite with it. OnStart clones the background
 * under the same parent at the same position and sets its texture to clamp. OnUpdate drives the
 * offsets and removes the effect at the end. OnDestroy puts the camera back at the origin and
 * destroys the clone.
 */
using UnityEngine;

public class EffectEarthQuake : Effect {
    private TextureWrapMode _wrapMode;
    private UISprite _EarthBG;
    private Vector3 _pos = Vector3.zero;

    public EffectEarthQuake()
    {

    }

    protected override void OnStart() {
        _pos = _battleMain._battleMap.m_CurrentBG.transform.position;
        _EarthBG = GameObject.Instantiate(_battleMain._battleMap.m_CurrentBG.gameObject).GetComponent<UISprite>();
        GameMainObject.InitTransform(_battleMain._battleMap.m_CurrentBG.transform.parent, _EarthBG.transform);
        _EarthBG.transform.position = _pos;
        _EarthBG.mainTexture.wrapMode = TextureWrapMode.Clamp;
    }
    protected override void OnUpdate(float time) {
        if (time * 10000 > _effectData.nParam[0]) {
            Destroy(this);
            if (_EarthBG != null)
            {
                Destroy(_EarthBG.gameObject);
            }
        }
        else {
            // Over the duration, X completes nParam[3] half-waves with amplitude nParam[1], and Y
            // completes nParam[4] half-waves with amplitude nParam[2]. For example, nParam[3]=4
            // gives two full X oscillations.
            float x = Mathf.Sin(time * 10000 / _effectData.nParam[0] * Mathf.PI * _effectData.nParam[3]) * _effectData.nParam[1];
            float y = Mathf.Sin(time * 10000 / _effectData.nParam[0] * Mathf.PI * _effectData.nParam[4]) * _effectData.nParam[2];
            // The camera position is set outright from the offsets rather than added to, and
            // OnDestroy returns it to Vector3.zero.
            GData.m_CameraMain.transform.position = new Vector3(x, y, 0);
            _EarthBG.transform.position = _pos + new Vector3(x, y, 0);
            // The sprite rect is shifted by the offset divided by the orthographic size, then
            // halved; X is also divided by the camera aspect.
            _EarthBG.SetRect(x / GData.m_CameraMain.cachedCamera.orthographicSize / GData.m_CameraMain.cachedCamera.aspect / 2, y / GData.m_CameraMain.cachedCamera.orthographicSize / 2, 1f, 1f);
        }
    }

    private void OnDestroy()
    {
        GData.m_CameraMain.transform.position = Vector3.zero;
        if (_EarthBG != null)
        {
            Destroy(_EarthBG.gameObject);
        }
    }
}
