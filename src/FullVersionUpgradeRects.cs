using UnityEngine;

/// <summary>
/// Script object definition that holds all the rectangular customization
/// data for the upgrade screen.
/// </summary>
public class FullVersionUpgradeRects : ScriptableObject
{
    
    /// <summary>
    /// These are in reference coordinates, scaled at draw time by SystemGUI.AdjustedMatrix.
    /// </summary>
    public Rect buttonRect = new Rect(30, 586, 963, 155);
    public Rect waitIconRect = new Rect(480, 600, 64, 64);
    public Rect statusTextRect;
    public Rect notNowRect;
    public Rect alreadyPaidRect;
}
