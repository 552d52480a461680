namespace Saber.Info
{
    /// <summary>
    /// A ship that a solo level is played with; modelID is its name in MainButton.ship_names.
    /// </summary>
    public class AloneShipInfo
    {
        public string modelID;
    }
}
