/*
 * NGUI widget that draws one textured quad and loads its texture by name through ResourceCache.
 * Setting texName clears the current texture and calls LoadImage, which applies a cached Texture2D
 * at once or starts an async load. UpdateTex then polls the cache at the end of that frame and on
 * every OnUpdate until a texture with the wanted name is applied. The widget owns a material,
 * built lazily from mainTexture and a shader picked by the gray flag. Changing the texture or the
 * material takes the widget off its panel so it can be re-added.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// change from texture.name to ImagePath
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/AsyncImage")]
public class UIAsyncImage : UIWidget
{
	/// <summary>
	/// Set through mainTexture. When non-null, it is returned ahead of the material's texture.
	/// </summary>
	[SerializeField][HideInInspector]UnityEngine.Texture mTexture;

    [SerializeField][HideInInspector]string mTexName = string.Empty;
	[HideInInspector][SerializeField] bool mGrayEffect = false;
	[SerializeField][HideInInspector] bool mbSliced = false;
	[SerializeField][HideInInspector] Rect mRect = new Rect(0.0f, 0f, 1f, 1f);
	[SerializeField][HideInInspector] bool mAutoResize = true;

	/// <summary>
	/// Name of the texture still awaited. OnLoadImageImp clears it when it applies a texture with
	/// that name.
	/// </summary>
	string mLoadingImage = string.Empty;
	Material mDynamicMat = null;
    Shader mShader;

    /// <summary>
    /// Guards the material getter against re-entry. Building a material reads shader, and the
    /// shader getter reads material again; while this flag is set, material returns null and shader
    /// falls back to Shader.Find.
    /// </summary>
    bool mCreatingMat = false;

	const string szExtraTransparent = "Unlit/Transparent Colored";
	const string szExtraGrayEffect = "Extra/Gray Effect";
    
    /// <summary>
    /// Hierarchy path recorded by LoadImage and logged with any exception raised while applying a
    /// texture.
    /// </summary>
    string   szHierarchy = string.Empty;
	public bool bSliced
	{
		get{return mbSliced;}
		set{mbSliced = value;}
	}

    public Rect uvRect
    {
		get{return mRect;}
		set
		{
			if (mRect != value)
			{
				mRect = value;
				// MarkAsChanged makes NGUI refill the geometry, so OnFill picks up the new UVs.
				MarkAsChanged();
			}
		}
    }
	public bool autoResize
	{
		get{return mAutoResize;}
		set
		{
			if (mAutoResize != value)
			{
				mAutoResize = value;
				if (mAutoResize) MakePixelPerfect();
			}
		}
	}

	public bool grayEffect
	{
		get{return mGrayEffect;}
		set
		{
			if(mGrayEffect != value)
			{
				mGrayEffect = value;
				DoGrayEffect();
			}
		}
	}

	/// <summary>
	/// Picks the shader for the gray flag. If a material already exists, replaces it with a new one
	/// on that shader that carries the same texture, then destroys the old material.
	/// </summary>
	void DoGrayEffect()
	{
		if (mGrayEffect)
		{
			mShader = Shader.Find(szExtraGrayEffect);
		}
		else
		{
			mShader = Shader.Find(szExtraTransparent);
		}

		if(material != null)
		{
			Material oldMat = mDynamicMat;
			Material mat = new Material(mShader);
			mat.hideFlags = HideFlags.HideAndDontSave;
			mat.mainTexture = mainTexture;
			material = mat;
			NGUITools.Destroy(oldMat);
		}
	}

	public override Shader shader
	{
		get
		{
			// Resolves in order: the cached mShader, then the current material's shader, then a
			// lookup by the gray flag.
			if (mShader == null) 
			{
				Material mat = this.material;
				if (mat != null) mShader = mat.shader;
				if (mShader == null) 
				{
					if (mGrayEffect)
					{
						mShader = Shader.Find(szExtraGrayEffect);
					}
					else
					{
						mShader = Shader.Find(szExtraTransparent);
					}
				}
			}
			return mShader;
		}
	}
    public string texName
    {
        get
        {
            // Falls back to the texture's own name when no name has been set.
            if (mainTexture != null && mTexName == string.Empty) mTexName = mainTexture.name;
            return mTexName;
        }
        set
        {
            if (mTexName == value) return;
            // Clearing mainTexture also clears mTexName through its setter, so an empty value
            // leaves the widget with neither a texture nor a name.
            mainTexture = null;
            if (string.IsNullOrEmpty(value)) return;
            if (mainTexture != null && mainTexture.name == value) return;
            mTexName = value;
            LoadImage(mTexName);
        }
    }
    public override Material material
    {
        get
        {
            // No material is built while there is no texture, so material stays null until
            // mainTexture is set.
            if (mDynamicMat == null && !mCreatingMat)
            {
                mCreatingMat = true;
                if (mainTexture != null)
                {
                    mDynamicMat = new Material(shader);
                    mDynamicMat.hideFlags = HideFlags.HideAndDontSave;
                    mDynamicMat.mainTexture = mainTexture;
                }
                mCreatingMat = false;
            }
            return mDynamicMat;
        }
        set
        {
            if (mDynamicMat != value)
            {
                // Leaving the panel and then calling CreatePanel re-registers the widget so it is
                // drawn with the new material. mTexture is kept in step with the material's
                // texture.
                if (mDynamicMat != null && panel != null) panel.RemoveWidget(this);
                panel = null;
                mDynamicMat = value;
				if(mDynamicMat != null)
				{
					mTexture = mDynamicMat.mainTexture;
				}
				else
				{
					mTexture = null;
				}
                if (mDynamicMat != null) CreatePanel();
            }
        }
    }

	public override UnityEngine.Texture mainTexture
	{
		get
		{ 
			if (mTexture != null) return mTexture;
			return mDynamicMat != null ? mDynamicMat.mainTexture : null;
		}
		set
		{
			if (mTexture != value)
			{
				// Always leaves the panel. Re-registers only when a material exists and the widget
				// is enabled.
				if (panel != null) panel.RemoveWidget(this);
				panel = null;
				mTexture = value;

				if (mDynamicMat != null)
				{
					mDynamicMat.mainTexture = value;
					if (enabled) CreatePanel();
				}
				if (autoResize) MakePixelPerfect();
			}
			// mTexName follows the assigned texture even when the texture itself is unchanged.
			if(value != null) 
			{
				mTexName = value.name;
			}
			else
			{
				mTexName = string.Empty;
			}
		}
	}

    void OnDestroy()
    {
        NGUITools.Destroy(mDynamicMat);
    }
    void RemoveSelf()
    {
        if (null != panel)
        {
            panel.RemoveWidget(this);
        }
        panel = null;
    }
    protected void OnDisable()
    {
        base.OnDisable();
    }
    protected void LoadImage(string tName)
    { 
        if (tName == string.Empty) return;
        mLoadingImage = tName;
        // A cache hit applies the texture at once. Otherwise an async load starts and, if the
        // object is active, a coroutine checks again at the end of the frame; OnUpdate keeps
        // polling either way.
        if (false == UpdateTex())
        {
            ResourceCache.LoadResourceAsync(ResourceCache.UITEXTURE_PATH, tName, null, CacheType.UITex);
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(AsyncUpdateTex());
            }
        }
        szHierarchy = NGUITools.GetHierarchy(gameObject);
    }
    /// <summary>
    /// Does nothing, so autoResize and texture changes never resize the widget.
    /// </summary>
    public override void MakePixelPerfect()
    { 
    }
    /// <summary>
    /// Casts the loaded asset to Texture2D and applies it, logging the asset name and hierarchy if
    /// that throws.
    /// </summary>
    protected void OnLoadImage(Object mainAsset, object context)
    {
        if (mainAsset == null)
        {
            return;
        }
        Texture2D nMainAsset = (mainAsset as Texture2D);
        try
        {
            OnLoadImageImp(nMainAsset);
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning("Asset Name:" + nMainAsset.name);
            Debug.LogWarning(szHierarchy);
            Debug.LogException(ex);
        }
    }
    protected override void OnUpdate()
    {
        base.OnUpdate();
        UpdateTex();
    }
	IEnumerator AsyncUpdateTex()
	{
		yield return new WaitForEndOfFrame();
		UpdateTex();
	}
	bool UpdateTex()
	{
		// Returns true only when a cached texture was found and applied. An empty name, or a
		// texture that already matches the name, returns false.
		if (texName == string.Empty) return false;
		if (mainTexture != null && mainTexture.name == texName) return false;
		Texture2D tex2d = ResourceCache.GetCacheResource<Texture2D>(texName);
		if(tex2d)
		{
			try
			{
				OnLoadImageImp(tex2d);
				return true;
			}catch(System.Exception ex)
			{
				Debug.LogWarning("Asset Name:" + tex2d.name);
				Debug.LogWarning(szHierarchy);
				Debug.LogException(ex);
			}
		}
		return false;
	}
    protected void OnLoadImageImp(Texture2D tex)
    {
        if (tex == null) return;
        // Skips the same texture, or one with the same name, so repeated polling does not keep
        // re-registering with the panel.
        if (mainTexture == tex) return;
        if (mainTexture != null && mainTexture.name == tex.name) return;
        if (mLoadingImage == tex.name) mLoadingImage = string.Empty;
        mainTexture = tex;
    }
    public void Clear()
    {
        mTexName = string.Empty;
        mainTexture = null;
    }

	/// <summary>
	/// drawingDimensions is (left, bottom, right, top). Corners are added bottom-left, top-left,
	/// top-right, bottom-right, each with the matching uvRect corner and the widget color.
	/// </summary>
	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Vector4 v = drawingDimensions;

		verts.Add(new Vector3(v.x, v.y));
		verts.Add(new Vector3(v.x, v.w));
		verts.Add(new Vector3(v.z, v.w));
		verts.Add(new Vector3(v.z, v.y));

		uvs.Add(new Vector3(mRect.xMin, mRect.yMin));
		uvs.Add(new Vector3(mRect.xMin, mRect.yMax));
		uvs.Add(new Vector3(mRect.xMax, mRect.yMax));
		uvs.Add(new Vector3(mRect.xMax, mRect.yMin));

		cols.Add(color);
		cols.Add(color);
		cols.Add(color);
		cols.Add(color);

		if (onPostFill != null)
			onPostFill(this, verts.size, verts, uvs, cols);
	}
}
