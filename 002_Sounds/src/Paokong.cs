using System.Collections.Generic;

/// <summary>
/// A ship's weapons: the guns' trigger and reload (0 to 1, full when loaded), the torpedo trigger
/// and the turrets.
/// </summary>
public class Paokong
{
    public bool fire;
    public bool fire_down;
    public bool yulei;
    public float reload = 1;
    public List<paota> paotas = new List<paota>();
}
