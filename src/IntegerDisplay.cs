/*
 * Shows a signed number of up to two digits on three digit sprites: units in m_digits[0], tens in
 * m_digits[1], and a minus sign just left of the highest digit. All digits are tinted green at
 * half brightness once the code is known and the value equals m_goalValue; otherwise they are
 * tinted white at half brightness.
 */
using UnityEngine;

public class IntegerDisplay : MonoBehaviour
{
    public Sprite[] m_digits;
    public SpriteUV[] m_numbers;
    public SpriteUV m_negSign;
    public int m_goalValue;
    
    public IntegerPuzzle m_parentPuzzle;
    
    public void Display(int value)
    {
        bool neg = value < 0;
        int posVal = value;
        if (neg)
        {
            posVal = -posVal;
        }
        // For example, -7 gives first 7 and second 0, so slot 1 holds the sign and slot 2 is
        // blank; -17 puts 1 in slot 1 and the sign in slot 2.
        int first = posVal % 10;
        int second = posVal / 10;
        m_digits[0].SetSpriteUV(m_numbers[first]);
        if (second == 0)
        {
            m_digits[2].SetSpriteUV(null);
            if (neg)
            {
                m_digits[1].SetSpriteUV(m_negSign);
            }
            else
            {
                m_digits[1].SetSpriteUV(null);
            }
        }
        else
        {
            m_digits[1].SetSpriteUV(m_numbers[second]);
            if (neg)
            {
                m_digits[2].SetSpriteUV(m_negSign);
            }
            else
            {
                m_digits[2].SetSpriteUV(null);
            }
        }
        if (StateManager.GetBool("gdsouth_21_knowsCode") && value == m_goalValue)
        {
            foreach (Sprite digit in m_digits)
            {
                digit.renderer.material.color = Color.green * 0.5f;
            }
        }
        else
        {
            foreach (Sprite digit in m_digits)
            {
                digit.renderer.material.color = Color.white * 0.5f;
            }
        }
    }
}
