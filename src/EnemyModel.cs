
/// <summary>
/// One enemy: its level (1 to 10), the path it walks (line 1 to 3), its next waypoint, and its speed and health.
/// </summary>
public class EnemyModel
{
    public int level;
    public int line;
    public int nextPos;
    public float speed;
    public float heath;
    public float curHeath;
    public float heathBarSize;
    public float posX;
    public float posZ;
}
