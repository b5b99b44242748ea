/*
 * Plays decorative scene effects chosen from a '#'-separated list of names. SetData picks one name
 * at random; if it matches the current name, nothing changes. Otherwise it stops the running
 * coroutines, destroys the effects it tracked, and starts one of three spawn patterns: "01" to
 * "04" spawn one effect, "05" to "08" a column of four, and "09" endless random bursts. Any other
 * name only clears the old effects. Each pattern waits one second first and adds what it creates
 * to m_EffectObjectList, which SetData uses for cleanup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;

public class SceneEffect : MonoBehaviour
{
    Transform m_ParentTransform;

    List<GameObject> m_EffectObjectList = new List<GameObject>();
    string m_Path;
    string m_SceneEffectName;

    public void SetData(string stSceneEffect, Transform parentTransform)
    {
        if(string.IsNullOrEmpty(stSceneEffect))
        {
            return;
        }
        string[] sceneEffect = stSceneEffect.Split(new char[] { '#' });
        // With no '#' the array has one element, so the index range is 0 to 0.
        string stCurrentSceneEffect = sceneEffect[Utility.GetRandomInt(0, sceneEffect.Length - 1)];

        // Picking the current name again returns early, leaving its effects running and the parent
        // transform unchanged.
        if (m_SceneEffectName == stCurrentSceneEffect)
        {
            return;
        }
        m_SceneEffectName = stCurrentSceneEffect;
        m_Path = "Data/par/Sys_effect/Scene/" + m_SceneEffectName;

        m_ParentTransform = parentTransform;

        // Old effects are destroyed before the new ones start. Coroutines already running are
        // stopped here so they add nothing more to the list.
        StopAllCoroutines();
        foreach (GameObject effectObject in m_EffectObjectList)
        {
            DestroyImmediate(effectObject);
        }
        m_EffectObjectList.Clear();

        switch (m_SceneEffectName)
        {
            case "01": case "02": case "03": case "04":
                StartCoroutine(ShowPanoramicSceneEffect());
                break;
            case "05": case "06": case "07": case "08":
                StartCoroutine(ShowGradationalSceneEffect());
                break;
            case "09":
                StartCoroutine(ShowRandomSceneEffect());
                break;
        }


    }

    IEnumerator ShowPanoramicSceneEffect()
    {
        yield return new WaitForSeconds(1);
        // One effect placed at the parent's centre at z -160.
        GameObject eff = GData.CreateEffectObject(m_Path, m_ParentTransform, 0, new Vector3(0, 0, -160), null, null, "Main");
        eff.AddComponent<ParticleTimeScale>();
        m_EffectObjectList.Add(eff);
    }

    IEnumerator ShowGradationalSceneEffect()
    {
        yield return new WaitForSeconds(1);
        for (int i = 0; i < 4;++i)
        {
            // Stacks four copies downward and forward, from (0, 270, -100) at i = 0 to (0, -270,
            // -151) at i = 3.
            GameObject eff = GData.CreateEffectObject(m_Path, m_ParentTransform, 0, new Vector3(0, 270 - 180 * i, -100 - 17 * i), null, null, "Main");
            eff.AddComponent<ParticleTimeScale>();
            m_EffectObjectList.Add(eff);
        }
    }

    IEnumerator ShowRandomSceneEffect()
    {
        yield return new WaitForSeconds(1);
        // Runs until SetData stops it or the object is destroyed; every burst adds to the list,
        // which is emptied only on the next SetData.
        while (true)
        {
            float fNextCreateTime = Utility.GetRandomFloat(0.8f, 3.5f);
            float fRandomPositionX = Utility.GetRandomFloat(-500, 500);
            float fRandomPositionY = Utility.GetRandomFloat(-250, 150);
            // Each burst spreads a random count of effects within ±80 of one random centre, then
            // waits between 0.8 and 3.5 seconds.
            int nRandomCreateCount = Utility.GetRandomInt(2, 6);
            for (int i = 1; i <= nRandomCreateCount; ++i)
            {
                float fRandomMinorPositionX = Utility.GetRandomFloat(-80, 80);
                float fRandomMinorPositionY = Utility.GetRandomFloat(-80, 80);
                GameObject eff = GData.CreateEffectObject(m_Path, m_ParentTransform, 3f, new Vector3(fRandomPositionX + fRandomMinorPositionX, fRandomPositionY + fRandomMinorPositionY, -90), null, null, "Main");
                eff.AddComponent<ParticleTimeScale>();
                m_EffectObjectList.Add(eff);
            }
            yield return new WaitForSeconds(fNextCreateTime);
        }
    }
}
