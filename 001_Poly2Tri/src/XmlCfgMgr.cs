/*
 * Loads XML config tables into PropHolder objects, and compares two files by their text. Each
 * ReadPropXmlCfg overload loads the file as a TextAsset through ResourceCache and frees the cache
 * entry once the text is read. It then walks the table elements after the first one and builds one
 * T per element that has attributes. ReadProp maps each attribute name to a Props index through
 * the holder's EnumType and strips '#' comments through RemoveComment. It then picks the int,
 * float or string reader from the name's first letter. Bad cells are logged with Debug.LogError
 * instead of thrown, so one bad value does not stop the rest of the row.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using UnityEngine;

public class XmlCfgMgr
{
    /// <summary>
    /// Two missing files count as equal, and one missing with one present counts as different;
    /// otherwise the full text of both files is compared.
    /// </summary>
    public static bool CompareFile( string file1, string file2 )
    {
        if ( File.Exists( file1 ) != File.Exists( file2 )
          )
            return false;
        if ( !File.Exists( file1 )
          )
            return true;
        var sFile1 = File.ReadAllText( file1 );
        var sFile2 = File.ReadAllText( file2 );
        if ( sFile1 != sFile2
          )
            return false;
        return true;
    }

    public static void ReadPropXmlCfg<T>( string xmlFile, Dictionary<int, T> props, bool idCanBeZero = false ) where T : PropHolder, new()
    {
        try {
            string aFile = string.Empty;
            TextAsset txtAsset = ResourceCache.LoadAtResource<TextAsset>( xmlFile, CacheType.Generic );
            aFile = txtAsset.text;
            // The text has already been copied into aFile, so the cache entry can be released
            // before parsing.
            ResourceCache.FreeCache( xmlFile );

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml( aFile );
            XmlNodeList nodeList = xDoc.GetElementsByTagName( "table" );
            // The first table element found is always skipped, and elements with no attributes
            // yield no entry.
            bool isFirstNode = true;
            foreach ( XmlNode xn in nodeList
                    ) {
                if ( isFirstNode ) {
                    isFirstNode = false;
                    continue;
                }
                if ( xn.Name == "table"
                   ) {
                    XmlElement xe = ( XmlElement )xn;
                    XmlAttributeCollection xac = xe.Attributes;
                    if ( xac.Count == 0
                       )
                        continue;
                    T p = new T();
                    foreach ( XmlAttribute xa in xac
                            ) {
                        // A failure in one attribute is logged, and the loop moves on to the next
                        // attribute of the same row.
                        try {
                            ReadProp( xmlFile, p, xa );
                        }
                        catch {
                            string name = xa.Name;
                            string value = xa.Value;
                            Debug.LogError( "XMLError: " + xmlFile + ".xml, Name: " + name + ", Value: " + value
                                          );
                        }
                    }//foreach
                    // The value in Props[0] serves as the row's id key.
                    int id = ( int )p.Props[0].value;
                    // Rows with id 0 are dropped unless idCanBeZero is set; a repeated id is
                    // logged, and the row seen first is kept.
                    if ( id != 0 || idCanBeZero
                       ) {
                        if ( props.ContainsKey( id )
                           )
                            Debug.LogError( "XMLError: " + xmlFile + ".xml, 重复ID: " + XUtil.IDIntToStr(id)
                                          );
                        else
                            props.Add( id, p );
                    }
                }//if
            }//for
        }
        catch ( Exception e ) {
            // Any error outside the per-attribute catch ends the load, and entries already added
            // stay in props.
            Debug.LogError( "XMLError: " + xmlFile + " Load Error: " + e.Message
                          );
        }
    }

    /// <summary>
    /// List variant with the same parsing, but each row that has attributes is appended in file
    /// order with no id check, so zero and repeated ids are kept.
    /// </summary>
    public static void ReadPropXmlCfg<T>( string xmlFile, List<T> props ) where T : PropHolder, new()
    {
        try {
            string aFile = string.Empty;
            TextAsset txtAsset = ResourceCache.LoadAtResource<TextAsset>( xmlFile, CacheType.Generic );
            aFile = txtAsset.text;
            ResourceCache.FreeCache( xmlFile );

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml( aFile );
            XmlNodeList nodeList = xDoc.GetElementsByTagName( "table" );
            bool isFirstNode = true;
            foreach ( XmlNode xn in nodeList
                    ) {
                if ( isFirstNode ) {
                    isFirstNode = false;
                    continue;
                }
                if ( xn.Name == "table"
                   ) {
                    XmlElement xe = ( XmlElement )xn;
                    XmlAttributeCollection xac = xe.Attributes;
                    if ( xac.Count == 0
                       )
                        continue;
                    T p = new T();
                    foreach ( XmlAttribute xa in xac
                            ) {
                        try {
                            ReadProp( xmlFile, p, xa );
                        }
                        catch {
                            string name = xa.Name;
                            string value = xa.Value;
                            Debug.LogError( "XMLError: " + xmlFile + ".xml, Name: " + name + ", Value: " + value
                                          );
                        }
                    }//foreach
                    props.Add( p );
                }//if
            }//for
        }
        catch ( Exception e ) {
            Debug.LogError( "XMLError: " + xmlFile + " Load Error: " + e.Message
                          );
        }
    }
    /// <summary>
    /// The index comes from Enum.Parse on the attribute name before any renaming, so the column
    /// name must match an enum member; an unknown name is logged and the attribute is skipped.
    /// </summary>
    static void ReadProp<T>( string xmlFile, T p, XmlAttribute xa ) where T : PropHolder, new()
    {
        string attrName = xa.Name;
        string attrValue = xa.Value;
        int iIdx = 0;
        try {
            iIdx = ( int )Enum.Parse( p.EnumType, attrName );
        }
        catch {
            Debug.LogError( "XMLError: " + xmlFile + ".xml, Col Not Valid, Name: " + attrName
                          );
            return;
        }
        // Spaces and '-' are removed from both ends, so "-5" becomes "5" before any number
        // parsing.
        attrValue = attrValue.Trim( new char[] {
                                      ' ', '-' } );
        RemoveComment( ref attrName, ref attrValue );
        // Columns named with a leading x are read as floats, because the added f prefix routes
        // them to ReadPropFloat.
        if ( attrName.StartsWith( "x" )
           )
            attrName = "f" + attrName;
        // A name with any other first letter assigns nothing, and that prop keeps its default.
        if ( attrName.StartsWith( "i" )
           )
            ReadPropInt( xmlFile, p, attrName, attrValue, iIdx );
        else if ( attrName.StartsWith( "f" )
                )
            ReadPropFloat( xmlFile, p, attrName, attrValue, iIdx );
        else if ( attrName.StartsWith( "s" )
                )
            ReadPropString( p, attrName, attrValue, iIdx );
    }
    /// <summary>
    /// Text before the first '#' becomes the value, and with two or more '#' the second piece is
    /// put in front of the name; for "abc#s#note" the value becomes "abc" and the name gains an s
    /// prefix, which selects the string reader.
    /// </summary>
    static void RemoveComment( ref string attrName, ref string attrValue )
    {
        string[] szSplit = attrValue.Split( new char[] {
                                              '#' } );
        if ( szSplit.Length > 1
           )
            attrValue = szSplit[0];
        if ( szSplit.Length > 2
           )
            attrName = szSplit[1] + attrName;
    }
    static void ReadPropString<T>( T p, string attrName, string attrValue, int iIdx ) where T : PropHolder, new()
    {
        p.Props[iIdx].value = attrValue;
    }

    /// <summary>
    /// Empty text stores 0f; text that does not parse is logged and leaves the prop unchanged.
    /// </summary>
    static void ReadPropFloat<T>( string xmlFile, T p, string attrName, string attrValue, int iIdx ) where T : PropHolder, new()
    {
        if ( attrValue == string.Empty
           )
            p.Props[iIdx].value = ( float )0.0f;
        else {
            try {
                p.Props[iIdx].value = float.Parse( attrValue );
            }
            catch {
                Debug.LogError( "XMLError: " + xmlFile + ".xml, Name: " + attrName + ", Value: " + attrValue
                              );
            }
        }
    }

    /// <summary>
    /// Empty text stores 0; any other value that is neither digit-led nor four characters long
    /// assigns nothing.
    /// </summary>
    static void ReadPropInt<T>( string xmlFile, T p, string attrName, string attrValue, int iIdx ) where T : PropHolder, new()
    {
        if ( attrValue == string.Empty
           )
            p.Props[iIdx].value = 0;
        else if ( char.IsDigit( attrValue, 0
                              )
                ) {
            // Only the part before the first '-' is parsed, so "10-20" gives 10.
            string[] szSplit = attrValue.Split( new char[] {
                                                  '-' } );
            try {
                p.Props[iIdx].value = int.Parse( szSplit[0] );
            }
            catch {
                Debug.LogError( "XMLError: " + xmlFile + ".xml, Name: " + attrName + ", Value: " + attrValue
                              );
            }
        }
        else if ( attrValue.Length == 4
                ) {
            // A non-digit value of exactly four characters is treated as an id string and
            // converted with XUtil.IDStrToInt.
            int id = XUtil.IDStrToInt( attrValue
                                     );
            p.Props[iIdx].value = id;
        }
    }

}
