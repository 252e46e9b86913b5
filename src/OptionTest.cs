/*
 * Draws one button per assigned OptionSet in a 180-by-600 area at the top-left of the screen;
 * clicking a button activates that set through OptionManager.Add.
 */
using UnityEngine;

#region Test Option Classes
[AddComponentMenu("")]
public class OptionTest : MonoBehaviour
{
    // Test
    public OptionSet[] m_optionSets;

    protected void OnGUI()
    {
        GUILayout.BeginArea(new Rect(0, 0, 180, 600));
        foreach (OptionSet set in m_optionSets)
        {
            if (GUILayout.Button(set.name))
            {
                OptionManager.Add(set);
            }
        }
        GUILayout.EndArea();
    }
}
#endregion
