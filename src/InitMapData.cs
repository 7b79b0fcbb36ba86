/*
 * Builds the wave list for each of the 27 maps. Each mapN method passes its own three numbers to
 * one shared generator. These are the wave count, the starting enemy level and the number of paths
 * used. Every wave comes out with the same shape and grows with its index.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The waves of each map: how many, the enemy level they start from and how many paths they walk.
/// </summary>
public static class InitMapData
{
    public static List<WaveModel> map1()
    {
        return waves(5, 1, 1);
    }

    public static List<WaveModel> map2()
    {
        return waves(6, 1, 1);
    }

    public static List<WaveModel> map3()
    {
        return waves(6, 1, 1);
    }

    public static List<WaveModel> map4()
    {
        return waves(7, 2, 1);
    }

    public static List<WaveModel> map5()
    {
        return waves(7, 2, 2);
    }

    public static List<WaveModel> map6()
    {
        return waves(8, 2, 2);
    }

    public static List<WaveModel> map7()
    {
        return waves(8, 3, 2);
    }

    public static List<WaveModel> map8()
    {
        return waves(9, 3, 2);
    }

    public static List<WaveModel> map9()
    {
        return waves(9, 3, 2);
    }

    public static List<WaveModel> map10()
    {
        return waves(10, 4, 2);
    }

    public static List<WaveModel> map11()
    {
        return waves(10, 4, 2);
    }

    public static List<WaveModel> map12()
    {
        return waves(11, 4, 2);
    }

    public static List<WaveModel> map13()
    {
        return waves(11, 5, 2);
    }

    public static List<WaveModel> map14()
    {
        return waves(12, 5, 3);
    }

    public static List<WaveModel> map15()
    {
        return waves(12, 5, 3);
    }

    public static List<WaveModel> map16()
    {
        return waves(13, 6, 3);
    }

    public static List<WaveModel> map17()
    {
        return waves(13, 6, 3);
    }

    public static List<WaveModel> map18()
    {
        return waves(14, 6, 3);
    }

    public static List<WaveModel> map19()
    {
        return waves(14, 7, 3);
    }

    public static List<WaveModel> map20()
    {
        return waves(15, 7, 3);
    }

    public static List<WaveModel> map21()
    {
        return waves(15, 7, 3);
    }

    public static List<WaveModel> map22()
    {
        return waves(16, 8, 3);
    }

    public static List<WaveModel> map23()
    {
        return waves(16, 8, 3);
    }

    public static List<WaveModel> map24()
    {
        return waves(17, 8, 3);
    }

    public static List<WaveModel> map25()
    {
        return waves(17, 9, 3);
    }

    public static List<WaveModel> map26()
    {
        return waves(18, 9, 3);
    }

    public static List<WaveModel> map27()
    {
        // Map 27 uses only one path, although its enemies are among the strongest.
        return waves(18, 9, 1);
    }

    /// <summary>
    /// Each wave has two groups; each group sends one batch per path, of 3 enemies plus one per wave. Enemy
    /// levels rise by one every third wave, up to 10.
    /// </summary>
    private static List<WaveModel> waves(int count, int level, int lines)
    {
        List<WaveModel> waves = new List<WaveModel>();
        // With w counting from 0, each wave holds 2 groups × lines batches × (3 + w) enemies. For
        // example, waves(5, 1, 1) sends 6 enemies in wave 0 and 14 in wave 4.
        for (int w = 0; w < count; w++)
        {
            WaveModel wave = new WaveModel();
            wave.enemies = new List<GroupEnemyModel>();
            for (int g = 0; g < 2; g++)
            {
                GroupEnemyModel group = new GroupEnemyModel();
                // The first group waits 10 s and the second 5 s.
                group.time = g == 0 ? 10f : 5f;
                group.enemies = new List<EnemiesModel>();
                // Batches are numbered by path from 1 to lines, so lines can be at most 3.
                for (int line = 1; line <= lines; line++)
                {
                    EnemiesModel item = new EnemiesModel();
                    item.timeEnemies = 1f;
                    item.timeEnemy = 1.5f;
                    // Only level and path are set on the enemy; its speed and health are left at 0
                    // here.
                    item.size = 3 + w;
                    item.enemy = new EnemyModel();
                    // Integer division makes the level rise every three waves. For example, map 27
                    // starts at 9 and reaches 9 + 17/3 = 14 in its last wave, which is capped to
                    // 10.
                    item.enemy.level = Math.Min(10, level + w / 3);
                    item.enemy.line = line;
                    group.enemies.Add(item);
                }
                wave.enemies.Add(group);
            }
            waves.Add(wave);
        }
        return waves;
    }
}
