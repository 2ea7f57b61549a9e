/*
 * Spawns a battle's enemies from its configuration rows. Each row becomes a SpawnData, queued on
 * its start path and sorted by wait time. Each frame the head of every queue whose time has passed
 * is created as a Monster at that path's start node. A later wave waits while bosses of the
 * current wave live; when they die, the rest of the wave is killed and spawning resumes. On Zen
 * maps the queues refill after emptying, with waves shifted and levels raised each round, and the
 * spawner also keeps a live enemy list and a 7 by 50 shield grid.
 */
using UnityEngine;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.CodeDom;

public class EnemySpawner : Singleton<EnemySpawner>
{
    [SerializeField]
    private int m_enemySpawn;

    [HideInInspector]
    public float m_enemySpawnTimer;

    [SerializeField]
    private int m_deadEnemy;

    public List<PathNode> m_startNode;

    public List<PathNode> m_endNode;

    [SerializeField]
    private int m_deadBoss;

    /// <summary>
    /// Value of m_enemySpawnTimer when the last enemy left a queue; the timer rewinds to it after a
    /// boss pause.
    /// </summary>
    private float m_lastSpawnTime;

    /// <summary>
    /// Bosses of the current wave still alive; while above zero, entries of later waves are held
    /// back.
    /// </summary>
    [SerializeField]
    private int m_curWaveBossNum;

    [SerializeField]
    private int m_allBossNum;

    /// <summary>
    /// One queue per start path, indexed like m_startNode, each sorted by wait time.
    /// </summary>
    private List<SpawnData>[] m_enemyToSpawnList;

    /// <summary>
    /// Boss count per wave number; every wave found in the queues has a key, even with zero bosses.
    /// </summary>
    private Dictionary<int, int> m_waveBossCountList;

    [SerializeField]
    private int m_curWave;

    [SerializeField]
    private int m_roundNumber;

    /// <summary>
    /// Highest raw wave number in the configuration; multiplied by the round number to offset waves
    /// in later rounds.
    /// </summary>
    private int m_roundMaxWave;

    /// <summary>
    /// Shield slots: 7 columns of 50 rows, true where a slot is taken.
    /// </summary>
    public List<List<bool>> m_kShieldBlockInfo = new List<List<bool>>();

    public int m_zenRndLvAdd;

    //当前波是否第一次出现BOSS
    private bool m_curWaveFirstBoss = true;

    //boss波敌人停止出现
    [SerializeField]
    private bool m_spawnEnamy = true;

    private List<Monster> m_liveEnemyList;

    private MapType m_curMapType;

    private int m_curMapID;

    private bool m_isBOSSLevel;

    private bool m_roundMaxWaveFlag = true;

    //关卡计算一次精英怪的数量
    private bool m_calcAllBossNum = true;

    private float m_ariseEnemyTime;

    /// <summary>
    /// Number of configuration rows, one per enemy to spawn in a round.
    /// </summary>
    public int MaxEnemy
    {
        get { return DataMgr.CurBattle.CfgProps.Count; }
    }

    public int EnemySpawn
    {
        get { return m_enemySpawn; }
    }

    public int EnemySpawnLeft
    {
        get { return GetEnemySpawnLeft(); }
    }

    public int DeadEnemy
    {
        get { return m_deadEnemy; }
        set { m_deadEnemy = value; }
    }

    public int DeadBoss
    {
        get { return m_deadBoss; }
        set { m_deadBoss = value; }
    }

    public int AllBossNum
    {
        get { return m_allBossNum; }
        set { m_allBossNum = value; }
    }

    public int CurWave
    {
        get { return m_curWave; }
        set { m_curWave = value; }
    }

    public int RoundNumber
    {
        get { return m_roundNumber; }
    }

    /// <summary>
    /// Offset added to every configured wave; e.g. 4 waves per round in round 2 gives 8.
    /// </summary>
    public int CurRoundWaveBase
    {
        get { return m_roundMaxWave * m_roundNumber; }
    }

    public int EnemyAllLeft
    {
        get { return GetEnemyAllLeft(); }
    }

    public List<Monster> LiveEnemyList
    {
        get { return m_liveEnemyList; }
    }

    public bool IsEnemyAllSpawn
    {
        get { return EnemySpawnLeft == 0; }
    }

    /// <summary>
    /// Countdown to the earliest enemy, whose time was found once in Init; it goes negative after
    /// that.
    /// </summary>
    public float AriseEnemyTime
    {
        get { return m_ariseEnemyTime - m_enemySpawnTimer; }
    }

    void Awake()
    {

        // The instance is set before Init because SpawnData reads EnemySpawner.Instance while the
        // queues are built.
        ms_instance = this;
        Init();
    }

    void Init()
    {
        m_curMapType = DataMgr.CurMapType;
        m_curMapID = DataMgr.CurMapID;
        m_liveEnemyList = new List<Monster>();

        MapCfgProp prop = DataMgr.MapCfgs.GetCfg(m_curMapID);
        m_zenRndLvAdd = prop.Get<int>(MapCfgPropType.iZenRndLvAdd);
        m_isBOSSLevel = prop.Get<int>(MapCfgPropType.iIsBOSS) == 1;



        // Order matters: start nodes size the queue array, and the maximum wave must be known
        // before SpawnData adds the round offset.
        InitStartNode();
        InitShieldBlock();
        InitRoundMaxWave();
        InitEnemySpawnList();
        GetSpawerEnemyTime();
    }

    private void GetSpawerEnemyTime()
    {
        //计算最早刷新敌人的时间
        float minTime = float.MaxValue;
        // Queues are sorted, so each head holds its path's earliest wait time; with all queues
        // empty the result stays float.MaxValue.
        for (int i = 0; i < m_enemyToSpawnList.Length; ++i)
        {
            if (m_enemyToSpawnList[i].Count == 0)
                continue;
            SpawnData item = m_enemyToSpawnList[i][0];
            if (item.m_waitTime < minTime)
                minTime = item.m_waitTime;
        }
        m_ariseEnemyTime = minTime;
    }

    void InitShieldBlock()
    {
        m_kShieldBlockInfo.Clear();
        for (int i = 0; i < 7; i++)
        {
            List<bool> blockState = new List<bool>();
            for (int j = 0; j < 50; j++)
            {
                blockState.Add(false);
            }
            m_kShieldBlockInfo.Add(blockState);
        }
    }

    void InitWaveBossNum()
    {
        m_waveBossCountList = new Dictionary<int, int>();
        for (int i = 0; i < m_enemyToSpawnList.Length; ++i)
        {
            if (m_enemyToSpawnList[i].Count == 0)
                continue;
            for (int j = 0; j < m_enemyToSpawnList[i].Count; ++j)
            {
                SpawnData item = m_enemyToSpawnList[i][j];
                // Adding every wave, bosses or not, lets SpawnEnemy look up any queued wave in the
                // dictionary.
                if (!m_waveBossCountList.ContainsKey(item.m_wave))
                {
                    m_waveBossCountList.Add(item.m_wave, 0);
                }

                UnitCfgProp unitProp = DataMgr.UnitCfgs.GetCfg(item.m_typeId);
                if (unitProp == null)
                    continue;

                UnitType type = unitProp.Get<UnitType>(UnitCfgPropType.iUnitType);
                if (type == UnitType.Boss)
                {
                    m_waveBossCountList[item.m_wave]++;
                }
            }
        }
    }

    public void InitEnemySpawnList()
    {
        m_enemySpawnTimer = 0;
        m_lastSpawnTime = 0;
        // Zen rounds rebuild from here, so the timer restarts at zero each round.
        m_enemyToSpawnList = new List<SpawnData>[m_startNode.Count];
        for (int i = 0; i < m_startNode.Count; ++i)
        {
            m_enemyToSpawnList[i] = new List<SpawnData>();
        }

        // Boss totals are summed only on the first build, so later Zen rounds don't add to
        // AllBossNum.
        bool firtCalc = m_calcAllBossNum;
        if (m_calcAllBossNum)
        {
            m_calcAllBossNum = false;
        }
        foreach (BattleCfgProp prop in DataMgr.CurBattle.CfgProps)
        {
            SpawnData data = new SpawnData(prop);
            // The 1-based path, already remapped by SpawnData, picks the queue, e.g. path 3 goes
            // to m_enemyToSpawnList[2].
            m_enemyToSpawnList[data.m_path-1].Add(data);

            if(firtCalc)
                AddAllBossNum(data);
        }

        for (int i = 0; i < m_enemyToSpawnList.Length; ++i)
        {
            m_enemyToSpawnList[i].Sort(SortEnemyList);
        }
        InitWaveBossNum();
    }

    private void InitRoundMaxWave()
    {
        foreach (BattleCfgProp prop in DataMgr.CurBattle.CfgProps)
        {
            // m_roundMaxWave starts at 0 and only grows, so it ends as the largest configured
            // wave.
            m_roundMaxWave = Mathf.Max(m_roundMaxWave, prop.Get<int>(BattleCfgPropType.iWave));
        }
    }

	void AddAllBossNum(SpawnData data)
	{
		// Boss totals are only kept on boss levels.
		if(!m_isBOSSLevel)
			return;
			
		UnitCfgProp unitProp = DataMgr.UnitCfgs.GetCfg(data.m_typeId);
		if(unitProp != null)
		{
			UnitType type = unitProp.Get<UnitType>(UnitCfgPropType.iUnitType);
			if(type == UnitType.Boss)
			{
				m_allBossNum++;
			}
		}
	}

    public void OccupyShieldBlock(int nColumn, int nRow)
    {
        // int.MaxValue marks no slot, so the call does nothing.
        if (nColumn == int.MaxValue || nRow == int.MaxValue)
            return;
        m_kShieldBlockInfo[nColumn][nRow] = true;
    }

    public void ReleaseShieldBlock(int nColumn, int nRow)
    {
        if (nColumn == int.MaxValue || nRow == int.MaxValue)
            return;
        m_kShieldBlockInfo[nColumn][nRow] = false;
    }


    /// <summary>
    /// Returns the lowest free row in the column through nRow; nRow is left unchanged when the
    /// column is full.
    /// </summary>
    public bool GetFreeShieldIndexInColumn(int nColumn, ref int nRow)
    {
        List<int> listFreeCol = new List<int>();
        for (int j = 0; j < 50; j++)
        {
            if (m_kShieldBlockInfo[nColumn][j] == false)
            {
                nRow = j;
                return true;
            }
        }
        return false;
    }

    public bool GetFreeShieldIndexs(ref int nColumn, ref int nRow)
    {
        List<int> listFreeCol = new List<int>();
        // Rows are scanned from 0, and the first row with any free column wins, with a random pick
        // among its free columns; e.g. if row 0 is full and columns 2 and 5 are free in row 1,
        // nRow becomes 1 and nColumn 2 or 5.
        for (int j = 0; j < 50; j++)
        {
            for (int i = 0; i < 7; i++)
            {
                if (m_kShieldBlockInfo[i][j] == false)
                {
                    listFreeCol.Add(i);
                }
            }
            if (listFreeCol.Count > 0)
            {
                nRow = j;
                nColumn = listFreeCol[UnityEngine.Random.Range(0, listFreeCol.Count)];
                return true;
            }
        }
        return false;
    }

	
    private int SortEnemyList(SpawnData data1, SpawnData data2)
    {
        return data1.m_waitTime.CompareTo(data2.m_waitTime);
    }
	
    private void InitStartNode()
    {
        m_startNode = new List<PathNode>();
        m_endNode = new List<PathNode>();
        Transform pathParent = GameObject.Find("BattleLine/Path").transform;
        // Reads PathNodes0, PathNodes1 and so on under BattleLine/Path, stopping at the first
        // missing node or PathNode, so list index i is path i.
        for (int i = 0; i < 20; ++i)
        {
            Transform node = pathParent.Find("PathNodes" + i + "/StartNode");
            if (node)
            {
                PathNode pathNode = node.GetComponent<PathNode>();
                if (pathNode)
                {
                    m_startNode.Add(pathNode);
                    continue;
                }
            }

            break;
        }

        for (int i = 0; i < 20; ++i)
        {
            Transform node = pathParent.Find("PathNodes" + i + "/EndNode");
            if (node)
            {
                PathNode pathNode = node.GetComponent<PathNode>();
                if (pathNode)
                {
                    m_endNode.Add(pathNode);
                    continue;
                }
            }

            break;
        }
    }

    void Update()
    {
        if (!Battle.Instance)
        {
            return;
        }

        if (Battle.Instance.m_gameState != Battle.GameState.Running)
        {
            return;
        }

        if (Battle.Instance.StopSoldier)
        {
            return;
        }

        // While m_spawnEnamy is false, spawning is paused for a boss wave and the timer stands
        // still.
        if (m_spawnEnamy)
        {
            m_enemySpawnTimer += Time.deltaTime;
            // On Zen maps SpawnEnemy runs even with all queues empty.
            if (!IsEnemyAllSpawn || m_curMapType == MapType.Zen)
            {
                SpawnEnemy();
            }
        }
        else if (m_curWaveBossNum <= 0)
        {
            // Rewinds the timer to the last spawn so the pause doesn't count toward pending wait
            // times.
            m_enemySpawnTimer = m_lastSpawnTime;
            m_spawnEnamy = true;
        }
    }

    int GetEnemySpawnLeft()
    {
        int count = 0;
        foreach (List<SpawnData> data in m_enemyToSpawnList)
        {
            count += data.Count;
        }
        return count;
    }

    int GetEnemyAllLeft()
    {
        int count = GetEnemySpawnLeft();
        count += m_liveEnemyList.Count;
        return count;
    }

    void SpawnEnemy()
    {
        // Only the head of each queue is checked, so at most one enemy per path leaves per frame.
        for (int i = 0; i < m_enemyToSpawnList.Length; ++i)
        {
            if (m_enemyToSpawnList[i].Count == 0)
                continue;

            SpawnData data = m_enemyToSpawnList[i][0];

            if (m_enemySpawnTimer > data.m_waitTime)
            {
                // The due entry belongs to a later wave while bosses of the current wave live:
                // spawning pauses, but the loop still checks the other paths this frame.
                if(data.m_wave > m_curWave && m_curWaveBossNum > 0)
				{
                    m_spawnEnamy = false;
                    continue;
				}
				
                // Reaching the round's last wave calls OnRoundMaxWave once; the flag is not set
                // back to true.
                if (m_roundMaxWave == data.m_wave && m_roundMaxWaveFlag)
                {
                    m_roundMaxWaveFlag = false;
                    OnRoundMaxWave();
                }
                if (m_startNode[i])
                {
                    // The wave only moves forward; a new wave loads its boss count and rearms the
                    // first-boss music cue.
                    if (m_curWave != data.m_wave && m_curWave < data.m_wave)
                    {
                        m_curWave = data.m_wave;
                        m_curWaveBossNum = m_waveBossCountList[data.m_wave];
                        m_curWaveFirstBoss = true;
                    }

                    // Level grows with each Zen round, e.g. configured level 3 in round 2 with an
                    // add of 5 gives 13.
                    var unitType = new EquipedUnit(0, data.m_typeId, data.m_level + m_roundNumber * m_zenRndLvAdd, data.m_wave, data.m_flag);
                    Monster mon = Monster.CreateMonster(unitType);
                    if (mon)
                    {
                        mon.CurWave = data.m_wave;
                        mon.SpanwerToBattle(m_startNode[i].transform.position, i, (AI_MOVE_TYPE)data.m_Ai, false, null);
                        OnMonsterBorn(mon);
                    }
                    else
                    {
                        // A monster that can't be created is counted as dead and leaves one coin
                        // at the spawner.
                        Debug.Log("CreateMonster Error! : UnitID[" + XUtil.IDIntToStr(unitType.unitTypeId) + "]");
                        m_deadEnemy++;
                        Coin.CreateCoin(transform.position, 1);
                    }

                    //记下上一个敌人出现的时间
                    m_lastSpawnTime = m_enemySpawnTimer;
                }
                // The entry is removed and counted as spawned even when its start node is missing.
                m_enemyToSpawnList[i].RemoveAt(0);
                m_enemySpawn++;

                // On Zen maps the last spawn starts a new round: the round number rises and the
                // queues are rebuilt with offset waves and higher levels.
                if (m_curMapType == MapType.Zen && IsEnemyAllSpawn)
                {
                    m_roundNumber++;
                    InitEnemySpawnList();
                }
            }

        }
    }

    void OnMonsterBorn(Monster mon)
    {
        if (mon && mon.UnitCfg.Get<UnitType>(UnitCfgPropType.iUnitType) == UnitType.Boss)
        {
            if (DataMgr.CurMapType == MapType.Zen && BattleUI.Instance != null)
            {
                BattleUI.Instance.ShowBossComingUI();
            }

            AudioSystem.PlayMusic("boss_arise", 0f, false, SoundType.SFX,
                    PreSoundStateChange.STATECHANGE_STOP);

            // Only the first boss of the current wave switches the background music to the looping
            // boss track.
            if (m_curWave == mon.CurWave && m_curWaveFirstBoss)
            {
                m_curWaveFirstBoss = false;
                AudioSystem.PlayMusic("Bosschuchang", 0f, true, SoundType.BGM,
                        PreSoundStateChange.STATECHANGE_STOP);
            }
        }
    }

    public void OnMonsterDead(Monster mon)
    {
        if (mon && mon.UnitCfg.Get<UnitType>(UnitCfgPropType.iUnitType) == UnitType.Boss)
        {
            EnemySpawner.Instance.DeadBoss++;
            EnemySpawner.Instance.AllBossNum--;

            // A boss from another wave lowers the totals but not the current wave's count.
            if (m_curWave == mon.CurWave)
            {
                m_curWaveBossNum--;

                //当前波的Boss全部死亡
                if (m_curWaveBossNum <= 0)
                {
                    // When the wave's last boss falls, each remaining live enemy is killed
                    // immediately, with the map music played again in the loop.
                    foreach (Monster item in EnemySpawner.Instance.LiveEnemyList)
                    {
                        AudioSystem.PlayMusic(Battle.Instance.MapMusic, 0.3f, true, SoundType.BGM,
                            PreSoundStateChange.STATECHANGE_STOP);

                        item.KillMonsterImmediately();
                    }
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "spawner.tif");
    }

    void LateUpdate()
    {
        // Walks backward so RemoveAt doesn't shift entries still to be checked; destroyed monsters
        // and those flagged for removal are dropped.
        for (int i = m_liveEnemyList.Count - 1; i >= 0; i--)
        {
            Monster item = m_liveEnemyList[i];
            if (!item || item.RemoveFlag)
            {
                m_liveEnemyList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Empties every queue and deals 999999 damage from the tower to each live enemy.
    /// </summary>
    public void TestForPassLevel()
    {
        //刷怪列表清空
        for (int i = 0; i < m_enemyToSpawnList.Length; ++i)
        {
            m_enemyToSpawnList[i].Clear();
        }

        //当前怪物全部死亡
        for (int i = 0; i < m_liveEnemyList.Count; ++i)
        {
            Monster item = m_liveEnemyList[i];
            item.SetDamage(Battle.Instance.m_tower, 999999f, 0);
        }
    }

    public void OnRoundMaxWave()
    {
    }

    public class SpawnData
    {
        public float m_waitTime;

        public int m_path = 1;

        public int m_typeId = 1;

        public int m_level = 1;

        public int m_wave;

        public int m_flag;

        public int m_Ai = 1;

        public SpawnData(BattleCfgProp prop)
        {
            m_typeId = prop.Get<int>(BattleCfgPropType.iMonsterID);
            m_path = prop.Get<int>(BattleCfgPropType.iPath);
			// Turns the configured path into the one used, e.g. configured path 8 reads PathMap[7]
			// = 15.
			m_path = PathMap[m_path-1];
            m_level = prop.Get<int>(BattleCfgPropType.iLevel);
            // Wait time is configured in milliseconds, e.g. 2500 becomes 2.5 s after the round
            // starts.
            m_waitTime = prop.Get<int>(BattleCfgPropType.iWaitTime) / 1000.0f;
            // Needs EnemySpawner.Instance already set.
            m_wave = prop.Get<int>(BattleCfgPropType.iWave) + EnemySpawner.Instance.CurRoundWaveBase;
            m_flag = prop.Get<int>(BattleCfgPropType.iIcon);
            m_Ai = prop.Get<int>(BattleCfgPropType.iAi);
        }

        //临时路径权宜方案
        static public int[] PathMap = {1,2,3,4,5,6,7,15,13,11,9,14,12,10,8};
    }
}

/// <summary>
/// Fades an object by scaling the alpha of each _TintColor material on its renderers, then destroys
/// the object.
/// </summary>
public class FadeOut : MonoBehaviour
{
    private List<Material> m_materialList = new List<Material>();

    [HideInInspector]
    public float m_alphaDecreaseSpeed = 0.1f;

    private float m_alpha = 1.0f;

    private float m_startAlpha = 1.0f;

    void Awake()
    {
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer render in renderers)
        {
            if (m_materialList.Contains(render.material))
                continue;

            if (render.material.HasProperty("_TintColor"))
            {
                // m_startAlpha ends as the alpha of the last such material found, and every
                // material fades from that one value.
                m_startAlpha = render.material.GetColor("_TintColor").a;
            }

            m_materialList.Add(render.material);
        }
    }
    public void Init(float decreaseSpeed)
    {

        m_alphaDecreaseSpeed = decreaseSpeed;
    }

    void Update()
    {
        // The drop is per frame, not per second: at 0.1 the object lasts about ten frames.
        m_alpha -= m_alphaDecreaseSpeed;
        foreach (Material mat in m_materialList)
        {
            if (mat.HasProperty("_TintColor"))
            {
                Color color = mat.GetColor("_TintColor");
                color.a = m_startAlpha * m_alpha;
                mat.SetColor("_TintColor", color);
            }
        }
        if (m_alpha <= 0)
        {
            Destroy(gameObject);
        }
    }
}


/// <summary>
/// Tells a missile found on the entering collider or its parents that it hit the floor.
/// </summary>
public class FloorCollider : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        Missile missile = other.gameObject.GetComponentInParent<Missile>();
        if (missile)
        {
            missile.OnHitFloor();
        }
    }
}

/// <summary>
/// Tells a missile entering this trigger that it hit this fort, passing the missile's position.
/// </summary>
public class FortCollider:MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		Missile missile = other.gameObject.GetComponentInParent<Missile>();
		if(missile)
		{
			missile.OnHitFort(gameObject,missile.transform.position);
		}
	}
}
