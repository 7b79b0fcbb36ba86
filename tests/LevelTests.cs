using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a level as the start does: LevelScene builds it and the stand-in runs its frames and input.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// Looked up by name on each use, so it follows whichever scene the latest build made rather
    /// than a cached script.
    /// </summary>
    private static InitCanvas canvas { get { return GameObject.Find("Script").GetComponent<InitCanvas>(); } }
    /// <summary>
    /// The Map's child at index 3 holds the tower bases; bases.GetChild(n) is one base, and a built
    /// tower becomes that base's child.
    /// </summary>
    private static Transform bases { get { return GameObject.Find("Map").transform.GetChild(3); } }
    private static int enemies { get { return GameObject.Find("Enemy").Listchild().Count; } }

    /// <summary>A fresh level: no saved progress or settings but those given.</summary>
    private static void start(int map, params (string, int)[] prefs)
    {
        // DeleteAll comes first so no save, star count or setting from an earlier test changes the
        // level being built.
        PlayerPrefs.DeleteAll();
        foreach ((string key, int value) in prefs)
        {
            PlayerPrefs.SetInt(key, value);
        }
        LevelScene.build(map);
        // Host.frame calls Start on every enabled, active script not yet started and then Update,
        // so after this frame the level has finished starting before anything is asserted.
        Host.frame(1 / 30f);
    }

    /// <summary>Wave, lives, gold, diamonds.</summary>
    private static string top(int item)
    {
        // Each HUD item keeps its value text on its second child.
        return canvas.pnTop.GetChild(item).GetChild(1).GetComponent<Text>().text;
    }

    private static void tap(Vector3 world)
    {
        // A tap takes two frames: one with the mouse pressed at the screen point, one for the
        // release.
        Vector3 point = Camera.main.WorldToScreenPoint(world);
        Host.press(point.x, point.y);
        Host.release();
    }

    private static Enemy spawn(EnemyModel model, bool isEmpty)
    {
        // The pooler list is indexed by level - 1, so a level 1 model takes from the first pooler.
        Enemy enemy = ObjectPoolerManager.Instance.enemyPooler[model.level - 1].GetPooledObject().GetComponent<Enemy>();
        enemy.setState(model, isEmpty);
        return enemy;
    }

    private static EnemyModel model(int level)
    {
        return new EnemyModel { level = level, line = 1 };
    }

    private static string option(int child)
    {
        Transform panel = GameObject.Find("pnTowerOption").transform.GetChild(child);
        // The level label sits directly on panel 0, while the other panels keep their price text
        // two levels down.
        return (child == 0 ? panel : panel.GetChild(1).GetChild(0)).GetComponent<Text>().text;
    }

    [Fact]
    public void levelStartLoadsPathsAndShowsTheHud()
    {
        start(1);
        // Map 1 has six points on its first path and none on the second; the first and last points
        // differ only in x (4 against 58).
        Assert.Equal(6, Map.mLinePoses.Count);
        Assert.Equal(new Vector3(4, 0, 33), Map.mLinePoses[0]);
        Assert.Equal(new Vector3(58, 0, 33), Map.mLinePoses[5]);
        Assert.Empty(Map.mLinePoses2);
        Assert.Equal(new[] { "1/5", "20", "200" }, new[] { top(0), top(1), top(2) });

        // Map data is dot-decimal whatever the device's language.
        string file = Path.Combine(System.AppContext.BaseDirectory, "Resources/Map/map0.xml");
        File.WriteAllText(file, "<Elements><Map0><Line X=\"4.5\" Y=\"0\" Z=\"33\" XR=\"0\" YR=\"0\" ZR=\"0\"/></Map0><Map4/></Elements>");
        CultureInfo culture = CultureInfo.CurrentCulture;
        // In de-DE the decimal separator is a comma, so a culture-bound parse of "4.5" would not
        // give 4.5; the culture is put back right after the instantiate.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Global.sMap = 0;
        GameObject map = (GameObject)Object.Instantiate(Resources.Load("Map/Map1"));
        CultureInfo.CurrentCulture = culture;
        File.Delete(file);
        // The first line's first point must carry the x written in the file.
        Assert.Equal(4.5f, map.transform.GetChild(0).GetChild(0).position.x);
    }

    [Theory]
    [InlineData(5, 5)]
    [InlineData(13, 60)]
    [InlineData(20, 100)]
    public void waveBonusDefaultFollowsTheMap(int map, int bonus)
    {
        start(map);
        Assert.Equal(bonus, Global.sBonusDefault);
    }

    [Fact]
    public void wavesSpawnOnTheirPathsThenPayAndSave()
    {
        start(1);
        // 14 s is 420 frames of 1/30 s; the warning is up and no enemy has appeared yet.
        Host.run(14);
        Assert.Equal("WARNING", canvas.txtAlert.text);
        Assert.Equal(0, enemies);
        // 2.2 s more (66 frames) brings the first enemy out within 2.5 units of the path's first
        // point, with nothing saved yet.
        Host.run(2.2f);
        Assert.True((GameObject.Find("Enemy").Listchild().Single().transform.position - Map.mLinePoses[0]).magnitude < 2.5f);
        Assert.Equal("", PlayerPrefs.GetString("Save1"));
        // 27.8 s more makes 44 s in all; wave 1 is over, the gold is 205, the HUD shows wave 2 and
        // a save starting with "1_" exists.
        Host.run(27.8f);
        Assert.Equal("NEXT WAVE", canvas.txtAlert.text);
        Assert.Equal(205, Global.sPrice);
        Assert.Equal("2/5", top(0));
        Assert.StartsWith("1_", PlayerPrefs.GetString("Save1"));
    }

    [Fact]
    public void finalWavePaysItsTableBonus()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("Save2", "5_20_100@@");
        // No start() here: the save string is put in after DeleteAll so map 2 resumes from it, and
        // run's first frame does the starting.
        LevelScene.build(2);
        Host.run(16);
        Assert.Equal("FINAL WAVE", canvas.txtAlert.text);
        Assert.Equal(100 + Global.sBonusPlus[1][5], Global.sPrice);
    }

    [Fact]
    public void leakingCostsALifeAndTheLastOneLoses()
    {
        start(1);
        spawn(model(1), true);
        // 25 s is 750 frames, enough for the enemy to walk the path and take one of the 20 lives.
        Host.run(25);
        Assert.Equal("19", top(1));
        Assert.Equal(1, Time.timeScale);
        // With one life left the next leak loses: the LOSE panel shows, time stops and no save
        // remains.
        Global.sHeath = 1;
        Host.run(15);
        Assert.Equal(0, Global.sHeath);
        Assert.True(canvas.pnResult.gameObject.activeSelf);
        Assert.Equal("LOSE", canvas.pnResult.GetChild(2).GetChild(0).GetComponent<Text>().text);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("", PlayerPrefs.GetString("Save1"));

        // The last enemy takes the last life: a loss, not a win after it.
        start(1);
        Global.sHeath = 1;
        Global.sIsLastEnemy = true;
        // Placed at x 56 with nextPos 5, two units short of the path's last point at x 58, so one
        // second is enough to leak.
        spawn(new EnemyModel { level = 1, line = 1, nextPos = 5, posX = 56, posZ = 33, curHeath = 60 }, false);
        Host.run(1);
        Assert.False(Global.sIsWin);
        // The loss stores no stars for map 1.
        Assert.Equal(0, PlayerPrefs.GetInt(Global.KEY_MAP + 1));
    }

    [Fact]
    public void hitsShrinkSlowAndPay()
    {
        start(1);
        Enemy enemy = spawn(model(1), true);
        Transform bar = enemy.transform.GetChild(0).GetChild(0);
        enemy.setAttack(new TowerModel { state = 1, level = 1, damage = 30 });
        // 30 damage leaves 30 health and scales the bar's x to 0.05.
        Assert.Equal(30, enemy.mModel.curHeath);
        Assert.Equal(0.05f, bar.localScale.x, 4);
        // A slow tower cuts speed to 0.7 of the table speed, and a weaker slow after it does not
        // change that.
        enemy.setAttack(new TowerModel { state = 9, level = 3, damage = 1 });
        Assert.Equal(Global.sEnemySpeed[0] * 0.7f, enemy.mModel.speed, 4);
        enemy.setAttack(new TowerModel { state = 9, level = 1, damage = 1 });
        Assert.Equal(Global.sEnemySpeed[0] * 0.7f, enemy.mModel.speed, 4);
        enemy.resetSpeed();
        Assert.Equal(Global.sEnemySpeed[0], enemy.mModel.speed);
        // The second 100-damage hit lands on an already dead enemy, and the enemy's price is
        // expected to be paid only once.
        enemy.setAttack(new TowerModel { state = 1, level = 1, damage = 100 });
        enemy.setAttack(new TowerModel { state = 1, level = 1, damage = 100 });
        Assert.Equal(200 + Global.sEnemyPrice[0], Global.sPrice);
        Assert.Equal(Vector3.zero, bar.localScale);
    }

    [Fact]
    public void lastKillWinsWithStarsByLivesAndKeepsTheBest()
    {
        start(1);
        Enemy enemy = spawn(model(4), true);
        Global.sIsLastEnemy = true;
        Global.sHeath = 12;
        // Damage far above the enemy's health kills at once: the enemy goes inactive and VICTORY
        // shows, but the result panel waits.
        enemy.setAttack(new TowerModel { state = 1, level = 1, damage = 10000 });
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal("VICTORY", canvas.txtAlert.text);
        Assert.False(canvas.pnResult.gameObject.activeSelf);
        // 5.1 s is Math.Round(153.0) = 153 frames, after which the WIN panel is up.
        Host.run(5.1f);
        Assert.Equal("WIN", canvas.pnResult.GetChild(2).GetChild(0).GetComponent<Text>().text);
        Assert.Equal(Color.yellow, canvas.pnResult.GetChild(6).GetComponent<Image>().color);
        Assert.Equal(Color.white, canvas.pnResult.GetChild(7).GetComponent<Image>().color);
        // Twelve lives left store 3 stars for map 1 and a reached level of 2.
        Assert.Equal(3, PlayerPrefs.GetInt(Global.KEY_MAP + 1));
        Assert.Equal(2, PlayerPrefs.GetInt(Global.KEY_LEVEL));
        // With the reached level raised to 7 and only 3 lives, a second result must leave the
        // stored stars at 3 and the level at 7.
        PlayerPrefs.SetInt(Global.KEY_LEVEL, 7);
        Global.sHeath = 3;
        canvas.showResult();
        Assert.Equal(3, PlayerPrefs.GetInt(Global.KEY_MAP + 1));
        Assert.Equal(7, PlayerPrefs.GetInt(Global.KEY_LEVEL));
    }

    [Fact]
    public void levelSavedAtAWaveResumes()
    {
        start(1);
        canvas.initTower(true, bases.GetChild(16).gameObject, 5, 2);
        Enemy enemy = spawn(model(2), true);
        // 20 damage leaves the enemy with health to save; after the resume it is expected at 60.
        enemy.setAttack(new TowerModel { state = 1, level = 1, damage = 20 });
        Global.sCurWave = 2;
        Global.sHeath = 17;
        Global.sPrice = 321;
        GameObject.Find("Script").GetComponent<InitMap>().intSaveData();
        Vector3 position = enemy.transform.position;

        // A second run starts with a fresh Global.
        Global.sCurWave = Global.sHeath = Global.sPrice = 0;
        LevelScene.build(1);
        Host.frame(1 / 30f);
        // Values come from the save, since the statics were zeroed; sCurWave 2 shows as "3/5".
        Assert.Equal(new[] { "3/5", "17", "321" }, new[] { top(0), top(1), top(2) });
        // The tower restored on base 16 sits at the base's child 0, with its TowerRange on that
        // object's child 1.
        TowerModel tower = bases.GetChild(16).GetChild(0).GetChild(1).GetComponent<TowerRange>().mModel;
        Assert.Equal((5, 2), (tower.state, tower.level));
        Enemy back = GameObject.Find("Enemy").Listchild().Single().GetComponent<Enemy>();
        Assert.Equal((2, 60f, 1), (back.mModel.level, back.mModel.curHeath, back.nextPos));
        // The enemy comes back within 0.01 of the position it was saved at.
        Assert.True((back.transform.position - position).magnitude < 0.01f);
    }

    [Fact]
    public void tapOnABaseOpensThePanelAndBuildsWhatIsUnlockedAndPaid()
    {
        start(1);
        Transform target = bases.GetChild(16);
        tap(target.position);
        Assert.True(canvas.pnTower.gameObject.activeSelf);
        // The banner stands 3 units above the tapped base.
        Assert.Equal(target.position + new Vector3(0, 3, 0), GameObject.Find("Banner").transform.position);
        Assert.Contains("gFlag", Host.sPlayed);
        // Emptied so that the next assert sees only the sounds of the click.
        Host.sPlayed.Clear();
        // Type 5 gives only the error sound and builds nothing on the base.
        canvas.clickTower(5);
        Host.frame(1 / 30f);
        Assert.Equal(new[] { "gError" }, Host.sPlayed);
        Assert.Equal(0, target.childCount);
        canvas.clickTower(1);
        Host.frame(1 / 30f);
        Assert.Equal(1, target.childCount);
        // 130 is the starting 200 less 70, the same price type 1 level 1 costs in
        // upgradeReplacesAndChargesAndSellRefundsHalf.
        Assert.Equal("130", top(2));

        // 50 gold is less than that 70, so the tower on base 3 must not be built and no gold is
        // taken.
        Global.sPrice = 50;
        tap(new Vector3(31, 0, 45));
        tap(bases.GetChild(3).position);
        canvas.clickTower(1);
        Host.frame(1 / 30f);
        Assert.Equal(0, bases.GetChild(3).childCount);
        Assert.Equal(50, Global.sPrice);
    }

    [Fact]
    public void unlockedSlotsFollowTheLevelReached()
    {
        start(1, (Global.KEY_LEVEL, 3));
        bool[] locked = Enumerable.Range(0, 10).Select(i => canvas.pnTower.GetChild(i).GetChild(2).gameObject.activeSelf).ToArray();
        // A reached level of 3 leaves the first three slots open, and the fourth shows its lock
        // (child 2 active).
        Assert.Equal(new[] { false, false, false, true }, locked.Take(4));
        Assert.Equal("$90", canvas.pnTower.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text);
    }

    [Fact]
    public void tapOnATowerShowsItsOptionsAndMaxAtTheLastLevel()
    {
        start(1);
        // Two type 1 towers are placed: one at level 2 and one at level 6.
        canvas.initTower(true, bases.GetChild(12).gameObject, 1, 2);
        canvas.initTower(true, bases.GetChild(13).gameObject, 1, 6);
        tap(bases.GetChild(12).position);
        Assert.Equal(new[] { "LEVEL 2", "$160", "$90" }, new[] { option(0), option(1), option(2) });
        // The selected tower shows its range mesh, and selecting another tower hides it.
        Assert.True(bases.GetChild(12).GetChild(0).GetChild(1).GetComponent<MeshRenderer>().enabled);
        tap(bases.GetChild(13).position);
        Assert.False(bases.GetChild(12).GetChild(0).GetChild(1).GetComponent<MeshRenderer>().enabled);
        // At level 6 the upgrade label reads MAX and the upgrade panel (child 1) is hidden.
        Assert.Equal("MAX", option(0));
        Assert.False(GameObject.Find("pnTowerOption").transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal("$630", option(2));
    }

    [Fact]
    public void upgradeReplacesAndChargesAndSellRefundsHalf()
    {
        start(1);
        GameObject target = bases.GetChild(7).gameObject;
        // With false, initTower charges for the build, as the gold check below shows.
        canvas.initTower(false, target, 1, 1);
        // Destroy only takes an object out at the end of the frame, so a frame between the builds
        // lets the replaced tower leave before the child count is checked.
        Host.frame(1 / 30f);
        canvas.initTower(false, target, 1, 2);
        Host.frame(1 / 30f);
        Assert.Equal(1, target.transform.childCount);
        Assert.Equal(2, target.transform.GetChild(0).GetChild(1).GetComponent<TowerRange>().mModel.level);
        // 200 - 70 - 110 = 20 gold after building level 1 and then upgrading to level 2.
        Assert.Equal(200 - 70 - 110, Global.sPrice);
        canvas.subPriceTower(1, 2);
        // Selling refunds half of 70 + 110, so 20 + 90 = 110.
        Assert.Equal(20 + 90, Global.sPrice);
        Assert.Equal("110", top(2));
    }

    [Fact]
    public void tutorialStepsOnlyInOrderAndOnlyOnMap1()
    {
        start(1);
        Assert.Equal("HOW TO PLAY\n1. Tap the tower base", canvas.txtGuild.text);
        // Step 3 out of order leaves the step 1 text unchanged.
        canvas.updateGuild(3);
        Assert.Equal("HOW TO PLAY\n1. Tap the tower base", canvas.txtGuild.text);
        tap(bases.GetChild(16).position);
        Assert.Equal("HOW TO PLAY\n2. Tap the tower", canvas.txtGuild.text);
        canvas.clickTower(1);
        Assert.Equal("HOW TO PLAY\n3. Tap the tower base", canvas.txtGuild.text);
        // Map 2 has no tutorial, so the guide text is hidden after the tap.
        start(2);
        tap(bases.GetChild(16).position);
        Assert.False(canvas.txtGuild.gameObject.activeSelf);
    }

    [Fact]
    public void settingsSetQualitySoundAndMusic()
    {
        // A setting of 1 for both sound and music turns them off: black icons, no Music object,
        // nothing played, and the lowest quality hides the Map's child 1.
        start(1, ("MusicSound", 1), ("MusicMusic", 1));
        Assert.False(GameObject.Find("Map").transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal("QUALITY: LOWEST", canvas.txQuality.text);
        Assert.Equal(Color.black, canvas.imgSound.color);
        Assert.Equal(Color.black, canvas.imgMusic.color);
        Assert.Null(GameObject.Find("Music"));
        Assert.Empty(Host.sPlayed);
        // Quality 5 shows the ground, turns Bloom on and names the quality FANTASTIC, while the
        // music is on again.
        start(5, (Global.KEY_QUALITY, 5));
        Assert.True(GameObject.Find("Ground").activeSelf);
        Assert.Equal("QUALITY: FANTASTIC", canvas.txQuality.text);
        Assert.True(Camera.main.GetComponent<Bloom>().enabled);
        Assert.Equal(Color.white, canvas.imgMusic.color);
        Assert.NotNull(GameObject.Find("Music"));
    }

    [Fact]
    public void escapePausesAndResumesButNotOnTheResult()
    {
        start(1);
        Host.key(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameObject.Find("pnPause").activeSelf);
        // With timeScale 0, Host.frame sets deltaTime to 0, so these 300 frames leave the clock
        // where it was and no WaitForSeconds comes due; no alert appears.
        Host.run(10);
        Assert.Null(GameObject.Find("txtAlert"));
        Host.key(KeyCode.Escape);
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("pnPause"));
        // Once the result shows, Escape leaves time stopped and opens no pause panel.
        canvas.showResult();
        Host.key(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        Assert.Null(GameObject.Find("pnPause"));
    }

    [Fact]
    public void cameraPansWithinTheMapAndZoomsWithinItsBounds()
    {
        start(1);
        MoveCamera move = Camera.main.GetComponent<MoveCamera>();
        // The mouse is held and dragged in 30 steps of 40 px, from x 600 to x 1800, then released.
        Host.press(600, 300);
        for (int i = 1; i <= 30; i++)
        {
            Host.move(600 + 40 * i, 300);
        }
        Host.release();
        Assert.True(Camera.main.transform.position.x > 35);
        Assert.InRange(move.mTopPosPre.position.x, 60, 64);
        Assert.False(Global.isPressed);

        // Twenty scrolls of -0.1 bring the camera's height into 24..25, and thirty of +0.1 raise
        // it into 37..38.
        for (int i = 0; i < 20; i++)
        {
            Host.scroll(-0.1f);
        }
        Assert.InRange(Camera.main.transform.position.y, 24, 25);
        for (int i = 0; i < 30; i++)
        {
            Host.scroll(0.1f);
        }
        Assert.InRange(Camera.main.transform.position.y, 37, 38);
        Assert.InRange(move.mTopPosPre.position.x, 60, 62);
        float height = Camera.main.transform.position.y;
        // Rebuilding the level saves the height as CameraPos, and the new camera is expected at
        // 37.
        LevelScene.build(1);
        Host.frame(1 / 30f);
        Assert.Equal(height, PlayerPrefs.GetFloat("CameraPos"));
        Assert.Equal(37, Camera.main.transform.position.y);
    }

    [Fact]
    public void soundsPlayThroughThePoolUpToTheirLimit()
    {
        start(1);
        ObjectPooler pool = ObjectPoolerManager.Instance.soundPooler;
        // Counts the pooled sounds named gCoin that are still playing, that is, still active.
        int coins() => pool.PooledObjects.Count(s => s.activeSelf && s.name == "gCoin");
        // Four coin sounds are requested, but only three play at once.
        for (int i = 0; i < 4; i++)
        {
            AudioManager.Instance.PlayGCoin();
        }
        Assert.Equal(3, coins());
        // 1.1 s (33 frames) is enough for every coin sound to end and go back to the pool.
        Host.run(1.1f);
        Assert.Equal(0, coins());
        // As in settingsSetQualitySoundAndMusic, a MusicSound of 1 turns sound off, so neither
        // call plays anything.
        PlayerPrefs.SetInt("MusicSound", 1);
        Host.sPlayed.Clear();
        AudioManager.Instance.PlayGCoin();
        AudioManager.Instance.PlayGError();
        Assert.Equal(0, coins());
        Assert.Empty(Host.sPlayed);
    }
}
