using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Daily, achievement and growth tasks, on the main screen against the server stand-in.</summary>
public class TaskTests
{
    static int Money
    {
        get { return DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.money); }
    }

    static int Id(string id)
    {
        return XUtil.IDStrToInt(id);
    }

    /// <summary>The progress the server sent back for the task.</summary>
    static string SavedProgress(Task task)
    {
        List<JSON_TaskData> data = task.Prop.Get<List<JSON_TaskData>>(TaskPropType.taskdata);
        // Gives null when the task has no task data; otherwise the first entry's key, which holds
        // the progress as text, such as "300".
        return data == null || data.Count == 0 ? null : data[0].Key;
    }

    static string Text(Transform t, string path)
    {
        return t.Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void DailyTasksProgressCollectAndRefreshAndAchievementsAreListed()
    {
        Login.IntoGame();
        Game.Tap("UI Root/function_button/button_task");
        Transform grid = Game.Find("UI Root/TaskUI/PanelEveryday/Task_grid").transform;
        // The daily panel lists three tasks; the third row is TD03, whose target is 500 money
        // used.
        Assert.Equal(3, grid.childCount);
        Transform row = grid.GetChild(2);
        Assert.Equal("0/500", Text(row, "progress/Label_jindu"));

        TaskTriggerMgr.TriggerUseMoney(500);
        Game.Until(() => Task.IsThisTaskFinished(Id("TD03")), "the finished daily task, saved");
        Assert.Equal("500/500", Text(row, "progress/Label_jindu"));
        // The status_0 button, which collects the award, shows once the task is finished; after
        // collecting, status_2 shows.
        Assert.True(row.Find("Task_status/status_0").gameObject.activeSelf);

        int money = Money;
        Game.Tap(row.Find("Task_status/status_0").gameObject);
        Game.Until(() => Game.Find("UI Root/AwardObtainUI").activeSelf, "the award panel");
        Assert.Equal("每日任务奖励", Game.Find("UI Root/AwardObtainUI/Title").GetComponent<UILabel>().text);
        Game.Tap("UI Root/AwardObtainUI/Btn/Obtain");
        Game.Until(() => Task.IsThisTaskObtained(Id("TD03")), "the collected award");
        // The daily award pays 100 money.
        Assert.Equal(money + 100, Money);
        Assert.True(row.Find("Task_status/status_2").gameObject.activeSelf);

        Game.Tap("UI Root/TaskUI/bk/Refresh_information/btn_refresh");
        // A refresh costs 200, so money ends at the start value plus 100 minus 200, for example
        // 1000 becomes 900, and the new tasks start again at 0/500.
        Game.Until(() => Money == money + 100 - 200, "the paid refresh");
        Game.Until(() => !Task.IsThisTaskFinished(Id("TD03")) && Text(row, "progress/Label_jindu") == "0/500", "the new daily tasks");

        Game.Tap("UI Root/TaskUI/bk/btn_chengjiu");
        // The achievement tab lists twelve tasks.
        Assert.Equal(12, Game.Find("UI Root/TaskUI/PanelAchieve/Task_grid").transform.childCount);
    }

    [Fact]
    public void GrowthTaskShowsGoesToItsLevelAndHandsOnToTheNextAfterItsAward()
    {
        Login.IntoGame();
        // A new player's growth task is TG01, to pass the first level, at 0 of 1.
        Assert.Equal(Id("TG01"), Task.CurGrowTask.Prop.Get<int>(TaskPropType.id));
        Game.Tap("UI Root/function_button/button_growtask");
        Transform panel = Game.Find("UI Root/Task_growupUI").transform;
        Assert.Equal("通过第一关", Text(panel, "bk/Target_text/Target_content"));
        Assert.Equal("0/1", Text(panel, "bk/progress/Label_jindu"));
        Game.Tap("UI Root/Task_growupUI/bk/Gobtn");
        Game.Frames(1);
        // Go opens the map at the first level.
        Assert.True(Game.Find("UI Root/MapUI").activeSelf);
        Assert.Equal("第一关", Game.Find("UI Root/MapUI/level_name").GetComponent<UILabel>().text);

        // The level played to its end: entered (as the GM panel passes it) and settled.
        NetEnterLevel.EnterLevel(0, 0, 0, 0, 0, 0, Id("MA01"), 999, true);
        Game.Until(() => DataMgr.PlayerSelf.GetLevelState(Id("MA01")), "the passed level");
        // The current map is set to MA01 as a level before the settlement for that map is sent.
        DataMgr.CurMapID = Id("MA01");
        DataMgr.CurMapType = MapType.Level;
        NetSettlementAward.SettlementAwards(100, 0, 10, 1, new List<RewardItem>(), Id("MA01"), 1, 1);
        Game.Until(() => Game.Find("UI Root/AwardObtainUI").activeSelf, "the growth award offered");
        Assert.Equal("成长任务奖励", Game.Find("UI Root/AwardObtainUI/Title").GetComponent<UILabel>().text);
        Game.Tap("UI Root/AwardObtainUI/Btn/Obtain");
        // Collecting the growth award moves the current growth task to TG02 and opens its panel,
        // whose Goto leads to the hero strengthen view.
        Game.Until(() => Game.Find("UI Root/GrowNewTaskUI").activeSelf, "the next growth task");
        Assert.Equal(Id("TG02"), Task.CurGrowTask.Prop.Get<int>(TaskPropType.id));
        Assert.Equal("强化英雄", Game.Find("UI Root/GrowNewTaskUI/Title").GetComponent<UILabel>().text);
        Game.Tap("UI Root/GrowNewTaskUI/Btn/Goto");
        Game.Frames(1);
        Assert.True(Game.Find("UI Root/strenthen/hero").activeInHierarchy);
    }

    [Fact]
    public void ProgressAddsUpToTheTargetAndComesBackFromTheServerAfterLoggingInAgain()
    {
        Login.IntoGame();
        string account = DataMgr.PlayerSelf.Prop.Get<string>(PlayerPropType.accountName);
        Task daily = Task.EveryActiveDayTaskList[Id("TD03")];
        TaskTriggerMgr.TriggerUseMoney(300);
        // 300 of the 500 target is sent and saved, so the task is not finished yet.
        Game.Until(() => SavedProgress(daily) == "300", "the saved progress");
        Assert.False(Task.IsThisTaskFinished(Id("TD03")));
        TaskTriggerMgr.TriggerUseMoney(300);
        Game.Until(() => Task.IsThisTaskFinished(Id("TD03")), "the finished task");
        // A second 300 would make 600, but progress stops at the target of 500.
        Assert.Equal(500, daily.GetCurProgress());
        int logins = Task.TaskList[Id("TC10")].GetCurProgress();
        // TC10's progress is noted here to compare with it after logging in again.
        Assert.True(logins > 0);

        Login.Open();
        Login.LogIn(account, "secret99");
        Game.Tap("UI Root/enter/button_enter");
        // Logging in again with the same account reloads the tasks from the server.
        Game.Until(() => SceneMgr.IsLoadingDone && MainUI.Instance != null, "the main scene again");
        Assert.Equal(logins, Task.TaskList[Id("TC10")].GetCurProgress());
        Assert.Equal(500, Task.EveryActiveDayTaskList[Id("TD03")].GetCurProgress());
        // Both progress values match what was saved before, and TD03 is still finished.
        Assert.True(Task.IsThisTaskFinished(Id("TD03")));
    }
}
