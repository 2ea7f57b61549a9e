/*
 * Pooled pickup dropped in battle. CreateBuffItem spawns a model for a BuffItemType, and a tap on
 * it hands the type to Battle.OnPickBuffItem, plays a pickup effect and returns the object to
 * InstanceCachePool. An item nobody picks goes back to the pool after ten seconds.
 */
using UnityEngine;

public class BuffItem : MonoBehaviour
{
    private BuffItemType m_type;
    private float m_createTime;

    public BuffItemType Type { get{ return m_type; } set{ m_type = value;} }

    public float CreateTime
    {
        get { return m_createTime; }
        set { m_createTime = value; }
    }

    void Awake()
    {
        NGUITools.SetLayer(base.gameObject, LayerMask.NameToLayer("DropItem"));

        BoxCollider collider = base.gameObject.GetComponent<BoxCollider>();
        if (!collider)
        {
            // If the user forgot to attach a collider, do it programmatically
            collider = base.gameObject.AddComponent<BoxCollider>();
       
        }
        // The collider is reset to a unit cube at the object's centre, whether it came from the
        // prefab or was added here, so the tap raycast hits a fixed area.
        collider.center = new Vector3(0, 0, 0);
        collider.size = new Vector3(1, 1, 1);

        AudioSystem.PlayMusic("kit", 0, false,SoundType.SFX, PreSoundStateChange.STATECHANGE_STOP);
    }

    private void PickBuffItem()
    {
        // Cancelling the ten-second timer keeps the object from being returned to the pool a
        // second time after it has been picked.
        CancelInvoke("DestroyInstance");
        Singleton<Battle>.Instance.OnPickBuffItem(m_type);
        XUtil.AddEffect(this.gameObject, ResourceCache.LoadEffect("Bullet_bag01"));
        DestroyInstance();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Every live item runs this check and picks only itself, so one tap can still pick
            // several items.
            RaycastHit[] hits = Physics.RaycastAll(ray, 100, LayerMask.GetMask(
                                                        "DropItem"));
            foreach (RaycastHit hit in hits)
            {
                BuffItem item = hit.transform.GetComponent<BuffItem>();
                if (item == this)
                {
                    item.PickBuffItem( );
                }
            }
        }
    }

    public static BuffItemType RandBuffItemType()
    {
        Random.seed = (int)(Time.time * 1000);   //种子数
        // Random.Range with ints excludes the upper bound, so this yields 0 to count-1; the cast
        // gives a declared member when the enum's values run from 0 without gaps.
        return (BuffItemType)Random.Range(0, System.Enum.GetValues(typeof(BuffItemType)).Length);       
    }

    public static BuffItem CreateBuffItem(Vector3 pos, BuffItemType type = BuffItemType.ChangeShow)
    {
        try
        {
            pos.y += 1.0f;

            // The model name is one-based: a type with value 0 loads "Common_buff01".
            GameObject model = ResourceCache.LoadEffect("Common_buff0" + ((int)type + 1));
            if (model != null)
            {
                GameObject coin = CreateInstance(model, pos, model.transform.localRotation);
                BuffItem cc = coin.GetComponent<BuffItem>();
                if (!cc)
                {
                    cc = coin.AddComponent<BuffItem>();
                }
 
                cc.CreateTime = Time.time;
                cc.Type = type;
               
                cc.Invoke("DestroyInstance", 10.0f);

                Transform clones = GameObject.Find("Drops").transform;
                cc.transform.parent = clones;
                return cc;
            }
        }
        catch
        {
            // Any exception, such as no "Drops" object in the scene, is logged and null is
            // returned.
            Debug.Log("CreateCoin: Error");
        }

        return null;
    }

    static GameObject CreateInstance(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        GameObject go = (GameObject)InstanceCachePool.NewObject(prefab, position, rotation);

        return go;
    }

    void DestroyInstance()
    {
        InstanceCachePool.DelObject(gameObject);
    }
}
