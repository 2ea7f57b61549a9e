/*
 * Sets up a projectile skill from its skill config. Init reads the config and picks pierce-through
 * or split, with through winning when both flags are set. It reads the hero's ChangeShowBuffLevel
 * as the variant, then calls CreateThrough to set the remaining pass count or CreateSplit to clone
 * the projectile GameObject into angled copies.
 */
using UnityEngine;

public class JianTaSkill
{
	public JianTaSkillType m_skillType;
	public ThroughType m_throughType;
	public SplitType m_splitType;
	private int m_leftThroughNum;

	public int LeftThroughNum
	{
		get { return m_leftThroughNum; }
		set { m_leftThroughNum = value; }
	}

	public static void CreateSkill(int skillID) {}

	/// <summary>
	/// Returns without touching any field when skillId has no config, so values from an earlier
	/// call stay.
	/// </summary>
	public void Init(GameObject go, int skillId)
	{
		SkillCfgProp skillcfg = DataMgr.SkillCfgs.GetCfg(skillId);
		if (skillcfg == null)
		{
			return;
		}

		int IsThrough = skillcfg.Get<int>(SkillCfgPropType.iIsThrough);
		if (IsThrough != 0)
		{
			m_skillType = JianTaSkillType.Through;
			m_throughType = (ThroughType)Singleton<Battle>.Instance.m_hero.ChangeShowBuffLevel;
			CreateThrough(m_throughType);
		}
		else
		{
			int IsSplit = skillcfg.Get<int>(SkillCfgPropType.iIsSplit);
			if (IsSplit != 0)
			{
				m_skillType = JianTaSkillType.Split;
				// At level zero or below, m_splitType keeps whatever value it already holds.
				if (Singleton<Battle>.Instance.m_hero.ChangeShowBuffLevel > 0)
				{
					m_splitType = SplitType.ThreeSplit;
				}

				CreateSplit(go, m_splitType);
			}
			else
			{
				m_skillType = JianTaSkillType.none;
			}
		}
	}

	public void CreateThrough(ThroughType type)
	{
		// Parses the enum member's name from its eighth character onward, so a seven-character
		// prefix followed by 2 gives 2; a non-numeric suffix makes int.Parse throw.
		int throughNum = int.Parse(type.ToString().Substring(7));
		m_leftThroughNum = throughNum;
	}

	public void CreateSplit(GameObject go, SplitType type)
	{
		if (go)
		{
			int splitNum = 3;

			switch (type)
			{
				case SplitType.Split:
					splitNum = 0;
					break;

				case SplitType.ThreeSplit:
					splitNum = 3;
					break;
			}

		    Missile mis = go.GetComponent<Missile>();
		    if (mis && splitNum == 3)
		    {
		        // Steps through -15, 0 and 15 and skips 0, so two clones are made, turned 15
		        // degrees each way around Y beside the original.
		        for (float i = -15f; i <= 15f; i += 15f)
		        {
		            if ((int) i == 0)
		            {
		                continue;
		            }

		            GameObject splitGo = (GameObject)Object.Instantiate(go, go.transform.position, go.transform.rotation);
		            Battle.AddChildToMissiles(splitGo);
		            splitGo.transform.Rotate(0, i, 0);
		            Missile splitMis = splitGo.GetComponent<Missile>();
		            if (!splitMis)
		            {
		                splitMis = splitGo.AddComponent<Missile>();
		            }

		            Vector3 dir = splitGo.transform.forward;
		            splitMis.Dir = dir;
		            splitMis.AttackNum = mis.AttackNum;
		            splitMis.EmmitUnit = mis.EmmitUnit;
		            splitMis.HitEffect = mis.HitEffect;
		            splitMis.FromType = mis.FromType;
		            splitMis.ShotScope = mis.ShotScope;
		        }
		    }
		}
	}
}
