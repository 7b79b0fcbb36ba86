
/// <summary>
/// One batch of a group: after timeEnemies seconds, size enemies like enemy, timeEnemy seconds apart.
/// </summary>
public class EnemiesModel
{
    public float timeEnemies;
    public float timeEnemy;
    public int size;
    public EnemyModel enemy;
}
