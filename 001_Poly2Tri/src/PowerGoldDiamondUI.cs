/*
 * Top-bar display of the player's strength as current/max, plus gold and diamonds, refreshed from
 * DataMgr.PlayerSelf in Update every frame. Awake caches the three labels and attaches click
 * handlers to the three add buttons.
 */
using UnityEngine;

public class PowerGoldDiamondUI : MonoBehaviour
{
    private UILabel m_strength;
    private UILabel m_gold;
    private UILabel m_diamond;

    private void Awake()
    {
        m_strength = transform.Find("power/label_power").GetComponent<UILabel>();
        m_gold = transform.Find("gold/label_gold").GetComponent<UILabel>();
        m_diamond = transform.Find("diamond/label_diamond").GetComponent<UILabel>();

        Transform addStrength = transform.Find("power/btn_add");
        Transform addGold = transform.Find("gold/btn_add");
        Transform addDia = transform.Find("diamond/btn_add");

        UIEventListener.Get(addStrength.gameObject).onClick += BtnStrengthAdd_OnClick;
        UIEventListener.Get(addGold.gameObject).onClick += BtnGoldAdd_OnClick;
        UIEventListener.Get(addDia.gameObject).onClick += BtnDiamondAdd_OnClick;
    }

    private void Update()
    {
        // Reading the values every frame keeps the labels current with player data; strength 40
        // with a maximum of 60 shows "40/60".
        int strength = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.strength);
        int gold = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.money);
        int diamond = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.gem);

        m_strength.text = strength.ToString() + "/" + DataMgr.PlayerSelf.PlayerMaxStrength;
        m_gold.text = gold.ToString();
        m_diamond.text = diamond.ToString();
    }

    void BtnStrengthAdd_OnClick(GameObject obj)
    {

    }

    void BtnGoldAdd_OnClick(GameObject obj)
    {

    }

    void BtnDiamondAdd_OnClick(GameObject obj)
    {

    }
}
