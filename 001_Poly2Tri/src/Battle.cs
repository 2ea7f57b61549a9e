/*
 * Runs one battle scene as a singleton. Awake reads the current map from DataMgr and sets up
 * battle HP, the damage polygon, and the Effects, Missiles and Monsters containers. Start then
 * applies the background and adds an EnemySpawner. Update creates the hero and tower lazily, moves
 * the state from Init to Running, ends the battle on zero HP or when the spawner's counts run out,
 * and refreshes per-wave monster progress. Hits on the player flow from BeDamage into
 * SetBattleDamage, which honours the two invulnerability guards that OnRelive sets. GamePause and
 * GameUnpause share a bit mask so several pause reasons can overlap, and LoadResourceAsync is a
 * static coroutine that preloads assets and reports progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class Battle : Singleton<Battle> {
	
	#region 内部类型定义
	public enum GameResault
	{
		NoEnd = 0,
		Win,
		Lose,
		BeforeLose,			//可能会输，主要是鱼的问题
		BeforeWin			//可能会赢，主要是鱼的问题
	}

	public enum GameState
	{
		Init = 0,
		Running,
		HeroSkillPause,
		End,
		HeroDead,
		Return,
		Prepare,
	}
	#endregion
	
	#region 内部变量定义
	/// <summary>
	/// Also the delay given to Invoke in OnRelive, so the countdown and SelfNoDamage both start
	/// with this length.
	/// </summary>
	public const float NoDamageTimeAfterResume = 5f;//复活后无敌时间

	/// <summary>
	/// Keyed by the monster's wave prop, with one entry per wave, and rebuilt on each Running frame
	/// by UpdateMonsterPos.
	/// </summary>
	private Dictionary<int, float> m_monsterPos;		// 怪物的位置,monsterPos的值代表了怪的[0, 1]位置,比如0.0f表示最前方的怪物,1.0f表示出生点
	private MouseEventType m_mouseEventType;
	#endregion
	
	#region 属性访问器
	public BattleProp Prop { get { return m_prop; } }
	public Dictionary<int, float> MonsterPos { get { return m_monsterPos;} }
	public MouseEventType MouseEvent {get {return m_mouseEventType;}set {m_mouseEventType = value;}}
	#endregion

	#region 其它参数
	public bool m_debug;
	public ArrayList m_PathNodes;
	[HideInInspector]
	public GameState m_gameState = GameState.Init;
	[HideInInspector]
	public GameResault m_gameResault = GameResault.NoEnd;
	[HideInInspector]
	public Hero m_hero;
    [HideInInspector]
    public Tower m_tower;
	#endregion
	
	#region 私有变量定义
	private GameObject m_terrain;
	private int m_battleMoney;
	private int m_mulHitNum;
	private int m_maxMulHitNum;
	[HideInInspector]
	public int m_score;
	public MapCfgProp m_mapCfgProp;
    public Color m_rimColor;
    [HideInInspector]
	public GameObject m_environment;

	private float m_envLeftTime;            // 当前环境效果的剩余显示时间
	[HideInInspector]
	public float m_envDuration = 20f;		// 环境效果的持续总时间
	
	private int m_reliveCountPerBattle;	// 每场战斗可复活次数
	
	private int m_screenSleepTimeout;
	
	// 停怪
	private bool m_stopSoldier = false;
	private bool m_createEffect;
	private float m_noDamageTime = 0f;
	private bool m_selfNoDamage = false;
	
	private string m_mapMusic;
	
	/// <summary>
	/// Bit mask of active GamePauseType reasons, one bit per type (type &amp; 31); time runs only
	/// while it is zero.
	/// </summary>
	private int m_gamePauseFlag = 0;
	/// <summary>
	/// XZ vertices of the damage polygon filled by InitDamageZone and tested by IsInDamageZone.
	/// </summary>
	private List<Vector2> m_damageZone;
	#endregion
	
	#region 保存对象内部状态方便使用
	private Transform m_effects;
	private Transform m_missiles;
	private Transform m_monsters;
	private BattleProp m_prop = new BattleProp();
	/// <summary>
	/// Both are passed to ShakeCamera with a fixed 0.3 duration on each accepted hit when camera
	/// shake is enabled.
	/// </summary>
	public float m_shakeStrength = 2.0f;
	public int m_shakeFrequence = 4;
	private Transform m_heroOrgPos;
	#endregion
	
	private MapType m_curMapType;    // 地图类型
	private int m_curMapID;			 // 地图ID
	private bool m_isBOSSLevel = false;	// boss战
	#region 属性访问器

	public GameObject Terrain{ get { return m_terrain; } }
	public int BattleMoney
	{
		get{return m_battleMoney;}
		set { m_battleMoney = value; }
	}
	public int MultiHitNum
	{
		get{ return m_mulHitNum; }
		// The previous count is promoted before the new value is stored: with count 7 and max 5,
		// setting 0 makes the max 7.
		set
		{
			if(m_mulHitNum > m_maxMulHitNum)
				m_maxMulHitNum = m_mulHitNum;
			
			m_mulHitNum = value;
		}
	}
	public int MaxMultiHitNum
	{
		get{return m_maxMulHitNum;}
	}
	public int ReliveCount
	{
		get{return m_reliveCountPerBattle;}
		set{ m_reliveCountPerBattle = value; }
	}
	public bool StopSoldier
	{
		get{ return m_stopSoldier; }
		set{ m_stopSoldier = value; }
	}
	public bool CreateEffect
	{
		get{ return m_createEffect; }
		set{ m_createEffect = value; }
	}
	/// <summary>
	/// True while the countdown is at or above zero, and Update lowers it only on Running frames,
	/// so from its start value of 0 it reads true until the first Running frame. Setting false does
	/// nothing, and setting true restarts the five-second window.
	/// </summary>
	public bool IsNoDamageAfterResume 
	{
		get
		{
			return m_noDamageTime >= 0;
		}
		set
		{
			if (value)
			{
				m_noDamageTime = NoDamageTimeAfterResume;
			}
		}
	}
	public bool SelfNoDamage
	{
		get{ return m_selfNoDamage; }
		set{ m_selfNoDamage = value; }
	}
	public string MapMusic
	{
		get{return m_mapMusic;}
	}

	public bool IsBOSSLevel
	{
		get{return m_isBOSSLevel;}
	}
	#endregion

	
	// Use this for initialization
	void Awake()
	{
		// 从非战斗场景直接跳进来的情况下，回到开始场景
		if (null == DataMgr.Instance)
		{
			// Without DataMgr none of the map data below exists, so the scene falls back to Start
			// and returns before ms_instance is set.
			UnityEngine.Application.LoadLevel("Start");
			return;
		}

		// Set before Start and Update run, so they and the static helpers going through
		// Battle.Instance see this object.
		ms_instance = this;
		m_curMapType = DataMgr.CurMapType;
		if (MapType.Level == m_curMapType)
		{
			m_mapMusic = "guanqia";
		}
		else
			m_mapMusic = "wujin";
		m_curMapID = DataMgr.CurMapID;
		m_mapCfgProp = DataMgr.MapCfgs.GetCfg(m_curMapID);
		// Boss maps end in Update on AllBossNum instead of EnemyAllLeft.
		m_isBOSSLevel = m_mapCfgProp.Get<int>(MapCfgPropType.iIsBOSS) == 1;
		//怪物位置列表
		m_monsterPos = new Dictionary<int, float>();
		
		m_battleMoney = 0;
		m_score = 0;
		
		m_envLeftTime = 0;

		// Three relives per battle; in this class the count is only stored and exposed through
		// ReliveCount.
		m_reliveCountPerBattle = 3;
		
		m_mouseEventType = MouseEventType.none;

		// Saved so OnDestroy can put the device sleep setting back after the battle.
		m_screenSleepTimeout = Screen.sleepTimeout;
        Screen.sleepTimeout = 0;
		ScreenScale.Instance.ChangeAllCamera();

        // Must run before anything calls IsInDamageZone.
        InitDamageZone();

		// These lookups need objects named Effects, Missiles, Monsters and UnitPosition/HeroOrgPos
		// in the scene; a missing one throws on .transform.
		m_effects = GameObject.Find("Effects").transform;
		m_missiles = GameObject.Find("Missiles").transform;
		m_monsters = GameObject.Find("Monsters").transform;

        m_heroOrgPos = GameObject.Find("UnitPosition/HeroOrgPos").transform;

		// HP comes from the player's hero item and its config, not from the Hero unit, which
		// Update creates later.
		InitBattleHp();
		InitMainTowerLevel();
	}
    void InitDamageZone()
    {
        Transform unitPostion = GameObject.Find("UnitPosition").transform;

        m_damageZone = new List<Vector2>();
        // Expects children Damage/Pos1 to Pos10, whose order is the polygon's vertex order; y is
        // dropped so the test works on the ground plane.
        for (int i = 1; i <= 10; i++)
        {
            Vector3 pos = unitPostion.Find("Damage/Pos" + i).transform.position;
            m_damageZone.Add(new Vector2(pos.x, pos.z));
        }
    }
    public static bool IsInDamageZone(Vector3 pos)
    {
        // Static, but it reads the instance's polygon, so it needs a live Battle whose Awake has
        // run.
        return XUtil.IsInPolygon(Battle.Instance.m_damageZone, new Vector2(pos.x, pos.z));
    }

	void Start()
	{
        Init();
        // The spawner sits on this same object, and Update reads its counts through
        // Singleton<EnemySpawner>.Instance.
        this.gameObject.AddComponent<EnemySpawner>();
	}
	
	public void Init()
	{
        string bgText = m_mapCfgProp.Get<string>(MapCfgPropType.sBattleBG);
        Texture BG = ResourceCache.LoadAtResource<Texture>("Texture/" + bgText, CacheType.Generic);

        // Falls back to Texture/MA01 when the configured background cannot be loaded.
        if (null == BG)
            BG = ResourceCache.LoadAtResource<Texture>("Texture/MA01", CacheType.Generic);

        m_terrain = GameObject.FindWithTag("terrain");
		if (m_terrain)
		{
			MeshRenderer renderer = m_terrain.GetComponent<MeshRenderer>();
			
			// renderer.material gives this renderer its own material instance, so the shared asset
			// keeps its texture.
			Material material = renderer.material;
			material.SetTexture("_MainTex", BG);
		}
	}

    void InitTower()
    {
        if (m_tower == null)
        {
            EquipedUnit towerUnit = DataMgr.PlayerSelf.MyTower;
            // An itemTypeId of 0 skips creation, and m_tower then stays null, which also makes
            // UpdateMonsterPos return at once.
            if (towerUnit.itemTypeId != 0)
            {
                m_tower = Tower.CreateTower(towerUnit);
                if (m_tower)
                {
                    m_tower.PlayUnitAnimation("attack_coming", WrapMode.Once, false);
                }
            }
        }
    }
	void InitHero()
	{
		// 创建玩家主角
		if(null == m_hero){
			
			EquipedUnit towerUnit = DataMgr.PlayerSelf.MyHero;
			// Same rule for the hero. While m_hero stays null, Update retries the hero, the tower
			// and InitMapTaskList every frame.
			if(towerUnit.itemTypeId != 0)
			{
				m_hero = Hero.CreateHero(towerUnit);
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Nothing runs until SceneMgr reports loading done, not even the weather.
		if(!SceneMgr.IsLoadingDone)
		{
			return;
		}


		// Runs before the state check, so the weather keeps cycling in End and HeroDead too.
		ChangeWeather();

		if(null == m_hero){
			InitHero();
            InitTower();

            if (MapType.Level == m_curMapType) {
				Task.InitMapTaskList(m_curMapID);
			}
		}
		
		// Init becomes Running on the first loaded frame, so the state check below passes at once.
		if (GameState.Init == Battle.Instance.m_gameState)
			Battle.Instance.m_gameState = GameState.Running;

		if (MapType.Level == m_curMapType) {
			TaskTriggerMgr.TriggerScoreTo();
			TaskTriggerMgr.TriggerLifeBelow();
		}
		
		// Only Running frames go on. HeroDead, End and HeroSkillPause skip the end checks, the
		// no-damage countdown and the monster positions.
		if (GameState.Running != Battle.Instance.m_gameState)
		{
			return ;
		}
		
		// 血量小于等于0
		if (GetCurHp() <= 0)
		{
			// Leaving HeroDead is done by OnRelive, which restores full HP and Running.
			m_gameState = GameState.HeroDead;
			return;
		}
		
		if (MapType.Level == m_curMapType) {
			// 全部怪出完，场上怪死完，战斗结束
			if (m_isBOSSLevel && Singleton<EnemySpawner>.Instance.AllBossNum <= 0
				|| !m_isBOSSLevel && Singleton<EnemySpawner>.Instance.EnemyAllLeft <= 0 ) {
				// On a boss level, the monsters still alive are killed once the bosses are gone.
				if (m_isBOSSLevel) {
					foreach(Monster m in Singleton<EnemySpawner>.Instance.LiveEnemyList){
						m.OnDead(true, true, true, true, true);
					}
				} 
				Debug.Log ("死亡个数为" + Singleton<EnemySpawner>.Instance.DeadEnemy);
				
				// Once End is set, later Update calls stop at the Running check.
				m_gameState = GameState.End;
				
								// 结算时胜利或失败还需要重新计算
								//判断是否全死亡
								TaskTriggerMgr.TriggerLifeBelow();
								// Starts as BeforeLose and becomes BeforeWin only with HP left;
								// Win and Lose are not assigned anywhere in this class.
								m_gameResault = GameResault.BeforeLose;
								
								//最后判断赢和输
								if (GetCurHp() > 0)
								{
										m_gameResault = GameResault.BeforeWin;
										TaskTriggerMgr.TriggerPassLevel();
					
								}
				return;
			}
		}
		// Counts the post-relive window down, so IsNoDamageAfterResume turns false only after five
		// seconds of Running frames.
		m_noDamageTime -= Time.deltaTime;
		UpdateMonsterPos();
	}


	/// <summary>
	/// Every hit on the player's side lands on the hero through this static entry; the result is
	/// false when the hit was blocked.
	/// </summary>
	public static bool BeDamage(Unit attacker, float damage, int flag = 0)
	{
		return Battle.Instance.SetDamage(attacker, damage, flag);
	}
	
	protected bool SetDamage(Unit attacker, float damage, int flag = 0)
	{
		//在设置伤害之前先判断是否攻击到了城堡
		return SetBattleDamage(m_hero, attacker, damage, flag);
	}
	public bool SetBattleDamage(Unit beAttacker, Unit attacker, float damage, int flag = 0)
	{
		// NodamageEnd clears SelfNoDamage and Update runs out the timer, so both must lapse before
		// damage lands.
		if (Battle.Instance.SelfNoDamage)
			return false;
		
		if (Battle.Instance.IsNoDamageAfterResume)
			return false;
		float oldHp = GetCurHp();

		// OnBeDamage may change damage through ref and can veto the hit; the shake and flash below
		// happen only for accepted hits.
		if (!beAttacker.OnBeDamage(attacker, ref damage, flag)) {
			return false;
		}

		// 在这里统一做震屏效果.
		if (XHeroGameConfig.Instance.IsCameraShake)
		{
			XUtil.ShakeCamera(0.3f, m_shakeFrequence, m_shakeStrength);
		}

		// The flash and combo reset need HP to have really fallen, e.g. from 100 to 90. A hit
		// reduced to 0 damage still shakes the camera but keeps the combo.
		if (damage > 0 && oldHp > GetCurHp() && null != BattleUI.Instance)
		{
			BattleUI.Instance.ShowBloodFrame();	// 显示一个闪屏
			
			// 要求英雄死掉不致命的应该使用另外可计数的变量记录
			m_mulHitNum = 0;
		}
		return true;
	}
	
	public void AddScore(int score)
	{
		m_score += score;
	}
	
	// BuildPath is called once
	[ContextMenu("BuildPath")]
	void BuildPath()
	{
		// Collects every PathNode tagged pathnode for the debug gizmos, in the order
		// FindGameObjectsWithTag returns them.
		m_PathNodes = new ArrayList();
		GameObject[] eNs = GameObject.FindGameObjectsWithTag("pathnode");
		for (int i = 0; i < eNs.Length; i++)
		{
			PathNode pNode = eNs[i].GetComponent<PathNode>();
			m_PathNodes.Add(pNode);
		}
	}

	/// <summary>
	/// Works in three steps. It queues unit caches for the hero, for owned unlocked towers and for
	/// each distinct battle monster. It then waits while reporting progress, and finally loads the
	/// background and effects before setting isDone.
	/// </summary>
	public static IEnumerator LoadResourceAsync(AsyncOperationEx asyn)
	{
        asyn.progress = 0;
        asyn.isDone = false;

        ResourceCache.LoadUnitCache(DataMgr.PlayerSelf.MyHero.unitTypeId);

        // Towers load at the main tower level, the same value InitMainTowerLevel later stores in
        // the battle props.
        int maintTowerLevel = DataMgr.PlayerSelf.GetMainTowerLevel();
        foreach(var pair in DataMgr.UnlockCfgs.CfgProps)
        {
            int itemid = pair.Key;
            ItemCfgProp itemCfgProp = DataMgr.ItemCfgs.GetCfg(itemid);
            if(itemCfgProp!=null && itemCfgProp.Get<ItemType>(ItemCfgPropType.iItemType) == ItemType.Tower)
            {
                int guid = Player.GetFirstItemByTypeID(itemid);
                // A guid of 0 skips the tower, so nothing loads for towers the player does not
                // hold.
                if (guid != 0)
                {
                    EquipedUnit unitInfo = Player.GetEquipedUnit(guid, itemid);
                    if (unitInfo.unitTypeId != 0)
                    {
                        ResourceCache.LoadUnitCache(unitInfo.unitTypeId, maintTowerLevel);
                    }
                }
            }

        }

		//和整数配置相关
		List<int>unitTypeIdList = new List<int> ();
		foreach(BattleCfgProp prop in DataMgr.CurBattle.CfgProps)
		{
			unitTypeIdList.Add(prop.Get<int>(BattleCfgPropType.iMonsterID));
		}
		int idx = 0;
		Dictionary<int ,int >noDup = new Dictionary<int ,int>();
        foreach (int typeId in unitTypeIdList)
        {
            idx++;

            // Monster id 0 and repeated ids are skipped, so each type loads once even when many
            // config rows use it.
            if (typeId == 0 || noDup.ContainsKey(typeId))
                continue;
            noDup.Add(typeId, typeId);
            ResourceCache.LoadUnitCache(typeId);
        }
        // If nothing was queued the wait loop is skipped, and progress stays 0 until the final 1.
        int all = Singleton<ResourceCache>.Instance.LoadWaitCount;
        if (all > 0)
        {
            while (Singleton<ResourceCache>.Instance.LoadWaitCount > 0)
            {
                // Progress covers only this wait: with 8 queued loads and 2 left it is (8 - 2) / 8
                // = 0.75.
                asyn.progress = ((float)(all - Singleton<ResourceCache>.Instance.LoadWaitCount) / (float)(all));
                yield return null;
            }
        }
		MapCfgProp prop2=DataMgr.MapCfgs.GetCfg (DataMgr.CurMapID);
		ResourceCache.LoadAtResource<Texture> ("Texture/" + prop2.Get<string> (MapCfgPropType.sBattleBG),CacheType.Generic);
		// Progress is not updated for these loads; it goes straight to 1 after the last one.
		ResourceCache.LoadEffect("Bullet_bag01", string.Empty);
		ResourceCache.LoadEffect("jinnang_drop", string.Empty);			// 宝箱掉出
		ResourceCache.LoadEffect("Gold_drop", string.Empty);			// 小怪掉落的金币
		ResourceCache.LoadEffect("Bullet_lvup01", string.Empty);
		ResourceCache.LoadEffect("NPC_dying", string.Empty);
		ResourceCache.LoadEffect("FruitCut", string.Empty);				// 切碎特效
		ResourceCache.LoadEffect("Gold_missile", string.Empty);				// 铜币特效
		ResourceCache.LoadEffect("blueball01", string.Empty);				// 城堡特效
		ResourceCache.LoadEffect("UB33_self", string.Empty);				// 城堡特效
		ResourceCache.LoadEffect("lvup_self", string.Empty);				// 城堡特效
		ResourceCache.LoadEffect("lvup_self_big", string.Empty);				// 城堡特效
		
		for(int index=1;index<=4;++index)
		{
			// Loads Common_buff01 to Common_buff04.
			ResourceCache.LoadEffect("Common_buff0"+index.ToString(), string.Empty);		// BUFF状态
		}
        asyn.progress = 1;
        asyn.isDone = true;
	}

	//-----------------------------------------------------
	//画线工具
	void OnDrawGizmos()
	{
		//画出地面上的分割线
		GameObject church = GameObject.Find("UnitPosition/HeroOrgPos");
		if(church){
			
			Gizmos.color = Color.cyan;
			
			// The ruler starts 5 units left of HeroOrgPos at height 1 and runs 36 units along +z.
			Vector3 church_pos =church.transform.position;
			church_pos.y = 1f;
			church_pos.x -= 5;
			
			int zLength = 36;
			Gizmos.DrawLine(church_pos, church_pos + new Vector3(0,0,1)*zLength);
			
			for(int i=0; i<zLength; i++)
			{
				Vector3 pos = church_pos + new Vector3(0,0,1)*i;
				// Each unit gets a 1-tall cyan tick and every 5th a 2-tall one. Every 10th is
				// drawn red instead, with a sphere and a 10-unit line along +x.
				if(i%5 == 0)
				{
					Gizmos.color = Color.cyan;
					if(i%10 == 0)
					{
						Gizmos.color = Color.red;
						
						Gizmos.DrawSphere(pos, 0.3f);
						Gizmos.DrawLine(pos, pos + new Vector3(10,0,0));
					}
					Gizmos.DrawLine(pos, pos + new Vector3(0,2,0));
				}
				else{
					Gizmos.color = Color.cyan;
					Gizmos.DrawLine(pos, pos + new Vector3(0,1,0));
				}
			}
		}
		
		//画路径
		if (!m_debug)
			return;
		
		// Paths draw only with m_debug on and after BuildPath has filled m_PathNodes.
		if (null == m_PathNodes)
			return;
		
		Gizmos.color = Color.blue;
		foreach (PathNode node in m_PathNodes)
		{

			if (null != node.m_next)
				Gizmos.DrawLine (node.transform.position, node.m_next.transform.position);

		}
	}
	
	/// <summary>
	/// 天气获得并显示
	/// </summary>
	private void ChangeWeather()
	{
		// m_envLeftTime starts at 0, so the first loaded frame picks a weather. After that one is
		// picked every m_envDuration seconds of scaled time.
		m_envLeftTime -= Time.deltaTime;
		if(m_envLeftTime <= 0)
		{
			// Integer Range excludes the max, giving 0 to count - 1. The cast lands on WeatherType
			// values only while they run from 0 without gaps, and the same weather can be picked
			// again.
			int type = UnityEngine.Random.Range(0, Enum.GetValues(typeof(WeatherType)).Length);
			Singleton<Environment>.Instance.ChangeWeather((WeatherType)type);
			m_envLeftTime = m_envDuration;
		}
	}
	
	public void PlayHeroAudio()
	{
		if (m_hero)
		{
			 AudioSystem.PlayMusic(m_hero.GetBeAttackedAudio(), 0, false, SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy ();
		Screen.sleepTimeout = m_screenSleepTimeout;
	}
	
	// 东西干脆直接放进玩家账户，降低复杂性
	public void OnPickCoin(int money)
	{
		this.BattleMoney += money;
	}
	
	private void UpdateMonsterPos()
	{
        // Without a tower the dictionary is left as it was, keeping whatever it last held.
        if (m_tower == null)
        {
            return;
        }
		m_monsterPos.Clear();

        foreach (Monster e in Singleton<EnemySpawner>.Instance.LiveEnemyList)
        {
			// Monsters with wave 0 are ignored, and for other waves only the first monster in
			// LiveEnemyList order is measured.
			int type = e.Prop.Get<int>(UnitPropType.wave);
			if(type == 0)
				continue;
			
			float monsterPos;
			if(m_monsterPos.TryGetValue(type, out monsterPos))
			{
				continue;
			}
			
			Vector3 one = e.transform.localPosition;

            // Measures distance along local z from z = -3: z = 7 gives 10, stored as 10 / 25 =
            // 0.4. Anything past 24 is dropped, so stored values stay within 0 to 0.96.
            monsterPos = Mathf.Abs(-3f - one.z);
			
			if(monsterPos > 24f)
				continue;
			
            monsterPos = monsterPos / 25f;
			m_monsterPos.Add(type, monsterPos);
		}
	}
	
	public void OnHeroSkillPause(bool incHero = false)
	{
        // HeroSkillPause makes GetGameDeltaTime return 0 and Update skip its Running-only work,
        // while Time.timeScale is left alone.
        Battle.Instance.m_gameState = GameState.HeroSkillPause;
		
		// Only direct children of Monsters that have a legacy Animation are frozen, and incHero
		// also needs m_hero to exist.
		for(int i=0; i<m_monsters.childCount; i++)
		{
			Transform child = m_monsters.GetChild(i);
			if(child && child.animation)
				child.animation.enabled = false;
		}
		
		if(incHero && m_hero.animation)
			m_hero.animation.enabled = false;
	}
	
	public void OnHeroSkillResume(bool incHero = false)
	{
        Battle.Instance.m_gameState = GameState.Running;
		for(int i=0; i<m_monsters.childCount; i++)
		{
			Transform child = m_monsters.GetChild(i);
			if(child && child.animation)
				child.animation.enabled = true;
		}
		
		if(incHero && m_hero.animation)
			m_hero.animation.enabled = true;
	}
	
	public static float GetGameDeltaTime()
	{
		// Code that advances by this delta stops during hero skills even though Unity time keeps
		// running.
		if(GameState.HeroSkillPause == Battle.Instance.m_gameState)
			return 0;
		
		return Time.deltaTime;
	}
	
	public void OnRelive()
	{
		// Clears only the HeroDead pause bit, so time resumes only if no other pause reason is
		// set.
		Battle.Instance.GameUnpause(GamePauseType.GamePause_HeroDead, false);
		
		SetCurHp(GetCurMaxHp());
		
		TaskTriggerMgr.TriggerLifeAdd();
		m_gameState = GameState.Running;

		// Starts two guards: the countdown, which Update advances only on Running frames, and
		// SelfNoDamage, which Invoke clears after 5 seconds of scaled time.
		this.IsNoDamageAfterResume = true;
		Battle.Instance.SelfNoDamage = true;
		Invoke("NodamageEnd", NoDamageTimeAfterResume);
		
		Battle.Instance.m_hero.ChangeShowBuffLevel = 2;
	}
	
	// 复活无敌时间取消接口
	private void NodamageEnd()
	{
		Battle.Instance.SelfNoDamage = false;
	}
	public void GamePause(GamePauseType type)
	{
		// The type is masked to 0–31 to fit one bit of an int, so types 1 and 3 together give
		// 0b1010. A bit was just set, so the flag is never 0 here and time always freezes.
		m_gamePauseFlag |= 1 << (((int)type) & 0x1F);
		
		if (0 == m_gamePauseFlag)
		{
			Time.timeScale = 1.0f;
		}
		else
		{
			Time.timeScale = 0f;
		}
	}
	public void GameUnpause(GamePauseType type, bool force = false)
	{
		// force clears every reason at once. Otherwise time resumes only when the last bit goes:
		// from 0b1010, unpausing type 1 leaves 0b1000 and time stays frozen.
		if (force)
		{
			Time.timeScale = 1.0f;
			m_gamePauseFlag = 0;
		}
		else
		{
			m_gamePauseFlag &= ~(1 << (((int)type) & 0x1F));
			
			if (0 == m_gamePauseFlag)
			{
				Time.timeScale = 1.0f;
			}
		}
	}

	public int GetMissileCount()
	{
		// Counts only direct children of the Missiles container, such as objects parented through
		// AddChildToMissiles.
		return m_missiles.childCount;
	}
	public void OnPickBuffItem(BuffItemType type)
	{
		switch (type)
		{
		case BuffItemType.Regen:
			// 回血
			this.SetCurHp(this.GetCurHp() + this.GetCurMaxHp() * 0.3f);
			TaskTriggerMgr.TriggerLifeAdd();
			break;
		case BuffItemType.ChangeShow:
			// 切换形态
			Singleton<Battle>.Instance.m_hero.OnPickBuffItem();
			// Needs both a hero and a tower to exist, and m_tower stays null when no tower is
			// equipped.
			Singleton<Battle>.Instance.m_tower.OnPickBuffItem();
			break;
		case BuffItemType.AttackSpeed:
			// 攻速提升
			Singleton<Battle>.Instance.m_tower.AddBuff(XUtil.IDStrToInt("BD10"), null);
			
			break;
		case BuffItemType.SkillFill:
			Singleton<TowerChangeUI>.Instance.AddHeroEnergy(1);
			break;
		default:
			break;
		}
	}
	
	private void InitMainTowerLevel()
	{
		int level = DataMgr.PlayerSelf.GetMainTowerLevel();
		Prop.Set<int>(BattlePropType.curMainTowerLevel, level);
	}
	
	private void InitBattleHp()
	{
		// HP stays 0 unless the hero item, its unit config and an owned copy with experience above
		// 0 are all found.
		float hp = 0.0f;
		
		int type = DataMgr.PlayerSelf.MyHero.itemTypeId;
		ItemCfgProp prop = DataMgr.ItemCfgs.GetCfg(type);
		if (null != prop)
		{
			// 英雄本身主角属性
			int unitTypeId = prop.Get<int>(ItemCfgPropType.iUnitId);
			UnitCfgProp unitProp = DataMgr.UnitCfgs.GetCfg(unitTypeId);
			if (null != unitProp)
			{
				Item item = null;
				// 重要道具要唯一
				int itemid = Player.GetFirstItemByTypeID(type);
				if (DataMgr.PlayerSelf.ItemList.TryGetValue(itemid, out item))
				{
					int exp = item.Prop.Get<int>(ItemPropType.experience);
					if (exp > 0)
					{
						float basicHp = unitProp.Get<float>(UnitCfgPropType.fBasicHp);
						float growHp = unitProp.Get<float>(UnitCfgPropType.fGrowHp);
						
						// Grows linearly with experience: basic 100, grow 10 and experience 5 give
						// 100 + 10 * 4 = 140.
						float heroHp = basicHp + growHp * (exp - 1);
						hp += heroHp;
					}
				}
			}
		}
        // Current, max and original max HP all start equal.
        Prop.Set<float>(BattlePropType.curHp, hp);
        Prop.Set<float>(BattlePropType.curMaxHp, hp);
        Prop.Set<float>(BattlePropType.orgMaxHp, hp);
	}
	private void OntBattleMaxHpRecalculate()
	{
		float hp = 0f;
		
		// Battle max HP is replaced by the hero unit's own curMaxHp, so m_hero must exist when
		// this runs.
		hp += m_hero.Prop.Get<float>(UnitPropType.curMaxHp);
		Prop.Set<float>(BattlePropType.curMaxHp, hp);
	}
	public void SetCurHp(float curHp)
	{
		float curMaxHp = Prop.Get<float>(BattlePropType.curMaxHp);
		// Clamps to the range 0 to max: with max 140, 160 becomes 140 and -5 becomes 0.
		curHp = Mathf.Max(0, Mathf.Min(curHp, curMaxHp));
		
		Prop.Set<float>(BattlePropType.curHp, curHp);
	}
	public float GetCurHp()
	{
		return Prop.Get<float>(BattlePropType.curHp);
	}
	public float GetCurMaxHp()
	{
		return Prop.Get<float>(BattlePropType.curMaxHp);
	}
	public void SetCurMaxHp(float curMaxHp)
	{
		OntBattleMaxHpRecalculate();
		
	}
	public int GetMainTowerLevel()
	{
		return Prop.Get<int>(BattlePropType.curMainTowerLevel);
	}
	
	// 增加怪物批量挂接接口
	public static void AddChildToMonsters(GameObject go)
	{
		// A null object, or a call with no Battle instance, is ignored and the parent stays
		// unchanged.
		if (null != go && null != Battle.Instance)
			go.transform.parent = Battle.Instance.m_monsters;
	}
	
	public static void AddChildToEffects(GameObject go)
	{
		if (null != go && null != Battle.Instance)
			go.transform.parent = Battle.Instance.m_effects;
	}
	
	public static void AddChildToMissiles(GameObject go)
	{
		if (null != go && null != Battle.Instance)
			go.transform.parent = Battle.Instance.m_missiles;
	}
	
	// 获得到本方堡垒的距离
	public static float GetDistanceToFort(Vector3 pos)
	{
		Vector3 churchPos = pos;
		Vector3 staffPos = Battle.Instance.m_heroOrgPos.position;
		// Measured on the XZ plane, so height does not count: with HeroOrgPos at the origin, a
		// point at (3, 5, 4) gives 5.
		float dis = Vector2.Distance(new Vector2(churchPos.x, churchPos.z), new Vector2(staffPos.x, staffPos.z));
		
		return dis;
	}
}
