/*
 * Sets the render queue of the renderer's shared material (30000 by default) on Start and every
 * frame, or only once in play mode when runOnlyOnce is set.
 */
using UnityEngine;

public class ControlParticle : MonoBehaviour
{
    public bool runOnlyOnce = false;

    public int renderQueue = 30000;

    void Start()
    {
        Update();
    }
    void Update()
    {
        if (renderer != null && renderer.sharedMaterial != null)
        {
            renderer.sharedMaterial.renderQueue = renderQueue;
        }

        if (runOnlyOnce && Application.isPlaying)
        {
            // Disable this script and hence the renderQueueOfRenderer script
            enabled = false;
        }
    }

}
