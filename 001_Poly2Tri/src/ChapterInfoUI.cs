/*
 * Collects the chapter buttons under chapter0 and chapter1, and hides this panel when any of them
 * is clicked.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterInfoUI : MonoBehaviour
{
    List<UIButton> m_chapters = null;

    // Use this for initialization
    void Awake()
    {
        InitParameters();
        InitEventlistener();
    }

    /// <summary>
    /// 初始化参数
    /// </summary>
    void InitParameters()
    {
        m_chapters = new List<UIButton>();
        // Only two chapters are looked up, and a path that is not found is skipped, not added as
        // null.
        for (int i = 0; i < 2; i++)
        {
            var chapter = transform.Find("chapter" + i + "/chapterbtn");
            if (chapter)
            {
                m_chapters.Add(chapter.GetComponent<UIButton>());
            }
        }
    }

    /// <summary>
    /// 初始化事件监听
    /// </summary>
    void InitEventlistener()
    {
        foreach (var chapter in m_chapters)
        {
            UIEventListener.Get(chapter.gameObject).onClick += BtnChapter_OnClick;
        }
    }

    #region 事件回调函数

    void BtnChapter_OnClick(GameObject go)
    {
        // Reads the digit after the seven-letter "chapter" prefix of the parent's name, so
        // "chapter1" gives 1; a name shorter than eight characters throws.
        int chapterIndex = int.Parse(go.transform.parent.name.Substring(7, 1));
        gameObject.SetActive(false);
    }

    #endregion          
}
