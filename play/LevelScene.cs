/*
 * Builds, in memory, a playable level scene with every object and inspector field the game scripts
 * look up, then registers the prefabs they load by path. build clears the engine, fixes the screen
 * size, and creates the map and tower prefabs first. It then adds the script components, the
 * camera, the sounds, the canvas and the object pools, wiring each into the fields the scripts
 * read. The order of children under Map and Canvas is part of the contract, because Program.print
 * reads some of them by index. The helpers child, hidden, clip and pooler keep each of these steps
 * to one line.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Builds what Unity's level scene and prefab files would hold (shared/scene.md): blank placeholders with the
/// inspector fields that the scripts read. Used by the start and the tests.
/// </summary>
public static class LevelScene
{
    /// <summary>
    /// Indexed by tower state minus one, in the same order as Global.sTowerPrice. These names form
    /// the prefab paths Prefab/Tower/{type}/{level}, the printed tower names and the drag sprites,
    /// so a spelling change here changes all three.
    /// </summary>
    public static readonly string[] sTowerTypes = { "Machinegun", "Testla", "Laser", "Rocket", "Cannon", "Fire", "Plasma", "Acid", "Crystal", "Radar" };

    /// <summary>
    /// Clears the engine and builds the level of that map (0 plays map 1) on a 1280 x 720 screen at 300 dpi.
    /// </summary>
    public static void build(int map)
    {
        Host.clear();
        Screen.width = 1280;
        Screen.height = 720;
        Screen.dpi = 300;
        // Global.sMap keeps the raw value, so map 0 stays 0 there, while the map actually built is
        // map 1.
        Global.sMap = map;
        buildMap(map == 0 ? 1 : map);
        // The map and tower prefabs are registered before any script component is added, so
        // whatever those components load by path is already in place.
        buildTowers();

        GameObject script = new GameObject("Script");
        script.AddComponent<InitMap>();
        InitCanvas canvas = script.AddComponent<InitCanvas>();
        DrapDropController drag = script.AddComponent<DrapDropController>();
        AudioManager audio = script.AddComponent<AudioManager>();
        ObjectPoolerManager pools = script.AddComponent<ObjectPoolerManager>();

        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        // Euler(90, 0, 0) turns the camera to look straight down from 30 units up. With a 49.6
        // degree field of view, tan(24.8°) is about 0.462, so it sees about ±13.9 units in z and
        // ±24.6 units in x on a 16:9 screen. That covers x 6.4 to 55.6 and z 11.1 to 38.9, which
        // holds every tower base.
        camera.transform.position = new Vector3(31, 30, 25);
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.AddComponent<Camera>().fieldOfView = 49.6f;
        MoveCamera move = camera.AddComponent<MoveCamera>();
        // The TopPos and BottomPos children keep the default position that child gives a new
        // object.
        move.mTopPosPre = child(camera, "TopPos").transform;
        move.mBottomPosPre = child(camera, "BottomPos").transform;
        camera.AddComponent<CameraShake>();
        camera.AddComponent<Bloom>();
        camera.AddComponent<ScreenSpaceAmbientOcclusion>();

        canvas.mLight = new GameObject("Light").AddComponent<Light>();
        GameObject sound = new GameObject("MainSound");
        child(sound, "Loop").SetActive(false);
        child(sound, "Sound1");
        child(sound, "Sound2");
        GameObject music = child(sound, "Music");
        for (int i = 0; i < 3; i++)
        {
            child(music, "Track" + i);
        }

        buildCanvas(canvas, drag);
        // Every public AudioClip field of AudioManager gets a clip named after the field. A field
        // added later is filled without changes here.
        foreach (FieldInfo field in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            field.SetValue(audio, clip(field.Name));
        }
        audio.effect = Enumerable.Range(1, 4).Select(i => clip("effect" + i)).ToList();
        audio.enemy = Enumerable.Range(1, 7).Select(i => clip("enemy" + i)).ToList();

        GameObject pool = new GameObject("Pool");
        GameObject soundPre = new GameObject("Sound");
        soundPre.AddComponent<AudioSource>();
        // Each pool's prefab is also registered under its path. All four effect pools are
        // components of the one Pool object.
        pools.soundPooler = pooler(pool, "Prefab/Sound", soundPre);
        pools.bloodPooler = pooler(pool, "Prefab/Blood", new GameObject("Blood"));
        pools.sparksPooler = pooler(pool, "Prefab/Sparks", new GameObject("Sparks"));
        pools.rocketExplosionPooler = pooler(pool, "Prefab/RocketExplosion", new GameObject("RocketExplosion"));
        GameObject enemies = new GameObject("Enemy");
        pools.enemyPooler = new List<ObjectPooler>();
        // Enemy pool index level-1 holds the prefab of that level. ObjectPooler places its copies
        // under the Enemy object, whose children Program counts as enemies.
        for (int level = 1; level <= 10; level++)
        {
            pools.enemyPooler.Add(pooler(enemies, "Prefab/Enemy/" + level, enemy(level)));
        }
    }

    private static GameObject child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// The position is set after parenting, so x and y are world coordinates. For the UI these are
    /// screen pixels, for example (640, 400) is the screen centre at 1280 x 720.
    /// </summary>
    private static T child<T>(GameObject parent, string name, float x = 0, float y = 0) where T : Component, new()
    {
        GameObject go = child(parent, name);
        go.transform.position = new Vector3(x, y, 0);
        return go.AddComponent<T>();
    }

    private static GameObject hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    private static AudioClip clip(string name)
    {
        // Every clip lasts 1 second, so code that waits for a clip's length waits the same for
        // every sound.
        return new AudioClip { name = name, length = 1 };
    }

    private static ObjectPooler pooler(GameObject holder, string path, GameObject prefab)
    {
        Host.register(path, prefab);
        ObjectPooler pooler = holder.AddComponent<ObjectPooler>();
        pooler.mPrefab = prefab;
        return pooler;
    }

    /// <summary>
    /// Map/Map{n}: waypoint and tree prefabs for LevelImport, then children Line, Ground, Rock, 20 tower bases
    /// in a grid, Tree.
    /// </summary>
    private static void buildMap(int map)
    {
        GameObject root = new GameObject("Map" + map);
        LevelImport import = root.AddComponent<LevelImport>();
        import.parent = root.transform;
        import.LinesPre = new List<GameObject>();
        // The three path prefabs are tagged Line, Line2 and Line3, each with a radius-1 collider.
        // They are kept in LinesPre in that order.
        foreach (string tag in new[] { "Line", "Line2", "Line3" })
        {
            GameObject line = new GameObject(tag);
            line.tag = tag;
            line.AddComponent<Collider>().radius = 1;
            Host.register("Prefab/" + tag, line);
            import.LinesPre.Add(line);
        }
        GameObject tree = new GameObject("Tree");
        Host.register("Prefab/Tree", tree);
        import.TreesPre = Enumerable.Repeat(tree, 30).ToList();
        // The child order is Line, Ground, Rock, TowerBase, Tree. TowerBase must stay the fourth
        // child, because Program.print reads GetChild(3).
        child(root, "Line");
        child(root, "Ground");
        child(root, "Rock");
        GameObject bases = child(root, "TowerBase");
        for (int i = 0; i < 20; i++)
        {
            TowerBase towerBase = child<TowerBase>(bases, "Base" + i);
            // Five columns by four rows. For example, base 7 sits at x = 10 + 10·2 = 30 and z = 18
            // + 6·1 = 24.
            towerBase.transform.position = new Vector3(10 + 10 * (i % 5), 0, 18 + 6 * (i / 5));
            // In the engine's layer table this resolves to layer 8, the layer the base colliders
            // are put on.
            towerBase.gameObject.layer = LayerMask.NameToLayer("TowerBase");
            towerBase.gameObject.AddComponent<Collider>().radius = 2;
        }
        child(root, "Tree");
        Host.register("Map/Map" + map, root);
    }

    /// <summary>Prefab/Tower/{type}/{level}: child 0 the model, child 1 the range with the tower's model.</summary>
    private static void buildTowers()
    {
        for (int state = 1; state <= 10; state++)
        {
            // The number of levels per state comes from the price table: 6 for states 1, 4, 5 and
            // 9 and 3 for the rest, which makes 42 tower prefabs.
            for (int level = 1; level <= Global.sTowerPrice[state - 1].Length; level++)
            {
                GameObject tower = new GameObject(sTowerTypes[state - 1] + level);
                child(tower, "Model");
                GameObject range = child(tower, "Range");
                // Range must stay child 1, because Program reads a tower's TowerRange at
                // GetChild(1).
                range.AddComponent<MeshRenderer>().enabled = false;
                TowerModel model = new TowerModel();
                model.state = state;
                model.level = level;
                // For example, a Rocket (state 4) at level 2 deals 10·4·2 = 80.
                model.damage = 10 * state * level;
                range.AddComponent<TowerRange>().mModel = model;
                Host.register("Prefab/Tower/" + sTowerTypes[state - 1] + "/" + level, tower);
            }
        }
    }

    private static GameObject enemy(int level)
    {
        GameObject enemy = new GameObject("Enemy" + level);
        enemy.AddComponent<Enemy>();
        enemy.AddComponent<Collider>();
        GameObject model = child(enemy, "Model");
        child(model, "HealthBar");
        child(model, "Body");
        child(model, "Shadow");
        // The animation component depends on level: an Animator on the root for levels 1 to 3, an
        // Animation on the model for 6 and 7, and a MeshRenderer on the model for 4 and 8. Levels
        // 5, 9 and 10 get none of these.
        if (level <= 3)
            enemy.AddComponent<Animator>();
        if (level == 6 || level == 7)
            model.AddComponent<Animation>();
        if (level == 4 || level == 8)
            model.AddComponent<MeshRenderer>();
        return enemy;
    }

    private static void buildCanvas(InitCanvas canvas, DrapDropController drag)
    {
        GameObject root = new GameObject("Canvas");
        // The Canvas child order is Rewards, pnTop, pnTower, pnTowerOption, pnPause, pnResult.
        // Program prints children 2 to 5 as the open panels, so new panels must not be inserted
        // before pnResult.
        GameObject rewards = child(root, "Rewards");
        for (int i = 0; i < 5; i++)
        {
            hidden(child(rewards, "Reward" + i)).AddComponent<Text>();
        }

        GameObject top = child(root, "pnTop");
        foreach (string name in new[] { "Wave", "Lives", "Gold", "Diamonds" })
        {
            GameObject item = child(top, name);
            child(item, "Icon");
            child<Text>(item, "Text").gameObject.AddComponent<Animator>();
        }
        canvas.pnTop = top.transform;

        GameObject tower = hidden(child(root, "pnTower"));
        tower.AddComponent<RectTransform>().sizeDelta = new Vector2(1280, 120);
        for (int i = 0; i < 10; i++)
        {
            // Slots are 120 px apart on the row at y 60, so Slot1 is at x 100 and Slot10 at x
            // 1180. Taps at these points hit the slots.
            GameObject slot = child<Image>(tower, "Slot" + (i + 1), 100 + 120 * i, 60).gameObject;
            child<Image>(slot, "Icon");
            child<Text>(child(slot, "Price"), "Text");
            child(slot, "Lock");
        }
        canvas.pnTower = tower.transform;
        drag.pnTower = tower;

        GameObject option = hidden(child(root, "pnTowerOption"));
        child<Text>(option, "Level");
        foreach (string name in new[] { "Upgrade", "Sell" })
        {
            GameObject button = child<Image>(option, name).gameObject;
            child(button, "Icon");
            child<Text>(child(button, "Price"), "Text");
        }
        drag.pnTowerOption = option;

        // pnPause gets no field here and is reached only by its place in the Canvas.
        hidden(child(root, "pnPause"));
        GameObject result = hidden(child(root, "pnResult"));
        child(result, "Win");
        child(result, "Lose");
        child<Text>(child(result, "Title"), "Text");
        child(result, "Replay");
        child<Text>(child(result, "SaveMe"), "Text");
        for (int i = 1; i <= 3; i++)
        {
            child<Image>(result, "Star" + i);
        }
        canvas.pnResult = result.transform;
        child(root, "Bonus").transform.position = new Vector3(640, 600, 0);

        canvas.txtAlert = child<Text>(root, "txtAlert", 640, 400);
        canvas.txtAlert.gameObject.SetActive(false);
        canvas.txQuality = child<Text>(root, "txQuality");
        canvas.imgMusic = child<Image>(root, "imgMusic");
        canvas.imgSound = child<Image>(root, "imgSound");
        canvas.imgPause = child<Image>(root, "imgPause");
        canvas.imgForward = child<Image>(root, "imgForward");
        canvas.txtGuild = child<Text>(root, "txtGuild", 640, 500);
        canvas.txtGuild.gameObject.SetActive(false);
        canvas.imgGuild = child<Image>(root, "imgGuild");
        canvas.imgGuild.gameObject.SetActive(false);
        canvas.sPause = new Sprite { name = "Pause" };
        canvas.sPlay = new Sprite { name = "Play" };
        // The sprites are in tower-state order, as in sTowerTypes, not in the order of the panel's
        // slots.
        drag.mTowerSprite = sTowerTypes.Select(type => new Sprite { name = type }).ToList();
        GameObject banner = new GameObject("Banner");
        Host.register("Prefab/Banner", banner);
        drag.bannerPre = banner;
    }
}
