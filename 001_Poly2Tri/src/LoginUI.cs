/*
 * Runs the game's login screen as a Unity singleton component: it finds its child panels, buttons
 * and NGUI inputs by path, wires click, Enter and text-change handlers, plays the intro fade, and
 * restores saved credentials from PlayerPrefs. Text typed into the inputs is trimmed and copied
 * into the account, password, Jhm and nickname fields, and the click and submit handlers send
 * those fields through the Net* request classes. The m_loginClicked flag is set before each login
 * request and cleared by the LoginClicked callback; while it is set, the register panel cannot be
 * opened. Public methods such as OnLoginOK, OnLogoutOK and StartChangeName switch panels when
 * outside code calls them. A static coroutine preloads the UI prefab list into ResourceCache and
 * reports its progress.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class LoginUI : Singleton<LoginUI>
{
    //---------------------------界面变量-----
    [HideInInspector]
    public GameObject m_loginUI;         //登陆选择界面
    [HideInInspector]
    public GameObject m_registerUI;         //注册界面
    [HideInInspector]
    public GameObject m_chooseSvrUI;         //确认界面
    [HideInInspector]
    public GameObject m_changeNameUI;   //重命名界面
    //-------------------------逻辑变量-----
    [HideInInspector]
    public string m_accountName;       //账户名称
    [HideInInspector]
    public string m_password;          //登陆密码
    /// <summary>
    /// Jhm text from the login panel, first loaded from the LOGINJHM preference; LoginUUID_OnClick
    /// sends it as the password.
    /// </summary>
    [HideInInspector]
    public string m_loginJhm;
    /// <summary>
    /// Shared by the register and rename panels; StartChangeName resets it to empty before the
    /// rename panel opens.
    /// </summary>
    [HideInInspector]
    public string m_nickName;          //用户昵称
    //----------------------------按钮------
    private Transform m_login;                //登陆按钮          进入服务器选择界面
    private Transform m_loginUUID;
    private Transform m_loginDHPlatform;
    private Transform m_payDHPlatform;
    private Transform m_intoRegister;         //进入注册界面按钮
    private Transform m_enterGame;            //进入游戏按钮
    private Transform m_rigister;             //注册界面中的确定注册按钮
    private Transform m_registerReturn;       //注册界面中的返回登陆界面按钮
    private Transform m_changeName;           //改名界面中的改名按钮
    private Transform m_logout;               //注销按钮
    //----------------------------其它UI控件-----
    UILabel m_declar;                           // 选服界面：版本号
    // 登陆界面：
    [HideInInspector]
    public Transform m_loginAccountLabel;                 //登陆界面账户输入框
    [HideInInspector]
    public Transform m_loginPwdLabel;                     //登陆界面密码输入框
    [HideInInspector]
    public Transform m_loginJhmLabel;  
    // 注册界面：
    [HideInInspector]
    public Transform m_registerAccountLabel;              //注册界面账户输入框
    [HideInInspector]
    public Transform m_registerPwdLabel;                  //注册界面密码输入框
    [HideInInspector]
    public Transform m_registerNameLabel;                 //注册界面昵称输入框
    [HideInInspector]
    public Transform m_changeNameLabel;
    //-----------------------奇染变量-----------
    private bool m_loginClicked;                //防止连续点击
    //--------------------------
    Transform m_mask;
    Transform m_maskLogo;
    Transform m_vagueBack;
    /// <summary>
    /// Set by LoginUITweenOver once the login panel has faded in, or at once when a saved Jhm
    /// auto-login is sent.
    /// </summary>
    bool m_tweenOver;
    //---------------------------
    private bool m_autoLgoinJhm;
    /// <summary>
    /// Starts true so the first Update tries an auto-login exactly once.
    /// </summary>
    private bool m_autoLgoin = true;

    //--------------------------------------------------------------常用函数--

    private void Awake()
    {
        //游戏刚启动时，DataMgr未初始化，这里需要Load出Splash场景
        if(DataMgr.Instance == null)
        {
            // Without DataMgr, the start scene is loaded and Awake returns before ms_instance is
            // set or Init runs.
            Application.LoadLevel("Start");
            return;
        }

        // Stored only after DataMgr is known to exist.
        ms_instance = this;

        DataMgr.Instance.transform.Find("BackGroundCamera").gameObject.SetActive(true);

        // 初始化变量
        Init();

        // Loops the login music at 0.3 volume as background music.
        AudioSystem.PlayMusic("denglu", 0.3f, true, SoundType.BGM, PreSoundStateChange.STATECHANGE_STOP);

    }

    void Init()
    {
        // 遍历UI组件，初始化变量
        m_loginClicked = false;

        // Transform.Find returns null when a child path is missing, so a renamed child makes these
        // lines throw.
        m_loginUI = transform.Find("login").gameObject;
        m_registerUI = transform.Find("register").gameObject;
        m_chooseSvrUI = transform.Find("enter").gameObject;
        m_changeNameUI = transform.Find("changename").gameObject;
        // 登陆按钮
        m_login = transform.Find("login/button_login");
        m_loginUUID = transform.Find("login/button_loginUUID");
        m_loginDHPlatform = transform.Find("login/button_loginDHPlatform");
        m_payDHPlatform = transform.Find("login/button_payDHPlatform");
        m_intoRegister = transform.Find("login/button_register");
        m_enterGame = transform.Find("enter/button_enter");
        m_rigister = transform.Find("register/button_ensure");
        m_registerReturn = transform.Find("register/button_return");
        m_logout = transform.Find("enter/button_zhuxiao");
        m_changeName = transform.Find("changename/button_change");

        m_loginAccountLabel = transform.Find("login/account_input/account_label");
        m_loginPwdLabel = transform.Find("login/pwd_input/pwd_label");
        m_loginJhmLabel = transform.Find("login/jhm_input/jhm_label");
        m_registerAccountLabel = transform.Find("register/account_input/account_label");
        m_registerPwdLabel = transform.Find("register/pwd_input/pwd_label");
        m_registerNameLabel = transform.Find("register/name_input/name_label");
        m_changeNameLabel = transform.Find("changename/name_input/name_label");

        m_declar = transform.Find("declar_label").GetComponent<UILabel>();

        m_mask = transform.Find("mask");
        m_maskLogo = transform.Find("logo_mask");
        m_vagueBack = transform.Find("vague_back");

        // UI初始状态
        m_loginUI.gameObject.SetActive(true);
        // The panel is active but invisible; MaskTweenOver later fades it in through its
        // TweenAlpha.
        m_loginUI.GetComponent<UIWidget>().alpha = 0.0f;

        m_mask.gameObject.SetActive(true);
        m_maskLogo.gameObject.SetActive(true);

        // 初始化按钮监听
        InitEventListener();

        // 初始化用户名与密码
        InitUserNamePW();

        // 登陆账号框和按钮隐藏
        m_loginAccountLabel.parent.gameObject.SetActive(false);
        // Hides the account input's parent and the plain login button, leaving the other login
        // routes on the panel.
        m_login.gameObject.SetActive(false);
    }

    private void OnJhmAutoLogin()
    {
        // GetInt returns 0 when the key is missing, so a device with no NOTFIRSTLOGIN entry never
        // auto-logs in here.
        int noFirst = PlayerPrefs.GetInt("NOTFIRSTLOGIN");
        if (noFirst == 1)
        {
            string passward = PlayerPrefs.GetString("LOGINJHM");
            // GetString returns an empty string for a missing key, which skips the attempt.
            if (passward != string.Empty)
            {
                // The account is the device id on Android and iOS; on any other platform the
                // method returns without sending.
                if (Application.platform == RuntimePlatform.Android)
                {
                    m_accountName = SystemInfo.deviceUniqueIdentifier;
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    m_accountName = UnityIOSKit.GetUUID();
                }
                else
                    return;
                m_loginClicked = true;
                m_password = passward;
                m_autoLgoinJhm = true;
                // Marks the intro as finished without waiting for the fade.
                m_tweenOver = true;
                // LoginClicked is passed as the completion callback so the flag is cleared
                // afterwards.
                NetLogin.LoginJhm(m_accountName, m_password, LoginClicked);
            }
        }
    }

    private void OnProcAutoLogin(bool force = false)
    {
        // Runs only when the scene manager asks for an auto-login or the caller forces it; the
        // state is reset to None so it cannot fire again.
        if (SceneMgr.LoadingSceneState == SceneState.AutoLogin || force == true)
        {
            SceneMgr.LoadingSceneState = SceneState.None;
            string userName = PlayerPrefs.GetString("USERNAME");
            string password = PlayerPrefs.GetString("PASSWORD");
            m_loginClicked = true;
            NetLogin.Login(userName, password, LoginClicked);
        }
    }

    private void OnProcAutoLoginJhm(bool force = false)
    {
        if (SceneMgr.LoadingSceneState == SceneState.AutoLogin || force == true)
        {
            SceneMgr.LoadingSceneState = SceneState.None;

            // Sends the saved Jhm value as the password, but through the ordinary NetLogin.Login
            // request.
            string userName = PlayerPrefs.GetString("USERNAME");
            string jhmPassWord = PlayerPrefs.GetString("LOGINJHM");
            m_loginClicked = true;
            NetLogin.Login(userName, jhmPassWord, LoginClicked);
        }
    }

    void InitEventListener()
    {
        // The two random-name buttons are found only here, because nothing else in the class needs
        // them.
        Transform randomReg = this.transform.Find("register/btn_random");
        Transform randomChg = this.transform.Find("changename/btn_random");

        // 监听点击事件
        // 登陆
        UIEventListener.Get(m_login.gameObject).onClick += this.Login_OnClick;
        // UUID登陆
        UIEventListener.Get(m_loginUUID.gameObject).onClick += this.LoginUUID_OnClick;
        // 进入注册
        UIEventListener.Get(m_intoRegister.gameObject).onClick += this.EnterRegister_OnClick;
        // 进入游戏
        UIEventListener.Get(m_enterGame.gameObject).onClick += this.EnterGame_OnClick;
        // 注册
        UIEventListener.Get(m_rigister.gameObject).onClick += this.Register_OnClick;
        // 退回登陆界面
        UIEventListener.Get(m_registerReturn.gameObject).onClick += this.RegisterReturn_OnClick;
        UIEventListener.Get(m_logout.gameObject).onClick += this.Logout_OnClick;

        UIEventListener.Get(randomReg.gameObject).onClick   += this.BtnRegRandom_OnClick;
        UIEventListener.Get(randomChg.gameObject).onClick   += this.BtnChgRandom_OnClick;
        UIEventListener.Get(m_changeName.gameObject).onClick    += this.BtnChangeName_OnClick;

        // 添加输入框回车事件处理器
        EventDelegate.Add(m_loginAccountLabel.GetComponent<UIInput>().onSubmit, this.LoginAccountLabel_OnSubmit);
        EventDelegate.Add(m_loginPwdLabel.GetComponent<UIInput>().onSubmit, this.LoginPwdLabel_OnSubmit);

        // On the register panel, Enter moves from account to password to nickname, and Enter on
        // the nickname registers.
        EventDelegate.Add(m_registerAccountLabel.GetComponent<UIInput>().onSubmit, this.RegisterAccountLabel_OnSubmit);
        EventDelegate.Add(m_registerPwdLabel.GetComponent<UIInput>().onSubmit, this.RegisterPwdLabel_OnSubmit);
        EventDelegate.Add(m_registerNameLabel.GetComponent<UIInput>().onSubmit, this.RegisterNameLabel_OnSubmit);

        // 添加输入框内容改变事件处理器
        UIInputAddOnChange(this, "LoginAccountInputChange",  m_loginAccountLabel);
        UIInputAddOnChange(this, "RegisterAccountInputChange", m_registerAccountLabel);
        UIInputAddOnChange(this, "LoginPwdInputChange",      m_loginPwdLabel);
        UIInputAddOnChange(this, "LoginJhmInputChange",      m_loginJhmLabel);
        UIInputAddOnChange(this, "RegisterPwdInputChange",   m_registerPwdLabel);
        UIInputAddOnChange(this, "RegisterNameInputChange",  m_registerNameLabel);
        UIInputAddOnChange(this, "ChangeNameInputChange",    m_changeNameLabel);

        // When the mask fade finishes, MaskTweenOver starts the next stage of the intro.
        TweenAlpha tween  = m_mask.GetComponent<TweenAlpha>();
        if (tween != null) {
            tween.PlayForward();
            tween.AddOnFinished(this.MaskTweenOver);
        }

        // The blurred background fades in alongside the mask and has no completion callback.
        TweenAlpha tween1 = m_vagueBack.GetComponent<TweenAlpha>();
        if (tween1 != null) {
            tween1.PlayForward();
        }
    }

    /// <summary>
    /// Second intro stage: the logo moves and scales while the login panel fades in, and the end of
    /// that fade calls LoginUITweenOver.
    /// </summary>
    void MaskTweenOver()
    {
        TweenPosition tweenPos = m_maskLogo.GetComponent<TweenPosition>();
        if (tweenPos != null) {
            tweenPos.PlayForward();
        }

        TweenScale scale = m_maskLogo.GetComponent<TweenScale>();
        if (scale != null) {
            scale.PlayForward();
        }

        TweenAlpha tween = m_loginUI.GetComponent<TweenAlpha>();
        if (tween != null) {
            tween.PlayForward();
            tween.AddOnFinished(this.LoginUITweenOver);
        }
    }

    void LoginUITweenOver()
    {
       m_tweenOver = true;
    }

    /// <summary>
    /// Builds an EventDelegate for the named method and binds its first parameter to the input's
    /// "value" member, so every change passes the current text as the handler's string argument.
    /// When parameters is null, no handler is added.
    /// </summary>
    static void UIInputAddOnChange(MonoBehaviour target, string methodName, Transform input)
    {
        string propertyName = "value";

        EventDelegate eventDeleget = new EventDelegate(target, methodName);
        EventDelegate.Parameter[] parameter = eventDeleget.parameters;
        if (parameter != null)
        {
            EventDelegate.Parameter para = parameter[0];
            if (para != null)
            {
                para.obj = input.GetComponent<UIInput>();
                para.field = propertyName;
                EventDelegate.Add(input.GetComponent<UIInput>().onChange, eventDeleget);
            }
        }
    }

    /// <summary>
    /// Runs after the change handlers are attached, so the saved values it writes into the inputs
    /// go through the same path as typed text.
    /// </summary>
    void InitUserNamePW()
    {
        string szAccountName = PlayerPrefs.GetString("USERNAME");
        string szPassword    = PlayerPrefs.GetString("PASSWORD");

        m_loginJhm = PlayerPrefs.GetString("LOGINJHM");

        // With no saved account, a test account is created, for example Random.value 0.426 gives
        // (int)42.6 + 1 = 43, and it is saved so later launches reuse it.
        if (szAccountName == string.Empty)
        {
            int rand = (int)(UnityEngine.Random.value * 100) + 1;
            szAccountName = "ceshi" + rand;
            szPassword    = "123456";
            PlayerPrefs.SetString("USERNAME",szAccountName);
            PlayerPrefs.SetString("PASSWORD", szPassword);
        }

        if (szAccountName != string.Empty)
        {
            m_loginAccountLabel.GetComponent<UIInput>().value = szAccountName;
        }

        // The password can still be empty if USERNAME was saved without PASSWORD.
        if (szPassword != string.Empty)
        {
            m_loginPwdLabel.GetComponent<UIInput>().value = szPassword;
        }
    }

    void Start()
    {
        ButtonAudio.AddClickSoundToAllButton();
        
        // The version label is a fixed integer joined to the prefix text.
        m_declar.text = "版本号：" + 20150303;
    }

    // Update is called once per frame
    void Update()
    {
        // 自动登陆: once the screen is up, a relink's saved account, else a saved activation code.
        if (m_autoLgoin)
        {
            // Cleared first so the attempt happens on only one frame.
            m_autoLgoin = false;
            OnProcAutoLogin();
            // The Jhm login is tried only when the saved-account attempt did not start a request,
            // since that attempt sets m_loginClicked.
            if (!m_loginClicked)
            {
                OnJhmAutoLogin();
            }
        }
    }

    void Logout_OnClick(GameObject obj)
    {
        // Disabled until OnLogoutOK turns it back on.
        ButtonState.SetButtonState(m_logout, false);
        NetLogout.Logout();
    }

    public void OnLogoutOK()
    {
        // Clears the session id and returns from the server panel to the login panel.
        DataMgr.SessionID = string.Empty;
        m_loginUI.SetActive(true);
        m_chooseSvrUI.SetActive(false);
        ButtonState.SetButtonState(m_logout, true);
    }

    void BtnRegRandom_OnClick(GameObject obj)
    {
        string name = GetRandName();
        m_registerNameLabel.GetComponent<UIInput>().value = name;
    }

    void BtnChgRandom_OnClick(GameObject obj)
    {
        string name = GetRandName();
        m_changeNameLabel.GetComponent<UIInput>().value = name;
    }

    void BtnChangeName_OnClick(GameObject obj)
    {
        // Only the empty string is rejected; the rename request itself toggles nothing, and
        // OnChangeNameStart and OnChangeNameEnd disable and re-enable the button around it.
        if (m_nickName == string.Empty)
        {
            XUtil.ShowErrorTip("昵称不能为空！");
            return;
        }

        NetRenameNickName.RenameNickName(m_nickName);
    }

    public void OnChangeNameStart()
    {
        ButtonState.SetButtonState(m_changeName, false);
    }

    public void OnChangeNameEnd()
    {
        ButtonState.SetButtonState(m_changeName, true);
    }
    // 暂时使用
    static string GetRandName()
    {
        // Builds a name from two separate random picks in CfgProps: the sLastName of one entry
        // followed by the sFirstName of another. Each pick is reached by counting through the
        // enumeration, so with 5 entries and draws 2 and 4 the name is the third entry's last name
        // plus the fifth entry's first name. An empty collection gives an empty string.
        string name = string.Empty;

        int preLen = DataMgr.NameCfgs.CfgProps.Count;
        int preRandIdx = UnityEngine.Random.Range(0, preLen);

        int tempLenPre = 0;
        foreach (var info in DataMgr.NameCfgs.CfgProps)
        {
            if (preRandIdx == tempLenPre)
            {
                name += info.Value.Get<string>(NameCfgPropType.sLastName);
                break;
            }
            tempLenPre++;
        }

        int postLen = DataMgr.NameCfgs.CfgProps.Count;
        int postRandIdx = UnityEngine.Random.Range(0, postLen);

        int tempLenPost = 0;
        foreach (var info in DataMgr.NameCfgs.CfgProps)
        {
            if (postRandIdx == tempLenPost)
            {
                name += info.Value.Get<string>(NameCfgPropType.sFirstName);
                break;
            }
            tempLenPost++;
        }

        return name;
    }



    /// <summary>
    /// 发送登陆请求
    /// </summary>
    public void Login_OnClick(GameObject go)
    {
        // Sends whatever the change handlers last stored in m_accountName and m_password.
        m_loginClicked = true;
        NetLogin.Login(m_accountName, m_password, LoginClicked);
    }

    public void LoginUUID_OnClick(GameObject go)
    {
        // The Jhm value is the password; on Android and iOS the device id replaces the account
        // name, and elsewhere the typed account stays.
        m_password = m_loginJhm;

        if (Application.platform == RuntimePlatform.Android)
        {
            m_accountName = SystemInfo.deviceUniqueIdentifier;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            m_accountName = UnityIOSKit.GetUUID();
        }

        // Only an empty Jhm is replaced, by a fixed default password.
        if (m_password == string.Empty)
        {
            m_password = "123456";
        }
        m_loginClicked = true;
        NetLogin.LoginJhm(m_accountName, m_password, LoginClicked);
    }

    public void LoginDHPlatform_OnClick(GameObject go)
    {
        // Calls the static Java method login on an Android wrapper class through Unity's Java
        // bridge.
        AndroidJavaClass clazz = new AndroidJavaClass("com.raltafen.hgame.td.DHLogin.DHLoginWrapper");
        if (clazz != null)
        {
            clazz.CallStatic("login");
        }
        else
        {
            XUtil.ShowErrorTip("LoginDHPlatform_OnClick AndroidJavaClass Null");
        }
    }

    public void PayDHPlatform_OnClick(GameObject go)
    {
        // Calls the static Java method pay on an Android wrapper class the same way.
        AndroidJavaClass clazz = new AndroidJavaClass("com.raltafen.hgame.td.DHPay.DHPayWrapper");
        if (clazz != null)
        {
            clazz.CallStatic("pay");
        }
        else
        {
            XUtil.ShowErrorTip("LoginDHPlatform_OnClick AndroidJavaClass Null");
        }
    }

    /// <summary>
    /// 登陆平台请求返回信息
    /// </summary>
    public void LoginDHPlatForm_Ret(string msg)
    {
        // Expects state|userId|token, for example "s|42|abc" gives state s, userId 42 and token
        // abc; a message with fewer than three fields throws IndexOutOfRangeException.
        XUtil.ShowErrorTip("LoginDHPlatForm_Ret: " + msg);
        string[] chars = new string[] { "|" };
        // chars[0][0] is the single '|' character used as the separator.
        string[] mgsArr = msg.Split(chars[0][0]);

        string state  = mgsArr[0];
        string userId = mgsArr[1];
        string token  = mgsArr[2];

        // An empty state means failure, and the other two fields are joined into the error text.
        if (state == string.Empty)
        {
            string errInfo = userId + token;
            XUtil.ShowErrorTip("LoginDHPlatFormFail: " + errInfo);
            return;
        }
        XUtil.ShowErrorTip("LoginDHPlatFormSucceed: " + token);

        // Passes no completion callback, so m_loginClicked is left unchanged.
        NetDHLogin.DHLogin(state, userId, token, null);
    }

    public void LoginDHPlatForm_ErrorTip(string tip)
    {
        XUtil.ShowErrorTip("LoginDHPlatForm: " + tip);
    }

    public void OnLoginOK()
    {
        // Swaps the login panel for the server panel.
        m_loginUI.SetActive(false);
        m_chooseSvrUI.SetActive(true);

        // 自动登录方便测试
        if (SceneMgr.IsLoadingDone && PlayerPrefs.GetInt("AutoLoginForTest", 0) == 1)
        {
            EnterGame_OnClick(null);
        }
    }

    public void StartChangeName()
    {
        m_nickName = string.Empty;
        LoginUI.Instance.m_changeNameUI.SetActive(true);
        LoginUI.Instance.m_chooseSvrUI.SetActive(false);
    }

    //进入到游戏界面
    public void EnterGame_OnClick(GameObject go)
    {
        NetEnterGame.EnterGame();
    }

    //进入到注册界面
    public void EnterRegister_OnClick(GameObject go)
    {
        // Opening the register panel is blocked while a login request is still pending.
        if (m_loginClicked == true)
        {
            return;
        }
        
        m_loginUI.SetActive(false);
        m_registerUI.SetActive(true);
    }

    //进入到战斗界面
    public void Battle_OnClick(GameObject go)
    {
        SceneMgr.ChangeScene(SceneType.Main);
    }

    /// <summary>
    /// 获取字符串长度，中文,日文，韩文(2字节)或者其它输入法输入(3字节)为2
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public int GetStrLength(string str)
    {
        // The count is the byte length in the platform's default encoding, so one CJK character
        // counts 2 under a double-byte code page and 3 under UTF-8.
        byte[] buffer = System.Text.Encoding.Default.GetBytes(str);
        return buffer.Length;
    }

    /// <summary>
    /// 检测字符串中是否包含非法字符
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool HasIllegalChar(string str)
    {
        // Null, empty or whitespace-only input counts as legal.
        if (str == null || str.Trim() == string.Empty)
        {
            return false;
        }
        string lowerStr = str.ToLower();

        // Matches only the ASCII comma, period, question mark and exclamation mark, so "a.b" is
        // illegal while a full-width period is not.
        String regexstr = ",|\\.|\\?|!";

        if (Regex.Match(lowerStr, regexstr, RegexOptions.IgnoreCase).Success)
        {
            return true;
        }

        return false;
    }

    public void Register_OnClick(GameObject go)
    {
        // Sends the stored fields without any checks of its own.
        NetRegister.Register(m_accountName, m_password, m_nickName);
    }

    //返回登陆界面
    public void RegisterReturn_OnClick(GameObject go)
    {
        m_registerUI.SetActive(false);
        m_loginUI.SetActive(true);
    }

    // 账户Label按下回车
    public void LoginAccountLabel_OnSubmit()
    {
        m_loginPwdLabel.GetComponent<UIInput>().isSelected = true;
    }

    // 密码Label按下回车
    public void LoginPwdLabel_OnSubmit()
    {
        m_loginClicked = true;
        NetLogin.Login(m_accountName, m_password, LoginClicked);
    }

    // 账户Label按下回车
    public void RegisterAccountLabel_OnSubmit()
    {
        m_registerPwdLabel.GetComponent<UIInput>().isSelected = true;
    }

    // 密码Label按下回车
    public void RegisterPwdLabel_OnSubmit()
    {
        m_registerNameLabel.GetComponent<UIInput>().isSelected = true;
    }

    // 昵称Label按下回车
    public void RegisterNameLabel_OnSubmit()
    {
        NetRegister.Register(m_accountName, m_password, m_nickName);
    }

    public void LoginAccountInputChange(string str)
    {
        // The login and register account inputs both write m_accountName, so the input edited last
        // decides what is sent; the two password inputs share m_password the same way.
        InputValidate(ref m_accountName, str, m_loginAccountLabel);
    }

    public void RegisterAccountInputChange(string str)
    {
        InputValidate(ref m_accountName, str, m_registerAccountLabel);
    }

    public void LoginPwdInputChange(string str)
    {
        InputValidate(ref m_password, str, m_loginPwdLabel);
    }

    public void LoginJhmInputChange(string str)
    {
        InputValidate(ref m_loginJhm, str, m_loginJhmLabel);
    }

    public void RegisterPwdInputChange(string str)
    {
        InputValidate(ref m_password, str, m_registerPwdLabel);
    }

    public void RegisterNameInputChange(string str)
    {
        InputValidate(ref m_nickName, str, m_registerNameLabel);
    }

    public void ChangeNameInputChange(string str)
    {
        InputValidate(ref m_nickName, str, m_changeNameLabel);
    }

    /// <summary>
    /// Drops the last character until the UTF-8 byte count fits characterLimit, where 0 means no
    /// limit. For example, with a limit of 6, "你好a" is 7 bytes and becomes "你好", which is 6 bytes.
    /// The trimmed text is written back to the input and into the field passed by ref.
    /// </summary>
    private void InputValidate(ref string save, string str, Transform inputTrans)
    {
        UIInput input = inputTrans.GetComponent<UIInput>();

        // If the UIInput component is missing, the field keeps its old value.
        if (!input)
            return;

        int maxLen = input.characterLimit;
        if (maxLen != 0)
        {
            while (System.Text.Encoding.UTF8.GetBytes(str).Length > maxLen)
            {
                str = str.Substring(0, str.Length-1);
            }
        }

        input.value = str;
        save = str;
    }

    private void LoginClicked()
    {
        // Completion callback for login requests; it allows new clicks and the register panel
        // again.
        m_loginClicked = false;
    }

    //--------------------------------------------------------------过场动画--
    public static IEnumerator LoadResourceAsync(AsyncOperationEx asyn)
    {
        asyn.progress = 0f;
        asyn.isDone = false;
        int loadCount = 0;
        string uiPath = ABResPathEx.GetResPath(ResourceGroup.ResourceGroupGUI);

        if (ResourceCache.ResourceCacheEditorMode)
        {
            foreach (string v in ResourceCache.UIPrefabList)
            {
                string path = uiPath + "/" + v + ".prefab";
                // In editor mode each prefab is loaded synchronously from the asset path, one per
                // frame; Add throws if the path is already cached.
                GameObject asset = (GameObject)Resources.LoadAssetAtPath(path, typeof(GameObject));
                ResourceCache.Instance.UIPrefabs.Add(path, asset);

                ++loadCount;
                asyn.progress = (float)loadCount / ResourceCache.Instance.UIPrefabs.Count;
                yield return 0;
            }
        }
        else
        {
            // Otherwise all GUI bundle loads start at once, keyed by the same prefab path that
            // later becomes the cache key.
            Dictionary<string, WWWLoader> loadDict = new Dictionary<string, WWWLoader>();
            foreach (string v in ResourceCache.UIPrefabList)
            {
                string path = uiPath + "/" + v + ".prefab";
                string fileName = Path.GetFileNameWithoutExtension(v);

                loadDict.Add(path, ResourceManager.Instance.AsyncLoadGUI(fileName));
            }

            float progress = 0;
            while (true)
            {
                progress = 0f;
                loadCount = 0;

                // A finished loader counts as 1 and an unfinished one adds its own fraction, so
                // loaders at done, 0.5 and 0.2 give (1 + 0.5 + 0.2) / 3 ≈ 0.57.
                foreach (KeyValuePair<string, WWWLoader> kv in loadDict)
                {
                    WWWLoader l = kv.Value;

                    if (l.isDone)
                    {
                        ++loadCount;
                        ++progress;
                    }
                    else
                    {
                        progress += l.progress;
                    }
                }

                asyn.progress = progress / loadDict.Count;
                // The loop ends only when every loader is done; with an empty list it exits on the
                // first pass, and progress is then set to 1.
                if (loadCount == loadDict.Count)
                    break;

                yield return 0;
            }

            // Each main asset is cached and its loader is passed to DontReleaseFile.
            foreach (KeyValuePair<string, WWWLoader> kv in loadDict)
            {
                WWWLoader l = kv.Value;
                ResourceCache.Instance.UIPrefabs.Add(kv.Key, (GameObject)l.MainAsset);
                ResourceManager.Instance.kWWWLoaderManager.DontReleaseFile(l);
            }
        }

        asyn.progress = 1f;
        asyn.isDone   = true;
    }
}
