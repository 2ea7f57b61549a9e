using System.Xml.Serialization;
using UnityEngine;

public class VersionInfo
{
    public int			Major = 1;
    public int			Minor = 0;
    public int           Revision = 0;
    public int           Build = 0;
    
    public int GetBaseInt()
    {
        // Minor and Revision get three decimal digits each, so 1.2.3 gives 1002003; a Minor or
        // Revision of 1000 or more would overlap the next part.
        int i = Major * 1000 * 1000 + Minor * 1000 + Revision;
        return i;
    }

    public int GetBuildInt()
    {
        return Build;
    }

    public string GetBaseTxt()
    {
        return string.Format("{0}.{1}.{2}", Major, Minor, Revision);
    }

    public string GetTxt()
    {
        return string.Format("{0}.{1}.{2}.{3}", Major, Minor, Revision, Build);
    }
};
