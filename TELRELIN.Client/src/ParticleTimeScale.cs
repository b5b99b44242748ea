/*
 * Steps this object's particle system manually while the game runs, using real time when
 * ModifyScale is zero or less and scaled time multiplied by ModifyScale otherwise; paused frames
 * are skipped.
 */
using UnityEngine;

public class ParticleTimeScale : MonoBehaviour {
    public float        ModifyScale;

    private ParticleSystem ps;
    
    void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }
    
    void Update()
    {
        // for 暫停遊戲
        if (Time.timeScale <= 0)
            return;

        if (ModifyScale <= 0)
        {
            ps.Simulate(Time.unscaledDeltaTime, true, false);
        }
        else
        {
            ps.Simulate(Time.deltaTime * ModifyScale, true, false);
        }
    }
}
