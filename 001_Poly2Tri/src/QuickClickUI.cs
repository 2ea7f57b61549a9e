/*
 * Keeps at most one quick-click panel alive: show instantiates the GUI prefab into a static field
 * unless one already exists, and close destroys it.
 */
using UnityEngine;

public class QuickClickUI {

    public static GameObject m_prefabObj = null;

    public static void ShowQuickClick() {
        // A destroyed object tests false here, so showing works again after close.
        if ( (bool) m_prefabObj ) return;

        GameObject prefab = ResourceCache.LoadGUIPrefab("QuickClick" , CacheType.Generic);
        if(prefab != null) {
            m_prefabObj = (GameObject) Object.Instantiate(prefab, prefab.transform.position, Quaternion.identity);
        }
    }

    //关闭快速点击界面;
    public static void CloseQuickClick() {

        if ( (bool) m_prefabObj ) {
            Object.Destroy( m_prefabObj );
        }
    }
}
