/*
 * Highlights a hovered model by swapping its skinned mesh's shader to a rim-light shader, then
 * restores the saved shader and colour on exit. Every step is gated by the outline setting: Add
 * attaches the component only when that setting is on. Del resets layers, restores the material
 * and removes the component.
 */
using UnityEngine;

public class ShowSelectedBump : MonoBehaviour
{
	Shader m_selectedShader;
	private Color m_myColor;
	private Shader m_myShader;
	SkinnedMeshRenderer m_sRenderer;

	void Start()
	{
		if (Singleton<XHeroGameConfig>.Instance.IsEnableOutLine)
		{
			m_sRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
			// Original colour and shader are cached before any swap so OnMouseExit can put them
			// back.
			m_myColor = m_sRenderer.material.color;
			m_myShader = m_sRenderer.material.shader;
			m_selectedShader = Shader.Find("Hidden/RimLightSpecBump");
			if (!m_selectedShader)
			{
				enabled = false;
				return;
			}
		}

	}

    private static void SetLayerRecursively(GameObject obj, int newLayer) 
    {
		if (Singleton<XHeroGameConfig>.Instance.IsEnableOutLine)
		{
			obj.layer = newLayer;
			foreach (Transform child in obj.transform) {
				SetLayerRecursively(child.gameObject, newLayer);
			}
		}
    }

	void OnMouseEnter()
	{
		if (Singleton<XHeroGameConfig>.Instance.IsEnableOutLine)
		{
			m_sRenderer.material.shader = m_selectedShader;
			m_sRenderer.material.SetColor("_RimColor", Singleton<Battle>.Instance.m_rimColor);
		}

	}

	void OnMouseExit()
	{
		if (Singleton<XHeroGameConfig>.Instance.IsEnableOutLine)
		{
			m_sRenderer.material.color = m_myColor;
			m_sRenderer.material.shader = m_myShader;
		}

	}

	public static void Add(GameObject go)
	{
		if (Singleton<XHeroGameConfig>.Instance.IsEnableOutLine)
		{
			go.AddComponent<ShowSelectedBump>();
		}
	}

	public static void Del(GameObject go)
	{
		// Layers are reset only while outlines are enabled.
		SetLayerRecursively(go, LayerMask.NameToLayer("Default"));
		ShowSelectedBump sShow = go.GetComponent<ShowSelectedBump>();
		if (sShow)
		{
			// Restores the material before the component is destroyed.
			sShow.OnMouseExit();
			Destroy(sShow);
		}
	}
}
