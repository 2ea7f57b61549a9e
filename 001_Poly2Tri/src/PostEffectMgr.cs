/*
 * Manages post effects keyed by the name of their enum value. AddPostEffect finds a class with
 * that name through reflection, records an instance of it, clones the main camera and attaches the
 * effect component to the clone. DelPostEffect finds that clone by name, destroys it and drops the
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PostEffectMgr : Singleton<PostEffectMgr> 
{
    /// <summary>
    /// Static, so every instance shares this map; the key is the enum value's name.
    /// </summary>
    static Dictionary<string, PostEffect > effect = new Dictionary<string, PostEffect>();

    void Awake()
    {
        ms_instance = this;
    }

    static void AddPostEffect(PostEffectType type)
    {
        string sTypeName = Enum.GetName(typeof(PostEffectType), type);
        if (effect.ContainsKey(sTypeName))
            return;

        Type fxType = Type.GetType(sTypeName);
        PostEffect fx = null;
        if (fxType != null)
        {
            fx = (PostEffect)Activator.CreateInstance(fxType);
            effect.Add(sTypeName, fx);
        }

        Camera fxCamra = new Camera();
        if (Camera.main)
        {
            fxCamra = (Camera)Instantiate(Camera.main);

            // Clearing the tag keeps Camera.main pointing at the original camera, and the name
            // lets DelPostEffect find the clone.
            fxCamra.tag = "Untagged";
            fxCamra.name = sTypeName + "Camera";

            fxCamra.gameObject.AddComponent(fxType);
        }
    }

    static void DelPostEffect(PostEffectType type)
    {
        string sTypeName = Enum.GetName(typeof(PostEffectType), type);
        if (!effect.ContainsKey(sTypeName))
            return;

        GameObject del = GameObject.Find(sTypeName + "Camera");
        if (del)
            Destroy(del);

        Destroy(del);
        effect.Remove(sTypeName);
    }
}
