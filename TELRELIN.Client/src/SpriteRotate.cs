/*
 * Gives SpriteRenderers the same panel-relative render queue, looking up the UIPanel on every
 * render instead of caching it. AddSpriteRotate attaches the component throughout a hierarchy.
 */
using UnityEngine;

public class SpriteRotate : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnWillRenderObject()
    {
        SpriteRenderer spr = gameObject.GetComponent<SpriteRenderer>();

        if (spr != null)
        {
            Vector3 vPos = gameObject.transform.position;
            UIPanel p = UIPanel.Find(this.transform);
            // Without a panel, or in any mode other than FY, sprites fall back to queue 3000.
            int iRenderQueue = 3000;
            if (p != null && p.renderQueue == UIPanel.RenderQueue.FY)
            {
                // z 數值愈大的表示越後層 也就是深度越低
                int iDepth = (int)-(vPos.z - p.transform.position.z);
                iRenderQueue = p.startingRenderQueue + p.depth + iDepth;
            }

            foreach (Material mat in spr.materials)
            {
                mat.renderQueue = iRenderQueue;
            }
        }
    }

    public static void AddSpriteRotate(GameObject res)
    {
        SpriteRenderer spr = res.GetComponent<SpriteRenderer>();
        if (spr != null && res.GetComponent<SpriteRotate>() == null)
        {
            res.AddComponent<SpriteRotate>();
        }

        Transform me = res.transform;
        var count = me.childCount;
        // Recurses depth first, so every descendant is visited and gets the component if it has a
        // SpriteRenderer.
        for (int i = 0; i < count; ++i)
        {
            Transform child = me.GetChild(i);
            if (child == null) continue;
            AddSpriteRotate(child.gameObject);
        }
    }
}
