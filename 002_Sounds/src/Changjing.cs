/// <summary>
/// The battle's map; it runs from -map_size to map_size on x and z.
/// </summary>
public class Changjing
{
    public float map_size = 500;
}
