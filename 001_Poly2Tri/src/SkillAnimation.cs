/*
 * Plays a one-second transition effect around a hero special skill. ShowSpecialSkillAnimation
 * pauses hero skills, spawns the effect and schedules DelayTime. DelayTime then removes the
 * effect, resumes hero skills and reports true to the stored callback.
 */
using UnityEngine;

public class SkillAnimation : Singleton<SkillAnimation>
{
    public delegate void SkillAnimationCallBack(bool ok);
    /// <summary>
    /// Static and single: a second call before DelayTime runs replaces the first callback. Only the
    /// newer one is called, by whichever DelayTime runs first.
    /// </summary>
    private static SkillAnimationCallBack   ms_callBack = null;
    private GameObject m_animation;
    private void Awake()
    {
        ms_instance = this;
    }

    private void DelayTime()
    {
        DestoryAnimation();
        Singleton<Battle>.Instance.OnHeroSkillResume(true);
        if (ms_callBack != null)
        {
            ms_callBack(true);
            ms_callBack = null;
        }
    }

    public void ShowSpecialSkillAnimation(SkillAnimationCallBack callBack)
    {
        ms_callBack = callBack;
        DestoryAnimation();
        GameObject prefab = Singleton<Battle>.Instance.m_hero.LoadUnitEffect("_guochang");
        if (prefab)
        {
            m_animation = NGUITools.AddChild(gameObject, prefab);
        }
        Invoke("DelayTime", 1f);
        Singleton<Battle>.Instance.OnHeroSkillPause(true);
    }

    private void DestoryAnimation()
    {
        if (m_animation != null)
        {
            // The field is not nulled, but Unity's == treats a destroyed object as null, so later
            // calls skip it.
            DestroyImmediate(m_animation);
        }
    }
}
