using System.Collections.Generic;

/// <summary>
/// One group of a wave: it starts time seconds after the one before; its batches follow each other.
/// </summary>
public class GroupEnemyModel
{
    public float time;
    public List<EnemiesModel> enemies;
}
