/*
 * Singleton panel that switches between the hero and ballista strengthen views, shows attribute or
 * unlock tips, and provides static helpers that build the 3D model preview. OpenStrengthenUI reads
 * m_type and activates one child view, initializing its component once and refreshing it on every
 * open. UpdateModelShow works out a unit id and experience for an item and passes them to
 * ShowModel. ShowModel replaces the preview only when the derived model name changes, then starts
 * its looping idle animation.
 */
using UnityEngine;

public class StrenthenUI : Singleton<StrenthenUI>
{
    private StrenthenType m_type;
    private Transform m_ballista;
    private Transform m_hero;

    /// <summary>
    /// Guard so InitHeroInfo and InitBallistaInfo each run once per panel lifetime; later opens
    /// only refresh the view.
    /// </summary>
    private bool m_ballistaInit;
    private bool m_heroInit;


    private Transform m_tipsBack;
    private UILabel m_labelAddLife;
    private UILabel m_labelAddAttack;
    private UILabel m_labelUnlock;

    public StrenthenType StrenthenType
    {
        get { return m_type; }
        set { m_type = value; }
    }

    private void Awake()
    {
        ms_instance = this;
        InitParameters();
        InitEventlistener();
    }
    private void InitParameters()
    {
        // flag
        m_ballistaInit = false;
        m_heroInit = false;

        m_ballista = transform.Find("ballista");
        m_hero = transform.Find("hero");
        m_tipsBack = transform.Find("tips_back");
        m_labelAddLife = transform.Find("tips_back/label_addLife").GetComponent<UILabel>();
        m_labelAddAttack = transform.Find("tips_back/label_addAtack").GetComponent<UILabel>();
        m_labelUnlock = transform.Find("tips_back/label_unlock").GetComponent<UILabel>();

        // Initial state: hero view shown, ballista view and unlock label hidden.
        m_hero.gameObject.SetActive(true);
        m_ballista.gameObject.SetActive(false);
        m_labelUnlock.gameObject.SetActive(false);
    }

    private void InitEventlistener()
    {
    }

    private void OnHeroStrenthen()
    {
        m_type = global::StrenthenType.Hero;
        m_hero.gameObject.SetActive(true);
        m_ballista.gameObject.SetActive(false);
        HeroStrUI heroStr = m_hero.GetComponent<HeroStrUI>();
        if (heroStr != null)
        {
            if (!m_heroInit)
            {
                heroStr.InitHeroInfo();
                m_heroInit = true;
            }
            heroStr.ShowHeroInfo();
        }
    }

    private void OnBallistaStrenthen()
    {
        m_type = global::StrenthenType.Ballista;
        m_hero.gameObject.SetActive(false);
        m_ballista.gameObject.SetActive(true);
        BallistaStrUI bSrhUI = m_ballista.GetComponent<BallistaStrUI>();
        if (bSrhUI != null)
        {
            if (!m_ballistaInit)
            {
                bSrhUI.InitBallistaInfo();
                m_ballistaInit = true;
            }
            bSrhUI.ShowBallistaUI(0, true, false);
        }
    }


    public void OpenStrengthenUI()
    {
        if (m_type == global::StrenthenType.Hero)
        {
            OnHeroStrenthen();
        }
        else
        {
            OnBallistaStrenthen();
        }
    }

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
            // Reads the singleton's ballista node, so the StrenthenUI instance must already have
            // run Awake. With the ballista view active, experience comes from the player's first
            // "IB01" item instead of this item. If none is owned it stays 0, and if one is owned
            // but its config is missing the method returns without building a model.
            if (Singleton<StrenthenUI>.Instance.m_ballista.gameObject.activeSelf)
            {
                int refineredId = XUtil.IDStrToInt("IB01");
                Item refiner = null;
                int refinerInstanceId = Player.GetFirstItemByTypeID(refineredId);
                if (DataMgr.PlayerSelf.ItemList.TryGetValue(refinerInstanceId, out refiner))
                {
                    ItemCfgProp cfg = null;
                    DataMgr.ItemCfgs.CfgProps.TryGetValue(refineredId, out cfg);
                    if (cfg == null) return;
                    exp = refiner.Prop.Get<int>(ItemPropType.experience);
                }
            }
            else
            {
                exp = item.Prop.Get<int>(ItemPropType.experience);
            }
            ItemCfgProp propcfg = DataMgr.ItemCfgs.GetCfg(typeid);
            if (propcfg != null)
            {
                unitId = propcfg.Get<int>(ItemCfgPropType.iUnitId);
            }
        }
        ShowModel(ref modelShow, modelShowPos, unitId, exp);
    }

    /// <summary>
    /// Both UpdateModelShow helpers pass experience as lv. If the current preview already has the
    /// derived name, nothing happens. Otherwise it is destroyed, and if no prefab loads the slot is
    /// left without a model.
    /// </summary>
    public static void ShowModel(ref GameObject modelShow, Transform modelShowPos, int unitTypeId, int lv)
    {
        string modelName = XUtil.UnitTypeIdToModelName(unitTypeId, lv);

        if (modelShow)
        {
            if (modelName == modelShow.name)
            {
                return;
            }
            Destroy(modelShow);
        }
        GameObject prefab = ResourceCache.LoadModel(modelName);
        if (prefab)
        {
            // The world position given here is overridden below, once the model is parented and
            // its local transform is reset.
            modelShow =
                (GameObject)MonoBehaviour.Instantiate(prefab, modelShowPos.position, prefab.transform.rotation);
            modelShow.AddComponent<ModelOnAction>();
            BoxCollider boxCollider = modelShow.GetComponent<BoxCollider>();
            if (!boxCollider)
            {
                boxCollider = modelShow.AddComponent<BoxCollider>();
            }
            // Ensures a 1 by 5 by 1 collider so that raycasts, such as StrenthenShowUI's drag
            // check, can hit the model.
            boxCollider.size = new Vector3(1,5,1);
            PlayModelShowAnimation(modelShow);
            modelShow.transform.parent = modelShowPos;
            modelShow.transform.localPosition = Vector3.zero;
            modelShow.transform.localScale = Vector3.one;
            modelShow.transform.localRotation = Quaternion.identity;
            // Instantiate names the copy with a (Clone) suffix; renaming it to modelName is what
            // lets the early-return comparison above match next time.
            modelShow.name = modelName;
            // NGUITools.SetLayer applies the MyUI layer to the model and its children.
            NGUITools.SetLayer(modelShow, LayerMask.NameToLayer("MyUI"));
        }
    }

    public static void ModelShowOnEnable(GameObject modelShow)
    {
        PlayModelShowAnimation(modelShow);
    }

    /// <summary>
    /// Loops the first clip found in the order fidget_normal, fidget, attack. A model with no
    /// Animation or none of these clips is left as it is.
    /// </summary>
    private static void PlayModelShowAnimation(GameObject modelShow)
    {
        if (modelShow && modelShow.animation)
        {
            modelShow.animation.wrapMode = WrapMode.Loop;
            if (modelShow.animation["fidget_normal"])
            {
                modelShow.animation.Play("fidget_normal");
            }
            else if (modelShow.animation["fidget"])
            {
                modelShow.animation.Play("fidget");
            }
            else if (modelShow.animation["attack"])
            {
                modelShow.animation.Play("attack");
            }
        }
    }

    /// <summary>
    /// Shows the tip box with the life and attack gains and hides the unlock text. ShowUnlock does
    /// the reverse, and neither method hides tips_back again.
    /// </summary>
    public void ShowAddAttr(int life, int attack)
    {
        m_tipsBack.gameObject.SetActive(true);
        m_labelAddLife.gameObject.SetActive(true);
        m_labelAddAttack.gameObject.SetActive(true);
        m_labelUnlock.gameObject.SetActive(false);
        m_labelAddLife.text = "+ " + life;
        m_labelAddAttack.text = "+ " + attack;
    }

    public void ShowUnlock(string name)
    {
        m_tipsBack.gameObject.SetActive(true);
        m_labelAddLife.gameObject.SetActive(false);
        m_labelAddAttack.gameObject.SetActive(false);
        m_labelUnlock.gameObject.SetActive(true);
        m_labelUnlock.text = name + "解锁成功";
    }
}
