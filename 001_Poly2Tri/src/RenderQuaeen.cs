/*
 * Assigns one render queue, 30000 unless changed in the inspector, to the renderers of this
 * object's children each time it is enabled.
 */
using UnityEngine;

public class RenderQuaeen : MonoBehaviour {

    public int m_renderQueue = 30000;

    void OnEnable()
    {
        SetRenderQueue(transform,m_renderQueue);
    }

    /// <summary>
    /// 用 遍历 的方法 设置 RenderQueue
    /// </summary>
    public static void SetRenderQueue(Transform transform, int renderQueue)
    {
        
        // Only direct children are visited, and the shared material is changed, so every renderer
        // using that material gets the new queue.
        for (int i = 0; i < transform.childCount; ++i)
        {
            GameObject go = transform.GetChild(i).gameObject;
            if (go == null)
            {
                continue;
            }

            if (go.renderer != null && go.renderer.sharedMaterial != null)
            {
                go.renderer.sharedMaterial.renderQueue = renderQueue;
            }
        }
    }
}
