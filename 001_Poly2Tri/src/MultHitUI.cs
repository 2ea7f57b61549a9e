/*
 * Shows a hit-combo count and replays the label's TweenScale when the count crosses a milestone:
 * 10, 30 or 50 below 100, then each new multiple of 100. m_oldShowNum and m_oldMulNum record the
 * last milestone reached, so each milestone plays once. Both are cleared when the count drops
 * below the shown value, which starts a new combo.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultHitUI : MonoBehaviour
{
    private UILabel m_hitNum;
    
    private List<int> m_showNum;
    private int m_limitNum;
    private int m_oldShowNum;
    private int m_oldMulNum;

    public MultHitUI()
    {
        List<int> showNumList = new List<int>();
        showNumList.Add(10);
        showNumList.Add(30);
        showNumList.Add(50);

        m_showNum = showNumList;
        m_limitNum = 100;
    }

    private void Awake()
    {
        m_hitNum = transform.Find("label").GetComponent<UILabel>();
    }

    public void ShowMultHitNum(int num)
    {
        // The previous count is read back from the label text, so the label must always hold an
        // integer.
        int i = int.Parse(m_hitNum.text);
        if (i > num)
        {
            m_oldShowNum = 0;
            m_oldMulNum = 0;

        }
        m_hitNum.text = num.ToString();
        bool isBegin = false;
        if (num < m_limitNum)
        {
            for (int j = 0; j < m_showNum.Count; j++)
            {
                // Trace from 0: a count of 12 crosses 10 and plays, setting the record to 12. A
                // count of 20 plays nothing. A count of 31 crosses 30, because 12 < 30 and 31 >=
                // 30.
                if (m_oldShowNum < m_showNum[j] && num >= m_showNum[j])
                {
                    isBegin = true;
                    m_oldShowNum = num;
                    break;
                }
            }
        }
        else
        {
            // A count of 250 gives 2, so the tween plays when this value rises from 1 to 2.
            int mulNum = num / m_limitNum;
            if (m_oldMulNum < mulNum)
            {
                isBegin = true;
                m_oldMulNum = mulNum;
            }
        }
        TweenScale scale = m_hitNum.GetComponent<TweenScale>();
        if (scale != null && isBegin)
        {
            scale.ResetToBeginning();
            scale.PlayForward();
        }
        
    }
}
