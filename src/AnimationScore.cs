/*
 * Counts a Text label toward a new score. SetScore fixes the target and a constant speed of
 * (target − shown) / AnimationTime, and Update moves the shown value each frame, clamped at the
 * target. For example, from 200 to 700 with 0.5 s the speed is 1000 per second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AnimationScore : MonoBehaviour
{
    public Text ScoreText;
    public float AnimationTime = 0.5f;

    private int m_Score;
    private float m_ShownScore;
    private float m_Speed;

    public void SetScore(int Score, bool WithAnimation)
    {
        m_Score = Score;
        if (!WithAnimation)
        {
            m_ShownScore = Score;
        }
        m_Speed = (m_Score - m_ShownScore) / AnimationTime;
        ScoreText.text = ((int)m_ShownScore).ToString();
    }

    void Update()
    {
        if ((int)m_ShownScore == m_Score)
        {
            return;
        }

        m_ShownScore += m_Speed * Time.deltaTime;
        // Stops on the score, from either side.
        if ((m_Speed > 0 && m_ShownScore > m_Score) || (m_Speed < 0 && m_ShownScore < m_Score))
        {
            m_ShownScore = m_Score;
        }
        ScoreText.text = ((int)m_ShownScore).ToString();
    }
}
