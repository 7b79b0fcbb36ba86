using System.Collections.Generic;

/// <summary>
/// One wave: its groups of enemies, started one after another.
/// </summary>
public class WaveModel
{
    public List<GroupEnemyModel> enemies;
}
