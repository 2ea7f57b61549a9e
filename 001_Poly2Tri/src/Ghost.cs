/*
 * Leaves afterimages of an animated object. During set time ranges of one animation clip, it
 * spawns copies of the object's prefab in the current pose, gives them a ghost material and fades
 * them out with FadeOut. Ranges come from m_DurationTimes or AddGhostRange and are visited in list
 * order. Init picks the clip, material and spacing between copies, and ResetGhost restarts from
 * the first range. The component removes itself when the prefab or clip can't be loaded, when the
 * material can't be loaded in Init, or after the last range ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.CodeDom.Compiler;


/// <summary>
/// Start and end, in seconds of animation time, of one range in which ghosts are spawned.
/// </summary>
public class GhostTime
{
    public float timeStart;
    public float timeEnd;

    public GhostTime(float start, float end)
    {
        timeStart = start;
        timeEnd = end;
    }
}

public class Ghost : MonoBehaviour
{
    public Vector2[] m_DurationTimes;

    public float AlphaDecreaseSpeed
    {
        get { return m_alphaDecreaseSpeed; }
        set { m_alphaDecreaseSpeed = value; }
    }

    private float m_alphaDecreaseSpeed = 0.1f;
    private float m_minGapToCreate = 0.07f;

    public List<GhostTime> m_ghostTimeList = new List<GhostTime>();
    public Material m_ghostMaterial;

    private GameObject m_gameObjectPrefab;

    private Transform m_transform;
    private float m_curTime;
    /// <summary>
    /// Index of the range being checked; a later range is only checked after the earlier one has
    /// ended.
    /// </summary>
    private int  ghostListIdx = 0;
    /// <summary>
    /// Countdown in seconds until another copy may spawn.
    /// </summary>
    private float m_gapToCreateGhost = 0f;

    public string m_animName;
    public void Awake()
    {
        m_transform = transform;
        if (m_DurationTimes != null)
        {
            foreach (Vector2 vec in m_DurationTimes)
            {
                AddGhostRange(vec.x, vec.y);
            }
        }

        string name = gameObject.name;
        // Strips every trailing (Clone), e.g. Knight(Clone)(Clone) becomes Knight, so the prefab
        // can be loaded by name.
        while (name.EndsWith("(Clone)"))
        {
            int index = name.LastIndexOf("(Clone)");
            name = name.Substring(0, index);
        }
        m_gameObjectPrefab = ResourceCache.LoadModel(name);

        if (null == m_gameObjectPrefab)
        {

            Debug.Log(name + "can not load");
            Destroy(this);
        }

    }

    public void Init(string animName, string materialName, float capTime)
    {
        m_minGapToCreate = capTime;
        m_animName = animName;
        if (!animation.GetClip(m_animName))
        {
            Debug.Log("animation not exist : " + m_animName);
            Destroy(this);
            return;
        }

        m_ghostMaterial = Resources.Load<Material>(materialName);
        if (null == m_ghostMaterial)
        {
            Debug.Log(materialName + "can not load");
            Destroy(this);
        }

        m_curTime = 0;
        ghostListIdx = 0;
        m_gapToCreateGhost = 0;
    }

    public void ResetGhost()
    {
        m_curTime = 0;
        ghostListIdx = 0;
        m_gapToCreateGhost = 0;
    }
    public void AddGhostRange(float start, float end)
    {
        if (m_ghostTimeList != null)
        {
            m_ghostTimeList.Add(new GhostTime(start, end));
        }
    }

    void Update()    {
        if (m_ghostTimeList.Count > 0)
        {
            // Uses the time read on the previous frame, since m_curTime is refreshed after this
            // call.
            CreateGhost(ghostListIdx);

            float frameTime = Time.deltaTime;
            m_curTime = animation[m_animName].time;
            m_gapToCreateGhost -= frameTime;
        }
    }

    private void CreateGhost(int idx)
    {
        if (m_curTime < m_ghostTimeList[idx].timeStart)
        {
            return;
        }

        // Example with range 0.2 to 0.5 s and gap 0.07: from time 0.2 a copy spawns whenever the
        // countdown is at or below zero, then the countdown restarts, giving about one copy every
        // 0.07 s until 0.5.
        if (m_curTime <= m_ghostTimeList[idx].timeEnd)
        {
            if (m_gapToCreateGhost <= 0)
            {
                GameObject go = Object.Instantiate(m_gameObjectPrefab, m_transform.position, m_transform.rotation) as GameObject;

                if (go)
                {
                    go.transform.localScale = transform.localScale;
                    NGUITools.SetLayer(go, gameObject.layer);

                    foreach (Transform trans in go.GetComponentsInChildren<Transform>())
                    {

                        if (null != trans.renderer && m_ghostMaterial)
                        {
                            trans.renderer.material = m_ghostMaterial;
                        }
                    }

                    FadeOut fade = go.AddComponent<FadeOut>();
                    fade.enabled = true;
                    fade.Init(AlphaDecreaseSpeed);
                    // Poses the copy at the same clip time, freezing the current frame of the
                    // animation.
                    go.SampleAnimation(animation[m_animName].clip, m_curTime);
                }
                m_gapToCreateGhost = m_minGapToCreate;
            }
        } else  if (m_curTime > m_ghostTimeList[idx].timeEnd)
        {
            // Past the end of a range, the next range is used from the next frame; after the last
            // one, the component removes itself.
            ghostListIdx++;
            if (ghostListIdx >= m_ghostTimeList.Count)
            {
                Destroy(this);
            }
        }
    }

    private void DeleteComponet(GameObject go, string type)
    {
        Component component = go.GetComponent(type);
        if (component)
        {
            Destroy(component);
        }
    }
}
