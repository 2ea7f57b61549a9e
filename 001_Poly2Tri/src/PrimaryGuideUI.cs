/*
 * Runs a fixed, numbered tutorial as a Unity singleton that persists across scene loads. Each step
 * index maps, through a table built once in Awake, to a handler, a target object path, a tip text
 * and a sprite or highlight name, and m_curStep indexes into that table. After
 * SetOpenGuideInfo(true), Update calls GuideUpdate every frame. GuideUpdate re-invokes the current
 * step's handler while m_isFinished is true, then runs any per-frame callback a handler
 * registered. Handlers or their click and battle callbacks advance m_curStep and often save it
 * under GuideKey, so GetGuideStep can resume at the start of that phase. When the step reaches
 * GuideMaxStep, or the guide is declined, IsInGuiding goes false and the object deactivates.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Awake assigns the singleton instance and calls DontDestroyOnLoad, so the step state carries over
/// between the battle and main scenes.
/// </summary>
public class PrimaryGuideUI : Singleton<PrimaryGuideUI>
{
	// 引导的字段Key
	public const string GuideKey = "GuideKey";
	// 引导奖励物品ID
	public const string BigSkillItem = "ID19";
	// 引导奖励物品ID
	public const string RewardUpItem = "IA01";

	// 引导层名
	public const string GuideLayerName = "UI";
	// 正常层名
	public const string NormalLayerName = "MyUI";
	// 引导点名
	public const string GuidePoint = "GuidePoint";
	// 引导顺序
	private enum GuideSequence
	{
		/// <summary>
		/// Each value is an index into m_guideData, so the order here must match InitGuideArray row
		/// for row (0 to 26, 27 rows).
		/// </summary>
		Sequence_GuideToFight = 0,		// 引导战斗
		Sequence_WinTheLevel1,			// 第一场战斗胜利
		Sequence_OutLevel1,				// 退出第一场战斗
		Sequence_ClickLevelBtn,			// 点击关卡进入按钮
		Sequence_ExpandLevelList,		// 展开关卡列表
		Sequence_ClickMA02,				// 点击MA02按钮
		Sequence_EnterMA02,				// 进入MA02
		Sequence_ShowBigSkillIcon,		// 显示必杀图标
		Sequence_ClickBigSkill,			// 点击必杀图标
		Sequence_SliderToCutfruit,		// 切割水果
		Sequence_WinTheLevel2,			// 第二场战斗胜利
		Sequence_OutLevel2,				// 退出第二场战斗
		Sequence_OutToMain,				// 退出到主界面
		Sequence_ShowStrenthenIcon,		// 显示强化入口图标
		Sequence_ShowStrenthenPanel,	// 展开强化面板
		Sequence_ClickStrenthen,        // 点击强化面板
		Sequence_Click2TowerIcon,       // 点击弩车编号2
		Sequence_ClickUnlockIcon,       // 点击解锁
		Sequence_CloseShopTips,
		Sequence_CloseStrenthenPanel,
		Sequence_ClickLevelBtn1,
		Sequence_ExpandLevelList1,
		Sequence_ClickMA03,
		Sequence_EnterMA03,
		Sequence_ShowTowerChangeIcon,
		Sequence_ClickTowerChangeIcon,
		Sequence_WinTheLevel3,
	};

	private enum GuideSceneType
	{
		battle = 0,
		main,
	};

	// 引导效果
	private delegate void GuideFuction();
	// 引导帧更新效果
	private delegate void GuideUpdateFuction();
	private delegate bool GuideDelay();
	// 当前引导进度
	private int m_curStep = 0;
	// 指向物体
	private GameObject m_guideFinger = null;
	// 帧更新效果
	private GuideUpdateFuction m_guideUpdateFuction = null;

	/// <summary>
	/// Gate for GuideUpdate: while true, the current step's handler runs again every frame.
	/// Handlers that start a long interaction clear it, and their completion paths set it again.
	/// </summary>
	private bool	m_isFinished	= false;
	// 引导效果映射
	private Dictionary<int, GuideFuction>	m_guideFuncArray	= new Dictionary<int, GuideFuction>();
	// 引导对象名映射
	private Dictionary<int, string>			m_guideObjectArray	= new Dictionary<int, string>();
	// 引导Label映射
	private Dictionary<int, string>			m_guideLabelArray	= new Dictionary<int, string>();
	// 引导资源名映射
	private Dictionary<int, string>			m_guideResourceArray= new Dictionary<int, string>();

	// 引导数据结构
	class GuideData
	{
		public GuideFuction guideFuction;
		public string		guideObject;
		public string		guideLabel;
		public string		guideResource;

		public GuideData(GuideFuction func, string obj, string label, string resource)
		{
			this.guideFuction		= func;
			this.guideObject		= obj;
			this.guideLabel			= label;
			this.guideResource		= resource;
		}
	};

	// 引导数据
	private	GuideData[]		m_guideData;

	private	string				MatrialID		= RewardUpItem;
	private int					MatrialLv		= 1;
	private GuideDelay			m_guideDelayFun	= null;

	// 弓箭战斗失败重新恢复原始逻辑
	private bool			m_battleLose	= false;
	// 开始引导
	private bool			m_isOpenGuide	= false;
	private bool			m_scaleInit		= false;
	private Transform		m_confirm;
	/// <summary>
	/// Its first four children are sized by ButtonHighLight into the rectangles around the target,
	/// so it needs at least four children.
	/// </summary>
	private Transform		m_blackZone;
	private BoxCollider		m_collider;
	/// <summary>
	/// Guide camera, used to turn screen pixels into world positions for the guide's own widgets;
	/// m_mainUICam projects the target buttons.
	/// </summary>
	private Camera			m_uiCam;
	private Camera			m_mainUICam;
	private Transform		m_mainSprite;
	private Transform		m_highLightSprite;
	private Transform		m_handSprite;
	/// <summary>
	/// Found under GuidePanelEx rather than under this object; ShowBigSkillIcon turns it on and
	/// attaches a GuideTrigger to it.
	/// </summary>
	private Transform		m_triggerZone;
	private Transform		m_labelTips;
	private Transform		m_guidePanelEx;

	/// <summary>
	/// Set to the table length, 27; reaching it ends the guide.
	/// </summary>
	public	int		GuideMaxStep	= 0;
	// 正处于引导中
	private	bool	m_isInGuiding	= false;
	/// <summary>
	/// Screen pixels per UIRoot unit. For example, a viewport 1920 px wide with manualWidth 960
	/// gives 2.0. Widget sizes are multiplied by it to get pixels and divided by it to get back to
	/// UI units.
	/// </summary>
	private float m_aspect = 1.0f;
	/// <summary>
	/// Screen-space bottom-left and top-right corners of UICamera.mainCamera's viewport; the
	/// black-zone rectangles are laid out between them.
	/// </summary>
	private Vector3 m_vLB; 
	private Vector3 m_vRT; 
	private float m_screenWidth;
	private float m_screenHeight;

	private UIRoot m_uiRoot;

	// 关卡指引图标
	private class IconData
	{
		public string iconName;
		public bool isShowing;
		public GuideSceneType sceneType;

		public IconData(string sIconName, bool bIsShowing, GuideSceneType kSceneType)
		{
			this.iconName = sIconName;
			this.isShowing = bIsShowing;
			this.sceneType = kSceneType;
		}
	};
	/// 战斗里特定引导图表
	private Dictionary<int, GameObject> m_needToShowIcon = new Dictionary<int, GameObject>();
	/// <summary>
	/// Keyed by the step at which an icon should reappear. HideIcon hides every entry keyed at or
	/// after the current step, and ShowIcon re-enables only the entry keyed exactly at the current
	/// step. ShowIcon is called at steps 7, 13 and 24, so the key 27 entry is only ever hidden.
	/// </summary>
	private Dictionary<int, IconData> m_needToHideIcon = new Dictionary<int, IconData>()
	{
		{(int)GuideSequence.Sequence_ShowStrenthenIcon, 	new IconData("UI Root/strenthenShow", 								false, GuideSceneType.main		 	) },
		{(int)GuideSequence.Sequence_ShowBigSkillIcon, 		new IconData("UI Root/specialSkill_btn", 							false, GuideSceneType.battle 		) },
		{(int)GuideSequence.Sequence_ShowTowerChangeIcon, 	new IconData("UI Root/TowerChange", 								false, GuideSceneType.battle 		) },
		{(int)GuideSequence.Sequence_WinTheLevel3 + 1, 		new IconData("UI Root/Btn_setting", 								false, GuideSceneType.battle 		) },
	};

	// 是否回到游戏中去
	private bool m_isBackToGame = false;
	// 屏幕滑动时间
	private float mouseDownTime = 0f;
	// 标记在黑块中的挂点按钮
	private bool m_isFirst = true;

	/// <summary>
	/// Setting false deactivates the GameObject, which also stops Update. Setting true does not
	/// reactivate it.
	/// </summary>
	public bool IsInGuiding
	{
		set
		{
			m_isInGuiding	= value;
			if(!m_isInGuiding)
			{
				gameObject.SetActive(false);
			}
		}

		get
		{
			return m_isInGuiding;
		}
	}


	/// <summary>
	/// Each child is located by a fixed name. If one is missing, the dereferences below throw.
	/// </summary>
	void Awake()
	{
		PrimaryGuideUI.ms_instance	= this;

		DontDestroyOnLoad(gameObject);

		m_curStep = 0;
		m_guideFinger = null;
		m_guidePanelEx = GameObject.Find("XHero/GuidePanelEx").transform;
		// Uses the legacy Component.camera shortcut to reach the Camera on the child.
		m_uiCam = this.transform.Find("GuideCamera").camera;
		m_mainUICam = GameObject.Find("CameraUI").camera;

		m_scaleInit	= false;
		m_battleLose	= false;
		m_isOpenGuide	= false;
		m_labelTips		= this.transform.Find("label_tips");
		m_collider		= this.transform.Find("Collider").GetComponent<BoxCollider>();
		m_confirm		= this.transform.Find("confirm");
		m_blackZone		= this.transform.Find("BlackZone");
		m_mainSprite	= this.transform.Find("MainSprite");
		m_handSprite	= this.transform.Find("Hand");
		m_triggerZone	= m_guidePanelEx.Find("TriggerZone");
		m_highLightSprite	= this.transform.Find("HightLightSprite");

		// Every overlay piece starts hidden; individual steps turn on only the pieces they need.
		m_collider.gameObject.SetActive(false);
		m_confirm.gameObject.SetActive(false);
		m_blackZone.gameObject.SetActive(false);
		m_mainSprite.gameObject.SetActive(false);
		m_handSprite.gameObject.SetActive(false);

		// Marks the guide as pending, but Update does nothing until SetOpenGuideInfo sets
		// m_isOpenGuide.
		IsInGuiding		= true;
		InitGuideArray();

		// Must be fetched before InitAspect, which divides by m_uiRoot.manualWidth.
		m_uiRoot = this.transform.GetComponent<UIRoot>();

		// 初始化屏幕比例
		InitAspect();
	}

	/// <summary>
	/// Measures the viewport of UICamera.mainCamera, not m_uiCam. For example, corners 0 and 1280
	/// with manualWidth 640 give an aspect of 2.
	/// </summary>
	void InitAspect()
	{
		m_vLB = UICamera.mainCamera.ViewportToScreenPoint(new Vector3(0, 0, 0)); 
		m_vRT = UICamera.mainCamera.ViewportToScreenPoint(new Vector3(1, 1, 0)); 
		m_screenWidth = m_vRT.x - m_vLB.x;
		m_screenHeight = m_vRT.y - m_vLB.y;
		m_aspect = m_screenWidth / m_uiRoot.manualWidth;
	}

	// 获取引导的阶段
	private int GetGuidePhase(int step)
	{
		// Maps a saved step back to the first step of its phase, so a resumed session replays the
		// whole phase from its entry point. Saved 0–1 gives 0, 2–6 gives 3, 7–10 gives 7, 11–15
		// gives 13, 16–23 gives 20 and 24–25 gives 24. Saved 26 or more gives GuideMaxStep, which
		// means finished. For example, a saved 5 restarts at 3 (ClickLevelBtn).
		if (step < (int)GuideSequence.Sequence_OutLevel1)
			return (int)GuideSequence.Sequence_GuideToFight;
		else if (step < (int)GuideSequence.Sequence_ShowBigSkillIcon)
			return (int)GuideSequence.Sequence_ClickLevelBtn;
		else if (step < (int)GuideSequence.Sequence_OutLevel2)
			return (int)GuideSequence.Sequence_ShowBigSkillIcon;
		else if (step < (int)GuideSequence.Sequence_Click2TowerIcon)
			return (int)GuideSequence.Sequence_ShowStrenthenIcon;
		else if (step < (int)GuideSequence.Sequence_ShowTowerChangeIcon)
			return (int)GuideSequence.Sequence_ClickLevelBtn1;
		else if(step < (int)GuideSequence.Sequence_WinTheLevel3)
			return (int)GuideSequence.Sequence_ShowTowerChangeIcon;	
		else
			return GuideMaxStep;
	}

	/// <summary>
	/// 初始化所有引导映射关系
	/// </summary>
	private void InitGuideArray()
	{
		// Row index equals step. For ButtonHighLight rows the last field names a child of
		// HightLightSprite ("type1" or "type2"); for the other rows it names the sprite shown on
		// MainSprite.
		m_guideData = new GuideData[]
		{
			new GuideData(new GuideFuction(GuideToFight)					, string.Empty												, "滑动手指来改变弩车方向"		,"guanka1_huadong"),
			new GuideData(new GuideFuction(WinTheGame)						, string.Empty												, string.Empty					,string.Empty),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/scorePanel/bk/win/btn_return"					, "退出战斗界面"					,"type1"),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/button_guanqia"									, "点击进入关卡选择界面"			,"type1"),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/sceneUI/scenes/chapter0"							, "点击展开关卡"					,"type1"),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/sceneUI/scenes/chapter0/MA02"					, "点击选择这个副本"				,"type1"),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/MapUI/btn_getin"									, "点击进入副本战斗"				,"type1"),
			new GuideData(new GuideFuction(ShowBigSkillIcon)				, string.Empty												, string.Empty					,string.Empty),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/specialSkill_btn"								, "点击使用技能"					,"type2"),
			new GuideData(new GuideFuction(SliderToCutfruit)				, string.Empty												, "滑动手指来给予敌人小兵伤害"	,"tishi_qiexiguan"),
			new GuideData(new GuideFuction(WinTheGame)						, string.Empty												, string.Empty					,string.Empty),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/scorePanel/bk/win/btn_return"					, "退出战斗界面"					,"type1"),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/infomation/btn_returnMain"						, "回到主界面"					,"type1"),
			new GuideData(new GuideFuction(ShowStrenthenIcon)				, string.Empty												, string.Empty					,string.Empty),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/strenthenShow/btn_ballista"						, "点击进入强化界面"				,"type1"),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/strenthen/ballista/btn_strenthen"				, "点击升级或强化"				,"type1"),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/strenthen/ballista/ballista1"					, "选择第二个弩车"				,"type1"),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/strenthen/ballista/btn_strenthen"				, "点击解锁"						,"type1"),
			new GuideData(new GuideFuction(ButtonHighLight)					, "ShopTipUI/panel/button_cancel/"							, "点击关闭"						,"type1"),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/infomation/btn_returnMain/"						, "点击关闭"						,"type1"),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/button_guanqia"									, "点击进入关卡选择界面"			,"type1"),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/sceneUI/scenes/chapter0"							, "点击展开关卡"					,"type1"),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/sceneUI/scenes/chapter0/MA03"					, "点击选择这个副本"				,"type1"),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/MapUI/btn_getin"									, "点击进入副本战斗"				,"type1"),
			new GuideData(new GuideFuction(ShowTowerChangeIcon)				, string.Empty												, string.Empty					,string.Empty),
			new GuideData(new GuideFuction(ButtonHighLight)					, "UI Root/TowerChange/towerPos1/tower"						, "点击切换武器"					,"type2"),
			new GuideData(new GuideFuction(WinTheGame)						, string.Empty												, string.Empty					,string.Empty),
		};

		// Dictionary.Add throws on a duplicate key, so this must run only once; Awake is its
		// caller.
		for(int i = 0; i < m_guideData.Length; i++)
		{
			this.m_guideFuncArray.Add(i, m_guideData[i].guideFuction);
			this.m_guideObjectArray.Add(i, m_guideData[i].guideObject);
			this.m_guideLabelArray.Add(i, m_guideData[i].guideLabel);
			this.m_guideResourceArray.Add(i, m_guideData[i].guideResource);
		}

		GuideMaxStep = m_guideData.Length;
	}

	// 滑动改变弩车方向, 切割侦测器
	void SliderToCutfruit()
	{
		// Does not clear m_isFinished, so it runs again each frame and reassigns the same hero
		// hook until that hook fires SliderToCutfruitRelease.
		if (!Singleton<Battle>.Instance)
			return;

		Singleton<Battle>.Instance.m_hero.m_guideFunc = SliderToCutfruitRelease;
	}

	void SliderToCutfruitRelease()
	{
		// Freezes the battle and all sound while the hand animation shows the cut gesture;
		// UpdateSliderToCutfruit undoes both.
		Singleton<Battle>.Instance.GamePause(GamePauseType.GamePause_PrimaryGuide);
		AudioSystem.PauseAllSound();

		// Stops GuideUpdate from re-entering SliderToCutfruit while this demonstration is up.
		m_isFinished = false;
		m_mainSprite.gameObject.SetActive(true);
		m_handSprite.gameObject.SetActive(true);
		string str = null;
		if (m_guideResourceArray.TryGetValue(m_curStep, out str))
		{
			m_mainSprite.GetComponent<UISprite>().spriteName = str;
		}
		// 引导文字不能挡道
		Vector3 pos = m_uiCam.ViewportToScreenPoint(new Vector3(0.75f, 0.75f, 0.0f));
		// Places the tip on the opposite side of the point at 75% across and up the screen.
		CalcTipsLabelPos(pos);


		m_mainSprite.position = m_uiCam.ScreenToWorldPoint(pos);


		// 获取UISprite的范围
		Vector3 from = Vector3.zero;
        Vector3 to = Vector3.zero;
		UISprite spr = m_mainSprite.GetComponent<UISprite>();
		if (spr != null)
		{
			// from and to are the sprite's top-left and bottom-right corners in screen pixels.
			// They use the sprite's size before the 250×250 assignment below. For example, a
			// localSize of 250 at aspect 2 gives ±250 px around pos.
			from = pos + new Vector3(-spr.localSize.x * m_aspect / 2.0f, spr.localSize.y * m_aspect / 2.0f, 0.0f);
			to = pos + new Vector3(spr.localSize.x * m_aspect / 2.0f, -spr.localSize.y * m_aspect / 2.0f, 0.0f);

			spr.width = 250;
			spr.height = 250;
		}
		
		UISprite spritehand = m_handSprite.GetComponent<UISprite>();

		if (spritehand != null)
		{
			// Shifts both ends right and down by half the hand sprite's scaled size.
			from += new Vector3(spritehand.localSize.x * m_aspect / 2.0f, -spritehand.localSize.y * m_aspect / 2.0f, 0.0f);
			to += new Vector3(spritehand.localSize.x * m_aspect / 2.0f, -spritehand.localSize.y * m_aspect / 2.0f, 0.0f);
		}

		// A new TweenPosition is added on every call; the finish handler destroys one via
		// GetComponent.
		TweenPosition tweenPos = m_handSprite.gameObject.AddComponent<TweenPosition>();
		if (tweenPos != null)
		{
			tweenPos.worldSpace = true;
			// PingPong with a 1 s duration moves the hand back and forth along the diagonal
			// between the two corners.
			tweenPos.style = UITweener.Style.PingPong;
			from = m_uiCam.ScreenToWorldPoint(from);
			to = m_uiCam.ScreenToWorldPoint(to);
			tweenPos.from = from;
			tweenPos.to = to;
			tweenPos.value = from;
			tweenPos.duration = 1.0f;
		}

		// Stops enemy spawning during the pause; it is re-enabled on the first press.
		if (Singleton<EnemySpawner>.Instance)
			Singleton<EnemySpawner>.Instance.enabled = false;

		// 注册帧更新处理函数
		m_guideUpdateFuction = UpdateSliderToCutfruit;
	}


	/// <summary>
	/// The first press of button 0 (mouse or touch) ends the pause. It advances to step 10 and
	/// saves that step. It also swaps the hero hook to FinishSliderToCutfruit, so the visuals are
	/// hidden the next time the hero calls it. Because m_isFinished is true again, WinTheGame
	/// starts running.
	/// </summary>
	void UpdateSliderToCutfruit()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Singleton<Battle>.Instance.GameUnpause(GamePauseType.GamePause_PrimaryGuide, false);
			AudioSystem.PlayAllSound();

			if (Singleton<EnemySpawner>.Instance)
				Singleton<EnemySpawner>.Instance.enabled = true;

			m_isFinished = true;
			m_guideUpdateFuction = null;
			Singleton<Battle>.Instance.m_hero.m_guideFunc = FinishSliderToCutfruit;
			m_curStep++;
			NetSavePlayerPrefs.SavePlayerPrefs(GuideKey, m_curStep.ToString());
		}
	}

	void FinishSliderToCutfruit()
	{
		m_mainSprite.gameObject.SetActive(false);
		m_handSprite.gameObject.SetActive(false);
		CloseTipsLabel();

		// Removes the tween added in SliderToCutfruitRelease so the next hand animation starts
		// clean.
		TweenPosition tweenPos = m_handSprite.gameObject.GetComponent<TweenPosition>();
		if (tweenPos != null)
			GameObject.Destroy(tweenPos);
	}

	/// <summary>
	/// Waits until a battle exists and loading is done. HideIcon hides the icons keyed 24 and
	/// later, then ShowIcon re-enables only TowerChange, leaving the settings button hidden.
	/// Advances to 25 without saving.
	/// </summary>
	void ShowTowerChangeIcon()
	{
		if (!Singleton<Battle>.Instance || !SceneMgr.IsLoadingDone)
			return;

		HideIcon();
		ShowIcon();

		m_curStep++;
	}

	// 显示强化入口图标
	void ShowStrenthenIcon()
	{
		// Same pattern at step 13 in the main scene: hides the icons keyed 13 and later that can
		// be found, then re-enables strenthenShow. Advances without saving.
		if (!Singleton<MainUI>.Instance || !SceneMgr.IsLoadingDone)
			return;

		HideIcon();
		ShowIcon();

		m_curStep++;
	}

	// 使用必杀技
	void ShowBigSkillIcon()
	{
		// Hides the icons keyed 7 and later without re-showing any yet. The skill button appears
		// only when the trigger zone fires FinishShowBigSkillIcon.
		if (!Singleton<Battle>.Instance || !SceneMgr.IsLoadingDone)
			return;

		HideIcon();


		// Clearing this stops GuideUpdate from re-running this handler and adding the trigger
		// again each frame.
		m_isFinished = false;
		m_triggerZone.gameObject.SetActive(true);
		GuideTrigger trigger = m_triggerZone.GetComponent<GuideTrigger>();
		if (!trigger)
		{
			trigger = m_triggerZone.gameObject.AddComponent<GuideTrigger>();

		}

		trigger.triggerFunc = FinishShowBigSkillIcon;
	}

	void FinishShowBigSkillIcon()
	{
		// Re-enables the skill button hidden above, then advances to step 8, whose ButtonHighLight
		// targets that same button.
		ShowIcon();

		m_triggerZone.gameObject.SetActive(false);
		m_isFinished = true;
		m_curStep++;
	}

	/// <summary>
	/// Returns without changing scene if MA01 has no map config; StartGuide has already set
	/// m_isFinished true in that case.
	/// </summary>
	void ChangeToLevel1()
	{
		int mapId = XUtil.IDStrToInt("MA01");
		MapCfgProp curMapCfg = DataMgr.MapCfgs.GetCfg(mapId);
		if (curMapCfg == null)
			return;
		DataMgr.CurMapType = MapType.Level;
		DataMgr.CurMapID = mapId;

		int sweepTime = 0;
		int tResidueHPTime = 9999;
		NetEnterLevel.EnterLevel(0, 0, 0, 0, sweepTime, 0, mapId, tResidueHPTime);
		SceneMgr.ChangeScene(SceneType.Battle);
		m_isFinished = true;


	}

	/// <summary>
	/// Same entry sequence as ChangeToLevel1, for MA02; used when the saved phase starts at step 7.
	/// </summary>
	void ChangeToLevel2()
	{
		int mapId = XUtil.IDStrToInt("MA02");
		MapCfgProp curMapCfg = DataMgr.MapCfgs.GetCfg(mapId);
		if (curMapCfg == null)
			return;
		DataMgr.CurMapType = MapType.Level;
		DataMgr.CurMapID = mapId;

		int sweepTime = 0;
		int tResidueHPTime = 9999;
		NetEnterLevel.EnterLevel(0, 0, 0, 0, sweepTime, 0, mapId, tResidueHPTime);
		SceneMgr.ChangeScene(SceneType.Battle);
		m_isFinished = true;
		
	}

	/// <summary>
	/// Same entry sequence for MA03; used when the saved phase starts at step 24.
	/// </summary>
	void ChangeToLevel3()
	{
		int mapId = XUtil.IDStrToInt("MA03");
		MapCfgProp curMapCfg = DataMgr.MapCfgs.GetCfg(mapId);
		if (curMapCfg == null)
			return;
		DataMgr.CurMapType = MapType.Level;
		DataMgr.CurMapID = mapId;

		int sweepTime = 0;
		int tResidueHPTime = 9999;
		NetEnterLevel.EnterLevel(0, 0, 0, 0, sweepTime, 0, mapId, tResidueHPTime);
		SceneMgr.ChangeScene(SceneType.Battle);
		m_isFinished = true;

	}

	/// <summary>
	/// Phases that start on a main-scene button (3, 13, 20) begin here.
	/// </summary>
	void ChangeToMain()
	{
		SceneMgr.ChangeScene(SceneType.Main);
	}



	/// <summary>
	/// Leaves m_curStep unchanged when PlayerSelf is null. A missing key resumes at 0, and a
	/// non-numeric value makes int.Parse throw.
	/// </summary>
	void GetGuideStep()
	{
		if (DataMgr.PlayerSelf != null)
		{
			string retstr = string.Empty;
			int  curStep = 0;

			if (DataMgr.PlayerSelf.PlayerPrefsList.TryGetValue(GuideKey, out retstr))
			{
				curStep = int.Parse(retstr);
			}

			m_curStep = GetGuidePhase(curStep);
			// Logged at error level, so it appears in builds that filter out lower log levels.
			Debug.LogError("当前新手引导为第" + m_curStep + "步");
		}
	}


	/// <summary>
	/// 引导开始，修改数据，切换场景
	/// </summary>
	void StartGuide()
	{
		// Setting this first lets the phase's first handler run on the next Update once the scene
		// is ready.
		m_isFinished = true;


		if (m_curStep == (int)GuideSequence.Sequence_GuideToFight)
		{
			ChangeToLevel1();
		}
		else if (m_curStep == (int)GuideSequence.Sequence_ShowBigSkillIcon)
		{
			ChangeToLevel2();
		}
		else if (m_curStep == (int)GuideSequence.Sequence_ShowTowerChangeIcon)
		{
			ChangeToLevel3();
		}
		else
		{
			ChangeToMain();
		}
	}

	/// <summary>
	/// 设置需要引导的物体
	/// </summary>
	/// <returns>bool</returns>
	private bool SetGuidanceObject()
	{
		// Returns false when the step has no target or the target is not found. GameObject.Find
		// with a path only finds active objects.
		string objname = string.Empty;

		/// 绑定引导指向性物体
		if (!m_guideObjectArray.TryGetValue(m_curStep, out objname))
		{
			return false;
		}

		GameObject button = GameObject.Find(objname);
		if (button == null)
		{
			return false;
		}

		// The pointer prefab is instantiated once, then reparented under each later target's
		// parent and placed at the target's local position.
		if (m_guideFinger == null)
		{
			GameObject original = ResourceCache.LoadGUIPrefab(GuidePoint, CacheType.Generic);
			m_guideFinger = NGUITools.AddChild(button.transform.parent.gameObject, original);
		}
		else
		{
			m_guideFinger.transform.parent = button.transform.parent;
			m_guideFinger.gameObject.SetActive(true);
		}
		m_guideFinger.transform.localPosition = button.transform.localPosition;

		// Adds a subscription on every call; GuideObject_OnClick removes one subscription per
		// click.
		UIEventListener.Get(button).onClick += GuideObject_OnClick;

		// 将指向物体层提前
		m_guideFinger.layer = LayerMask.NameToLayer(GuideLayerName);
		// 将需要被点击的UI放入指定层
		button.layer = LayerMask.NameToLayer(GuideLayerName);







		return true;
	}

	/// <summary>
	/// 设置需要引导的物体
	/// </summary>
	/// <returns>bool</returns>
	private bool SetBattleReturnGuidance()
	{



		// The first time the defeat popup is found, the step jumps to 7 and m_battleLose is set,
		// so later calls take the normal target path.
		if (isLoseBattle() && !m_battleLose)
		{
			m_curStep = (int)GuideSequence.Sequence_ShowBigSkillIcon;
			m_battleLose = true;
			return true;
		}
		
		string objname = string.Empty;

		/// 绑定引导指向性物体
		if (!m_guideObjectArray.TryGetValue(m_curStep, out objname))
		{
			return false;
		}

		GameObject button = GameObject.Find(objname);
		if (button == null)
		{
			return false;
		}

		if (m_guideFinger == null)
		{
			GameObject original = ResourceCache.LoadGUIPrefab(GuidePoint, CacheType.Generic);
			m_guideFinger = NGUITools.AddChild(button.transform.parent.gameObject, original);
		}
		else
		{
			m_guideFinger.transform.parent = button.transform.parent;
			m_guideFinger.gameObject.SetActive(true);
		}
		m_guideFinger.transform.localPosition = button.transform.localPosition;

		UIEventListener.Get(button).onClick += GuideObject_OnClick;

		// 将指向物体层提前
		m_guideFinger.layer = LayerMask.NameToLayer(GuideLayerName);
		// 将需要被点击的UI放入指定层
		button.layer = LayerMask.NameToLayer(GuideLayerName);

		return true;
	}

	/// <summary>
	/// 是否战斗失败弹框存在
	/// </summary>
	private bool isLoseBattle()
	{
		// Has side effects besides the check: it points the pointer at the popup's return button
		// and subscribes GuideObject_OnClick to that button.
		string objname = "UI Root/resurrection/bk/btn_return";
		GameObject button = GameObject.Find(objname);
		if (button == null)
		{
			return false;
		}

		if (m_guideFinger == null)
		{
			GameObject original = ResourceCache.LoadGUIPrefab(GuidePoint, CacheType.Generic);
			m_guideFinger = NGUITools.AddChild(button.transform.parent.gameObject, original);
		}
		else
		{
			m_guideFinger.gameObject.SetActive(true);
		}
		m_guideFinger.transform.parent = button.transform.parent;
		m_guideFinger.transform.localPosition = button.transform.localPosition;

		UIEventListener.Get(button).onClick += GuideObject_OnClick;

		// 将指向物体层提前
		m_guideFinger.layer = LayerMask.NameToLayer(GuideLayerName);
		// 将需要被点击的UI放入指定层
		button.layer = LayerMask.NameToLayer(GuideLayerName);

		return true;
	}


	/// <summary>
	/// 添加Label
	/// </summary>
	private void SetLabelInfo(Transform parent, Vector3 pos, string msg)
	{
		// Reparents the tip so its localPosition is relative to the given parent.
		m_labelTips.gameObject.SetActive(true);
		m_labelTips.parent = parent;
		m_labelTips.localPosition = pos;
		m_labelTips.Find("Label").GetComponent<UILabel>().text = msg;
	}

	/// <summary>
	/// 物体的消息回调
	/// </summary>
	/// <param name="obj">传回的物体句柄</param>
	private void GuideObject_OnClick(GameObject obj)
	{
		// Steps 5 and 7 leave the clicked object on the guide layer; every other step returns it
		// to the normal layer.
		if (m_curStep != (int)GuideSequence.Sequence_ClickMA02 && m_curStep != (int)GuideSequence.Sequence_ShowBigSkillIcon)
		{
			obj.layer = LayerMask.NameToLayer(NormalLayerName);
		}

		UIEventListener.Get(obj).onClick -= GuideObject_OnClick;


		if (m_curStep == (int)GuideSequence.Sequence_ClickLevelBtn)
		{
			// 奖励大绝技
			int id = XUtil.IDStrToInt(BigSkillItem);
			Item item = null;

			// TryGetValue leaves item null when the player does not own the skill item, which
			// triggers the grant.
			DataMgr.PlayerSelf.ItemList.TryGetValue(id, out item);
			if (item == null)
			{
				// 新手教程奖励之必殺道具
				ItemCfgProp itemProperty = null;
				DataMgr.ItemCfgs.CfgProps.TryGetValue(id, out itemProperty);
				if (itemProperty == null)
					Debug.Log("物品ID错误！");

				List<RewardItem> ListGetItemInfo = new List<RewardItem>();
				RewardItem info = new RewardItem();
				info.itemNum = 1;
				info.typeid = id;
				info.experience = RefineCfg.GetBuyItemExp(id);
				info.itemType = itemProperty.Get< int>(ItemCfgPropType.iItemType);
				ListGetItemInfo.Add(info);

				NetGiveItem.NewbieGiveItem(ListGetItemInfo);
			}
		}
		else if (m_curStep == (int)GuideSequence.Sequence_ShowBigSkillIcon && !m_battleLose)
		{
			// 使游戏恢复正常
			Time.timeScale			 = 1.0f;
		}
		else if (m_curStep == (int)GuideSequence.Sequence_OutToMain || m_curStep == (int)GuideSequence.Sequence_ClickUnlockIcon ||
			m_curStep == (int)GuideSequence.Sequence_EnterMA03 || m_curStep == 32)
		{
			// Steps 12, 17, 23 and 32 turn off the full-screen collider here.
			m_collider.gameObject.SetActive(false);
		}
		else if (m_curStep == GuideMaxStep)
		{
			GameObject.Destroy(this.gameObject);
		}

		// Every click advances one step, whatever the branch above did.
		m_curStep++;
		m_guideFinger.gameObject.SetActive(false);
		if (m_labelTips != null)
		{
			m_labelTips.gameObject.SetActive(false);
		}
	}

	void Update()
	{
		// Two gates apply: IsInGuiding covers completion or cancellation, and m_isOpenGuide covers
		// whether the player accepted the guide.
		if (!IsInGuiding)
			return;

		if (m_isOpenGuide)
		{
			GuideUpdate();
		}
	}

	/// <summary>
	/// 引导进程处理顺序随着进度变化
	/// </summary>
	void GuideUpdate()
	{
		// 等到可以进入引导效果时判断
		if(m_isFinished)
		{
			// The handler runs before the per-frame callback, so a handler that registers a
			// callback sees it run in the same frame.
			EnterGuide();
		}


		if(m_guideUpdateFuction != null)
		{

			m_guideUpdateFuction();
		}

		// 引导完成
		if (m_curStep >= GuideMaxStep)
			IsInGuiding		= false;
	}

	/// <summary>
	/// 进入指定的引导内容
	/// </summary>
	void EnterGuide()
	{
		GuideFuction func;
		// A step with no table entry, such as 27, simply runs nothing.
		if(m_guideFuncArray.TryGetValue(m_curStep, out func))
		{
			func.Invoke();
		}
	}

	/// <summary>
	///  隐藏玩法入口图标
	/// </summary>
	void HideIcon()
	{
		// Rebuilt each call; only icons found active now are recorded. GameObject.Find skips
		// inactive objects, so an icon that is already hidden cannot be re-shown by ShowIcon. For
		// example, at step 7 in battle it records specialSkill_btn, TowerChange and Btn_setting.
		m_needToShowIcon.Clear();

		foreach (KeyValuePair<int, IconData> pair in m_needToHideIcon)
		{
			// 隐藏掉当前阶段和之后的图标
			if (pair.Key >= m_curStep)
			{
				GameObject go = GameObject.Find(pair.Value.iconName);
				if(go)
				{
					m_needToShowIcon.Add(pair.Key, go);
					go.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// 到达打开指定白名单GameObject的时段
	/// </summary>
	void ShowIcon()
	{
		GameObject go;
		// Only an exact key match is re-enabled; icons keyed at later steps stay hidden.
		if (m_needToShowIcon.TryGetValue(m_curStep, out go))
		{
			if (go)
				go.SetActive(true);
			else
				Debug.Log(go.name + " is NULL");
		}
	}

	void WinTheGame()
	{
		if (!Singleton<Battle>.Instance)
			return;

		// Set after a defeat re-entered the level, so the reloaded battle's icons are hidden again
		// on the next call.
		if (m_isBackToGame)
		{
			HideIcon();
			m_isBackToGame = false;
		}

		// 如果游戏已经结束
		if (Singleton<Battle>.Instance.m_gameState == Battle.GameState.End)
		{
			// 如果胜利
			if (Singleton<Battle>.Instance.GetCurHp() > 0)
			{
				m_curStep++;

				NetSavePlayerPrefs.SavePlayerPrefs(GuideKey, m_curStep.ToString());
			}
			else	// 如果失败返回
			{
				// 强制修改成可以退出界面
				if(!Singleton<BattleUI>.Instance.RetryLevel)
				{
					Singleton<BattleUI>.Instance.RetryLevel = true;
					
					int tSweepTime = 0;
					int tResidueHPTime = 9999;
					NetEnterLevel.EnterLevel(0, 0, 0, 0, tSweepTime, 0, DataMgr.CurMapID, tResidueHPTime);
					m_isBackToGame = true;
				}
			}
		}
	}

	// 指引标放回弩车位置
	void GuideToFight()
	{
		// Waits for the battle UI. Clearing m_isFinished makes this run once, and BattleUI later
		// calls RotateToFight through its hook.
		if (!Singleton<BattleUI>.Instance)
			return;

		m_isFinished = false;
		HideIcon();
		Singleton<BattleUI>.Instance.m_guideFunc = RotateToFight;
	}

	/// <summary>
	/// Same hand-and-sprite demonstration as SliderToCutfruitRelease, but the battle is not paused
	/// and the sprite is set to 400×250.
	/// </summary>
	void RotateToFight()
	{
		m_mainSprite.gameObject.SetActive(true);
		m_handSprite.gameObject.SetActive(true);
		// 引导文字不能挡道
		Vector3 pos = m_uiCam.ViewportToScreenPoint(new Vector3(0.75f, 0.75f, 0.0f));
		CalcTipsLabelPos(pos);


		m_mainSprite.position = m_uiCam.ScreenToWorldPoint(pos);

		// 获取UISprite的范围
		Vector3 from = Vector3.zero;
        Vector3 to = Vector3.zero;
		UISprite spr = m_mainSprite.GetComponent<UISprite>();
		if (spr != null)
		{
			from = pos + new Vector3(-spr.localSize.x * m_aspect / 2.0f, spr.localSize.y * m_aspect / 2.0f, 0.0f);
			to = pos + new Vector3(spr.localSize.x * m_aspect / 2.0f, -spr.localSize.y * m_aspect / 2.0f, 0.0f);

			string str = null;
			if (m_guideResourceArray.TryGetValue(m_curStep, out str))
			{
				spr.spriteName = str;
			}
			spr.width = 400;
			spr.height = 250;
		}

		UISprite spritehand = m_handSprite.GetComponent<UISprite>();

		if (spritehand != null)
		{
			from += new Vector3(spritehand.localSize.x * m_aspect / 2.0f, -spritehand.localSize.y * m_aspect / 2.0f, 0.0f);
			to += new Vector3(spritehand.localSize.x * m_aspect / 2.0f, -spritehand.localSize.y * m_aspect / 2.0f, 0.0f);
		}

		TweenPosition tweenPos = m_handSprite.gameObject.AddComponent<TweenPosition>();
		if (tweenPos != null)
		{
			tweenPos.worldSpace = true;
			tweenPos.style = UITweener.Style.PingPong;
			from = m_uiCam.ScreenToWorldPoint(from);
			to = m_uiCam.ScreenToWorldPoint(to);

			tweenPos.from = from;
			tweenPos.to = to;
			tweenPos.value = from;
			tweenPos.duration = 1.0f;
		}

		if (Singleton<EnemySpawner>.Instance)
			Singleton<EnemySpawner>.Instance.enabled = false;

		// 注册帧更新处理函数
		m_guideUpdateFuction = UpdateRotateToFight;
	}


	/// <summary>
	/// Finishes either when the battle ends or when button 0 has been held continuously for more
	/// than 2 s. For example, holding it across frames totalling 2.1 s finishes, while any release
	/// resets the timer to 0.
	/// </summary>
	void UpdateRotateToFight()
	{
		// 如果伤害小兵获取失败
		if (Singleton<Battle>.Instance &&
			Singleton<Battle>.Instance.m_gameState == Battle.GameState.End)
		{
			FinishRotateToFight();
			m_guideUpdateFuction = null;
			return;
		}

		if (Input.GetMouseButton(0))
		{
			mouseDownTime += Time.deltaTime;
		}else
		{
			mouseDownTime = 0f;
		}

		if(mouseDownTime > 2.0f)
		{
			FinishRotateToFight();
			m_guideUpdateFuction = null;
		}
	}

	void FinishRotateToFight()
	{
		m_mainSprite.gameObject.SetActive(false);
		m_handSprite.gameObject.SetActive(false);
		CloseTipsLabel();

		TweenPosition tweenPos = m_handSprite.gameObject.GetComponent<TweenPosition>();
		if (tweenPos != null)
			GameObject.Destroy(tweenPos);
		if (Singleton<EnemySpawner>.Instance)
			Singleton<EnemySpawner>.Instance.enabled = true;

		// Advances to step 1 (WinTheGame) and saves it; m_isFinished lets that handler start next
		// frame.
		m_isFinished = true;
		m_curStep++;
		NetSavePlayerPrefs.SavePlayerPrefs(GuideKey, m_curStep.ToString());

	}

	/// <summary>
	/// Never clears m_isFinished, so it runs every frame, re-pausing the battle and re-laying out
	/// the overlay. m_isFirst limits the click subscription and tween setup to the first pass.
	/// </summary>
	void ButtonHighLight()
	{
		if (!SceneMgr.IsLoadingDone)
			return;
		string str; 
		m_guideObjectArray.TryGetValue(m_curStep, out str);
		GameObject obj = GameObject.Find(str);
		if (obj == null)
		{
            // The shop-tip close step is skipped when its popup is not present.
            if (m_curStep == (int)GuideSequence.Sequence_CloseShopTips)
                m_curStep++;
			return;
		}

		Collider bc = obj.GetComponent< Collider>();
		// A target without an enabled collider cannot be clicked, so the whole guide is switched
		// off instead of waiting.
		if (bc == null || !bc.enabled)
		{
			IsInGuiding = false;
			Debug.LogError(obj.name + ":BoxCollider is disables");
			return;
		}
		if (Singleton<Battle>.Instance)
			Singleton<Battle>.Instance.GamePause(GamePauseType.GamePause_PrimaryGuide);

		UIWidget rootSprite = obj.GetComponent<UIWidget>();
		Transform highLightSprite = null;
		ShowHighLightSprite(rootSprite, ref highLightSprite);



		// No highlight child matched the step's resource name, so the overlay is abandoned by
		// deactivating the guide object.
		if (highLightSprite == null)
		{
			gameObject.SetActive(false);
			Debug.LogError(obj.name + ":is not exist");
			return;
		}

		// 引导范围图片
		Vector3 screenPos = Vector3.zero;
		GetBtnObjScreenPos(obj, m_aspect, ref screenPos);

		// 引导文字不能挡道
		CalcTipsLabelPos(screenPos);
		// 高亮背景
		m_highLightSprite.position = m_uiCam.ScreenToWorldPoint(screenPos);
		// Zeroes local z so the highlight sits in the guide panel's plane.
		m_highLightSprite.localPosition = new Vector3(m_highLightSprite.localPosition.x, m_highLightSprite.localPosition.y, 0);

		// 只需计算一边就可以
		if (m_isFirst)
		{
			// 点击完退出引导
			UIEventListener.Get(obj).onClick += FinishClickButton;

			TweenScale tweenScale = highLightSprite.gameObject.GetComponent<TweenScale>();
			if (tweenScale == null)
				tweenScale = highLightSprite.gameObject.AddComponent<TweenScale>();
			tweenScale.style = UITweener.Style.PingPong;
			tweenScale.from = new Vector3(1.0f, 1.0f, 1.0f);
            tweenScale.to = new Vector3(1.2f, 1.2f, 1.2f);
			tweenScale.value = tweenScale.from;
			tweenScale.duration = 1.0f;

		}


		// 获取按钮大小
		Vector2 objSize = Vector2.zero;
		if (rootSprite != null)
		{
			objSize = rootSprite.localSize;
			objSize.x *= m_aspect;
			objSize.y *= m_aspect;
		}

		// Edges of the target in screen pixels. For example, center (400,300), a 100×50 widget and
		// aspect 2 give left 300, right 500, top 350 and bottom 250.
		float objTop = screenPos.y + objSize.y / 2.0f;
		float objLeft = screenPos.x - objSize.x / 2.0f;
		float objRight = screenPos.x + objSize.x / 2.0f;
		float objBottom = screenPos.y - objSize.y / 2.0f;

		// Each Rect uses x, y as its top-left corner with y pointing up, and its height extends
		// downward. The four pieces tile the screen around the target in a pinwheel with no
		// overlap. On a 1280×720 screen with the example above they cover x 0–500/y 350–720, x
		// 0–300/y 0–350, x 300–1280/y 0–250 and x 500–1280/y 250–720.
		Rect[] blackRect = new Rect[4] {
											new Rect( m_vLB.x, m_vRT.y, objRight - m_vLB.x, m_vRT.y - objTop),		// 左上方
											new Rect( m_vLB.x, objTop, objLeft - m_vLB.x, objTop - m_vLB.y),		// 左下方
											new Rect( objLeft, objBottom, m_vRT.x - objLeft, objBottom - m_vLB.y),	// 右下方
											new Rect( objRight, m_vRT.y, m_vRT.x - objRight, m_vRT.y - objBottom),	// 右上方
									};
		for (int i = 0; i < 4; i++)
		{
			Transform trans = m_blackZone.GetChild(i);
			// The center is xMin plus half the width and yMin minus half the height, because yMin
			// holds the top edge here.
			Vector3 posInScreen = new Vector3(blackRect[i].xMin + blackRect[i].width / 2.0f, blackRect[i].yMin - blackRect[i].height /2.0f , 0.0f);
			Vector3 posInWorld = m_uiCam.ScreenToWorldPoint(posInScreen);
			posInWorld.z = obj.transform.position.z;
			trans.position = posInWorld;
			UIWidget widget = trans.GetComponent<UIWidget>();
			if (widget != null)
			{
				// Converts pixel sizes back to UI units by dividing by the aspect.
				widget.width = (int)(blackRect[i].width / m_aspect);
				widget.height = (int)(blackRect[i].height / m_aspect);
			}
		}

		m_isFirst = false;
	}


	void GetBtnObjScreenPos(GameObject obj, float aspect, ref Vector3 screenPos)
	{
		Vector3 objPos = obj.transform.position;
		// Projects with the main UI camera because the target belongs to the game UI, not the
		// guide UI.
		screenPos = m_mainUICam.WorldToScreenPoint(objPos);
		UIWidget widget = obj.GetComponent<UIWidget>();


		// 如果锚点在左边的话，需要补偿坐标
		if (widget.pivot == UIWidget.Pivot.Left)
		{
			// A left-pivot widget's position is its left edge, so half its width is added to reach
			// the center; for example, width 100 at aspect 2 adds 100 px.
			screenPos.x += widget.width * aspect / 2.0f;
		}

		// 如果有拖拽回调的话，需要补偿坐标
		UIDragScrollView drap = obj.GetComponent<UIDragScrollView>();
		if (drap)
		{
			// Dragging is disabled so the list cannot scroll away from the highlight, and the
			// panel's clip offset is subtracted from the position.
			drap.enabled = false;
			if (null != drap.scrollView)
			{
				GameObject panel = drap.scrollView.gameObject;
				UIPanel scrollView = panel.GetComponent<UIPanel>();							//获取scroll的时候会有拖拉的效果
				if (null != scrollView)
				{
					screenPos.x += -scrollView.clipOffset.x;
					screenPos.y += -scrollView.clipOffset.y;

				}
			}
		}

	}


void ShowHighLightSprite(UIWidget rootSprite, ref Transform trans)
	{


		// 显示需要显示的高亮背景
		string bgname;
		// Activates only the highlight child named by the step's resource ("type1" or "type2") and
		// deactivates the rest.
		if (m_guideResourceArray.TryGetValue(m_curStep, out bgname))
		{
			for (int i = 0; i < m_highLightSprite.childCount; i++)
			{
				Transform t = m_highLightSprite.GetChild(i);
				if (t.name == bgname)
				{
					t.gameObject.SetActive(true);
					trans = t;
				}
				else
				{
					t.gameObject.SetActive(false);
				}
			}
		}

		// The highlight takes the target widget's size in UI units.
		UISprite spr = trans.GetComponent<UISprite>();
		spr.width = rootSprite.width;
		spr.height = rootSprite.height;


		// A "type2" highlight also resizes its first child to 20 units larger each way; for
		// example, an 80×80 button gives a 100×100 frame.
		if (bgname == "type2")
		{
			Transform t = trans.GetChild(0);
			if (trans)
			{
				UISprite s = t.GetComponent<UISprite>();
				s.width = spr.width + 20;
				s.height = spr.height + 20;

			}

		}
		// 显示黑色背景
		m_blackZone.gameObject.SetActive(true);
		// 显示高亮背景
		m_highLightSprite.gameObject.SetActive(true);

	}


	public void FinishClickButton(GameObject go)
	{
		if (Singleton<Battle>.Instance)
			Singleton<Battle>.Instance.GameUnpause(GamePauseType.GamePause_PrimaryGuide, false);
		// Resetting m_isFirst lets the next ButtonHighLight step subscribe and set up its tween
		// again.
		m_isFirst = true;
		m_isFinished = true;
		m_blackZone.gameObject.SetActive(false);
		m_highLightSprite.gameObject.SetActive(false);


		// 清空消息
		UIEventListener.Get(go).onClick -= FinishClickButton;
		// 关闭提示label
		CloseTipsLabel();

		TweenScale tweenScale = m_mainSprite.gameObject.GetComponent<TweenScale>();
		if (tweenScale != null)
		{
			GameObject.Destroy(tweenScale);
			m_mainSprite.localScale = new Vector3(1f, 1f, 1f);
		}

        // From step 2 the guide jumps straight to 5 (ClickMA02), skipping the level-button and
        // chapter rows.
        if (m_curStep == (int)GuideSequence.Sequence_OutLevel1)
		{
			m_curStep = (int)GuideSequence.Sequence_ClickMA02;
		}
        else if (m_curStep == (int)GuideSequence.Sequence_ClickTowerChangeIcon)
		{
			// From step 25 it jumps to 27, which is GuideMaxStep, so the guide ends without
			// running the final WinTheGame row.
			m_curStep += 2;
		}
		else
		{
			m_curStep++;
		}

		NetSavePlayerPrefs.SavePlayerPrefs(GuideKey, m_curStep.ToString());
	}


	/// <summary>
	/// 设置是否开启引导的提示
	/// </summary>
	public void SetOpenGuideInfo(bool state)
	{
		// Accepting the guide starts its phase; declining it saves GuideMaxStep so InitGuideStart
		// returns false on later launches.
		m_isOpenGuide = state;

		if (m_isOpenGuide)
		{
			StartGuide();
		}
		else
		{
			NetSavePlayerPrefs.SavePlayerPrefs(PrimaryGuideUI.GuideKey, GuideMaxStep.ToString());
			IsInGuiding = false;
		}
	}


	/// <summary>
	/// 全屏界面引导全部适配
	/// </summary>
	public static void SetGuideScale(float scale)
	{
		// Static entry point that applies the scale to the live instance only once, guarded by
		// m_scaleInit.
		if(!Singleton<PrimaryGuideUI>.Instance)
			return;

		if (Singleton<PrimaryGuideUI>.Instance.GetScaleInit())
			return;

		GameObject guidePanel = GameObject.Find("Guide Panel");
		if (guidePanel != null)
		{
			for (int i = 0; i < guidePanel.transform.childCount; i++)
			{
				// Every child except the camera and the collider is scaled uniformly; for example,
				// scale 1.5 turns (1,1,1) into (1.5,1.5,1.5).
				if (guidePanel.transform.GetChild(i).name != "Guide Camera" &&
					guidePanel.transform.GetChild(i).name != "Collider")
				{
					Vector3 v3 = guidePanel.transform.GetChild(i).localScale;
					v3.x *= scale;
					v3.y *= scale;
					v3.z *= scale;
					guidePanel.transform.GetChild(i).localScale = v3;
				}
			}
		}

		Singleton<PrimaryGuideUI>.Instance.SetScaleInit(true);

		
	}

	/// <summary>
	/// 全屏引导点是否初始化
	/// </summary>
	public bool GetScaleInit()
	{
		return m_scaleInit;
	}

	/// <summary>
	/// 设置全屏引导Scale是否初始化
	/// </summary>
	public void SetScaleInit(bool state)
	{
		m_scaleInit = state;

		// Recomputes the aspect after scaling, so later pixel math uses the new layout.
		InitAspect();
	}

	/// <summary>
	/// 安装之后第一次进入游戏
	/// </summary>
	/// <returns>if return false, no guide info</returns>
	public bool InitGuideStart()
	{
		// Loads the saved phase. A finished guide turns itself off, and otherwise the
		// accept/decline prompt is shown.
		GetGuideStep();
		if (m_curStep >= GuideMaxStep)
		{
			IsInGuiding = false;
			return false;
		}

		ShowGuideConfirm();

		return true;
	}

	private void ShowGuideConfirm()
	{
		Transform conrimTran = this.transform.FindChild("confirm");
		conrimTran.gameObject.SetActive(true);
		GuideConfirmUI OpenTipBox = conrimTran.GetComponent<GuideConfirmUI>();

		// Hides the login screen's server chooser so it does not sit over the prompt.
		if(Singleton<LoginUI>.Instance)
			Singleton<LoginUI>.Instance.m_chooseSvrUI.SetActive(false);
	}

	/// <summary>
	/// Puts the tip in the quadrant opposite the target with a 30 px gap beyond half the tip
	/// sprite's size. For example, on a 1280×720 screen a target at (1000,600) with a 200×80 sprite
	/// gives (870,530).
	/// </summary>
	private void CalcTipsLabelPos(Vector3 objScreenPos)
	{
		UISprite spr = m_labelTips.Find("Sprite").GetComponent<UISprite>();
		Vector3 pos = Vector3.zero;

		// 如果物体在屏幕右边，提示文字显示在左边
		if (objScreenPos.x > Screen.width / 2)
		{
			pos.x = objScreenPos.x - spr.width / 2 - 30;
		}
		else
		{
			pos.x = objScreenPos.x + spr.width / 2 + 30;
		}

		// 如果物体在屏幕上方，提价文字显示在下方
		if (objScreenPos.y > Screen.height / 2)
		{
			pos.y = objScreenPos.y - spr.height / 2 - 30;
		}
		else
		{
			pos.y = objScreenPos.y + spr.height / 2 + 30;
		}
		Vector3 worldpos = m_uiCam.ScreenToWorldPoint(pos);
		string msg;
		// The tip text comes from the current step; a step with no entry leaves msg null.
		m_guideLabelArray.TryGetValue(m_curStep, out msg);
		ShowTipsLabel(worldpos, msg);
	}

	private void ShowTipsLabel(Vector3 worldPos, string tips)
	{
		m_labelTips.gameObject.SetActive(true);
		// Sets the world position directly, unlike SetLabelInfo, which reparents the tip.
		m_labelTips.position = worldPos;
		UILabel label = m_labelTips.Find("Label").GetComponent<UILabel>();
		label.text = tips;
	}

	private void CloseTipsLabel()
	{
		m_labelTips.gameObject.SetActive(false);
	}
}
