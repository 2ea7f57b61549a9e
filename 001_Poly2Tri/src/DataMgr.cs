/*
 * Holds the game's global data as a table of typed slots indexed by DataMgrPropType. DataMgrProp
 * fills the slots with fresh config objects, the local player and a GM flag, and DataMgr exposes
 * each slot through static properties. DataMgr is a persistent singleton MonoBehaviour: Awake
 * keeps the first instance, sets frame rate and touch options, adds resource and scene components,
 * and calls Reset, which rebuilds the table and seeds map and message state. Update pumps the
 * pushed-message, error-tip and popup managers each frame and quits on Escape.
 */
using UnityEngine;
using LuaInterface;


public class DataMgrProp : PropHolder
{
    /// <summary>
    /// Config slots are filled first, then the player and a GM mode of false.
    /// </summary>
    public DataMgrProp()
        : base(typeof(DataMgrPropType), false)
    {
        InitXmlCfg();
        Set(DataMgrPropType.Player, new Player());
        Set(DataMgrPropType.GMMode, false);
    }
    
    /// <summary>
    /// Every config is constructed here, so its constructor runs again each time Reset creates a
    /// new DataMgrProp.
    /// </summary>
    private void InitXmlCfg()
    {
        Set(DataMgrPropType.UnitCfg, new UnitCfg());
        Set(DataMgrPropType.SkillCfg, new SkillCfg());
        Set(DataMgrPropType.ItemCfg, new ItemCfg());
        Set(DataMgrPropType.ModelDepCfg, new ModelDepCfg());
        Set(DataMgrPropType.MapCfg, new MapCfg());
        Set(DataMgrPropType.RefineCfg, new RefineCfg());
        Set(DataMgrPropType.StrenthenCfg, new StrenthenCfg());
        Set(DataMgrPropType.CombCfg, new CombCfg());
        Set(DataMgrPropType.BuffCfg, new BuffCfg());
        Set(DataMgrPropType.TaskCfg, new TaskCfg());
        Set(DataMgrPropType.MapTaskCfg, new MapTaskCfg());
        Set(DataMgrPropType.ActionCfg, new ActionCfg());
        Set(DataMgrPropType.VIPCfg, new VIPCfg());
        Set(DataMgrPropType.UnlockCfg, new UnlockCfg());
        Set(DataMgrPropType.SignInCfg, new SignInCfg());
        Set(DataMgrPropType.BaoXiangCfg, new BaoXiangCfg());
        Set(DataMgrPropType.NameCfg, new NameCfg());
        Set(DataMgrPropType.GoldSwitch, new GoldSwitchCfg());
    }

    /// <summary>
    /// A null slot is overwritten with default(T) before the cast. For a value type such as int
    /// this stores and returns 0; for a reference type it stays null. Example: LastMsgFetchID read
    /// before any set returns 0. A stored value of another type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    public T Get<T>(DataMgrPropType type)
    {
        if (Props[(int)type].value == null)
        {
            Props[(int)type].value = default(T);
        }
        return (T)Props[(int)type].value;
    }

    /// <summary>
    /// Any exception from indexing or assignment, such as an index outside Props, is caught and
    /// only logged with the enum name, so a failed Set leaves the slot unchanged.
    /// </summary>
    public void Set<T>(DataMgrPropType type, T value)
    {
        try
        {
            Props[(int)type].value = value;
        }
        catch
        {
            Debug.Log("DataMgrPropType Set Error: " + System.Enum.GetName(typeof(DataMgrPropType), type));
        }
    }
}


public class DataMgr : Singleton<DataMgr>
{
    public const float MaxIdleTimeToRelink = 300; // 最长多久连接一下
    public const int ClientVersion = 20150303;
    public const string ReleaseVersion = ""; // 新版本第N次发布会第M个迭代，如果是第N次发布会第一个版本我们叫specail

    public GameObject EquipInfo;
        
    #region Props
    // Data datas Table
    // 静态Prop
    private DataMgrProp m_prop = null;

    /// <summary>
    /// Every static accessor below goes through this, so all of them need the singleton instance
    /// and a non-null m_prop.
    /// </summary>
    public static DataMgrProp Prop { get { return Singleton<DataMgr>.Instance.m_prop;}}
    public static UnitCfg UnitCfgs { get { return Prop.Get<UnitCfg>(DataMgrPropType.UnitCfg); } }
    public static SkillCfg SkillCfgs { get { return Prop.Get<SkillCfg>(DataMgrPropType.SkillCfg); } }
    public static ItemCfg ItemCfgs { get { return Prop.Get<ItemCfg>(DataMgrPropType.ItemCfg); } }
    public static ModelDepCfg ModelDepCfgs { get { return Prop.Get<ModelDepCfg>(DataMgrPropType.ModelDepCfg); } }
    public static MapCfg MapCfgs { get { return Prop.Get<MapCfg>(DataMgrPropType.MapCfg); } }
    public static RefineCfg RefineCfgs { get { return Prop.Get<RefineCfg>(DataMgrPropType.RefineCfg); } }
    public static StrenthenCfg StrenthenCfgs { get { return Prop.Get<StrenthenCfg>(DataMgrPropType.StrenthenCfg); } }
    public static CombCfg CombCfgs { get { return Prop.Get<CombCfg>(DataMgrPropType.CombCfg); } }
    public static BuffCfg BuffCfgs { get { return Prop.Get<BuffCfg>(DataMgrPropType.BuffCfg); } }
    public static TaskCfg TaskCfgs { get { return Prop.Get<TaskCfg>(DataMgrPropType.TaskCfg); } }
    public static MapTaskCfg MapTaskCfgs { get { return Prop.Get<MapTaskCfg>(DataMgrPropType.MapTaskCfg); } }
    public static ActionCfg ActionCfgs { get { return Prop.Get<ActionCfg>(DataMgrPropType.ActionCfg); } }
    public static VIPCfg VIPCfgs { get { return Prop.Get<VIPCfg>(DataMgrPropType.VIPCfg); } }
    public static UnlockCfg UnlockCfgs { get { return Prop.Get<UnlockCfg>(DataMgrPropType.UnlockCfg); } }
    public static NameCfg NameCfgs { get { return Prop.Get<NameCfg>(DataMgrPropType.NameCfg); } }
    public static GoldSwitchCfg GoldSwitchCfgs { get { return Prop.Get<GoldSwitchCfg>(DataMgrPropType.GoldSwitch); } }
    public static SignInCfg SignInCfgs { get { return Prop.Get<SignInCfg>(DataMgrPropType.SignInCfg); } }
    public static BaoXiangCfg BaoXiangCfgs { get { return Prop.Get<BaoXiangCfg>(DataMgrPropType.BaoXiangCfg); } }

    //玩家属性
    public static Player PlayerSelf { get { return Prop.Get<Player>(DataMgrPropType.Player); } }
    //服务器端Session，登陆之后不变
    public static string SessionID { get { return PlayerSelf.Prop.Get<string>(PlayerPropType.sessionid); } set { PlayerSelf.Prop.Set<string>(PlayerPropType.sessionid, value); } }
    //上次发送的MsgFetch消息ID
    public static int LastMsgFetchID { get { return Prop.Get<int>(DataMgrPropType.MsgFetchMaxID); } set { Prop.Set<int>(DataMgrPropType.MsgFetchMaxID, value); } }

    //战斗配置
    public static BattleCfg CurBattle { get { return Prop.Get<BattleCfg>(DataMgrPropType.CurBattle); } set { Prop.Set<BattleCfg>(DataMgrPropType.CurBattle, value); } }
    /// <summary>
    /// Reset sets CurMapID and CurMapType. CurChapter and ModelShowItemType read as 0 until
    /// assigned, through the default(T) path in Get.
    /// </summary>
    public static int CurMapID { get { return Prop.Get<int>(DataMgrPropType.CurMapID); } set { Prop.Set<int>(DataMgrPropType.CurMapID, value); } }
    public static int CurChapter { get { return Prop.Get<int>(DataMgrPropType.CurChapter); } set { Prop.Set<int>(DataMgrPropType.CurChapter, value); } }
    public static MapType CurMapType { get { return Prop.Get<MapType>(DataMgrPropType.CurMapType); } set { Prop.Set<MapType>(DataMgrPropType.CurMapType, value); } }
    public static int ModelShowItemType { get { return Prop.Get<int>(DataMgrPropType.ModelShowItemType); } set { Prop.Set<int>(DataMgrPropType.ModelShowItemType, value); } }
    #endregion
    
    
    #region monobehaviour
    private void Awake()
    {
        // A second DataMgr destroys only this component and returns, so the first instance stays
        // the only one and Init runs once.
        if (ms_instance != null)
        {
            DestroyObject(this);
            return;
        }

        ms_instance = this;
        // Keeps this object, and the components Init adds to it, across scene loads.
        DontDestroyOnLoad(this);
        
        Application.targetFrameRate = 30;
        Input.multiTouchEnabled = false;

        Init();
    }

    /// <summary>
    /// ResourceCache and SceneMgr are added before error setup and Reset run, so they already exist
    /// on this object when those steps execute.
    /// </summary>
    private void Init()
    {
        gameObject.AddComponent<ResourceCache>();
        gameObject.AddComponent<SceneMgr>();

        {
            XError.InitErrors();
            OnInitLuaMgr();
            Reset();
        }
    }
    #endregion
    
    #region private
    private void OnInitLuaMgr()
    {
    }
    #endregion

    #region Test
    public void Test()
    {
        Debug.Log("test Start");

        // Loads a Lua skill script as a TextAsset through ResourceCache, between two log lines.
        ResourceCache.LoadAtResource<TextAsset>(ResourceCache.SKILL_PATH + "SB02.lua", CacheType.Generic);

        Debug.Log("test End");
    }
    #endregion

    /// <summary>
    /// Restores normal time scale and replaces the whole prop table, discarding any player and
    /// battle state held in it. If the constructor throws, the error is only logged and m_prop
    /// keeps its previous value, which is null on the first run.
    /// </summary>
    public void Reset()
    {
        Time.timeScale = 1.0f;
        try
        {
            m_prop = new DataMgrProp();
        }
        catch
        {
            Debug.Log("new DataMgrProp ERROR");
        }
        
        CurMapID = 0;
        CurMapType = MapType.Zen;
        LastMsgFetchID = 0;
        Task.InitTaskList();
    }

    // Update is called once per frame
    void Update()
    {
        // Runs in order each frame: pushed-message fetch processing, error tips, then popup
        // windows.
        NetPushMsgFetch.OnPushMsgFetchProc();
        ErrorTipMgr.Update();
        PushMsgPopWndMgr.Update();

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    void OnGUI()
    {
        // OnGUI can run several times per frame, once per GUI event, so the relink UI update runs
        // at that rate.
        RelinkUI.OnRelinkUIUpdate();
    }
}
