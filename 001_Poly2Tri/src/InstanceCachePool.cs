/*
 * Pools copies of Unity objects per source prefab, so a released copy can be switched back on
 * instead of instantiated again. m_cachePool records every copy created while caching is on, keyed
 * by the copy's instance ID, and remembers its prefab's ID. m_cacheDelMap keeps, per prefab ID, a
 * stack of IDs of copies that DelObject deactivated. NewObject pops from that stack to reuse a
 * copy and otherwise instantiates and registers a new one; DelObject parks copies up to
 * MaxCachePerType per prefab and destroys the rest. With EnableCache false, both methods simply
 * instantiate and destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InstanceCachePool
{
    //是否开启实例化cache
    private static bool m_enableCache = false;
    public static bool EnableCache
    {
        get { return m_enableCache; }
        set { m_enableCache = value; }
    }

    //一个物件最大缓存
    private static int m_maxCachePerType = 5;
    public static int MaxCachePerType
    {
        get { return m_maxCachePerType; }
        set { m_maxCachePerType = value; }
    }

    //已被删除的物件
    private static Dictionary<int, Stack<int>> m_cacheDelMap = new Dictionary<int, Stack<int>>();
    //被缓存池缓存的的物件
    private static Dictionary<int, InstanceCacheItem> m_cachePool = new Dictionary<int, InstanceCacheItem>();

    public static Object NewObject(Object original, Vector3 position, Quaternion rotation)
    {
        if (original == null)
        {
            return null;
        }

        Object obj = null;

        //未开启缓存
        if (m_enableCache == false)
        {
            obj = Object.Instantiate(original, position, rotation);
        }
        else//开启缓存后
        {
            Stack<int> cacheStack = null;

            //字典中存在并且栈中的数量大于0
            bool isCreateNew = false;

            // Pops IDs until one is still registered in m_cachePool, logging and discarding any
            // that are not. The loop runs at least once because Count > 0. If every popped ID is
            // stale, the check below fails and a new copy is made.
            if (m_cacheDelMap.TryGetValue(original.GetInstanceID(), out cacheStack) && cacheStack.Count > 0)
            {
                int tryPeekCount = 0;
                do
                {
                    tryPeekCount = cacheStack.Pop();
                    if (m_cachePool.ContainsKey(tryPeekCount))
                    {
                        break;
                    }
                    Debug.LogError("cachePoolError NewObject: " + original.name); //找到的物体已经不在池子内了
                }
                while (cacheStack.Count > 0);

                if (m_cachePool.ContainsKey(tryPeekCount))
                {
                    // Despite its name, this flag is set when an existing copy is reused, and it
                    // skips the Instantiate branch below.
                    isCreateNew = true;
                    InstanceCacheItem cacheItem = m_cachePool[tryPeekCount];
                    obj = cacheItem.obj;

                    //激活残影
                    GameObject objGo = obj as GameObject;
                    if (objGo)
                    {
                        // A reused copy keeps its old state, so its transform is set and
                        // TrailRendererReset is added before it is reactivated.
                        objGo.transform.position = position;
                        objGo.transform.rotation = rotation;
                        TrailRendererReset.AddTrailRendererReset(objGo);
                        objGo.SetActive(true);
                    }
                }
            }

            if (!isCreateNew)
            {
                // A fresh copy is registered under its own ID, together with its prefab's ID, so
                // that DelObject can later park it on the right prefab's stack.
                obj = Object.Instantiate(original, position, rotation);
                //克隆体的粒子死亡时间重置
                GameObject effectGo = obj as GameObject;
                if (effectGo)
                {
                    EffectDeadTimeReset.AddEffectDeadTimeReset(effectGo);
                }

                //加入cachePool
                InstanceCacheItem cacheItem = new InstanceCacheItem(original.GetInstanceID(), obj);
                m_cachePool.Add(obj.GetInstanceID(), cacheItem);
            }
        }

        return obj;
    }

    /// <summary>
    /// NewObject's result is cast to GameObject, so goEffect must be a GameObject prefab or the
    /// cast throws. When EffectReplay.GetEffectDeadTime returns false, destruction is scheduled
    /// after durTime. durTime is passed by ref so the caller sees whatever value that call left.
    /// </summary>
    public static GameObject NewEffect(Object goEffect, Vector3 position, Quaternion rotation, ref float durTime)
    {
        GameObject effect = (GameObject)InstanceCachePool.NewObject(goEffect, position, rotation);
        if (effect == null)
        {
            Debug.LogError("NewEffect Error!");
            return null;
        }

        if (EffectReplay.GetEffectDeadTime(goEffect, effect, ref durTime) == false)
        {
            DelayDestroy.Destroy(effect, durTime);
        }
        return effect;
    }

    /// <summary>
    /// Only an object found in m_cachePool while caching is on can be parked; anything else is
    /// destroyed at once.
    /// </summary>
    public static void DelObject(Object obj)
    {
        if (obj == null)
        {
            return;
        }

        InstanceCacheItem cacheItem = null;

        //开启缓存池并且存在于缓存池中
        if (m_enableCache && m_cachePool.TryGetValue(obj.GetInstanceID(), out cacheItem))
        {
            //取消父子引用
            GameObject objGo = obj as GameObject;
            // Detaching keeps a parked copy from being destroyed along with its former parent.
            // Deactivating hides it until NewObject reuses it.
            if (objGo)
            {
                objGo.transform.parent = null;
                objGo.SetActive(false);
            }

            Stack<int> cacheStack = null;
            // The stack for a prefab is created the first time one of its copies is released.
            if (!m_cacheDelMap.TryGetValue(cacheItem.prefabId, out cacheStack))
            {
                cacheStack = new Stack<int>();
                m_cacheDelMap.Add(cacheItem.prefabId, cacheStack);
            }

            //小于缓存数
            if (cacheStack.Count < m_maxCachePerType)
            {
                cacheStack.Push(obj.GetInstanceID());
            }
            else //大于缓存数
            {
                m_cachePool.Remove(obj.GetInstanceID());
                if (obj as GameObject)
                {
                    Object.Destroy(obj);
                }
                else
                {
                    Object.Destroy(obj);
                }
            }
        }
        else //没有缓存直接删除
        {
            if (obj as GameObject)
            {
                Object.Destroy(obj);
            }
            else
            {
                Object.Destroy(obj);
            }
        }
    }

    /// <summary>
    /// Destroys every registered copy, including live ones still in use, because m_cachePool also
    /// holds those. It then empties both maps.
    /// </summary>
    public static void ClearCache()
    {
        foreach (KeyValuePair<int, InstanceCacheItem> pair in m_cachePool)
        {
            InstanceCacheItem cacheItem = pair.Value;
            Object.Destroy(cacheItem.obj);
            cacheItem.obj = null;
        }
        m_cachePool.Clear();
        m_cacheDelMap.Clear();
    }

    /// <summary>
    /// True only when at least one parked ID exists for the prefab. It does not check m_cachePool,
    /// so NewObject may still instantiate.
    /// </summary>
    public static bool IsCached(Object original)
    {
        if (original == null)
        {
            return false;
        }

        Stack<int> cacheStack = null;

        //字典中存在并且栈中的数量大于0
        if (m_cacheDelMap.TryGetValue(original.GetInstanceID(), out cacheStack) && cacheStack.Count > 0)
        {
            return true;
        }

        return false;
    }
}
