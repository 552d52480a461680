namespace KBEngine
{
    /// <summary>
    /// The player's entity while a PvP game is on.
    /// </summary>
    public class Avatar : Entity
    {
    }
}
