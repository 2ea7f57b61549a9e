/*
 * Attaches a smoke passive effect to a unit. A child object named "yanwu" acts as a marker, and
 * the effect is played only while that marker exists. AddYanwuEffect stores the transform and
 * creates the marker, and OnYanwuEffectPlay loads an effect by the unit's type id and attaches it.
 * DelYanwuEffect destroys the marker, so later plays do nothing.
 */
using UnityEngine;

//策划关注的动作特效在这里实现
public class AnimEffect
{
	/// <summary>
	/// Unit transform shared by all three methods. Only AddYanwuEffect sets it, so the other two do
	/// nothing until it has been called.
	/// </summary>
	private Transform m_transform = null;
    
    #region animation effect
    
	//烟雾被动技能
	public GameObject AddYanwuEffect(Transform transform)
	{
		GameObject effect_go = null;
		
		if (transform)
		{
			m_transform = transform;

			Transform find_trans = m_transform.Find("yanwu"); 
			if ( !find_trans )
			{
				GameObject yanwu = new GameObject( "yanwu" );
				yanwu.transform.parent = transform;
			}

			effect_go = OnYanwuEffectPlay();
		}

		return effect_go;
	}
	
	//烟雾被动技能
	public GameObject OnYanwuEffectPlay()
	{
		GameObject effect_go = null;
		if ( !m_transform )
		{
			return effect_go;
		}

		Transform find_trans = m_transform.Find("yanwu"); 		
		if ( !find_trans ) //已经死亡，不再烟雾缭绕
		{
			return effect_go;
		}
				
		Unit unit = m_transform.GetComponent<Unit>();
        int typeId = unit.Prop.Get<int>(UnitPropType.id);
        GameObject go = InitYanwuEffect(typeId);
        
		if ( go )
		{
			XUtil.AddEffect(m_transform.gameObject, go, "Origin Ref", false);
		}

		return effect_go;
	}
	
	//删除烟雾被动技能
	public void DelYanwuEffect()
	{
		if ( !m_transform )
		{
			return;
		}
		
		Transform find_trans = m_transform.Find("yanwu");
		if ( find_trans )
		{
			GameObject.Destroy(find_trans.gameObject);
		}
	}
	
	//人物初始化烟雾特效
	GameObject InitYanwuEffect(int typeId)
	{
		GameObject go = ResourceCache.LoadEffect( XUtil.UnitTypeIdToModelName( typeId, 0 ), "_spell_01_flurry" );
        
		return go;
	}

	#endregion
}
