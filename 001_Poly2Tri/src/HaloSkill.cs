/*
 * Casts a ranged buff. Init squares the skill range and reads the buff id from config. Update
 * starts the spell whenever the cooldown is over and the unit, cast to Monster, reports it is in
 * the damage zone. StartSpell refuses while the unit is dead, already casting or cooling down.
 * Otherwise it enters cooldown, plays the configured sound and passes the buff id and squared
 * range to AddBuffToMonster. CreateEffectWithNoDeadTime builds a looping copy of a unit effect.
 */
using UnityEngine;

public class HaloSkill : Skill
{
	private float m_rangeSqrt;
	private int m_buffID;
	private GameObject m_effectPrefab;
	
	public override void Init()
	{
		base.Init();
		
		// Stored squared so it can be compared with squared distances; a range of 4 gives 16.
		m_rangeSqrt = Prop.Get<float>(SkillPropType.range)
		    * Prop.Get<float>(SkillPropType.range);
		
		m_buffID = m_skillCfgProp.Get<int>(SkillCfgPropType.iBuffID);
	}
	
	public override bool StartSpell()
	{
		if (m_unit.CurState == UnitState.Dead)
		{
			return false;
		}
		else if (m_unit.CurState == UnitState.Spell)
		{
		    return false;
		}
		else if (IsInCD)
		{
		    return false;
		}
		EnterCD();
		
		AudioSystem.PlayMusic(m_skillCfgProp.Get<string>(SkillCfgPropType.sAudioOrder1),
		    0f, false, SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);
		
		AddBuffToMonster(m_buffID, m_rangeSqrt);
		
		return true;
	}
	
	public override void Update()
	{
		if (!IsInCD && m_unit && (m_unit as Monster).IsInDamageZone())
		{
			StartSpell();
		}
	}
	
	private void CreateEffectWithNoDeadTime()
	{
		if (m_effectPrefab == null)
		{
			// Skill index 3 with iSummon 1 loads "_speller03_self"; the prefab is cached after the
			// first successful load.
			string skillIdStr = "0" + Prop.Get<int>(SkillPropType.skillIdx);
			string selfStr = "";
			
			int summon = m_skillCfgProp.Get<int>(SkillCfgPropType.iSummon);
			if (summon == 1) // 对释放者自己
			{
				selfStr = "_self";
			}
			
			m_effectPrefab = m_unit.LoadUnitEffect("_speller" + skillIdStr + selfStr);
			
			if (m_effectPrefab == null)
			{
				return;
			}
		}
		
		Transform tf = m_unit.transform;
		
		Vector3 v = tf.rotation.eulerAngles;
		Vector3 u = m_effectPrefab.transform.rotation.eulerAngles;
		// The copy takes the unit's x and z and the prefab's height unless an "Origin Ref" child
		// exists, whose position then wins. Its rotation adds the Euler angles of the unit and the
		// prefab.
		Vector3 pos = new Vector3( tf.position.x,
								m_effectPrefab.transform.position.y,
								tf.position.z);
							
		Transform createPos = XUtil.GetChildByName(tf, "Origin Ref");
		if (createPos)
		{
			pos = createPos.position;
		}
		
		GameObject resEffect = Instantiate(m_effectPrefab, pos, Quaternion.Euler(v + u)) as GameObject;
		resEffect.transform.parent = createPos;
		// The copy loses its DeadTime component, and every child particle system is then set to
		// loop.
		System.Type deadType = System.Type.GetType("DeadTime, Assembly-UnityScript");
		MonoBehaviour mono = resEffect.GetComponent(deadType) as MonoBehaviour;
		if(mono)
		{
			Destroy(mono);
		}
		
		SetParticlePlayLoop(resEffect, true);
	}
	
	private void SetParticlePlayLoop(GameObject go, bool isLoop)
	{
		foreach (ParticleSystem p in go.GetComponentsInChildren<ParticleSystem>())
		{
			p.loop = isLoop;
		}
	}
}
