/// <summary>
/// A ship and its icon on the minimap.
/// </summary>
public class ShipItem
{
    public ShipController ship;
    public UIAnchor icon;
}
