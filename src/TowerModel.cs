
/// <summary>
/// A built tower: its state (1 to 10, the tower type), its level (1-based) and the damage of one hit.
/// </summary>
public class TowerModel
{
    public int state;
    public int level;
    public float damage;
}
