/*
 * Sets up a level scene: it loads the map prefab, gathers three waypoint paths, restores or resets
 * the shared Global game state, and runs enemy waves through nested coroutines. Awake must run
 * first because Start and the save code find the prefab by the name "Map". A wave is a list of
 * groups, and each group is a list of enemy lists. startWave begins a wave, startGroupEnemy begins
 * one group, initListEnemies staggers that group's lists, and initEnemies spawns each list, with
 * the group's final spawn chaining to the next group or the next wave. Progress is written to
 * PlayerPrefs as a string at the start of each wave after the first, and initGlobal parses it
 * back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System;

public class InitMap : MonoBehaviour
{

    #region Attrbits
    /// <summary>
    /// Child 0 of the spawned map; its children tagged Line, Line2 or Line3 are the path waypoints.
    /// </summary>
    private GameObject lines;
    /// <summary>
    /// Number of waves for this map; it is compared with Global.sCurWave to flag the last enemy.
    /// </summary>
    public int mWaveSize;
    /// <summary>
    /// Index of the group being started within the current wave; startWave resets it to 0 and
    /// startGroupEnemy advances it.
    /// </summary>
    private int mGroupEnemies;
    /// <summary>
    /// Wave data for the current map from InitMapData, indexed by Global.sCurWave.
    /// </summary>
    private List<WaveModel> mWaves;
    public int sMap = 1;
    
    #endregion

    #region Init Class

    /// <summary>
    /// Resets per-level Global state, then either starts fresh or rebuilds towers and enemies from
    /// this map's saved string. The save has three '@'-separated sections: wave_health_price, then
    /// tower records index_state_level, then enemy records nextPos_level_line_health_barSize_x_z,
    /// with each record ending in '*'.
    /// </summary>
    private void initGlobal()
    {
        // Scales against a 720-pixel reference height, so a 1080-pixel screen gives 1.5.
        Global.rateScreen = Screen.height / 720f;

        if (Global.sMap >= 10)
        {
            // The per-wave default bonus starts at 30 on map 10 and grows by 10 per map: map 15
            // gives 80, and from map 17 on the cap of 100 applies.
            Global.sBonusDefault = 30 + (Global.sMap - 10) * 10;
            if (Global.sBonusDefault > 100)
            {
                Global.sBonusDefault = 100;
            }
        }
        else 
        {
            Global.sBonusDefault = 5;
        }

        // Restores normal speed in case a previous scene left the game paused.
        Time.timeScale = 1f;
        Global.sIsLastEnemy = false;
        Global.sIsWin = false;
        Global.isPressed = false;
        string dataMap = PlayerPrefs.GetString(Global.KEY_SAVE + Global.sMap);
        // With no save for this map, play starts at wave 0 with 20 health and the first entry of
        // the map's bonus row as starting money.
        if (dataMap.Equals(string.Empty))
        {
            Global.sPrice = Global.sBonusPlus[Global.sMap - 1][0];
            Global.sHeath = 20;
            Global.sCurWave = 0;
        }
        else
        {
            // Child 3 of the map holds the tower slots; saved tower records refer to a slot by its
            // index here.
            Transform Towers = GameObject.Find("Map").transform.GetChild(3);
            string[] dataTeam = dataMap.Split('@')[0].Split('_');
            string[] dataTowers = dataMap.Split('@')[1].Split('*');
            string[] dataEnemies = dataMap.Split('@')[2].Split('*');
            // Section 0 is read in the order wave, health, price, matching how intSaveData writes
            // it.
            Global.sPrice = int.Parse(dataTeam[2]);
            Global.sHeath = int.Parse(dataTeam[1]);
            Global.sCurWave = int.Parse(dataTeam[0]);
            if (!dataTowers.Equals(string.Empty))
            {
                // Every record is written with a trailing '*', so the last split entry is empty
                // and the loop stops before it.
                for (int i = 0; i < dataTowers.Length - 1; i++)
                {
                    string[] data = dataTowers[i].Split('_');
                    // Rebuilds each saved tower on its slot with its saved state and level.
                    GetComponent<InitCanvas>().initTower(true,Towers.GetChild(int.Parse(data[0])).gameObject, int.Parse(data[1]), int.Parse(data[2]));
                }
            }
            if (!dataEnemies.Equals(string.Empty))
            {
                for (int i = 0; i < dataEnemies.Length - 1; i++)
                {
                    string[] data = dataEnemies[i].Split('_');
                    EnemyModel enemy = new EnemyModel();
                    enemy.nextPos = int.Parse(data[0]);
                    enemy.level = int.Parse(data[1]);
                    enemy.line = int.Parse(data[2]);
                    enemy.curHeath = float.Parse(data[3]);
                    enemy.heathBarSize = float.Parse(data[4]);
                    enemy.posX = float.Parse(data[5]);
                    enemy.posZ = float.Parse(data[6]);
                    // Enemies saved with no health left are not respawned.
                    if (enemy.curHeath > 0)
                    {
                        // Passes false, while fresh spawns pass true, so setState can tell a
                        // restored enemy from a new one.
                        initEnemy(enemy, false);
                    }
                }
            }
        }
    }
    #endregion

    #region Init Method

    void Awake()
    {
        // A map index of 0 is treated as map 1.
        if (Global.sMap == 0)
        {
            Global.sMap = 1;
        }

        // Loads prefab Map/Map{n} and renames it "Map" because Start, initGlobal and intSaveData
        // all find it by that name.
        GameObject map = Instantiate(Resources.Load("Map/Map" + Global.sMap, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
        map.name = "Map";

    }

    /// <summary>
    /// Builds the waypoint lists, restores or resets state, picks this map's wave data, starts the
    /// first wave and refreshes the price display.
    /// </summary>
    void Start()
    {
        // Waypoints are collected per tag in child order, so the child order under this object
        // sets the path order.
        lines = GameObject.Find("Map").transform.GetChild(0).gameObject;
        Map.mLinePoses = new List<Vector3>();
        for (int i = 0; i < lines.transform.childCount; i++)
        {
            if (lines.transform.GetChild(i).tag.Equals("Line"))
            {
                Map.mLinePoses.Add(lines.transform.GetChild(i).position);
            }
        }

        Map.mLinePoses2 = new List<Vector3>();
        for (int i = 0; i < lines.transform.childCount; i++)
        {
            if (lines.transform.GetChild(i).tag.Equals("Line2"))
            {
                Map.mLinePoses2.Add(lines.transform.GetChild(i).position);
            }
        }

        Map.mLinePoses3 = new List<Vector3>();
        for (int i = 0; i < lines.transform.childCount; i++)
        {
            if (lines.transform.GetChild(i).tag.Equals("Line3"))
            {
                Map.mLinePoses3.Add(lines.transform.GetChild(i).position);
            }
        }
        // Sets Global.sCurWave, which decides the wave that startWave begins with.
        initGlobal();
        // Selects the wave list for maps 1 to 27.
        switch (Global.sMap)
        {
            case 1:
                mWaves = InitMapData.map1();
                break;
            case 2:
                mWaves = InitMapData.map2();
                break;
            case 3:
                mWaves = InitMapData.map3();
                break;
            case 4:
                mWaves = InitMapData.map4();
                break;
            case 5:
                mWaves = InitMapData.map5();
                break;
            case 6:
                mWaves = InitMapData.map6();
                break;
            case 7:
                mWaves = InitMapData.map7();
                break;
            case 8:
                mWaves = InitMapData.map8();
                break;
            case 9:
                mWaves = InitMapData.map9();
                break;
            case 10:
                mWaves = InitMapData.map10();
                break;
            case 11:
                mWaves = InitMapData.map11();
                break;
            case 12:
                mWaves = InitMapData.map12();
                break;
            case 13:
                mWaves = InitMapData.map13();
                break;
            case 14:
                mWaves = InitMapData.map14();
                break;
            case 15:
                mWaves = InitMapData.map15();
                break;
            case 16:
                mWaves = InitMapData.map16();
                break;
            case 17:
                mWaves = InitMapData.map17();
                break;
            case 18:
                mWaves = InitMapData.map18();
                break;
            case 19:
                mWaves = InitMapData.map19();
                break;
            case 20:
                mWaves = InitMapData.map20();
                break;
            case 21:
                mWaves = InitMapData.map21();
                break;
            case 22:
                mWaves = InitMapData.map22();
                break;
            case 23:
                mWaves = InitMapData.map23();
                break;
            case 24:
                mWaves = InitMapData.map24();
                break;
            case 25:
                mWaves = InitMapData.map25();
                break;
            case 26:
                mWaves = InitMapData.map26();
                break;
            case 27:
                mWaves = InitMapData.map27();
                break;

        }
        mWaveSize = mWaves.Count;
        StartCoroutine(startWave());
        GetComponent<InitCanvas>().updatePrice(1);

        Ads.hideBanner();
    }
    #endregion

    #region Update-GameLogic

    /// <summary>
    /// Waits 5 seconds, then starts the first group of the wave at Global.sCurWave; once every wave
    /// has been started, nothing more is launched.
    /// </summary>
    private IEnumerator startWave()
    {
        mGroupEnemies = 0;
        yield return new WaitForSeconds(5f);
        if (Global.sCurWave < mWaves.Count)
        {
            WaveModel fWave = mWaves[Global.sCurWave];
            StartCoroutine(startGroupEnemy(fWave));
        }
    }

    /// <summary>
    /// Starts one group of the current wave. Every group except the very first of wave 0 first
    /// waits its own time value. The first group of each wave also plays the warning, shows the
    /// alert, saves progress and pays the wave bonus.
    /// </summary>
    private IEnumerator startGroupEnemy(WaveModel fWave)
    {
        if (Global.sCurWave == 0 && mGroupEnemies == 0)
        {

        }
        else
        {
            yield return new WaitForSeconds(fWave.enemies[mGroupEnemies].time);
        }
        if (mGroupEnemies == 0)
        {
            AudioManager.Instance.PlayGWarning();
            if (Global.sCurWave == 0)
            {
                GetComponent<InitCanvas>().updateAlert("WARNING");
                // Maps above 18 wait 40 seconds and then also the 20 below, 60 in all; maps 10 to
                // 18 wait 20 and the rest wait 10.
                if (Global.sMap > 18)
                {
                    yield return new WaitForSeconds(40f);
                }
                if (Global.sMap > 9)
                {
                    yield return new WaitForSeconds(20f);
                }
                else
                {
                    yield return new WaitForSeconds(10f);
                }
            }
            else if (Global.sCurWave < mWaves.Count - 1)
            {
                GetComponent<InitCanvas>().updateAlert("NEXT WAVE");
            }
            else if (Global.sCurWave == mWaves.Count - 1)
            {
                GetComponent<InitCanvas>().updateAlert("FINAL WAVE");
            }
            // The save is written before the bonus below is added, so a restored game resumes with
            // the money held before this wave's bonus, and the bonus is paid again when the wave
            // restarts.
            GetComponent<InitCanvas>().updatePrice(1);
            //SAVEDAT
            intSaveData();
            
            // Wave 0 pays no bonus.
            if (Global.sCurWave > 0)
            {
                int price = Global.sBonusDefault;
                // Pays the map's bonus-row entry for this wave, unless the wave index is above 19
                // or the entry is 0; then sBonusDefault is paid, e.g. 50 on map 12.
                if (Global.sCurWave > 19
                    || Global.sBonusPlus[Global.sMap - 1][Global.sCurWave] == 0)
                {
                    price = Global.sBonusDefault;
                }
                else
                {
                    price = Global.sBonusPlus[Global.sMap - 1][Global.sCurWave];
                }
                Global.sPrice += price;
                GetComponent<InitCanvas>().updatePrice(3);
                AudioManager.Instance.PlayGCoin();
                // Shows the bonus as floating "+N" text by reusing the first inactive child of
                // Canvas child 0, placed at Canvas child 6; if all of them are active, no text
                // appears.
                Transform text = GameObject.Find("Canvas").transform.GetChild(0);
                for (int i = 0; i < text.childCount; i++)
                {
                    if (!text.GetChild(i).gameObject.activeSelf)
                    {
                        text = text.GetChild(i);
                        text.GetComponent<Text>().text = "+" + price;
                        text.gameObject.SetActive(true);
                        text.position = GameObject.Find("Canvas").transform.GetChild(6).position;
                        break;
                    }
                }
            }

        }
        bool isLast = false;
        // Marks the wave's final group so that its last spawn advances to the next wave.
        if (mGroupEnemies == fWave.enemies.Count - 1)
        {
            isLast = true;
        }
        StartCoroutine(initListEnemies(fWave.enemies[mGroupEnemies].enemies, isLast));
        // This index is read again to start the next group once this group's last list has
        // finished spawning.
        mGroupEnemies++;
    }

    /// <summary>
    /// Starts each enemy list after its own delay, and the lists then spawn concurrently; only the
    /// final list carries the flag that chains onward.
    /// </summary>
    private IEnumerator initListEnemies(List<EnemiesModel> items, bool isLastGroup)
    {
        bool isLastListEnemy = false;
        for (int i = 0; i < items.Count; i++)
        {
            yield return new WaitForSeconds(items[i].timeEnemies);
            if (i == items.Count - 1)
            {
                isLastListEnemy = true;
            }
            StartCoroutine(initEnemies(items[i], isLastGroup, isLastListEnemy));
        }
    }

    /// <summary>
    /// Spawns item.size copies of one enemy type, timeEnemy seconds apart, with no wait before the
    /// first; e.g. size 3 and timeEnemy 1.5 spawn at 0, 1.5 and 3 seconds.
    /// </summary>
    IEnumerator initEnemies(EnemiesModel item, bool isLastGroup, bool isLastListEnemies)
    {

        for (int i = 0; i < item.size; i++)
        {
            if (i != 0)
            {
                yield return new WaitForSeconds(item.timeEnemy);
            }

            initEnemy(item.enemy, true);
        }
        // Only the group's final list continues the chain, once its own spawns end, even if
        // earlier lists are still spawning.
        if (isLastListEnemies)
        {
            if (isLastGroup)
            {
                // The wave index advances before startWave, so its 5-second wait then reads the
                // new index; when the index reaches the wave count, no wave starts and
                // sIsLastEnemy is set.
                Global.sCurWave++;
                StartCoroutine(startWave());
                if (Global.sCurWave == mWaveSize)
                {
                    Global.sIsLastEnemy = true;
                }
            }
            else
            {
                WaveModel fWave = mWaves[Global.sCurWave];
                StartCoroutine(startGroupEnemy(fWave));
            }
        }
    }
    #endregion

    #region Public-Method

    /// <summary>
    /// Writes wave, health and money, every built tower and every live enemy into the format
    /// initGlobal reads, under a key per map; nothing is saved on wave 0.
    /// </summary>
    public void intSaveData()
    {
        if (Global.sCurWave > 0)
        {
            string value = string.Empty;
            value += Global.sCurWave + "_" + Global.sHeath + "_" + Global.sPrice + "@";
            Transform Towers = GameObject.Find("Map").transform.GetChild(3);
            for (int i = 0; i < Towers.childCount; i++)
            {
                // Only slots holding a child on the TowerBase layer are saved, keyed by slot index
                // so the tower is rebuilt on the same slot.
                if (Towers.GetChild(i).childCount > 0)
                {
                    if (Towers.GetChild(i).gameObject.layer.Equals(LayerMask.NameToLayer("TowerBase")))
                    {
                        TowerModel model = Towers.GetChild(i).GetChild(0).GetChild(1).GetComponent<TowerRange>().mModel;
                        value += i + "_" + model.state + "_" + model.level + "*";
                    }
                }
            }
            value += "@";
            // Each child of the "Enemy" object is saved with its x and z position so it can be
            // respawned where it stood.
            List<GameObject> enemies = GameObject.Find("Enemy").Listchild();
            for (int i = 0; i < enemies.Count; i++)
            {
                EnemyModel enemy = enemies[i].GetComponent<Enemy>().mModel;
                value += enemies[i].GetComponent<Enemy>().nextPos + "_" + enemy.level + "_" + enemy.line + "_" + enemy.curHeath + "_" + enemy.heathBarSize + "_" + enemies[i].transform.position.x + "_" + enemies[i].transform.position.z + "*";
            }

            PlayerPrefs.SetString(Global.KEY_SAVE + Global.sMap.ToString(), value);
        }
    }
    #endregion
    #region Private-Method

    /// <summary>
    /// Takes a pooled object for the enemy's level (pool index is level minus 1, so level 1 uses
    /// pool 0), applies the model and plays that level's spawn sound.
    /// </summary>
    private void initEnemy(EnemyModel enemy, bool isEmpty)
    {
        GameObject go = ObjectPoolerManager.Instance.enemyPooler[enemy.level - 1].GetPooledObject();
        go.GetComponent<Enemy>().setState(enemy, isEmpty);
        // Levels 1-3 share sound 1, levels 4-5 share sound 2, and levels 6 to 10 use sounds 3 to
        // 7; other levels play none.
        switch (enemy.level)
        {
            case 1:
                AudioManager.Instance.PlayEnemy(1);
                break;
            case 2:
                AudioManager.Instance.PlayEnemy(1);
                break;
            case 3:
                AudioManager.Instance.PlayEnemy(1);
                break;
            case 4:
                AudioManager.Instance.PlayEnemy(2);
                break;
            case 5:
                AudioManager.Instance.PlayEnemy(2);
                break;
            case 6:
                AudioManager.Instance.PlayEnemy(3);
                break;
            case 7:
                AudioManager.Instance.PlayEnemy(4);
                break;
            case 8:
                AudioManager.Instance.PlayEnemy(5);
                break;
            case 9:
                AudioManager.Instance.PlayEnemy(6);
                break;
            case 10:
                AudioManager.Instance.PlayEnemy(7);
                break;

        }
    }

    #endregion
}
