/*
 * Runs the battle screen's tower swap panel and its two energy bars, which are stored as the fill
 * amounts of a hero sprite and a tower sprite. Start finds the sprites. InitTowerIconSize then
 * builds per-slot arrays, hiding each tower and wiring presses only on unlocked ones. A press goes
 * through Tower_OnPress to TowerClick, which asks ChangeToAnatherWeapon to replace the battle's
 * tower and ChangeTowerPos to move icons into slot 0. While m_isUsingEnergy is set, Update drains
 * the tower bar over m_energyCD seconds. When the bar empties, ReturnToNormal puts the primary
 * tower back.
 */
using UnityEngine;

public class TowerChangeUI : Singleton<TowerChangeUI> 
{
	private string[] m_changeSound = new string[]{"nv_change","pao_change","tou_change", "shi_change", "fang_change"};
	/// <summary>
	/// Slot count. Slots and towers are looked up by name as towerPos1..towerPosN and
	/// tower1..towerN, so this value has to match the prefab's children.
	/// </summary>
	private int m_towerNum = 3;//Have 2 backup towers;
	/// <summary>
	/// Slot transforms. Slot 0 is the big, active slot that ChangeTowerPos swaps towers into.
	/// </summary>
	private Transform[] m_towerPosList;
	/// <summary>
	/// Indexed by original slot, so m_towerList[0] holds the primary tower even after it moves to
	/// another slot. Entries stay null for locked towers.
	/// </summary>
	private Transform[] m_towerList;
	private UISprite m_heroSprite;
	private UISprite m_towerSprite;
	/// <summary>
	/// True while the tower bar drains after a swap. While it is set, AddTowerEnergy does not
	/// refill the bar.
	/// </summary>
	private bool m_isUsingEnergy = false;
	/// <summary>
	/// Seconds for a full tower bar to drain. TowerClick takes it from the swapped-in unit's
	/// config, and Update resets it to 0 when draining ends.
	/// </summary>
	private float m_energyCD = 0;
	private Vector3 m_towerTexBigPos;
	private Vector2	m_towerTexBigSize;
	private Vector2	m_towerTexSmallSize;
	private float m_towerTexBigColliderR;
	private float m_towerTexSmallColliderR;

	// Use this for initialization
	void Start () 
	{
		//GM项目不连拜师表，英雄充能会出问题，目前忽略这个错误
		if (DataMgr.Instance == null)
		{
			// Returning here leaves the instance unregistered and both sprites unset.
			return;
		}

		TowerChangeUI.ms_instance = this;

		m_heroSprite = Singleton<BattleUI>.Instance.transform.Find("specialSkill_btn/Energy").GetComponent<UISprite>();
		m_towerSprite = this.transform.Find ("Energy").GetComponent<UISprite> ();
		InitTowerIconSize ();
		m_heroSprite.fillAmount = 1;
		m_towerSprite.fillAmount = 0;

		// In GM mode the tower bar starts full, so a swap is possible at once.
		if (DataMgr.Prop.Get<bool>(DataMgrPropType.GMMode))
		{
			m_towerSprite.fillAmount = 1;
		}
	}
	
	void InitTowerIconSize()
	{
		// Reads size, position and collider radii from the template pair under towerPos1, then
		// hides the templates. SetBigSprite and SetSmallSprite later copy these values onto the
		// real towers.
		UISprite bigTower = this.transform.Find("towerPos1/towerBig").GetComponent<UISprite>();
		UISprite smallTower = this.transform.Find("towerPos1/towerSmall").GetComponent<UISprite>();
		m_towerTexBigPos = bigTower.transform.localPosition;
		m_towerTexBigSize = new Vector2(bigTower.width, bigTower.height);
		m_towerTexSmallSize = new Vector2(smallTower.width, smallTower.height);
		m_towerTexBigColliderR = bigTower.transform.GetComponent<SphereCollider>().radius;
		m_towerTexSmallColliderR = smallTower.transform.GetComponent<SphereCollider>().radius;
		bigTower.gameObject.SetActive(false);
		smallTower.gameObject.SetActive(false);

		m_towerPosList = new Transform[m_towerNum];
		m_towerList = new Transform[m_towerNum];
		
		for (int i = 0; i < m_towerNum; i++)
		{
			Transform towerPosTransform = this.transform.Find("towerPos"+(i+1));
			m_towerPosList[i] = towerPosTransform;
			Transform towerTransform = towerPosTransform.Find("tower"+(i+1));//Every towerPos have only one child;
			towerTransform.gameObject.SetActive(false);
			// Every tower is renamed to "tower" so ChangeTowerPos can find whichever one sits in
			// slot 0 by that name.
			towerTransform.name = "tower";

			TowerIDUI uI = towerTransform.GetComponent<TowerIDUI>();
			if (uI == null)
			{
				continue;
			}
			int iTypeID = XUtil.IDStrToInt(uI.m_TowerD);
			// A locked tower stays hidden, with a null m_towerList entry and no press handler.
			if(!IsUnlock(iTypeID))
				continue;
			m_towerList[i] = towerTransform;
			UIEventListener.Get(towerTransform.gameObject).onPress += Tower_OnPress;
		}
		
		// Shows the primary tower at big size in slot 0.
		SetBigSprite(m_towerList[0]);
	}
	
	public void AddHeroEnergy(float energy)
	{
		m_heroSprite.fillAmount += energy;
	}
	
	public void UseHeroEnergy()
	{
		m_heroSprite.fillAmount = 0;
	}
	
	public void AddTowerEnergy(float energy)
	{
		if (!m_isUsingEnergy)
		{
			m_towerSprite.fillAmount += energy;
		}
	}
	
	public void UseTowerEnergy()
	{
		m_isUsingEnergy = true;
	}

	public float GetHeroEnergy()
	{
		return m_heroSprite.fillAmount;
	}

	public float GetTowerEnergy()
	{
		return m_towerSprite.fillAmount;
	}
	
	void Update () 
	{
		// With m_energyCD at 5, energyStep is 0.2 per second of deltaTime, so a full bar drains in
		// 5 seconds. The step is only applied while draining.
		float energyStep = (float)(1 / m_energyCD) * Time.deltaTime;

		if (m_isUsingEnergy)
		{
			m_towerSprite.fillAmount -= energyStep;
			if (m_towerSprite.fillAmount <= 0)
			{
				// ReturnToNormal re-equips the primary tower before the flag and the cooldown are
				// cleared.
				ReturnToNormal();
				m_isUsingEnergy = false;
				m_towerSprite.fillAmount = 0;
				m_energyCD = 0;
			}
		}

		if (m_heroSprite.fillAmount < 1)
		{
			// The hero bar refills by 0.01 per second, so going from empty to full takes 100
			// seconds.
			m_heroSprite.fillAmount += Time.deltaTime * 0.01f;
		}
	}

	void Tower_OnPress(GameObject go,bool state)
	{
		if (state)
		{
			TowerClick(go);
		}
	}
	void TowerClick(GameObject go)
	{
		// Pressing the tower that is already in slot 0 shows or hides the backup towers instead of
		// swapping.
		if (go.transform.parent == m_towerPosList[0])
		{
			ToggleButtonState();
			return;
		}

		TowerIDUI uI = go.GetComponent<TowerIDUI>();
		if (uI == null)
		{
			XUtil.ShowErrorTip("TowerClick TowerIDUI null!");
			return;
		}

		int itemTypeId = XUtil.IDStrToInt(uI.m_TowerD);
		ItemCfgProp itemProp = DataMgr.ItemCfgs.GetCfg(itemTypeId);
		if (itemProp == null)
		{
			XUtil.ShowErrorTip("TowerClick itemProp null!");
			return;
		}
		// A backup tower can only be swapped in with a full tower energy bar.
		if (go.transform != m_towerList[0] && m_towerSprite.fillAmount < 1)
		{
			return;
		}
		// The battle tower is replaced before any icon moves, so a failure here leaves the panel
		// unchanged.
		if (!ChangeToAnatherWeapon(itemTypeId))
		{
			XUtil.ShowErrorTip("ChangeToAnatherWeapon Error!");
			return;
		}
		
		int unitTypeId = itemProp.Get<int>(ItemCfgPropType.iUnitId);
		UnitCfgProp unitProp = DataMgr.UnitCfgs.GetCfg(unitTypeId);
		if (unitProp != null) 
		{
			m_energyCD = unitProp.Get<float>(UnitCfgPropType.fEnergyCD);
		}
		// A missing unit config or a non-positive value falls back to 5 seconds.
		if (m_energyCD <= 0) 
		{
			m_energyCD = 5;
		}

		ChangeTowerPos(go.transform);
		// For the primary tower, the drain flag is set and then cleared just below. Going back to
		// it costs no energy and stops any drain already running.
		UseTowerEnergy();

		if (go.transform == m_towerList[0])
		{
			m_isUsingEnergy = false;
		}
	}

	/// <summary>
	/// Swaps the parents of the slot-0 tower and the pressed tower, resizes both and hides the
	/// backups. Does nothing if the pressed tower is already in slot 0.
	/// </summary>
	void ChangeTowerPos(Transform clickTower)
	{
		Transform nowTower = m_towerPosList[0].Find("tower");
		if (nowTower == clickTower) 
		{
			return;
		}

		Transform clickTowerParent = clickTower.transform.parent;

		nowTower.parent = clickTowerParent;
		nowTower.transform.localPosition = Vector3.zero;
		clickTower.parent = m_towerPosList[0];
		clickTower.transform.localPosition = Vector3.zero;

		SetBigSprite(clickTower);
		SetSmallSprite(nowTower);

		SetButtonState(false);
	}

	void SetBigSprite(Transform tower)
	{
		UISprite sprite = tower.GetComponent<UISprite>();
		SphereCollider sphere = tower.GetComponent<SphereCollider>();

		sprite.width = (int)m_towerTexBigSize.x;
		sprite.height = (int)m_towerTexBigSize.y;
		sphere.radius = m_towerTexBigColliderR;
		// The child named Sprite is hidden at big size and shown at small size.
		tower.Find("Sprite").gameObject.SetActive(false);
		// Overrides the zero local position set by ChangeTowerPos with the template's big-slot
		// position.
		tower.localPosition = m_towerTexBigPos;
		tower.gameObject.SetActive(true);
	}

	void SetSmallSprite(Transform tower)
	{
		UISprite sprite = tower.GetComponent<UISprite>();
		SphereCollider sphere = tower.GetComponent<SphereCollider>();

		sprite.width = (int)m_towerTexSmallSize.x;
		sprite.height = (int)m_towerTexSmallSize.y;
		sphere.radius = m_towerTexSmallColliderR;
		tower.Find("Sprite").gameObject.SetActive(true);
	}

	void ToggleButtonState()
	{
		// Skips locked (null) entries and the tower currently in slot 0.
		foreach (Transform item in m_towerList)
		{
			if (item && item.parent != m_towerPosList[0])
			{
				item.gameObject.SetActive(!item.gameObject.activeSelf);
			}
		}
	}

	void SetButtonState(bool state)
	{
		foreach (Transform item in m_towerList)
		{
			if (item && item.parent != m_towerPosList[0])
			{
				item.gameObject.SetActive(state);
			}
		}
	}

	/// <summary>
	/// Called when the drain ends. Returns early if the primary tower has no TowerIDUI.
	/// </summary>
	void ReturnToNormal()
	{
		TowerIDUI uI = m_towerList[0].GetComponent<TowerIDUI>();
		if (uI == null)
		{
			return;
		}
		int itemTypeId = XUtil.IDStrToInt(uI.m_TowerD);
		ChangeToAnatherWeapon(itemTypeId);
		
		ChangeTowerPos(m_towerList[0]);
	}

	/// <summary>
	/// Replaces Battle's m_tower with a new tower built from the player's first item of this type
	/// and destroys the old one. Returns false and keeps the old tower when there is no battle, the
	/// ID is 0, the player owns no such item, or CreateTower returns null.
	/// </summary>
	public bool ChangeToAnatherWeapon(int itemTypeId)
	{
		if (Singleton<Battle>.Instance && itemTypeId != 0)
		{
			int itemId = Player.GetFirstItemByTypeID(itemTypeId);
			if (itemId != 0)
			{
				EquipedUnit unit = Player.GetEquipedUnit(itemId, itemTypeId);
				Tower tower = Tower.CreateTower(unit);

				if (tower != null)
				{
					if (null != Singleton<Battle>.Instance.m_tower)
					{
						GameObject.Destroy(Singleton<Battle>.Instance.m_tower.gameObject);
					}
					Singleton<Battle>.Instance.m_tower = tower;
					
					Singleton<Battle>.Instance.m_tower.PlayUnitAnimation("attack_coming", WrapMode.Once, false);
					// The string form of the unit type ID, from its third character on, is parsed
					// as the index into m_changeSound.
					string firstWord = XUtil.IDIntToStr(unit.unitTypeId).Substring(2);
					int audioIndex = int.Parse(firstWord);
					AudioSystem.PlayMusic(Singleton<TowerChangeUI>.Instance.m_changeSound[audioIndex], 0f, false, SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// A tower counts as unlocked when the player owns an item of that type whose experience value
	/// is above 0.
	/// </summary>
	bool IsUnlock(int itemTypeId)
	{
		int iItemID = Player.GetFirstItemByTypeID(itemTypeId);
		if(iItemID != 0)
		{
			Item targetItem = null;
			if(DataMgr.PlayerSelf.ItemList.TryGetValue(iItemID, out targetItem))
			{
				int curLv = targetItem.Prop.Get<int>(ItemPropType.experience);
				
				if(curLv > 0)//大于0已经被拜师了
				{
					return true;
				}
			}
		}

		return false;
	}
}

public class TowerIDUI : MonoBehaviour 
{
	public string m_TowerD = string.Empty;
}
