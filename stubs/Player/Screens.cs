// Stand-in for art the project lacks: the UI screens are engine prefabs, so the host registers a
// screen's objects (the paths its script looks up) as a prefab of the screen's name.
using UnityEngine;

public static partial class Screens
{
    /// <summary>The object at the path under root, made with its parents where missing.</summary>
    public static GameObject Node(GameObject root, string path)
    {
        Transform t = root.transform;
        foreach (string part in path.Split('/'))
        {
            Transform next = t.Find(part);
            if (next == null)
            {
                GameObject go = new GameObject(part);
                go.layer = root.layer;
                go.transform.parent = t;
                next = go.transform;
            }
            t = next;
        }
        return t.gameObject;
    }

    public static T Add<T>(GameObject root, string path) where T : Component
    {
        GameObject go = Node(root, path);
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }

    /// <summary>
    /// A tappable NGUI button: sprite, collider, UIButton. Taps reach it through UICamera; its
    /// collider has no size, so rays aimed at the field pass the stand-in screen.
    /// </summary>
    public static GameObject Button(GameObject root, string path)
    {
        GameObject go = Node(root, path);
        go.AddComponent<UISprite>();
        go.AddComponent<BoxCollider>().size = Vector3.zero;
        go.AddComponent<UIButton>();
        return go;
    }

    /// <summary>The screen's root, as NGUI makes one: UIRoot and UIPanel on the MyUI layer.</summary>
    public static void UIRootOf(GameObject root)
    {
        root.layer = LayerMask.NameToLayer("MyUI");
        root.AddComponent<UIRoot>();
        root.AddComponent<UIPanel>();
    }

    /// <summary>The login screen (LoginUI.Init's paths).</summary>
    public static void RegisterLoginUI()
    {
        EngineHost.RegisterPrefab("LoginUI", root =>
        {
            UIRootOf(root);
            foreach (string panel in new[] { "login", "register", "enter", "changename" })
                Add<UIWidget>(root, panel);
            foreach (string button in new[] { "login/button_login", "login/button_loginUUID", "login/button_loginDHPlatform",
                "login/button_payDHPlatform", "login/button_register", "enter/button_enter", "enter/button_zhuxiao",
                "register/button_ensure", "register/button_return", "register/btn_random", "changename/button_change",
                "changename/btn_random" })
                Button(root, button);
            foreach (string input in new[] { "login/account_input/account_label", "login/pwd_input/pwd_label",
                "login/jhm_input/jhm_label", "register/account_input/account_label", "register/pwd_input/pwd_label",
                "register/name_input/name_label", "changename/name_input/name_label" })
                Add<UIInput>(root, input);
            Add<UILabel>(root, "declar_label");
            Node(root, "mask");
            Node(root, "logo_mask");
            Node(root, "vague_back");
            foreach (string panel in new[] { "register", "enter", "changename" })
                Node(root, panel).SetActive(false);
            root.AddComponent<LoginUI>();
        });
        // The tip every screen shows (ErrorTip.Init's label and tween).
        EngineHost.RegisterPrefab("ErrorTip", root =>
        {
            root.AddComponent<UILabel>();
            root.AddComponent<TweenPosition>().enabled = false;
            root.AddComponent<ErrorTip>();
        });
    }

    /// <summary>
    /// The first scene's tutorial objects: the guide panel (PrimaryGuideUI and the offer it shows)
    /// holding XHero/GuidePanelEx with the zone that waits for the first monster.
    /// </summary>
    public static void BuildGuide()
    {
        GameObject guide = new GameObject("PrimaryGuideUI");
        UIRootOf(guide);
        Node(guide, "XHero/GuidePanelEx/TriggerZone").transform.position = new Vector3(0, 0, 15);
        Add<Camera>(guide, "GuideCamera").enabled = false;
        Add<UISprite>(guide, "label_tips/Sprite");
        Add<UILabel>(guide, "label_tips/Label");
        Add<BoxCollider>(guide, "Collider");
        foreach (string part in new[] { "BlackZone", "MainSprite", "Hand", "HightLightSprite" })
            Add<UISprite>(guide, part);
        // The four dark rectangles around a highlighted button, and one highlight per step type
        // (type2 sizes its inner sprite).
        for (int i = 0; i < 4; i++)
            Add<UISprite>(guide, "BlackZone/black" + i);
        Add<UISprite>(guide, "HightLightSprite/type1");
        Add<UISprite>(guide, "HightLightSprite/type2/Sprite");
        Add<UISprite>(guide, "HightLightSprite/type2");
        GameObject confirm = Hidden(guide, "confirm");
        Buttons(confirm, "bk/btn_confirm", "bk/btn_return");
        confirm.AddComponent<GuideConfirmUI>();
        guide.AddComponent<PrimaryGuideUI>();
    }
}
