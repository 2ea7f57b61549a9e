/*
 * Counts kills of one monster type for a map task. Init reads the target count (iParam) and the
 * unit id to match (iUnitID) from the map task config. Each KillFixMonster trigger whose single
 * argument is a Monster with that id adds one, until the target is reached.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapTaskKillFixMonster : Task
{
    public int m_taskid;
    public int m_EnemyType;
    public LevelTaskRe m_LevelTaskRe;

    public override void Init()
    {
        m_taskid = Prop.Get<int>(TaskPropType.id);
        m_LevelTaskRe = LevelTaskRe.Task_Process;

        MapTaskCfgProp m_MTCfg = DataMgr.MapTaskCfgs.GetCfg(m_taskid);
        m_taskProgress = m_MTCfg.Get<int>(MapTaskCfgPropType.iParam); ;
        m_curProgress = 0;
        // m_EnemyType holds a unit id compared against UnitPropType.id of killed monsters.
        m_EnemyType = m_MTCfg.Get<int>(MapTaskCfgPropType.iUnitID);
    }

    public override void OnTriger(TaskTriger triger, System.Collections.Generic.List<object> args = null)
    {
        if (triger != TaskTriger.KillFixMonster)
        { return; }

        if (m_LevelTaskRe == LevelTaskRe.Task_Complete)
        { return; }

        //确保传递过来的指针是一个怪物，而且怪物类型是当前任务的类型
        if (args == null || args.Count != 1)
        { return; }
        Monster mon = args[0] as Monster;
        // A non-Monster argument or a monster with another id returns without counting, so with
        // m_EnemyType 12 a kill of unit id 13 leaves progress unchanged.
        if (mon == null || mon.Prop.Get<int>(UnitPropType.id) != m_EnemyType)
        { return; }

        //开始统计次数
        m_curProgress++;
        if (m_curProgress >= m_taskProgress)
        {
            m_LevelTaskRe = LevelTaskRe.Task_Complete;
        }

        return;
    }

    public override int GetCurLevelTaskRe()
    {
        return (int)m_LevelTaskRe;
    }
}
