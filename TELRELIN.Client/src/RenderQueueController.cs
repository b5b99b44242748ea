/*
 * Sets the render queue of skeleton and particle renderers under a UIPanel each time they render,
 * so they sort against that panel. AddRenderQueueController walks a hierarchy and attaches the
 * component where one of these types is present.
 */
using UnityEngine;
using System;

public class RenderQueueController : MonoBehaviour
{
    internal static readonly Type[] m_LegalType = new []
    {
        typeof(SkeletonAnimation),
        typeof(ParticleSystem)
    };

    private Renderer m_CurrentRenderer = null;
    private UIPanel m_CurrentUIPanel = null;

    void Start()
    {
        m_CurrentRenderer = gameObject.GetComponent<Renderer>();
        m_CurrentUIPanel = UIPanel.Find(transform);
    }

    void OnWillRenderObject()
    {
        if(m_CurrentRenderer == null || m_CurrentUIPanel == null)
        {
            return;
        }

        // Queue 3000 applies unless the panel uses the FY mode. For example, with
        // startingRenderQueue 3000, panel depth 5 and the object 2 z-units in front of the panel
        // (z difference -2), the queue is 3000 + 5 + 2 = 3007.
        int iRenderQueue = 3000;
        if (m_CurrentUIPanel.renderQueue == UIPanel.RenderQueue.FY)
        {
            Vector3 vPos = gameObject.transform.position;
            // The cast truncates toward zero, so fractions of a z-unit are dropped.
            int iDepth = (int)-(vPos.z - m_CurrentUIPanel.cachedTransform.position.z);
            iRenderQueue = m_CurrentUIPanel.startingRenderQueue + m_CurrentUIPanel.depth + iDepth;
        }

        for (int i = 0; i < m_CurrentRenderer.materials.Length; ++i)
        {
            m_CurrentRenderer.materials[i].renderQueue = iRenderQueue;
        }
    }

    public static void AddRenderQueueController(GameObject gameObj)
    {
        foreach(Type type in m_LegalType)
        {
            // The null check on RenderQueueController keeps the component from being added twice
            // when an object has both legal types.
            if(gameObj.GetComponent(type) != null && gameObj.GetComponent<RenderQueueController>() == null)
            {
                gameObj.AddComponent<RenderQueueController>();
            }
        }

        Transform me = gameObj.transform;
        var count = me.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform child = me.GetChild(i);
            if (child == null) continue;
            AddRenderQueueController(child.gameObject);
        }
    }
}
