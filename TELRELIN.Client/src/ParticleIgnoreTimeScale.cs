/*
 * While the game is paused, advances this object's particle system by real elapsed time and
 * destroys the object when m_DestroyTime runs out.
 */
using UnityEngine;

public class ParticleIgnoreTimeScale : MonoBehaviour {
    [SerializeField]
    private float       m_DestroyTime;

    private ParticleSystem ps;

    // Use this for initialization
    void Start () {
        ps = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        // for 暫停遊戲
        if (Time.timeScale > 0)
            return;
        ps.Simulate(Time.unscaledDeltaTime, true, false);

        // The countdown runs only on paused frames, and a value of zero or less destroys the
        // object on the first paused frame.
        if (m_DestroyTime > 0)
        {
            m_DestroyTime -= Time.unscaledDeltaTime;
            return;
        }
        Destroy(gameObject);
    }
}
