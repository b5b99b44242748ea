using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes the object around its position and makes its widgets blink. The running coroutine is
/// kept in start so the owner can stop it.
/// </summary>
public class ShakeAndTwinkleObj : MonoBehaviour
{
    public IEnumerator start;

    /// <summary>
    /// Waits delay seconds, then every interval seconds moves the object by up to range in x and y
    /// (shakeCount times) and flips its widgets between bright and dim (twinkleCount times). With
    /// loop the pattern repeats until stopped; the position is put back at the end.
    /// </summary>
    public void Run(float range, float delay, float interval, int shakeCount, int twinkleCount, bool loop)
    {
        start = ShakeAndTwinkle(range, delay, interval, shakeCount, twinkleCount, loop);
        StartCoroutine(start);
    }

    IEnumerator ShakeAndTwinkle(float range, float delay, float interval, int shakeCount, int twinkleCount, bool loop)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        Vector3 origin = transform.localPosition;
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        do
        {
            for (int i = 0; i < Mathf.Max(shakeCount, twinkleCount); i++)
            {
                transform.localPosition = i < shakeCount
                    ? origin + new Vector3(Random.Range(-range, range), Random.Range(-range, range), 0f)
                    : origin;
                if (i < twinkleCount)
                {
                    foreach (UIWidget widget in widgets)
                    {
                        widget.color = (i % 2 == 0) ? Color.gray : Color.white;
                    }
                }
                yield return new WaitForSeconds(interval);
            }
            transform.localPosition = origin;
            foreach (UIWidget widget in widgets)
            {
                widget.color = Color.white;
            }
        } while (loop);
    }
}
