/*
 * Pooled gold drop. CreateCoin spawns a coin from the "Gold_drop" model under the "Drops" object
 * and schedules PickCoin three seconds later. PickCoin shows the amount in BattleUI and returns
 * the object to InstanceCachePool.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
	
	
	int m_money = 1;

    public int Money { get { return m_money; } set { m_money = value; } }

    private float m_createTime;
    public float CreateTime
    {
        get { return m_createTime; }
        set { m_createTime = value; }
    }
	
	
	void PickCoin(){
        // Cancels any still-pending scheduled call so the coin is not collected twice.
        CancelInvoke("PickCoin");
        int gold = 0;
        if (m_money > 0)
        {
            gold = m_money;
            if (Singleton<BattleUI>.Instance != null)
            {
                Singleton<BattleUI>.Instance.ShowUIGoldDrop(transform,gold);
            }
            // Zeroing the amount means a repeated call adds no more gold to the UI.
            m_money = 0;
        }
		DestroyInstance();
	}
	
	public static Coin CreateCoin(Vector3 pos,int money = 1){
		try{
			pos.y += 1.0f;
			// Random.value is in [0, 1], so the coin lands up to half a unit left of pos,
			// spreading several drops apart.
			pos.x -= Random.value / 2;
			GameObject model = ResourceCache.LoadEffect("Gold_drop");
			if(model!=null){
				GameObject coin = CreateInstance(model,pos, model.transform.localRotation);
				Coin cc = coin.GetComponent<Coin>();
				if(!cc){
					cc = coin.AddComponent<Coin> ();
				}
                cc.Money = money;
                cc.CreateTime = Time.time;
				cc.Invoke("PickCoin",3.0f);
				
				Transform parent = GameObject.Find("Drops").transform;
				cc.transform.parent = parent;
				
				return cc;
			}
		}catch{
			Debug.Log("CreateCoin: Error");
		}
		
		return null;
	}
	
	static GameObject CreateInstance(GameObject prefab, Vector3 position , Quaternion rotation)
	{
		GameObject go = (GameObject) InstanceCachePool.NewObject(prefab, position ,rotation);

        return go;
	}

    void DestroyInstance()
    {
        InstanceCachePool.DelObject(gameObject);
    }
}
