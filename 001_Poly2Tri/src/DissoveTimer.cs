/*
 * When the game config enables dissolve on death, Add puts a timer on every renderer under an
 * object. Start switches each of its materials to the dissolve shader with cloud textures, and
 * Update raises their _Amount value over time up to 1.5.
 */
using UnityEngine;

/// <summary>
/// Dissolve timer.
/// 消融计时器
/// 控制对象消融时间的长短
/// </summary>
public class DissoveTimer : MonoBehaviour {

	public Shader m_shader;
	public float m_time = 0;//时间淘汰
	public float m_destruktionSpeed = 0.3f;//淘汰速度
	// Use this for initialization
	void Start () 
	{
        if (XHeroGameConfig.Instance.IsDeadWithDissolve)
		{
			Shader shader = Shader.Find("Dissolve/Dissolve_TexturCoords");
            if (null != shader)
			{
				//遍历每一个材料
				foreach (Material material in renderer.materials)
				{
					material.shader = shader;

					Texture dissovleTex = ResourceCache.LoadAtResource<Texture>("Texture/Clouds", CacheType.Generic);
					Texture normalTex = ResourceCache.LoadAtResource<Texture>("Texture/Clouds_NRM", CacheType.Generic);
					
					material.SetTexture("_DissolveSrc", dissovleTex);
					material.SetTexture("_DissolveSrcBump", normalTex);
					
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
        if (XHeroGameConfig.Instance.IsDeadWithDissolve)
		{
			// At the default speed of 0.3 per second the cap of 1.5 is reached after 5 seconds,
			// and the same value keeps being written every frame after that.
			m_time += Time.deltaTime * m_destruktionSpeed;
			
			if (m_time > 1.5f)
				m_time = 1.5f;
			
			foreach (Material material in renderer.materials)
			{
				material.SetFloat("_Amount", m_time);
			}
		}
	}
	
	public static void Add(GameObject go)
	{
        if (XHeroGameConfig.Instance.IsDeadWithDissolve)
		{
			Renderer[] renders = go.GetComponentsInChildren<Renderer>();
			foreach(var render in renders)
			{
				render.gameObject.AddComponent<DissoveTimer>();
			}
		}
	}
	public static void Del(GameObject go)
	{
		
	}
}
