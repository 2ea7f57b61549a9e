// Stand-in for art the project lacks: the main screen (MainUI and the panels under it) and the
// pop-ups it opens, with the objects their scripts look up and blank widgets.
using UnityEngine;

public static partial class Screens
{
    static void Labels(GameObject root, params string[] paths)
    {
        foreach (string path in paths)
            Add<UILabel>(root, path);
    }

    static void Buttons(GameObject root, params string[] paths)
    {
        foreach (string path in paths)
            Button(root, path);
    }

    static GameObject Hidden(GameObject root, string path)
    {
        GameObject go = Node(root, path);
        go.SetActive(false);
        return go;
    }

    /// <summary>Reward layouts Reward1..Reward3, layout N with N slots of number, name and icon.</summary>
    static void Rewards(GameObject root, string path)
    {
        for (int n = 1; n <= 3; n++)
            for (int slot = 0; slot < n; slot++)
            {
                string at = path + "/Reward" + n + "/slot" + slot + "/";
                Labels(root, at + "Reward_num", at + "Reward_name");
                Add<UISprite>(root, at + "Reward_icon");
            }
    }

    /// <summary>Cost rows cost1..cost3 (one to three currencies): label_i sprites with a label.</summary>
    static void Costs(GameObject root)
    {
        for (int n = 1; n <= 3; n++)
            for (int i = 0; i < n; i++)
            {
                Add<UISprite>(root, "cost/cost" + n + "/label_" + i);
                Add<UILabel>(root, "cost/cost" + n + "/label_" + i + "/label");
            }
    }

    /// <summary>Pop-ups with a panel, a button, a text and reward rows (LoginRewardUI, RankRewardUI).</summary>
    static void RewardPopup<T>(string name) where T : Component
    {
        EngineHost.RegisterPrefab(name, root =>
        {
            Button(root, "panel/button");
            Add<UILabel>(root, "panel/Label");
            for (int n = 1; n <= 3; n++)
                for (int i = 0; i < n; i++)
                {
                    Add<UILabel>(root, "panel/reward" + n + "/r" + i + "/label");
                    Add<UISprite>(root, "panel/reward" + n + "/r" + i + "/Sprite/Sprite");
                }
            root.AddComponent<T>();
        });
    }

    /// <summary>The main screen and the pieces it instantiates.</summary>
    public static void RegisterMainUI()
    {
        RewardPopup<LoginRewardUI>("LoginRewardUI");
        RewardPopup<RankRewardUI>("RankRewardUI");
        EngineHost.RegisterPrefab("RelinkUI", root =>
        {
            Button(root, "button");
            Add<UILabel>(root, "Label");
            root.AddComponent<RelinkUI>();
        });
        EngineHost.RegisterPrefab("ShopTipUI", root =>
        {
            Buttons(root, "panel/button_ok", "panel/button_cancel");
            root.AddComponent<ShopTipUI>();
        });
        EngineHost.RegisterPrefab("Level", root =>
        {
            root.AddComponent<UISprite>();
            root.AddComponent<BoxCollider>();
            Add<UIAsyncImage>(root, "boss");
            Add<UILabel>(root, "label_name");
            foreach (string part in new[] { "choose", "lock", "StarBack", "star0", "star1", "star2" })
                Node(root, part);
            root.AddComponent<LevelItemUI>();
        });
        GameObject messageItem = EngineHost.RegisterPrefab("MessageItem", root =>
        {
            root.AddComponent<UIPanel>();
            Add<UIAsyncImage>(root, "bk/Icon");
            Labels(root, "bk/label_title", "bk/label_content", "bk/label_type", "bk/btn_get/button_label");
            Button(root, "bk/btn_get");
            for (int i = 0; i < 4; i++)
                Add<UIAsyncImage>(root, "bk/Item" + i);
            root.AddComponent<MessageItemUI>();
        });

        EngineHost.RegisterPrefab("MainUI", root =>
        {
            UIRootOf(root);
            Hidden(root, "SettingUI");
            Hidden(root, "ChapterUI");
            Hidden(root, "mask");
            Node(root, "UI_xuanwo01");
            Node(root, "UI_xuanwo02");
            Buttons(root, "function_button/button_strenthen", "function_button/button_setting", "function_button/button_task",
                "function_button/button_growtask", "function_button/button_worldRank", "function_button/button_email",
                "function_button/button_GM", "button_unend", "button_guanqia", "infomation/btn_returnMain");
            Labels(root, "infomation/info_back/label_lv", "infomation/info_back/label_exp", "infomation/info_back/label_name");
            Node(root, "infomation/info_back/exp/exp_full");
            Node(root, "infomation/info_back/exp/exp_notfull");
            foreach (string money in new[] { "power", "gold", "gem", "sunrex" })
            {
                Add<UILabel>(root, "infomation/" + money + "_back/label");
                Button(root, "infomation/" + money + "_back/btn_add");
            }

            TaskPanels(root);
            MessagePanel(root, messageItem);
            MapPanels(root);
            RankPanel(root);
            ShopPanel(root);
            StrengthenPanels(root);
            GMPanel(root);
            root.AddComponent<MainUI>();
        });
    }

    static void TaskPanels(GameObject root)
    {
        GameObject tasks = Hidden(root, "TaskUI");
        Buttons(tasks, "bk/Refresh_information/btn_refresh", "bk/btn_everyday", "bk/btn_chengjiu");
        foreach (string panel in new[] { "PanelAchieve", "PanelEveryday" })
        {
            Add<UIPanel>(tasks, panel);
            Add<UIScrollView>(tasks, panel);
            Node(tasks, panel + "/Task_grid");
        }
        GameObject row = Hidden(tasks, "Renwutiaomu");
        row.AddComponent<UIPanel>();
        row.AddComponent<UIDragScrollView>();
        Add<UISprite>(row, "Icon_frame/Icon_icon");
        Labels(row, "Icon_frame/Label", "Dynamic_text/Title", "progress/Label_jindu");
        Add<UISlider>(row, "progress/jinduBk");
        Button(row, "Task_status/status_0");
        Node(row, "Task_status/status_1");
        Node(row, "Task_status/status_2");
        row.AddComponent<TaskingItem>();
        tasks.AddComponent<TaskingList>();

        GameObject grow = Hidden(root, "Task_growupUI");
        Labels(grow, "bk/Target_text/Target_content", "bk/Target_text/Content_description", "bk/progress/Label_jindu");
        Add<UISlider>(grow, "bk/progress/jinduBk");
        Rewards(grow, "bk/Reward");
        Button(grow, "bk/Gobtn");
        grow.AddComponent<TaskGrowupUI>();

        // The award and new-task pop-ups are panels of the main screen whose scripts sit on its
        // root, so that MainUI sees a panel off while its script still runs.
        Hidden(root, "AwardObtainUI");
        Rewards(root, "AwardObtainUI/Reward");
        Button(root, "AwardObtainUI/Btn/Obtain");
        Add<UILabel>(root, "AwardObtainUI/Title");
        root.AddComponent<AwardObtainUI>();

        Hidden(root, "GrowNewTaskUI");
        Labels(root, "GrowNewTaskUI/Title", "GrowNewTaskUI/Target");
        Rewards(root, "GrowNewTaskUI/Reward");
        Buttons(root, "GrowNewTaskUI/Btn/Cancel", "GrowNewTaskUI/Btn/Goto");
        root.AddComponent<GrowNewTaskUI>();
    }

    static void MessagePanel(GameObject root, GameObject messageItem)
    {
        GameObject mail = Hidden(root, "EmailUI");
        Add<UIPanel>(mail, "Panel");
        Node(mail, "Panel/Grid");
        foreach (string button in new[] { "bk/btn_close", "bk/btn_all", "bk/btn_friend", "bk/btn_system", "bk/btn_other" })
            Button(mail, button).AddComponent<ButtonState>();
        mail.AddComponent<MessageListUI>().m_messageItem = messageItem;
    }

    /// <summary>The chapter map (two chapters), the level details, the Zen and level buttons.</summary>
    static void MapPanels(GameObject root)
    {
        GameObject scene = Hidden(root, "sceneUI");
        Hidden(scene, "chapter_back");
        for (int i = 0; i < 2; i++)
        {
            GameObject chapter = Node(scene, "scenes/chapter" + i);
            chapter.AddComponent<UISprite>();
            chapter.AddComponent<BoxCollider>();
            chapter.AddComponent<ChapterPicUI>();
            chapter.AddComponent<ChapterItemUI>();
        }

        GameObject map = Hidden(root, "MapUI");
        for (int i = 0; i < 4; i++)
        {
            Add<UIAsyncImage>(map, "icon" + i);
            Add<UIAsyncImage>(map, "icon" + i + "/type");
        }
        Labels(map, "condition1/Label", "condition2/Label", "label_power", "label_gold", "label_sunrex", "level_name", "label_leftcount");
        Button(map, "btn_getin");
        map.AddComponent<MapInfoUI>();
    }

    static void RankPanel(GameObject root)
    {
        GameObject rank = Hidden(root, "RankUI");
        Add<UIPanel>(rank, "Panel");
        Add<UIScrollView>(rank, "Panel");
        Node(rank, "Panel/Grid");
        GameObject row = Hidden(rank, "RankingItem");
        row.AddComponent<UIPanel>();
        Add<UIAsyncImage>(row, "Icon");
        Labels(row, "name_player", "score", "ranking");
        Add<UISprite>(row, "bk");
        Add<UISprite>(row, "bk_self");
        foreach (string mark in new[] { "mark1", "mark2", "mark3" })
            Node(row, mark);
        row.AddComponent<RankingItem>();
        rank.AddComponent<RankingList>();
    }

    /// <summary>
    /// The shop: gold and sunrex rows are filled by ShopViewUI; the strength row and the treasure
    /// box row carry their goods as the prefab would.
    /// </summary>
    static void ShopPanel(GameObject root)
    {
        GameObject shop = Hidden(root, "ShopView");
        Buttons(shop, "bk/btn_Power", "bk/btn_Gold", "bk/btn_Sunrex", "bk/btn_Gem");
        foreach (string tab in new[] { "power", "gold", "sunrex", "gem" })
            for (int i = 0; i < (tab == "gold" || tab == "sunrex" ? 5 : 1); i++)
            {
                string at = "bk/" + tab + "/ShopItem" + i;
                Labels(shop, at + "/bk/name", at + "/bk/gem_num", at + "/bk/extra");
                Button(shop, at + "/bk/btn_buy");
                ShopNormalItemUI item = Add<ShopNormalItemUI>(shop, at);
                if (tab == "power")
                {
                    item.ItemType = BuyItemType.BuyPower;
                    item.CostNum = 10;
                    item.GetNum = 20;
                }
                else if (tab == "gem")
                {
                    item.ItemID = XUtil.IDStrToInt("BX01");
                    item.CostNum = 20;
                    item.GetNum = 1;
                }
            }
        Hidden(shop, "bk/prompt");
        GameObject confirm = Hidden(shop, "bk/confirm");
        Buttons(confirm, "bk/btn_return", "bk/btn_confirm");
        Add<UILabel>(confirm, "bk/Label");
        confirm.AddComponent<ShowConfirmUI>();
        shop.AddComponent<ShopViewUI>();
    }

    static void StrengthenPanels(GameObject root)
    {
        GameObject show = Node(root, "strenthenShow");
        // The preview anchor is off: it shows the hero only once the strengthen panel has woken.
        Hidden(show, "heropos");
        Buttons(show, "btn_hero", "btn_ballista");
        show.AddComponent<StrenthenShowUI>();

        GameObject strengthen = Hidden(root, "strenthen");
        Labels(strengthen, "tips_back/label_addLife", "tips_back/label_addAtack", "tips_back/label_unlock");

        GameObject hero = Hidden(strengthen, "hero");
        for (int i = 1; i <= 2; i++)
        {
            Add<UIAsyncImage>(hero, "skill" + i + "/skill_icon" + i);
            Labels(hero, "skill" + i + "/skill_name", "skill" + i + "/skill_desc");
        }
        Labels(hero, "label_name", "lv_back/label_lv", "lv_back/label_lvmax", "life_back/label_life", "attack_back/label_attack",
            "skill_des/laebl_des", "skill_des/label_opra", "unlocktobuy_tip/unlock_tip/label_tip", "unlocktobuy_tip/label", "btn_unlock/unlock/label");
        Add<UIProgressBar>(hero, "lv_back/progress/jinduBk");
        Add<UISprite>(hero, "btn_unlock/unlock");
        Costs(hero);
        foreach (string part in new[] { "useHero", "heropos", "maxFlag", "skillIcon" })
            Node(hero, part);
        Buttons(hero, "btn_strenthen", "btn_unlock", "btn_use", "btn_right", "btn_left");
        for (int i = 0; i < 3; i++)
        {
            Button(hero, "hero" + i).AddComponent<UIAsyncImage>();
            Node(hero, "hero" + i + "/choose");
        }
        hero.AddComponent<HeroStrUI>();

        GameObject ballista = Hidden(strengthen, "ballista");
        for (int i = 0; i < 5; i++)
        {
            GameObject slot = Node(ballista, "ballista" + i);
            slot.AddComponent<UIAsyncImage>();
            slot.AddComponent<BoxCollider>();
            Node(slot, "lock");
            Node(slot, "choose");
            slot.AddComponent<BallistaUI>();
        }
        Labels(ballista, "label_name", "lv_back/label_lv", "lv_back/label_addLv", "attack_back/label_attack",
            "attack_back/label_addAttack", "btn_strenthen/Label");
        Costs(ballista);
        Node(ballista, "ballistapos");
        Node(ballista, "maxFlag");
        Button(ballista, "btn_strenthen");
        ballista.AddComponent<BallistaStrUI>();
        strengthen.AddComponent<StrenthenUI>();
    }

    static void GMPanel(GameObject root)
    {
        GameObject gm = Hidden(root, "sence_GM");
        Labels(gm, "bk/input_bk/input", "bk/input_bk2/input", "bk/input_bk3/input", "bk/input_bk4/input", "bk/input_bk5/input");
        Add<UIPopupList>(gm, "bk/poplist_item");
        Buttons(gm, "bk/btn_buy", "bk/btn_money", "bk/btn_sunrex", "bk/btn_ensure", "bk/btn_clear", "bk/btn_gem",
            "bk/btn_strength", "bk/btn_buyVip", "bk/btn_profile", "bk/btn_unlocklevel");
        gm.AddComponent<GMScript>();
    }
}
