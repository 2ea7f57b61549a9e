/*
 * Static helpers that raise task-progress events. Each builds a one-element argument list and
 * passes it with a trigger kind to Task.OnTaskTriger. Triggers with data pass it: a map ID, a
 * monster, an item ID or a number. The others pass an empty string, so each of these calls still
 * sends one element. Two helpers raise nothing when their precondition fails.
 */
using System.Collections.Generic;

public class TaskTriggerMgr
{
	public static void TriggerItemStrength()
	{
		// A fresh list is built on each call, so no list is shared between events.
		List<object> args = new List<object>();
		args.Add(string.Empty);
		Task.OnTaskTriger(TaskTriger.ItemStrength, args);
	}

	public static void TriggerUseBigSkill()
	{
		List<object> args = new List<object>();
		args.Add(string.Empty);
		Task.OnTaskTriger(TaskTriger.UseBigSkillInLevel, args);
	}

	public static void TriggerGiveStrength()
	{
		List<object> args = new List<object>();
		args.Add(string.Empty);
		Task.OnTaskTriger(TaskTriger.GiveStrength, args);
	}

	public static void TriggerFinishBattle()
	{
		// Nothing is raised before DataMgr exists, since the map ID is read through it.
		if (DataMgr.Instance == null)
		{
			return;
		}
		List<object> args = new List<object>();
		// The current map ID is read at call time.
		args.Add(DataMgr.CurMapID);
		Task.OnTaskTriger(TaskTriger.FinishLevel, args);
	}

	public static void TriggerKillFixMonster(Monster mon)
	{
		List<object> args = new List<object>();
		// Passes the monster reference itself rather than a count.
		args.Add(mon);
		Task.OnTaskTriger(TaskTriger.KillFixMonster, args);
	}

	public static void TriggerBuyHeroOrTower(int itemId)
	{
		List<object> args = new List<object>();
		args.Add(itemId);
		// The bought item's ID is the only argument; hero and tower purchases share this trigger.
		Task.OnTaskTriger(TaskTriger.BuyHeroOrTower, args);
	}

	public static void TriggerLifeBelow()
	{
		List<object> args = new List<object>();
		args.Add(string.Empty);
		Task.OnTaskTriger(TaskTriger.LifeBelow, args);
	}

	public static void TriggerLifeAdd()
	{
		List<object> args = new List<object>();
		args.Add(string.Empty);
		Task.OnTaskTriger(TaskTriger.LifeAdd, args);
	}

	public static void TriggerScoreTo()
	{
		List<object> args = new List<object>();
		args.Add(string.Empty);
		Task.OnTaskTriger(TaskTriger.ScoreTo, args);
	}

	public static void TriggerPassLevel()
	{
		List<object> args = new List<object>();
		args.Add(string.Empty);
		Task.OnTaskTriger(TaskTriger.PassLevel, args);
	}

	public static void TriggerBlastDead()
	{
		List<object> args = new List<object>();
		args.Add(string.Empty);
		Task.OnTaskTriger(TaskTriger.BlastDead, args);
	}

	public static void TriggerShieldArrive()
	{
		List<object> args = new List<object>();
		args.Add(string.Empty);
		// Raises ShieldNum, not a trigger named after the method.
		Task.OnTaskTriger(TaskTriger.ShieldNum, args);
	}

	public static void TriggerKillMonster()
	{
		List<object> args = new List<object>();
		args.Add(string.Empty);
		// Raises KillMonNum with no count; TriggerKillMonTo carries a number instead.
		Task.OnTaskTriger(TaskTriger.KillMonNum, args);
	}

	public static void TriggerHighScoreTo(int score)
	{
		// Only raised on Zen maps; other map types raise nothing.
		if (DataMgr.CurMapType == MapType.Zen)
		{
			List<object> args = new List<object>();
			args.Add(score);
			Task.OnTaskTriger(TaskTriger.HighScoreTo, args);
		}
	}

	public static void TriggerKillMonTo(int num)
	{
		List<object> args = new List<object>();
		args.Add(num);
		Task.OnTaskTriger(TaskTriger.KillMonTo, args);
	}

	/// <summary>
	/// Raises Passlevel, a different member from the PassLevel raised by TriggerPassLevel.
	/// </summary>
	public static void TriggerPasslevel()
	{
		List<object> args = new List<object>();
		args.Add(string.Empty);
		Task.OnTaskTriger(TaskTriger.Passlevel, args);
	}

	public static void TriggerKillBossTo( int num)
	{
		List<object> args = new List<object>();
		args.Add(num);
		Task.OnTaskTriger(TaskTriger.KillBossTo, args);
	}

	public static void TriggerLogin()
	{
		List<object> args = new List<object>();
		args.Add(string.Empty);
		Task.OnTaskTriger(TaskTriger.Login, args);
	}

	public static void TriggerGetStar(int num)
	{
		List<object> args = new List<object>();
		args.Add(num);
		Task.OnTaskTriger(TaskTriger.GetStar, args);
	}

	public static void TriggerGetGold( int num)
	{
		List<object> args = new List<object>();
		args.Add(num);
		Task.OnTaskTriger(TaskTriger.GetGold, args);
	}

	public static void TriggerUseMoney(int num)
	{
		List<object> args = new List<object>();
		args.Add(num);
		Task.OnTaskTriger(TaskTriger.UseMoney, args);
	}

	public static void TriggerGetScore(int num)
	{
		List<object> args = new List<object>();
		args.Add(num);
		Task.OnTaskTriger(TaskTriger.GetScore, args);
	}

	public static void TriggerResurrection()
	{
		List<object> args = new List<object>();
		args.Add(string.Empty);
		Task.OnTaskTriger(TaskTriger.Resurrection, args);
	}

	public static void TriggerMultiHit(int num)
	{
		List<object> args = new List<object>();
		args.Add(num);
		// The hit count is boxed into the list as an int.
		Task.OnTaskTriger(TaskTriger.MultiHit, args);
	}
}
