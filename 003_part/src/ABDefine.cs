/*
 * Maps asset-bundle paths and group enums to folder names, to loader asset types and to a
 * per-platform bundle root folder. GetResourceGroupType classifies a path by substring.
 * GetResourceGroupPathName turns a group back into its lowercase folder name, and GetWWWAssetType
 * picks how a bundle of that group is loaded. Dependency bundles are classified separately by
 * their "dep/" prefix in GetWWWAssetTypeInDep.
 */
using UnityEngine;
using System;

public static class ABDefine
{
	/// <summary>
	/// Extensions for bundle files and for audio files. Both are static fields rather than
	/// constants, so any code can reassign them at runtime.
	/// </summary>
	public static string szSuffix = ".ab";
	public static string szSuffixAudio = ".mp3";

    /// <summary>
    /// Checks the substrings in a fixed order and the first match wins, so a path naming two
    /// groups, such as "scene/effect/a", is Effect. Only the all-lowercase and leading-capital
    /// spellings match, so "EFFECT" falls through to Common. A null path throws on the first
    /// Contains call.
    /// </summary>
    public static ResourceGroup GetResourceGroupType(string szResPath)
    {
	    if (szResPath.Contains("effect") || szResPath.Contains("Effect"))
	    {
		    return ResourceGroup.ResourceGroupEffect;
	    }

	    else if (szResPath.Contains("scene") || szResPath.Contains("Scene"))
	    {
		    return ResourceGroup.ResourceGroupScene;
	    }

	    else if (szResPath.Contains("gui") || szResPath.Contains("Gui"))
	    {
		    return ResourceGroup.ResourceGroupGUI;                    
	    }

	    else if (szResPath.Contains("character") || szResPath.Contains("Character"))
	    {
		    return ResourceGroup.ResourceGroupCharacter;
	    }

	    else if (szResPath.Contains("audio") ||  szResPath.Contains("Audio"))
	    {
		    return ResourceGroup.ResourceGroupAudio;
	    }

	    else if (szResPath.Contains("texture") || szResPath.Contains("Texture"))
	    {
		    return ResourceGroup.ResourceGroupTex;
	    }

	    else if (szResPath.Contains("text") ||  szResPath.Contains("Text"))
	    {
		    return ResourceGroup.ResourceGroupText;
	    }

	    else if (szResPath.Contains("movie") ||  szResPath.Contains("Movie"))
	    {
		    return ResourceGroup.ResourceGroupMovie;
	    }

	    else if (szResPath.Contains("tex") || szResPath.Contains("Tex"))
	    {
		    return ResourceGroup.ResourceGroupTex;
	    }

        else if (szResPath.Contains("misc") || szResPath.Contains("Misc"))
	    {
		    return ResourceGroup.ResourceGroupMisc;
	    }

	    // A path matching none of the words, including an empty string, lands in Common.
	    return ResourceGroup.ResourceGroupCommon;
    }

    /// <summary>
    /// Both Tex checks above map back to "tex" here. Common, and any value without a case, gives
    /// "common".
    /// </summary>
    public static string GetResourceGroupPathName(ResourceGroup eResourceGroup)
    {
        switch (eResourceGroup)
        {
            case ResourceGroup.ResourceGroupScene:
                return "scene";
            case ResourceGroup.ResourceGroupEffect:
                return "effect";
            case ResourceGroup.ResourceGroupGUI:
                return "gui";
            case ResourceGroup.ResourceGroupCharacter:
                return "character";
            case ResourceGroup.ResourceGroupAudio:
                return "audio";
            case ResourceGroup.ResourceGroupText:
                return "text";
            case ResourceGroup.ResourceGroupMovie:
                return "movie";
            case ResourceGroup.ResourceGroupTex:
                return "tex";
            case ResourceGroup.ResourceGroupMisc:
                return "misc";
            default:
                return "common";
        }
    }

    /// <summary>
    /// Gives the folder name for a dependency group, such as "fbx" for FBX. Any group without a
    /// case gives "common".
    /// </summary>
    public static string GetDependResourceGroupPathName(DependResourceGroup eDependResourceGroup)
    {
        switch (eDependResourceGroup)
        {
            case DependResourceGroup.DependResourceGroupTex:
                return "tex";
            case DependResourceGroup.DependResourceGroupFBX:
                return "fbx";
            case DependResourceGroup.DependResourceGroupAudio:
                return "audio";
            case DependResourceGroup.DependResourceGroupMovie:
                return "movie";
            default:
                return "common";
        }
    }

    /// <summary>
    /// GUI, Character, Effect and Tex share the plain asset type. Misc, Common and any group
    /// without a case give Unknown.
    /// </summary>
    public static WWWAssetType GetWWWAssetType(ResourceGroup eResourceGroup)
    {
        switch (eResourceGroup)
        {
            case ResourceGroup.ResourceGroupScene:
	            return WWWAssetType.WWWAssetType_Scene;
            case ResourceGroup.ResourceGroupGUI:
            case ResourceGroup.ResourceGroupCharacter:
            case ResourceGroup.ResourceGroupEffect:
            case ResourceGroup.ResourceGroupTex:
	            return WWWAssetType.WWWAssetType_Asset;
            case ResourceGroup.ResourceGroupAudio:
	            return WWWAssetType.WWWAssetType_StreamAudio;
            case ResourceGroup.ResourceGroupText:
	            return WWWAssetType.WWWAssetType_Text;
            case ResourceGroup.ResourceGroupMovie:
	            return WWWAssetType.WWWAssetType_Movie;
        }
	    return WWWAssetType.WWWAssetType_Unknown;
    }

    /// <summary>
    /// The prefixes are case-sensitive and need the trailing slash, so "Dep/fbx/a" or a bare
    /// "dep/fbx" gives Unknown. fbx, tex and shader dependencies all load as plain assets.
    /// </summary>
    public static WWWAssetType GetWWWAssetTypeInDep(string szResPath)
    {
	    if (szResPath.StartsWith("dep/fbx/"))
	    {
		    return WWWAssetType.WWWAssetType_Asset;
	    }
	    if (szResPath.StartsWith("dep/movie/"))
	    {
		    return WWWAssetType.WWWAssetType_Movie;
	    }
	    if (szResPath.StartsWith("dep/tex/"))
	    {
		    return WWWAssetType.WWWAssetType_Asset;
	    }
	    if (szResPath.StartsWith("dep/audio/"))
	    {
		    return WWWAssetType.WWWAssetType_StreamAudio;
	    }
	    if (szResPath.StartsWith("dep/shader/"))
	    {
		    return WWWAssetType.WWWAssetType_Asset;
	    }
	    return WWWAssetType.WWWAssetType_Unknown;
    }

    /// <summary>
    /// Every platform other than iOS and Android, including the editor and desktop players, uses
    /// "ab/pc".
    /// </summary>
    public static string GetPlatformName()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return "ab/ios";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            return "ab/android";
        }
        return "ab/pc";
    }
}
