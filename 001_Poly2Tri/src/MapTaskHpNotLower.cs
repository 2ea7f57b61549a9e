/*
 * Checks on each LifeBelow trigger whether current hp stays at or above a share of max hp set in
 * the map task config. Dropping below that line sets Task_Fail, and OnTriger returns early on
 * every later call, so the failure stands. Staying above only leaves the status undecided
 * (No_Init). A pass is confirmed either in OnTriger while the battle result is BeforeWin or
 * BeforeLose, or in GetCurLevelTaskRe once it is Win or Lose.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapTaskHpNotLower : Task
{
    public int m_taskid;
    public LevelTaskRe m_LevelTaskRe;

    public override void Init()
    {
        m_taskid = Prop.Get<int>(TaskPropType.id);
        m_LevelTaskRe = LevelTaskRe.Task_Process;

        int maxHp = (int)Singleton<Battle>.Instance.GetCurMaxHp();
        MapTaskCfgProp m_MTCfg = DataMgr.MapTaskCfgs.GetCfg(m_taskid);
        // iParam is a share in ten-thousandths of max hp, multiplied before dividing to keep
        // integer precision: iParam 5000 with max hp 800 gives 5000 * 800 / 10000 = 400.
        m_taskProgress = m_MTCfg.Get<int>(MapTaskCfgPropType.iParam) * maxHp / 10000;
        m_curProgress = 0;
    }

    public override void OnTriger(TaskTriger triger, System.Collections.Generic.List<object> args = null)
    {
        if (triger != TaskTriger.LifeBelow || m_LevelTaskRe == LevelTaskRe.Task_Fail)
        { return; }

        // Here progress holds the current hp, not a count.
        m_curProgress = (int)Singleton<Battle>.Instance.GetCurHp();
        if (m_curProgress < m_taskProgress)
        {
            m_LevelTaskRe = LevelTaskRe.Task_Fail;
        }
        else
        {
            // An hp above the line is not yet a pass, because a later drop can still fail the
            // task.
            m_LevelTaskRe = LevelTaskRe.No_Init;
        }

        //只要是战斗结束，就可以判断
        if ((Singleton<Battle>.Instance.m_gameResault == Battle.GameResault.BeforeWin)
             || (Singleton<Battle>.Instance.m_gameResault == Battle.GameResault.BeforeLose))
        {
            if (m_curProgress >= m_taskProgress)
            {
                m_LevelTaskRe = LevelTaskRe.Task_Complete;
            }
        }
        return;
    }

    public override int GetCurLevelTaskRe()
    {
        //只有与结果一致时，才能返回结果
        if (m_LevelTaskRe == LevelTaskRe.No_Init)
        {
            if ((Singleton<Battle>.Instance.m_gameResault == Battle.GameResault.Win)
                 || (Singleton<Battle>.Instance.m_gameResault == Battle.GameResault.Lose))
            {
                // Uses the hp from the last trigger, so an undecided status becomes Task_Complete
                // only if that reading was at or above the line.
                if (m_curProgress >= m_taskProgress)
                {
                    m_LevelTaskRe = LevelTaskRe.Task_Complete;
                }
            }
        }

        return (int)m_LevelTaskRe;
    }
}
