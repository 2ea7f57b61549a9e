// Stand-ins for third-party scripts the game uses but does not hold: ImageEffectBase (Unity's
// standard assets), SplineController (a community spline script) and UnityIOSKit (an iOS plugin).
using UnityEngine;

/// <summary>Base of the image effects: a material made from the effect's shader.</summary>
public class ImageEffectBase : MonoBehaviour
{
    public Shader shader;
    Material m_Material;

    protected Material material
    {
        get
        {
            if (m_Material == null)
                m_Material = new Material(shader);
            return m_Material;
        }
    }

    protected virtual void OnDisable()
    {
        if (m_Material != null)
            DestroyImmediate(m_Material);
    }
}

/// <summary>Moves its object through the children of SplineRoot, in order, over Duration seconds.</summary>
public class SplineController : MonoBehaviour
{
    public GameObject SplineRoot;
    public float Duration = 10f;
    public bool AutoClose = true;
    float m_time;

    void Update()
    {
        if (SplineRoot == null || SplineRoot.transform.childCount == 0)
            return;
        Transform root = SplineRoot.transform;
        int count = AutoClose ? root.childCount + 1 : root.childCount;
        m_time = Mathf.Min(m_time + Time.deltaTime, Duration);
        float along = Duration > 0 ? m_time / Duration * (count - 1) : count - 1;
        int i = Mathf.Min(Mathf.FloorToInt(along), count - 2);
        if (i < 0)
        {
            transform.position = root.GetChild(0).position;
            return;
        }
        Vector3 a = root.GetChild(i % root.childCount).position;
        Vector3 b = root.GetChild((i + 1) % root.childCount).position;
        transform.position = Vector3.Lerp(a, b, along - i);
    }
}

/// <summary>The iOS plugin's device id; off a device it is this machine's device id.</summary>
public static class UnityIOSKit
{
    public static string GetUUID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
