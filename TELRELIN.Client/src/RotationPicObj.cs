/*
 * Builds a sprite under a parent and spins it about its z axis each frame. CreateRotationPicObj
 * puts it on the parent's layer, loads the atlas through GData.dataLoadManager, sizes it
 * pixel-perfect, then adds this component with the chosen direction.
 */
using UnityEngine;

/// <summary>
/// A sprite that keeps turning round, like the gears on the patch screen.
/// </summary>
public class RotationPicObj : MonoBehaviour
{
    public float m_Speed = 30f;
    public bool m_Clockwise = true;

    public static void CreateRotationPicObj(Transform parent, Vector3 pos, string atlasName, string spriteName, int depth, bool clockwise)
    {
        GameObject go = new GameObject("RotationPicObj");
        go.layer = parent.gameObject.layer;
        go.transform.SetParent(parent);
        go.transform.localPosition = pos;
        go.transform.localScale = Vector3.one;

        UISprite sprite = go.AddComponent<UISprite>();
        sprite.atlas = GData.dataLoadManager.LoadAtlas(atlasName, false);
        sprite.spriteName = spriteName;
        sprite.depth = depth;
        sprite.MakePixelPerfect();

        go.AddComponent<RotationPicObj>().m_Clockwise = clockwise;
    }

    void Update()
    {
        // Scaled by deltaTime, so the default 30 turns 30 degrees per second, a full turn in 12
        // seconds.
        transform.Rotate(0f, 0f, (m_Clockwise ? -m_Speed : m_Speed) * Time.deltaTime);
    }
}
