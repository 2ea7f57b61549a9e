/*
 * Every frameFreq frames, e.g. every 30th, unloads unused assets and forces a full garbage
 * collection.
 */
using UnityEngine;
using System.CodeDom.Compiler;

public class GarbageCollectManager : MonoBehaviour
{
    public int frameFreq = 30;


    void Update()
    {
        if (Time.frameCount % frameFreq == 0)
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }
}
