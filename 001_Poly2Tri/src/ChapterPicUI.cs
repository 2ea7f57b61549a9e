/*
 * Runs the chapter strip kept in MainUI.Chapters, where each entry holds a chapter icon, its level
 * items and a tail. Clicking an icon expands that chapter, collapses all others and shifts the
 * scene with SceneMoveBack. Play toggles the position tweens of the levels and the tail, and
 * OnFinish then shows or hides the levels according to m_expand. LinkChapters makes each chapter a
 * child of the previous chapter's tail, so a chapter moves together with the ones before it.
 */
using UnityEngine;


public class ChapterPicUI : MonoBehaviour
{
    public const int FirstChapter = 1;
    /// <summary>
    /// 章节图标的宽度(UI各个关卡展开要用:
    /// 比如全部展开后关卡看不完
    /// 1.计算下一个章节的关卡需要左移的偏移
    ///  2.左移所有章节(所有章节包括的关卡)
    /// </summary>
    public const float ChapterPicOffset = 172;
    /// <summary>
    /// 下一个章节的对应第一个章纹理的关卡之间的距离
    /// </summary>
    public const float NextChapterOffset = 40;
    /// <summary>
    /// Key into MainUI.Chapters; chapters are numbered from FirstChapter (1).
    /// </summary>
    int m_chapterIdx;
    bool m_expand;

    public int ChapterIdx 
    { 
        set 
        { 
            m_chapterIdx = value; 
        }
        get
        {
            return m_chapterIdx;
        }
    }

    /// <summary>
    /// 此方法留到章节UI设置中使用
    /// </summary>
    public static void CollapseAll(bool now = false)
    {
        // Also collapses every chapter; Play(false) does nothing for one that is already
        // collapsed.
        Singleton<MainUI>.Instance.SceneMoveBack(Vector3.zero, now);
        foreach (var kp in Singleton<MainUI>.Instance.Chapters)
        {
            kp.Value.chapter.GetComponent<ChapterPicUI>().Play(false);
        }
    }

    public static void ExpandChapter(int chapterIdx = FirstChapter, int levelid = 0)
    {
        //打开指定章节, 先找到对应章节
        ChapterItem chapterItem = null;
        // A missing or closed chapter leaves the scene and all selections unchanged.
        if (!Singleton<MainUI>.Instance.Chapters.TryGetValue(chapterIdx, out chapterItem) || chapterItem.IsClosed)
        {
            return;
        }

        //章节关卡选中状态设置为false
        foreach (var item in Singleton<MainUI>.Instance.Chapters)
        {
            item.Value.chapter.GetComponent<ChapterItemUI>().SetChooseState(levelid);
        }

        //找到对应章节当前关卡
        int index = 0;
        // If levelid is not found, index stays 0 and the first level is used for the position.
        for (int i = 0; i < chapterItem.levels.Count; i++)
        {
            if (levelid == chapterItem.levels[i].LevelID)
            {
                index = i;
                break;
            }
        }

        //当前章节完全展开后已经小于总宽度
        if ((ChapterPicUI.ChapterPicOffset * chapterIdx + ChapterItemUI.LevelOffset / 2 + index * ChapterItemUI.LevelOffset) <= Screen.width)
        {
            Singleton<MainUI>.Instance.SceneMoveBack(Vector3.zero);
        }
        else
        {
            Singleton<MainUI>.Instance.SceneMoveBack(new Vector3(-ChapterPicUI.ChapterPicOffset * (chapterIdx - 1) - ChapterItemUI.LevelOffset / 2 - index * ChapterItemUI.LevelOffset + Screen.width / 2, 0, 0));
        }

        chapterItem.chapter.GetComponent<ChapterPicUI>().Play(true);
    }

    void OnClick()
    {
        ChapterItem chapterItem = null;
        if (!Singleton<MainUI>.Instance.Chapters.TryGetValue(m_chapterIdx, out chapterItem) || chapterItem.IsClosed)
        {
            return;
        }
        //当前章节点击打开状态
        bool open = !m_expand;
        if (open)
        {
            // Opening shifts the scene left by one icon width for each earlier chapter, e.g.
            // chapter 3 goes to -344. Closing moves it back to zero only while the icons up to
            // this chapter fit on screen.
            Singleton<MainUI>.Instance.SceneMoveBack(new Vector3(-ChapterPicOffset * (m_chapterIdx - 1), 0, 0));
        }
        else if (ChapterPicOffset * m_chapterIdx <= Screen.width)
        {
            Singleton<MainUI>.Instance.SceneMoveBack(Vector3.zero);
        }
        //打开新章节, 关闭旧章节
        foreach (var item in Singleton<MainUI>.Instance.Chapters)
        {
            // Only the clicked chapter takes the new state; every other chapter is told to
            // collapse.
            item.Value.chapter.GetComponent<ChapterPicUI>().Play(item.Key == m_chapterIdx ? open : false);
        }
    }
    
    public bool Play(bool forward)
    {
        // Returns false and changes nothing when the chapter is already in the requested state or
        // is closed.
        if (m_expand == forward)
        {
            return false;
        }

        var item = Singleton<MainUI>.Instance.Chapters[m_chapterIdx];
        if (item.IsClosed) return false;

        m_expand = forward; //播放状态设置
        foreach (var child in item.levels)
        {
            // Levels are switched on in both directions so the collapse tween can be seen;
            // OnFinish hides them afterwards.
            child.gameObject.SetActive(true);
            var tween = child.GetComponent<TweenPosition>();
            tween.Toggle();
        }
        var tail = item.tail.GetComponent<TweenPosition>();
        tail.Toggle();
        // Old tail callbacks are dropped and OnFinish is added as a one-shot, so only the handler
        // from the latest Play runs.
        tail.onFinished.Clear();
        EventDelegate.Add(tail.onFinished, OnFinish, true);
        return true;
    }

    void OnFinish()
    {
        var item = Singleton<MainUI>.Instance.Chapters[m_chapterIdx];
        foreach (var child in item.levels)
        {
            child.gameObject.SetActive(m_expand);
        }
    }

    public static void LinkChapters()
    {
        ChapterItem item = null;
        //Chapter1总是开启的
        item = Singleton<MainUI>.Instance.Chapters[FirstChapter];

        // Chapter 1 must be in Chapters; linking stops at the first missing index.
        LinkNextChapters(FirstChapter, item.tail);
    }

    public static void LinkNextChapters(int curChapterIdx, Transform cur)
    {
        var nextChapterIdx = curChapterIdx + 1;
        ChapterItem item = null;
        if (Singleton<MainUI>.Instance.Chapters.TryGetValue(nextChapterIdx, out item))
        {
            item.chapter.parent = cur;
            LinkNextChapters(nextChapterIdx, item.tail);
        }
    }
}
