/*
 * Turns on depth-texture rendering for this object's camera, in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EnableDepth : MonoBehaviour
{
    private Camera cam;

    void Start()
    {
        this.cam = this.GetComponent<Camera>();
        this.cam.depthTextureMode = DepthTextureMode.Depth;
    }
}
