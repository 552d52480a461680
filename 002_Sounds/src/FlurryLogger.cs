/*
 * Turns each analytics event into one Unity console line through LogEvent. The public methods
 * differ only in the event name and the value they pass, and nothing is sent anywhere else.
 */
using UnityEngine;
using Yx.Cs;

/// <summary>
/// The analytics events. No analytics service is here, so each one is logged.
/// </summary>
public class FlurryLogger : Singleton<FlurryLogger>
{
    private void LogEvent(string name, object value)
    {
        Debug.Log("+++ Flurry " + name + " " + value);
    }

    public void Ship_Purchase(string ship) { LogEvent("Ship_Purchase", ship); }
    public void VideoWatch(int type) { LogEvent("VideoWatch", type); }
    public void DailyBonus_Open(int day) { LogEvent("DailyBonus_Open", day); }
    public void LimitedOffer_Open(int hour_left) { LogEvent("LimitedOffer_Open", hour_left); }
    /// <summary>
    /// Events without a value pass an empty string, so their log line ends with the name and a
    /// trailing space.
    /// </summary>
    public void PVP_Click() { LogEvent("PVP_Click", ""); }
    public void PVP_Register() { LogEvent("PVP_Register", ""); }
    public void Level_Play_Replay(int level) { LogEvent("Level_Play_Replay", level); }
    public void Coins_Open(string from) { LogEvent("Coins_Open", from); }
    public void Golds_Open(string from) { LogEvent("Golds_Open", from); }
    public void Level_Click() { LogEvent("Level_Click", ""); }
    public void Tutorial(string step) { LogEvent("Tutorial", step); }
    public void Rate_Click() { LogEvent("Rate_Click", ""); }
}
