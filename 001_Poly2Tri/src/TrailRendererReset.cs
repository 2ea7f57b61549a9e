/*
 * Hides a trail renderer's trail for the first frame: Awake saves the trail time and sets it to
 * zero, then at the end of the first frame the coroutine restores it and the component destroys
 * itself. AddTrailRendererReset attaches one to each trail's GameObject under a root, inactive
 * ones included.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrailRendererReset : MonoBehaviour
{
    public float m_time;

    void Awake()
    {
        // reset trail render before enable
        TrailRenderer trail = gameObject.GetComponent<TrailRenderer>();
        if (trail)
        {
            m_time = trail.time;
            trail.time = 0;
        }
    }

    void Start()
    {
        StartCoroutine(ResetTrailRenderer());
    }

    IEnumerator ResetTrailRenderer()
    {
        yield return new WaitForEndOfFrame();

        TrailRenderer render = gameObject.GetComponent<TrailRenderer>();
        if (render)
            render.time = m_time;

        Destroy(this);
    }

    public static void AddTrailRendererReset(GameObject go)
    {
        TrailRenderer[] trails = go.transform.GetComponentsInChildren<TrailRenderer>(true);
        foreach (TrailRenderer trail in trails)
            trail.gameObject.AddComponent<TrailRendererReset>();
    }
}
