/*
 * Runs the in-game HUD. On start it applies the saved quality and sound settings, fills the
 * counters and unlocks tower buttons by saved progress. It builds or upgrades towers on request,
 * taking gold from Global.sPrice and loading prefabs by path from Resources. DrapDropController
 * supplies the selected base and drives the map 1 tutorial, which updateGuild walks one step at a
 * time through stateGuild. showResult clears the map's save and, on a win, stores stars and
 * progress, then runs fireworks until showWin opens the panel. Escape toggles pause through
 * Time.timeScale and Global.isPressed.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;


public class InitCanvas : MonoBehaviour
{
	//	CONTROLLER
	public	Light				mLight;
	public	Text				txtAlert;

	public	Transform 			pnTop, pnTower, pnResult;
	public	Text				txQuality;
	public	Image				imgMusic, imgSound, imgPause, imgForward;
	public	Sprite				sPause, sPlay;
	public	Text				txtGuild;
	public	Image				imgGuild;
	/// <summary>
	/// Next tutorial step that updateGuild accepts; it starts at 1 and reaches 7 after step 6.
	/// </summary>
	int							stateGuild;

    //	LOAD
    void Start () 
	{
		stateGuild	= 1;
		// Maps 10 to 18 get a random light intensity between 0.2 and 1.2 and switch off child 1 of
		// MainSound child 3; other maps switch off child 2 instead.
		if (Global.sMap >= 10 && Global.sMap <= 18)
        {
			mLight.intensity	= UnityEngine.Random.Range (0.2f, 1.2f);
            GameObject.Find("MainSound").transform.GetChild(3).GetChild(1).gameObject.SetActive(false);
        }
        else {
            GameObject.Find("MainSound").transform.GetChild(3).GetChild(2).gameObject.SetActive(false);
        }

        // Both camera effects are turned off first so each quality case enables only what it
        // needs: Bloom from level 2 up, ambient occlusion only at level 5.
        Camera.main.GetComponent<ScreenSpaceAmbientOcclusion>().enabled = false;
        Camera.main.GetComponent<Bloom>().enabled = false;
        QualitySettings.SetQualityLevel (PlayerPrefs.GetInt (Global.KEY_QUALITY));
		switch (PlayerPrefs.GetInt (Global.KEY_QUALITY)) 
		{
		case 0:
			Transform mapContainer	= GameObject.Find ("Map").transform;
			for (int i = 0; i < mapContainer.childCount; i++) 
			{
				// At the lowest level, map children with exactly these names are deactivated and
				// all others stay.
				if (mapContainer.GetChild(i).name.Equals("Ground")||mapContainer.GetChild(i).name.Equals("Rock")||mapContainer.GetChild(i).name.Equals("Tree")||mapContainer.GetChild(i).name.Equals("Wall")||mapContainer.GetChild(i).name.Equals("Plant")||mapContainer.GetChild(i).name.Equals("Effect")||mapContainer.GetChild(i).name.Equals("Floor")) 
				{
					mapContainer.GetChild(i).gameObject.SetActive(false);
				}
			}
			txQuality.text = "QUALITY: LOWEST";
			break;
		case 1:
			txQuality.text = "QUALITY: LOW";
			break;
        case 2:
            Camera.main.GetComponent<Bloom>().enabled = true;
                txQuality.text = "QUALITY: MEDIUM";
                break;
		case 3:
            Camera.main.GetComponent<Bloom>().enabled = true;
            txQuality.text						= "QUALITY: GOOD";
			break;
		case 4:
            Camera.main.GetComponent<Bloom>().enabled = true;
            txQuality.text						= "QUALITY: HIGH";
			break;
		case 5:
            Camera.main.GetComponent<ScreenSpaceAmbientOcclusion>().enabled = true;
            Camera.main.GetComponent<Bloom>().enabled = true;
            txQuality.text						= "QUALITY: FANTASTIC";
			break;			
		}

        // A value of 0 means on (white icon) and 1 means off (black); other values leave the
        // colour unchanged. Music off also deactivates MainSound child 3, the parent of the
        // children switched above.
        if (PlayerPrefs.GetInt("MusicSound") == 0)
        {
            imgSound.color = Color.white;
        }
        else if (PlayerPrefs.GetInt("MusicSound") == 1)
        {
            imgSound.color = Color.black;
        }
        if (PlayerPrefs.GetInt("MusicMusic") == 0)
        {
            imgMusic.color = Color.white;
        }
        else if (PlayerPrefs.GetInt("MusicMusic") == 1)
        {
            imgMusic.color = Color.black;
            GameObject.Find("MainSound").transform.GetChild(3).gameObject.SetActive(false);
        }

        //	PRICE
        updatePrice (2);
		updatePrice (3);
		updatePrice (4);
        
        //  GUILD
        updateGuild(1);
        //  Init
        init();
    }

    void init()
    {
        // Opens button indices 0 to limit, where limit is the saved level / 3 + 1, or 0 below
        // level 3. Level 2 opens only button 0, level 3 opens buttons 0 to 2, and level 7 gives 7
        // / 3 + 1 = 3, opening buttons 0 to 3.
        int limit = PlayerPrefs.GetInt(Global.KEY_LEVEL) / 3 + 1;
        if (PlayerPrefs.GetInt(Global.KEY_LEVEL) < 3)
        {
            limit = 0;
        }
        for (int i = 0; i < pnTower.childCount; i++) 
        {
			// Each button shows the level-1 price of the tower state that Global.getTowerState
			// maps its 1-based position to.
			pnTower.GetChild(i).GetChild(1).GetChild(0).GetComponent<Text>().text		= string.Format ("{0:C0}", Global.sTowerPrice [Global.getTowerState(i+1, true) - 1][0]);
			if (i <= limit)
            {
				pnTower.GetChild(i).GetChild(2).gameObject.SetActive (false);
			}
		}
    }

	public void clickTower(int state)
    {
        // Only init hides child 2, and only for unlocked buttons; while child 2 is active, the
        // click plays the error sound instead of building.
        if (!pnTower.GetChild(Global.getTowerState(state, false)).GetChild(2).gameObject.activeSelf)
        {
			AudioManager.Instance.PlayGClick();
            initTower(false, GetComponent<DrapDropController>().mTowerBase, state, 1);
		}
        else
        {
			AudioManager.Instance.PlayGError ();
		}
	}
	/// <summary>
	/// The level is 1-based, so its price is sTowerPrice[state - 1][level - 1]. A free build skips
	/// the price check, sound, deduction and removal of the base's children. A paid build destroys
	/// them, which removes the old tower on an upgrade, and Destroy takes effect at frame end,
	/// after the new tower is parented.
	/// </summary>
	public void initTower(bool isFree, GameObject parent, int state, int level)
    {
		if (isFree || Global.sTowerPrice[state - 1][level - 1] <= Global.sPrice)
        {
			//	UNLOCK
			if (!isFree)
            {
				if (level == 1)
                {
					AudioManager.Instance.PlayGBuildSuccess ();
				}
                else
                {
					AudioManager.Instance.PlayGUpgrade ();
				}
				Global.sPrice -= Global.sTowerPrice [state - 1][level - 1];
				for (int i = 0; i < parent.transform.childCount; i++)
                {
					Destroy (parent.transform.GetChild(i).gameObject);
				}
			}
			//	INIT
			string	localUrl	= "Prefab/Tower/";
			
			// The folder is chosen by state and the level is appended; state 4 at level 2 gives
			// "Prefab/Tower/Rocket/2".
			switch(state)
			{
			case 1:
					localUrl	+= "Machinegun/";
					break;
			case 2:
					localUrl	+= "Testla/";
                    if (PlayerPrefs.GetInt("MusicSound") == 0)
                    {
                        GameObject.Find("MainSound").transform.GetChild(0).gameObject.SetActive(true);
                    }
                    break;
			case 3:
					localUrl	+= "Laser/";
					break;
			case 4:
					localUrl	+= "Rocket/";
					break;
			case 5:
					localUrl	+= "Cannon/";
					break;
			case 6:
					localUrl	+= "Fire/";
					break;
			case 7:
					localUrl	+= "Plasma/";
					break;
			case 8:
					localUrl	+= "Acid/";
					break;
			case 9:
					localUrl	+= "Crystal/";
					break;
			case 10:
					localUrl	+= "Radar/";
					break;			
			}
			localUrl				+= level;			
			Vector3 	pos			= parent.transform.position;
			// The tower is placed 2.7 units above the base and parented to it, which makes it the
			// child 0 that DrapDropController reads on an occupied base.
			pos.y					+= 2.7f;
			GameObject 	myTower;
			myTower					= Instantiate (Resources.Load (localUrl, typeof(GameObject)), pos, Quaternion.identity) as GameObject;
			myTower.transform.parent = parent.transform;

            ObjectPoolerManager.Instance.sparksPooler.GetPooledObject().transform.position = pos;			

			GetComponent<DrapDropController> ().pnTower.SetActive(false);
            if (Global.sMap == 1)
            {
                updateGuild(3);
            }
		}
        else
        {
			AudioManager.Instance.PlayGError ();
		}
		// Runs after both success and failure, so the gold display is refreshed either way.
		updatePrice (3);
    }

	/// <summary>
	/// Credits half the total paid for levels 1 to level, rounded down by integer division; it
	/// changes only gold and its display and leaves the tower in place.
	/// </summary>
	public void subPriceTower(int state, int level)
    {
		int priceGetBack	= 0;
		for (int i = 0; i < level; i++) 
		{
			priceGetBack	+= Global.sTowerPrice[state - 1][i];
		}
		priceGetBack		/= 2;
		Global.sPrice		+= priceGetBack; 
		updatePrice (3);
	}

	public void updateAlert(string text)
    {
		txtAlert.gameObject.SetActive (true);
		txtAlert.text					= text;
	}

	/// <summary>
	/// 1 = wave counter, 2 = health, 3 = gold, 4 = diamonds; the number format is used for
	/// grouping.
	/// </summary>
	public void updatePrice(int state)
    {
		// Each state writes the text under pnTop child state - 1 and restarts ZoomOut from time 0
		// so that repeated updates replay it. The wave is sCurWave + 1 over InitMap.mWaveSize, so
		// sCurWave 0 of 20 shows "1/20".
		if (state == 1) 
        {
			pnTop.GetChild (0).GetChild (1).GetComponent<Text> ().text					= (Global.sCurWave + 1)+"/" + GetComponent<InitMap>().mWaveSize;
			pnTop.GetChild (0).GetChild (1).GetComponent<Animator> ().Play ("ZoomOut", 0, 0f);
		} 
        else if (state == 2)
        {
			pnTop.GetChild (1).GetChild (1).GetComponent<Text> ().text					= string.Format("{0:N0}",Global.sHeath);
			pnTop.GetChild (1).GetChild (1).GetComponent<Animator> ().Play ("ZoomOut", 0, 0f);
		} 
        else if (state == 3) 
        {
			pnTop.GetChild (2).GetChild (1).GetComponent<Text> ().text					= string.Format("{0:N0}",Global.sPrice);
			pnTop.GetChild (2).GetChild (1).GetComponent<Animator> ().Play ("ZoomOut", 0, 0f);
		} 
        else if (state == 4)
        {
			pnTop.GetChild (3).GetChild (1).GetComponent<Text> ().text					= string.Format("{0:N0}",PlayerPrefs.GetInt (Global.KEY_DIAMOND));
			pnTop.GetChild (3).GetChild (1).GetComponent<Animator> ().Play ("ZoomOut", 0, 0f);
		}
	}

	public void showResult()
    {
        Ads.showBanner();
        Ads.showFullScreen(1);
        PlayerPrefs.SetString(Global.KEY_SAVE+Global.sMap.ToString(), string.Empty);
        // While Global.isPressed is true, DrapDropController selects no bases.
        Global.isPressed	= true;
        if (!Global.sIsWin) 
		{	//	FAIL
            AudioManager.Instance.PlayGGameOver();
			pnResult.gameObject.SetActive (true);
            // Defeat freezes time at once; the Escape handler in Update is skipped while the
            // result panel is active.
            Time.timeScale = 0;
            pnResult.GetChild(2).GetChild(0).GetComponent<Text>().text = "LOSE";
            pnResult.GetChild(4).GetChild(0).GetComponent<Text>().text = "Save Me!\n(-300)";
            pnResult.GetChild(0).gameObject.SetActive(false);
            pnResult.GetChild(1).gameObject.SetActive(true);
        } 
        else 
		{
			int star, newStar; 
            star = PlayerPrefs.GetInt(Global.KEY_MAP + Global.sMap);
            newStar = 1;
            //	NEXT MAP
            if (star == 0 && Global.sMap != 27)
            {
                PlayerPrefs.SetInt(Global.KEY_LEVEL, Global.sMap + 1);
            }

            // Stars are counted by remaining health: 15 or more gives 4, 10 or more gives 3, 5 or
            // more gives 2 and lower gives 1. Health 12 colours children 5 and 6 and scores 3,
            // which is stored only if it beats the saved count.
            if (Global.sHeath >= 5)
            {
                pnResult.GetChild(5).gameObject.GetComponent<Image>().color = Color.yellow;
                newStar = 2;
                if (Global.sHeath >= 10)
                {
                    pnResult.GetChild(6).gameObject.GetComponent<Image>().color = Color.yellow;
                    newStar = 3;
                    if (Global.sHeath >= 15)
                    {
                        pnResult.GetChild(7).gameObject.GetComponent<Image>().color = Color.yellow;
                        newStar = 4;
                    }
                }
            }

            if (star < newStar)
            {
                PlayerPrefs.SetInt(Global.KEY_MAP + Global.sMap, newStar);
            }
            

           

            AudioManager.Instance.PlayGVictory ();
            StartCoroutine (victoryEffect ());

			updateAlert ("VICTORY");
			// Time is not frozen on a win, so Invoke fires after 5 scaled seconds while
			// victoryEffect keeps running until showWin activates the panel.
			Invoke ("showWin", 5);
		}
	}

	/// <summary>
	/// Every 0.2 seconds it places a pooled explosion near the camera and plays effect 1. Integer
	/// Random.Range excludes its maximum, so offsets run from -10 to 9 on x and -5 to 4 on z, and
	/// the height from 12 to 17.
	/// </summary>
	IEnumerator victoryEffect()
    {
		yield return new WaitForSeconds (0.2f);
		Vector3 fPos						= Camera.main.transform.position;
		while (!pnResult.gameObject.activeSelf) 
		{
			fPos							= Camera.main.transform.position;
			fPos.x							+= 	UnityEngine.Random.Range (-10, 10);
			fPos.z							+= 	UnityEngine.Random.Range (-5, 5);
			fPos.y							= 	UnityEngine.Random.Range (12, 18);
			GameObject go					= ObjectPoolerManager.Instance.rocketExplosionPooler.GetPooledObject();
			go.transform.position			= fPos;
			AudioManager.Instance.PlayEffect (1);
			yield return new WaitForSeconds (0.2f);
		}
	}

	void showWin()
    {
		pnResult.gameObject.SetActive (true);
		pnResult.GetChild (0).gameObject.SetActive (true);
		pnResult.GetChild (1).gameObject.SetActive (false);
		pnResult.GetChild (2).GetChild (0).GetComponent<Text> ().text	= "WIN";
		pnResult.GetChild (4).gameObject.SetActive (false);
    }

  //  GUILD
  public void updateGuild(int state)
    {
        // A call runs only on map 1 when state equals stateGuild, so repeated or early calls do
        // nothing. Each step aims the arrow image at the next target and sets the next expected
        // step; DrapDropController calls steps 2 and 4, and initTower calls step 3.
        if (Global.sMap == 1 && state == stateGuild)
        {
            txtGuild.gameObject.SetActive(true);
            imgGuild.gameObject.SetActive(true);
            string text = "HOW TO PLAY\n";
            Vector3 pos = Vector3.zero;
            Vector3 rotate = Vector3.zero;
            switch (state)
            {
                case 1:
                        // Steps 1 and 3 point at the same map object, shifted 5 scaled units left
                        // in world space and then projected to screen coordinates.
                        pos = GameObject.Find("Map").transform.GetChild(3).GetChild(16).transform.position;
                        pos.x -= Global.rateScreen * 5;
                        pos = Camera.main.WorldToScreenPoint(pos);
                        text += "1. Tap the tower base";
                        stateGuild = 2;
                    break;
                case 2:
                        pos = GameObject.Find("Canvas").transform.GetChild(2).GetChild(0).transform.position;
                        // The arrow keeps the button's x but sits at a fixed scaled height of 200,
                        // rotated -90 degrees.
                        pos.y = Global.rateScreen * 200;
                        rotate.z = -90f;
                        text += "2. Tap the tower";
                        stateGuild = 3;
                    break;
                case 3:
                        pos = GameObject.Find("Map").transform.GetChild(3).GetChild(16).transform.position;
                        pos.x -= Global.rateScreen * 5;
                        pos = Camera.main.WorldToScreenPoint(pos);
                        rotate.z = 0f;
                        text += "3. Tap the tower base";
                        stateGuild = 4;
                    break;
                case 4:
                        pos = GameObject.Find("Canvas").transform.GetChild(3).GetChild(1).transform.position;
                        pos.x += Global.rateScreen * 75;
                        rotate.z = 180f;
                        text += "4. Upgrade tower";
                        stateGuild = 5;
                    break;
                // Steps 5 and 6 hide the arrow, so the zero position and rotation set below apply
                // to a hidden image.
                case 5:
                        imgGuild.gameObject.SetActive(false);
                        text += "5. Great job. Enjoy it!";
                        stateGuild = 6;
                    break;
                case 6:
                        imgGuild.gameObject.SetActive(false);
                        txtGuild.gameObject.SetActive(false);
                        stateGuild = 7;
                    break;
            }
            txtGuild.text = text;
            imgGuild.transform.position = pos;
            imgGuild.transform.eulerAngles = rotate;
        }
    }

    private void Update()
    {
        // Pausing sets timeScale to 0, blocks selection through Global.isPressed, and shows Canvas
        // child 4 and a banner ad; resuming undoes each of these.
        if (Input.GetKeyDown(KeyCode.Escape) && !pnResult.gameObject.activeSelf)
        {
            if (Time.timeScale == 0)
            {
                imgPause.sprite = sPause;
                Global.isPressed = false;
                Time.timeScale = 1;
                GameObject.Find("Canvas").transform.GetChild(4).gameObject.SetActive(false);
                Ads.hideBanner();
            }
            else
            {
                imgPause.sprite = sPlay;
                Global.isPressed = true;
                imgForward.color = Color.white;
                Time.timeScale = 0;
                GameObject.Find("Canvas").transform.GetChild(4).gameObject.SetActive(true);
                Ads.showBanner();
            }
        }
    }
}
