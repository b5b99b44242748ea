/*
 * Switches to full screen at the current screen size and gives every child camera the same aspect
 * and orthographic size, so the default design resolution stays in view.
 */
using UnityEngine;

public class Cameras : MonoBehaviour
{
    const float c_IPhoneXDeltaHeight = 20f;
    
    void Start()
    {
        int designWidth = Screen.width;
        int designHeight = Screen.height;
        Screen.SetResolution(designWidth, designHeight, true);

        int defaultWidth = GData.gameMainObject.m_DefaultWidth;
        int defaultHeight = GData.gameMainObject.m_DefaultHeight;
        float aspect = (float)designWidth / (float)designHeight;
        float orthographicSize;
        // Screens narrower than the design fit by width: a 1136x640 design on a 1024x768 screen
        // gives aspect 1.333 and size 1136/1.333/2 = 426; otherwise the size is half the design
        // height.
        if (aspect < (float)defaultWidth / (float)defaultHeight)
        {
            orthographicSize = defaultWidth / aspect / 2;
        }
        else
        {
            orthographicSize = defaultHeight / 2f;
            // For these two device model strings the view is enlarged by 20 and the camera rig is
            // shifted down by the same amount.
            if (SystemInfo.deviceModel == "iPhone10,3" || SystemInfo.deviceModel == "iPhone10,6")
            {
                orthographicSize += c_IPhoneXDeltaHeight;
                gameObject.transform.localPosition = new Vector3(0, -c_IPhoneXDeltaHeight, 0);
            }
            else
            {
                gameObject.transform.localPosition = Vector3.zero;
            }
        }
        Camera[] Cs = GetComponentsInChildren<Camera>();
        for (int i = 0; i < Cs.Length; ++i)
        {
            Cs[i].aspect = aspect;
            Cs[i].orthographicSize = orthographicSize;
        }
    }
}
