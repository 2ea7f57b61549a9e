// Stand-in for art the project lacks: the battle's scenes (the field, the path lines, the hero's
// camera curve), the BattleUI screen and the units' models, with the objects, clips, clip events
// and bones the battle code looks up, and a collision matrix for the layers the code uses.
using UnityEngine;

public static partial class Screens
{
    /// <summary>Seconds of every clip of a placeholder model.</summary>
    const float ClipLength = 1f;

    /// <summary>Lanes of the path line, each from z = 30 down to the fort at z = 3.</summary>
    const int Lanes = 15;

    static readonly string[] Bones = { "missile_shot01", "missile_shot02", "Chest Ref", "Origin Ref", "OverHead Ref", "Bip01 Footsteps", "bone02", "bone04" };
    static readonly string[] Clips = { "fidget", "fidget_normal", "walk", "attack", "attack_coming", "attack_02", "death", "deformation",
        "spell_01_flurry", "spell_02_flurry", "spell_01_end", "spell_01_Flurry" };

    static GameObject At(GameObject root, string path, float x, float y, float z)
    {
        GameObject go = Node(root, path);
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    static void Event(AnimationClip clip, string function, float time, string param)
    {
        AnimationEvent e = new AnimationEvent();
        e.functionName = function;
        e.time = time;
        e.stringParameter = param;
        clip.AddEvent(e);
    }

    /// <summary>
    /// A unit's model, named by the unit's id: every clip the code plays, one second long, with the
    /// events its art carries (a hero's big skill, a monster's skill end, a tower's level-up), and
    /// the bones effects and missiles hang from.
    /// </summary>
    static void Model(GameObject root)
    {
        string kind = root.name.Substring(0, 2);
        Animation animation = root.AddComponent<Animation>();
        foreach (string name in Clips)
        {
            AnimationClip clip = new AnimationClip();
            clip.length = ClipLength;
            if (kind == "UA" && name == "spell_01_flurry")
            {
                Event(clip, "OnSpellYanwuHalfEvent", ClipLength / 2, name);
                Event(clip, "OnSpellYanwuEndEvent", ClipLength, name);
            }
            else if (kind == "UA" && name == "spell_01_end")
                Event(clip, "OnSpellAnimationEvent", ClipLength, name);
            else if (kind != "UA" && kind != "UD" && name.StartsWith("spell_0") && name.ToLower().EndsWith("_flurry"))
                Event(clip, "OnSpellAnimationEvent", ClipLength, name.Substring(0, 8));
            else if (kind == "UD" && name == "deformation")
                Event(clip, "OnTowerLvUpAnimationEvent", ClipLength, name);
            animation.AddClip(clip, name);
        }
        foreach (string bone in Bones)
            Node(root, bone).transform.localPosition = new Vector3(0, bone == "OverHead Ref" ? 2 : 1, 0);
    }

    /// <summary>The battle: its scenes, its screen, the unit models and the collision matrix.</summary>
    public static void RegisterBattle()
    {
        foreach (string unit in new[] { "UA01", "UA02", "UA03", "UD01", "UD02", "UD03", "UD04", "UD05", "UB02", "UB03", "UB04", "UB05",
            "UB06", "UB07", "UB08", "UB09", "UB10", "UB11", "UB12", "UB13", "UB14", "UB15", "UB16", "UB17", "UB18", "UB19", "UB20",
            "UB21", "UB22", "UB31", "UC21" })
            EngineHost.RegisterPrefab(unit, Model);
        EngineHost.RegisterScene("Battle", BuildField);
        EngineHost.RegisterScene("BattleLineMA99", BuildPathLine);
        foreach (string hero in new[] { "UA01", "UA02", "UA03" })
            EngineHost.RegisterScene("Battle" + hero, BuildHeroCameraCurve);
        RegisterBattleUI();

        int heroMissile = LayerMask.NameToLayer("HeroMissile"), monsterMissile = LayerMask.NameToLayer("MonsterMissile");
        EngineHost.IgnoreLayerCollision(heroMissile, LayerMask.NameToLayer("Fort"));
        EngineHost.IgnoreLayerCollision(heroMissile, heroMissile);
        EngineHost.IgnoreLayerCollision(heroMissile, monsterMissile);
        EngineHost.IgnoreLayerCollision(heroMissile, LayerMask.NameToLayer("Hero"));
        EngineHost.IgnoreLayerCollision(monsterMissile, monsterMissile);
        EngineHost.IgnoreLayerCollision(monsterMissile, LayerMask.NameToLayer("HeroPos"));
        EngineHost.IgnoreLayerCollision(monsterMissile, LayerMask.NameToLayer("Monster"));
    }

    /// <summary>
    /// The field: the hero at the fort (z = 0), the damage zone up to z = 27, the floor the towers
    /// aim at and missiles fall on, the fort's wall, the containers and the cameras.
    /// </summary>
    static void BuildField()
    {
        GameObject battle = new GameObject("Battle");
        foreach (string container in new[] { "Effects", "Missiles", "Monsters", "Drops" })
            new GameObject(container);
        GameObject positions = new GameObject("UnitPosition");
        float[,] zone = { { -9, 0 }, { -9, 9 }, { -9, 18 }, { -9, 27 }, { 0, 27 }, { 9, 27 }, { 9, 18 }, { 9, 9 }, { 9, 0 }, { 0, 0 } };
        for (int i = 0; i < 10; i++)
            At(positions, "Damage/Pos" + (i + 1), zone[i, 0], 0, zone[i, 1]);
        At(positions, "HeroOrgPos", 0, 0, 0);
        At(positions, "HeroAssistPos", 3, 0, -1);
        At(positions, "HeroSpellPos", 0, 0, 10);
        At(positions, "NoDamagePos", 0, 0, 28);

        GameObject floor = new GameObject("Floor");
        floor.layer = LayerMask.NameToLayer("HeroPos");
        floor.transform.position = new Vector3(0, -0.5f, 15);
        BoxCollider floorBox = floor.AddComponent<BoxCollider>();
        floorBox.size = new Vector3(40, 1, 60);
        floorBox.isTrigger = true;
        floor.AddComponent<FloorCollider>();

        GameObject fort = new GameObject("Fort");
        fort.layer = LayerMask.NameToLayer("Fort");
        fort.transform.position = new Vector3(0, 1, 1);
        BoxCollider fortBox = fort.AddComponent<BoxCollider>();
        fortBox.size = new Vector3(20, 4, 2);
        fortBox.isTrigger = true;
        fort.AddComponent<FortCollider>();

        GameObject cameras = new GameObject("AllCamera");
        GameObject main = At(cameras, "MainCamera", 0, 20, -12);
        main.tag = "MainCamera";
        main.transform.rotation = Quaternion.Euler(45, 0, 0);
        main.AddComponent<Camera>();
        foreach (string hero in new[] { "MainCamera/Hero_camera", "MainCamera/Hero_camera1" })
            Add<Camera>(cameras, hero).enabled = hero.EndsWith("1") == false;

        new GameObject("Environment").AddComponent<Environment>();
        battle.AddComponent<Battle>();
    }

    /// <summary>BattleLine/Path/PathNodes{i}: a start node at z = 30 linked to an end node at the fort.</summary>
    static void BuildPathLine()
    {
        GameObject line = new GameObject("BattleLine");
        for (int i = 0; i < Lanes; i++)
        {
            float x = i - Lanes / 2;
            PathNode start = At(line, "Path/PathNodes" + i + "/StartNode", x, 0, 30).AddComponent<PathNode>();
            PathNode end = At(line, "Path/PathNodes" + i + "/EndNode", x, 0, 3).AddComponent<PathNode>();
            start.SetNext(end);
        }
    }

    /// <summary>The hero's big-skill camera path.</summary>
    static void BuildHeroCameraCurve()
    {
        GameObject curve = new GameObject("HeroSkillCameraCurve");
        GameObject target = At(curve, "target", 0, 1, 10);
        At(curve, "yanwu_root1", 0, 5, -5);
        GameObject camera = At(curve, "CameraYanwu", 0, 5, -5);
        camera.AddComponent<Camera>().enabled = false;
        camera.AddComponent<SplineController>();
        camera.AddComponent<CamLookAtTarget>().m_target = target.transform;
    }

    /// <summary>The battle screen (BattleUI.Init's paths), with its energy bars, star panel and pop-ups.</summary>
    static void RegisterBattleUI()
    {
        EngineHost.RegisterPrefab("BattleUI", root =>
        {
            UIRootOf(root);
            Buttons(root, "test/stopSoldier", "test/createEffect", "test/selfNoDamage", "test/GMSpeed", "test/PassLevel",
                "specialSkill_btn", "WinOrLose_button", "Btn_setting", "stopPanel/bk/btn_return", "stopPanel/bk/btn_yes");
            Add<UISprite>(root, "specialSkill_btn/Energy");
            Add<UISlider>(root, "life_bar/lifeBk");
            Labels(root, "life_bar/Label_life", "labelBg_point/Label_pointNum", "labelBg_gold/Label_gold");
            Hidden(root, "stopPanel");
            Hidden(root, "BloodFrame");
            Hidden(root, "FruitCutFrame");
            Add<UISprite>(root, "soliderPos/soliderPosBack");
            Add<UISlider>(root, "soliderPos/soliderPosBack");
            Hidden(root, "soliderPos/iconBoss");
            Button(root, "LevelTask/LevelTaskStarDes");
            Button(root, "LevelTask/LevelTaskStar");
            for (int i = 0; i < 3; i++)
            {
                Add<UILabel>(root, "LevelTask/LevelTaskStarDes/label" + i);
                Node(root, "LevelTask/LevelTaskStar/star" + i + i);
            }

            GameObject multHit = Hidden(root, "multHit");
            Add<UILabel>(multHit, "label").text = "0";
            multHit.AddComponent<MultHitUI>();
            GameObject unpause = Hidden(root, "unpauseAni");
            Add<UILabel>(unpause, "label");
            unpause.AddComponent<UnpauseAniUI>();
            GameObject lifeBar = Hidden(root, "UI_lifeBar");
            lifeBar.AddComponent<UISlider>();
            lifeBar.AddComponent<UIFollowTarget>();
            lifeBar.AddComponent<UI_lifeBar>();
            GameObject harm = Hidden(root, "HarmLabel");
            Add<UILabel>(harm, "label");
            Add<TweenPosition>(harm, "label");
            harm.AddComponent<HarmLabelUI>();
            GameObject begin = Hidden(root, "BeginWar");
            Node(begin, "kaizhan_effects");
            Add<TweenPosition>(begin, "begin");
            begin.AddComponent<BeginWarUI>();
            Hidden(root, "BossComing").AddComponent<BossComingUI>();
            GameObject win = Hidden(root, "winTween");
            Add<UIAsyncImage>(win, "win");
            Add<TweenScale>(win, "win");

            GameObject score = Hidden(root, "scorePanel");
            Labels(score, "bk/score", "bk/gold", "bk/sunrex", "bk/rank");
            for (int i = 0; i < 3; i++)
                Node(score, "bk/star" + i);
            Add<UIAsyncImage>(score, "bk/winOrLose");
            Button(score, "bk/win/btn_return");
            score.AddComponent<ScoreUI>();

            GameObject revive = Hidden(root, "resurrection");
            Button(revive, "bk/btn_return");
            foreach (string mode in new[] { "bk_guanka", "bk_zen" })
            {
                Labels(revive, mode + "/Player_bolder/Player_name", mode + "/Chaoyue_text", mode + "/Chaoyue_text/Jifen_text",
                    mode + "/Shengyucishu_text/Chishu_text", mode + "/Integration/Integration_count");
                Add<UIAsyncImage>(revive, mode + "/Player_bolder/Player_icon");
                Add<UISprite>(revive, mode + "/Countdown/Count_tiao");
                Button(revive, mode + "/Fuhuo_btn");
            }
            revive.AddComponent<ResurrectionUI>();

            GameObject towers = Node(root, "TowerChange");
            Add<UISprite>(towers, "Energy");
            // The tower icons sit in the screen's lower right corner (the UI camera shows y in -1..1).
            Add<UISprite>(towers, "towerPos1/towerBig");
            Add<SphereCollider>(towers, "towerPos1/towerBig").radius = 0.1f;
            Add<UISprite>(towers, "towerPos1/towerSmall");
            Add<SphereCollider>(towers, "towerPos1/towerSmall").radius = 0.06f;
            for (int i = 1; i <= 3; i++)
            {
                Node(towers, "towerPos" + i).transform.localPosition = new Vector3(1.7f - 0.25f * i, -0.85f, 0);
                GameObject tower = Node(towers, "towerPos" + i + "/tower" + i);
                tower.AddComponent<UISprite>();
                tower.AddComponent<SphereCollider>();
                Add<UISprite>(tower, "Sprite");
                tower.AddComponent<TowerIDUI>().m_TowerD = "ID0" + i;
            }
            towers.AddComponent<TowerChangeUI>();
            Node(root, "SkillAnimation").AddComponent<SkillAnimation>();
            root.AddComponent<BattleUI>();
        });
        // The hero's big-skill screen (UA01's taps) and the tap-to-escape prompt of the freezes.
        EngineHost.RegisterPrefab("SkillPlayPlane", root =>
        {
            UIRootOf(root);
            Button(root, "click_circle");
        });
        EngineHost.RegisterPrefab("QuickClick", root => Add<UILabel>(root, "label"));
    }
}
