/*
 * Shows up to three battle stars. Awake hides children star-l0 to star-l2, and ShowStarTween
 * activates each star that XUtil.HasStar reports for the battle task count and plays its scale
 * tween forward. Stars are never hidden again here.
 */
using UnityEngine;

public class ShowStarUI : MonoBehaviour
{
    private Transform[] m_star;
    private void Awake()
    {
        m_star = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            m_star[i] = transform.Find("star-l" +i);
            m_star[i].gameObject.SetActive(false);
        }
    }

    public void ShowStarTween()
    {
        int num = BattleUI.GetBattleTaskNum(true);
        for (int i = 0; i < 3; i++)
        {
            if (XUtil.HasStar(num,i))
            {
                m_star[i].gameObject.SetActive(true);
                TweenScale scale = m_star[i].GetComponent<TweenScale>();
                if (scale != null)
                {
                    scale.enabled = true;
                    scale.PlayForward();
                }
            }
        }
    }
}
