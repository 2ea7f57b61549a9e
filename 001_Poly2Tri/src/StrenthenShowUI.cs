/*
 * Strengthen screen header that shows the player's current hero model and lets the user spin it by
 * dragging. Update polls the equipped hero's type id and rebuilds the model under heropos when it
 * changes. It then runs a press-hold-release mouse state machine shared through m_isHitOnModel and
 * m_preMousePos. The two buttons switch MainUI to the hero or the ballista strengthen view.
 */
using System;
using UnityEngine;

public class StrenthenShowUI : MonoBehaviour
{
    private Transform m_heropos;
    private GameObject m_modelShow;
    /// <summary>
    /// Starts at 0, so the first Update loads the model unless the hero's type id is 0.
    /// </summary>
    private int m_heroId;
    private bool m_isHitOnModel;
    private Vector3 m_preMousePos = Vector3.zero;

    private void Awake()
    {
        InitParameters();
        InitEventlistener();
    }
    private void InitParameters()
    {
        m_heropos = transform.Find("heropos");
    }

    private void InitEventlistener()
    {
        Transform btn_hero = transform.Find("btn_hero");
        Transform btn_ballista = transform.Find("btn_ballista");
        UIEventListener.Get(btn_hero.gameObject).onClick += BtnHero_OnClick;
        UIEventListener.Get(btn_ballista.gameObject).onClick += BtnBallista_OnClick;
    }

    private void BtnHero_OnClick(GameObject obj)
    {
        Singleton<MainUI>.Instance.ShowHeroStrenthen();
    }

    private void BtnBallista_OnClick(GameObject obj)
    {
        Singleton<MainUI>.Instance.ShowBallistaStrenthen();
    }

    private void Update()
    {
        EquipedUnit hero = DataMgr.PlayerSelf.MyHero;
        if (m_heroId != hero.itemTypeId)
        {
            m_heroId = hero.itemTypeId;
            int id = Player.GetFirstItemByTypeID(m_heroId); 
            UpdateModelShow(id, ref m_modelShow, m_heropos);
        }
        UpdateMouseInput();
    }

    private void MouseButtonDown()
    {
        Camera c = Singleton<CameraUI>.Instance.gameObject.GetComponent<Camera>();
        Ray ray = c.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray);
        // A drag starts only when the ray hits exactly one collider and that object's name
        // contains "UA". Hitting several colliders, even if the model is among them, does not
        // start it.
        if (hits.Length == 1 && hits[0].collider.gameObject.name.Contains("UA"))
        {
            m_isHitOnModel = true;
            m_preMousePos = Input.mousePosition;
        }

    }

    private void MouseButtonMove()
    {
        if (!m_isHitOnModel) return;
        Vector3 curMousePos = Input.mousePosition;
        if (!curMousePos.x.Equals(m_preMousePos.x))
        {
            float moveX = curMousePos.x - m_preMousePos.x;
            if (m_heropos.childCount > 0)
            {
                Transform child = m_heropos.GetChild(0);
                // Scales the rotation so a drag across the full screen width turns the model 720
                // degrees. At 1280 pixels wide, a 64-pixel move gives 64*0.5625 = 36, applied as
                // -36 degrees about Y.
                float factor = 720f / Screen.width;
                child.Rotate(new Vector3(0, -moveX * factor, 0));
            }
        }
        m_preMousePos = Input.mousePosition;
    }

    private void MouseButtonUp()
    {
        m_isHitOnModel = false;
    }

    /// <summary>
    /// The press frame also reports the button as held, so the else-if order makes that frame run
    /// only MouseButtonDown.
    /// </summary>
    private void UpdateMouseInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            MouseButtonDown();
        }
        else if (Input.GetMouseButton(0))
        {
            MouseButtonMove();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            MouseButtonUp();
        }
    }

    private void OnEnable()
    {
        StrenthenUI.ModelShowOnEnable(m_modelShow);
    }

    /// <summary>
    /// Returns without change when the position node's own active flag is off. A missing item
    /// leaves the unit id and experience at 0, and these are still passed to ShowModel.
    /// </summary>
    public static void UpdateModelShow(int itemid, ref GameObject modelShow, Transform modelShowPos)
    {
        if (!modelShowPos.gameObject.activeSelf) return;
        int unitId = 0;
        int exp = 0;
        Item item = null;
        DataMgr.PlayerSelf.ItemList.TryGetValue(itemid, out item);
        if (item != null)
        {
            int typeid = item.Prop.Get<int>(ItemPropType.typeid);
            exp = item.Prop.Get<int>(ItemPropType.experience);
            ItemCfgProp propcfg = DataMgr.ItemCfgs.GetCfg(typeid);
            if (propcfg != null)
            {
                unitId = propcfg.Get<int>(ItemCfgPropType.iUnitId);
            }
        }
        StrenthenUI.ShowModel(ref modelShow, modelShowPos, unitId, exp);
    }
}
