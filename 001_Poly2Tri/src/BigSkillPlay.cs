/*
 * Builds and replays a delayed, multi-part effect, with this component working both on the host
 * object and as helper copies on a generated child named dummyParent. On the host, Awake fills
 * dummyParent with one inactive clone of m_effectPrefab per m_unitData entry and adds one helper
 * per entry holding that entry's delay and child index. Each helper's ActiveDelay switches its
 * clone on once the delay passes, and disabling the host cancels pending activations and hides the
 * clones.
 */
using UnityEngine;

/// <summary>
/// 大招特效用，先放在dummyParent下，激活后再由各个进行调整
/// </summary>
public class BigSkillPlay : MonoBehaviour
{
    [HideInInspector]
    public GameObject m_dummyParent;//承载的父物体

    [HideInInspector]
    public float m_delayTime;//该特效激活时间

    [HideInInspector]
    public int m_delayIdx;

    public ParticleUnitData[] m_unitData;//该特效下的子特定相关数据

    public GameObject m_effectPrefab;

    //计数用
    int m_unitNum;

    //激活器
    void OnEnable()
    {
        if (transform.name != "dummyParent")
        {
            // Every helper reschedules its own clone, so each re-enable of the host replays the
            // whole sequence.
            BigSkillPlay[] dummyScript = m_dummyParent.GetComponents<BigSkillPlay>();
            foreach (BigSkillPlay script in dummyScript)
            {
                script.Invoke("ActiveDelay", script.m_delayTime);
            }
        }
    }

    //关闭器，防止#dummyParent下物体不关闭
    void OnDisable()
    {
        // Only helpers act here; they go inactive with the host, so pending activations are
        // cancelled and every clone is left off.
        if (transform.name == "dummyParent")
        {
            CancelInvoke("ActiveDelay");
            for (int i = 0, count = transform.childCount; i < count; i++)
            {
                Transform t = transform.GetChild(i);
                t.gameObject.SetActive(false);
            }
        }
    }

    void Awake()
    {
        if (transform.name != "dummyParent")
        {
            m_dummyParent = new GameObject("dummyParent");
            m_dummyParent.transform.parent = transform;
            m_dummyParent.transform.localPosition = new Vector3(0, 0, 0);
            m_dummyParent.transform.localRotation = Quaternion.identity;
            m_dummyParent.transform.localScale = new Vector3(1, 1, 1);

            m_unitNum = m_unitData.Length;
            if (m_effectPrefab)
            {
                m_effectPrefab.SetActive(false);
            }

            for (int i = 0; i < m_unitNum; i++)
            {
                GameObject temp = (GameObject)Instantiate(m_effectPrefab);
                temp.name = "dummySub" + i;
                temp.transform.parent = m_dummyParent.transform;

                ParticleUnitData singleData = m_unitData[i];
                temp.transform.localScale = new Vector3(singleData.m_scale, singleData.m_scale, singleData.m_scale);
                // Offset x becomes local x and offset y becomes local z, while height is kept from
                // the prefab: offset (2,3) with prefab y 0.5 gives (2, 0.5, 3).
                temp.transform.localPosition = new Vector3(singleData.m_offset.x, m_effectPrefab.transform.localPosition.y, singleData.m_offset.y);
                temp.transform.localRotation = m_effectPrefab.transform.localRotation;
                temp.SetActive(false);

                // The helper's own Awake and OnEnable skip their work because its object is named
                // dummyParent.
                BigSkillPlay tempScript = m_dummyParent.AddComponent<BigSkillPlay>();
                tempScript.m_delayTime = m_unitData[i].m_delayTime;
                tempScript.m_delayIdx = i;
                tempScript.Invoke("ActiveDelay", tempScript.m_delayTime);
            }
        }
    }

    void ActiveDelay()
    {
        // Clones were parented in index order, so m_delayIdx selects this helper's clone.
        Transform tempT = transform.GetChild(m_delayIdx);
        if (tempT)
        {
            tempT.gameObject.SetActive(true);
        }
    }
}

[System.Serializable]
public class ParticleUnitData
{
    public float m_delayTime;
    public float m_scale = 1.0f;
    public Vector2 m_offset = new Vector2(0, 0);
}
