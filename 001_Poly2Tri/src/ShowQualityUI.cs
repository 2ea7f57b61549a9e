/*
 * Shows an item's quality frame and level label. The five frame children are kept in a list in a
 * fixed order, and ShowItemQuality activates the one whose index RefineCfg.GetItemQulity returns
 * for the given experience.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowQualityUI : MonoBehaviour
{
    private Transform m_qualityOrange;
    private Transform m_qualityPurple;
    private Transform m_qualityBlue;
    private Transform m_qualityGreen;
    private Transform m_qualitywhite;
    private List<Transform> m_quality;
    private UILabel m_label;

    /// <summary>
    /// Evaluates to "+100"; a label equal to it is shown as MAX instead.
    /// </summary>
    private string m_maxLvStringLabel = "+" + 100;
    private string m_maxLvString = "MAX";
    
    private void Awake()
    {
        m_quality = new List<Transform>();
        Init();
    }

    private void Init()
    {
        m_qualityOrange = transform.Find("cheng");
        m_qualityPurple = transform.Find("zi");
        m_qualityBlue = transform.Find("lan");
        m_qualityGreen = transform.Find("lv");
        m_qualitywhite = transform.Find("bai");
        // The list index is the quality index: bai 0, lv 1, lan 2, zi 3, cheng 4.
        m_quality.Add(m_qualitywhite);
        m_quality.Add(m_qualityGreen);
        m_quality.Add(m_qualityBlue);
        m_quality.Add(m_qualityPurple);
        m_quality.Add(m_qualityOrange);

        Transform label = transform.Find("Label");
        if (label != null)
        {
            m_label = label.GetComponent<UILabel>();
        }
    } 

    /// <summary>
    /// An index outside 0 to 4 hides all five frames. The label node is optional; subLabel is
    /// written as given, except that "+100" becomes MAX.
    /// </summary>
    public void ShowItemQuality(int exp, string subLabel = "")
    {
        int quilityIndex = RefineCfg.GetItemQulity(exp);
        for (int i = 0; i < m_quality.Count; i++)
        {
            if (quilityIndex != i)
            {
                m_quality[i].gameObject.SetActive(false);
            }
            else
            {
                m_quality[i].gameObject.SetActive(true);
            }
        }
        if (m_label != null)
        {
            if (subLabel == m_maxLvStringLabel)
            {
                m_label.text = m_maxLvString;
            }
            else
            {
                m_label.text = subLabel;
            }
        }
    }
}
