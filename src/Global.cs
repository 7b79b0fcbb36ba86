using System;

/// <summary>
/// The PlayerPrefs keys, the state of the level being played, and the game's price, enemy and bonus tables.
/// </summary>
public static class Global
{
    public const string KEY_QUALITY = "Quality";
    public const string KEY_SAVE = "Save";
    public const string KEY_LEVEL = "Level";
    public const string KEY_MAP = "Map";
    public const string KEY_DIAMOND = "Diamond";

    public static int sMap;
    public static int sPrice;
    public static int sHeath;
    public static int sCurWave;
    public static int sBonusDefault;
    public static float rateScreen;
    public static bool isPressed;
    public static bool sIsWin;
    public static bool sIsLastEnemy;

    /// <summary>
    /// Price of each level, by tower state 1 to 10 (Machinegun, Testla, Laser, Rocket, Cannon, Fire, Plasma,
    /// Acid, Crystal, Radar); states 1, 4, 5 and 9 have 6 levels, the others 3.
    /// </summary>
    public static int[][] sTowerPrice =
    {
        new int[] {70, 110, 160, 220, 300, 400},
        new int[] {120, 180, 260},
        new int[] {100, 160, 240},
        new int[] {150, 210, 280, 360, 450, 550},
        new int[] {90, 140, 200, 270, 350, 450},
        new int[] {130, 200, 290},
        new int[] {180, 270, 380},
        new int[] {140, 210, 300},
        new int[] {110, 170, 240, 320, 410, 510},
        new int[] {200, 300, 420},
    };

    /// <summary>By enemy level 1 to 10.</summary>
    public static float[] sEnemySpeed = {3f, 3.5f, 2.5f, 2f, 2.2f, 3f, 2.8f, 1.5f, 1.2f, 1f};
    public static float[] sEnemyHeath = {60f, 80f, 150f, 300f, 400f, 500f, 700f, 1200f, 2500f, 4000f};
    public static int[] sEnemyPrice = {5, 6, 8, 12, 15, 18, 22, 30, 50, 80};

    /// <summary>Speed factor of an enemy hit by a Crystal tower, by its level 1 to 6.</summary>
    public static float[] sFrezeTime = {0.9f, 0.8f, 0.7f, 0.6f, 0.5f, 0.4f};

    /// <summary>
    /// One row per map: entry 0 is the starting gold, entry w the bonus at the start of wave w, where 0 means
    /// sBonusDefault.
    /// </summary>
    public static int[][] sBonusPlus =
    {
        new int[] {200, 0, 0, 0, 0, 30, 0, 0, 0, 0, 40, 0, 0, 0, 0, 50, 0, 0, 0, 0},
        new int[] {225, 0, 0, 0, 0, 30, 0, 0, 0, 0, 40, 0, 0, 0, 0, 50, 0, 0, 0, 0},
        new int[] {250, 0, 0, 0, 0, 35, 0, 0, 0, 0, 45, 0, 0, 0, 0, 55, 0, 0, 0, 0},
        new int[] {275, 0, 0, 0, 0, 35, 0, 0, 0, 0, 45, 0, 0, 0, 0, 55, 0, 0, 0, 0},
        new int[] {300, 0, 0, 0, 0, 35, 0, 0, 0, 0, 45, 0, 0, 0, 0, 55, 0, 0, 0, 0},
        new int[] {325, 0, 0, 0, 0, 40, 0, 0, 0, 0, 50, 0, 0, 0, 0, 60, 0, 0, 0, 0},
        new int[] {350, 0, 0, 0, 0, 40, 0, 0, 0, 0, 50, 0, 0, 0, 0, 60, 0, 0, 0, 0},
        new int[] {375, 0, 0, 0, 0, 40, 0, 0, 0, 0, 50, 0, 0, 0, 0, 60, 0, 0, 0, 0},
        new int[] {400, 0, 0, 0, 0, 45, 0, 0, 0, 0, 55, 0, 0, 0, 0, 65, 0, 0, 0, 0},
        new int[] {425, 0, 0, 0, 0, 45, 0, 0, 0, 0, 55, 0, 0, 0, 0, 65, 0, 0, 0, 0},
        new int[] {450, 0, 0, 0, 0, 45, 0, 0, 0, 0, 55, 0, 0, 0, 0, 65, 0, 0, 0, 0},
        new int[] {475, 0, 0, 0, 0, 50, 0, 0, 0, 0, 60, 0, 0, 0, 0, 70, 0, 0, 0, 0},
        new int[] {500, 0, 0, 0, 0, 50, 0, 0, 0, 0, 60, 0, 0, 0, 0, 70, 0, 0, 0, 0},
        new int[] {525, 0, 0, 0, 0, 50, 0, 0, 0, 0, 60, 0, 0, 0, 0, 70, 0, 0, 0, 0},
        new int[] {550, 0, 0, 0, 0, 55, 0, 0, 0, 0, 65, 0, 0, 0, 0, 75, 0, 0, 0, 0},
        new int[] {575, 0, 0, 0, 0, 55, 0, 0, 0, 0, 65, 0, 0, 0, 0, 75, 0, 0, 0, 0},
        new int[] {600, 0, 0, 0, 0, 55, 0, 0, 0, 0, 65, 0, 0, 0, 0, 75, 0, 0, 0, 0},
        new int[] {625, 0, 0, 0, 0, 60, 0, 0, 0, 0, 70, 0, 0, 0, 0, 80, 0, 0, 0, 0},
        new int[] {650, 0, 0, 0, 0, 60, 0, 0, 0, 0, 70, 0, 0, 0, 0, 80, 0, 0, 0, 0},
        new int[] {675, 0, 0, 0, 0, 60, 0, 0, 0, 0, 70, 0, 0, 0, 0, 80, 0, 0, 0, 0},
        new int[] {700, 0, 0, 0, 0, 65, 0, 0, 0, 0, 75, 0, 0, 0, 0, 85, 0, 0, 0, 0},
        new int[] {725, 0, 0, 0, 0, 65, 0, 0, 0, 0, 75, 0, 0, 0, 0, 85, 0, 0, 0, 0},
        new int[] {750, 0, 0, 0, 0, 65, 0, 0, 0, 0, 75, 0, 0, 0, 0, 85, 0, 0, 0, 0},
        new int[] {775, 0, 0, 0, 0, 70, 0, 0, 0, 0, 80, 0, 0, 0, 0, 90, 0, 0, 0, 0},
        new int[] {800, 0, 0, 0, 0, 70, 0, 0, 0, 0, 80, 0, 0, 0, 0, 90, 0, 0, 0, 0},
        new int[] {825, 0, 0, 0, 0, 70, 0, 0, 0, 0, 80, 0, 0, 0, 0, 90, 0, 0, 0, 0},
        new int[] {850, 0, 0, 0, 0, 75, 0, 0, 0, 0, 85, 0, 0, 0, 0, 95, 0, 0, 0, 0},
    };

    /// <summary>Tower states in the order of the tower panel's slots.</summary>
    private static int[] sTowerOrder = {1, 5, 3, 9, 2, 6, 8, 4, 7, 10};

    /// <summary>
    /// With isSlot, value is a 1-based slot of the tower panel and the result its tower state; otherwise value
    /// is a tower state and the result its 0-based child of the panel.
    /// </summary>
    public static int getTowerState(int value, bool isSlot)
    {
        if (isSlot)
        {
            return sTowerOrder[value - 1];
        }
        return Array.IndexOf(sTowerOrder, value);
    }
}
