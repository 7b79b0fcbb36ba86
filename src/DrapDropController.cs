/*
 * Handles taps on tower bases. Each left click while Global.isPressed is false raycasts from the
 * main camera. A hit on the "TowerBase" layer shows the build panel with a flag banner over an
 * empty base, or, if a tower already stands there, its range mesh and an option panel. mTowerBase
 * keeps the last selected base, and InitCanvas.clickTower builds onto it. The option panel shows
 * the level or MAX, the next-level price and the sell refund from Global.sTowerPrice, and on map 1
 * selections advance the InitCanvas tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DrapDropController : MonoBehaviour
{
    //	CONTROLLER
    public List<Sprite> mTowerSprite;
    public GameObject pnTower;
    public GameObject pnTowerOption;
    public GameObject bannerPre;
    /// <summary>
    /// A single banner is created in Start and moved between bases; while it is active, Update
    /// ignores base hits.
    /// </summary>
    GameObject bannerGo;
    /// <summary>
    /// Last selected tower base; with no children it is empty, otherwise child 0 is the tower,
    /// whose child 1 carries the range MeshRenderer and TowerRange.
    /// </summary>
    public GameObject mTowerBase;

    //	LOAD
    void Start()
    {
        bannerGo = Instantiate(bannerPre, Vector3.zero, Quaternion.identity) as GameObject;
        bannerGo.SetActive(false);
    }

    //	FUNCTION_CONTROLLER
    private void Update()
    {
        // InitCanvas sets Global.isPressed while paused and once the result is shown; while it is
        // true no selection happens.
        if (Input.GetMouseButtonDown(0) && !Global.isPressed )
        {
            //  Disable range tower
            if (mTowerBase != null && mTowerBase.transform.childCount > 0)
            {
                // Every click first hides the previous selection's range and option panel; the hit
                // handling below turns them back on if the same base is tapped again.
                mTowerBase.transform.GetChild(0).GetChild(1).GetComponent<MeshRenderer>().enabled = false;
                pnTowerOption.SetActive(false);
            }

            //  CHECK HIT
            Ray mRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            // RaycastAll returns every collider along the ray, so a base behind other geometry is
            // still found; the first base in the array is taken.
            RaycastHit[] hits = Physics.RaycastAll(mRay.origin, mRay.direction);
            bool isHit = false;
            for (int i = 0; i < hits.Length; i++)
            {
                // While the banner is shown, base hits are skipped, so the click falls to the miss
                // branch and closes the banner; selecting another base then takes a second tap.
                if (!bannerGo.activeSelf && hits[i].collider.gameObject.layer == LayerMask.NameToLayer("TowerBase"))
                {
                    mTowerBase = hits[i].collider.gameObject;
                    if (mTowerBase.transform.childCount == 0)
                    {
                        initBanner();
                    }
                    else 
                    {
                        mTowerBase.transform.GetChild(0).GetChild(1).GetComponent<MeshRenderer>().enabled = true;
                        pnTowerOption.SetActive(true);
                        initTowerOption();
                    }

                    isHit = true;
                    break;
                }
            }


            if (!isHit)
            {
                // Clicks below the panel's scaled sizeDelta height plus 50 count as panel clicks
                // and keep it open. For example, with rateScreen 1 and a height of 200, only
                // clicks above y = 250 close it.
                float heightMin = Global.rateScreen * pnTower.GetComponent<RectTransform>().sizeDelta.y + Global.rateScreen * 50;
                if (Input.mousePosition.y > heightMin)
                {
                    pnTower.SetActive(false);
                }
                bannerGo.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the build panel and places the banner 3 units above the empty base; on map 1 it
    /// triggers tutorial step 2.
    /// </summary>
    void initBanner()
    {
        if (Global.sMap == 1)
        {
            GameObject.Find("Script").GetComponent<InitCanvas>().updateGuild(2);
        }
        pnTower.SetActive(true);
        bannerGo.SetActive(true);
        Vector3 pos = mTowerBase.transform.position;
        pos.y += 3f;
        bannerGo.transform.position = pos;
        AudioManager.Instance.PlayGFlag();
    }

    void initTowerOption()
    {
        AudioManager.Instance.PlayGClick2();
        Vector3 pos = Input.mousePosition;
        // Clamps x so the panel stays 150 scaled pixels inside both screen edges. With rateScreen
        // 1 on a 1280-wide screen, a tap at x = 1200 places the panel at 1130.
        if (pos.x < Global.rateScreen * 150)
        {
            pos.x = Global.rateScreen * 150;
        }
        else if (pos.x > Screen.width - Global.rateScreen * 150)
        {
            pos.x = Screen.width - Global.rateScreen * 150;
        }
        pnTowerOption.transform.position = pos;
        TowerModel model    = mTowerBase.transform.GetChild(0).GetChild(1).GetComponent<TowerRange>().mModel;
        pnTowerOption.transform.GetChild(1).GetComponent<Image>().sprite = mTowerSprite[model.state-1];
        string textLevel    = "LEVEL " + model.level;
        // Levels are 1-based. States 1, 4, 5 and 9 top out at level 6 and the other listed states
        // at level 3, where MAX is shown.
        switch (model.state)
        {
            case 1:
                if (model.level == 6)
                {
                    textLevel  = "MAX";
                }               
                break;
            case 2:
                if (model.level == 3)
                {
                    textLevel   =   "MAX";
                }                
                break;
            case 3:
                if (model.level == 3)
                {
                    textLevel   = "MAX";
                }                
                break;
            case 4:
                if (model.level == 6)
                {
                    textLevel   = "MAX";
                }             
                break;
            case 5:
                if (model.level == 6)
                {
                    textLevel   = "MAX";
                }               
                break;
            case 6:
                if (model.level == 3)
                {
                    textLevel   = "MAX";
                }            
                break;
            case 7:
                if (model.level == 3)
                {
                    textLevel   = "MAX";
                }              
                break;
            case 8:
                if (model.level == 3)
                {
                    textLevel   = "MAX";
                }                
                break;
            case 9:
                if (model.level == 6)
                {
                    textLevel   = "MAX";
                }
                break;
            case 10:
                if (model.level == 3)
                {
                    textLevel   = "MAX";
                }
                break;
        }
        pnTowerOption.transform.GetChild(0).GetComponent<Text>().text = textLevel;
        // At MAX, child 1 (tower sprite and next-level price) is hidden.
        if (textLevel.Equals("MAX"))
        {
            pnTowerOption.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            // Indexing the 0-based price row with the 1-based level gives the next level's price;
            // level 2 reads entry 2, the cost of level 3.
            pnTowerOption.transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text = string.Format("{0:C0}", Global.sTowerPrice[model.state - 1][model.level]);
            pnTowerOption.transform.GetChild(1).gameObject.SetActive(true);
        }

        // The refund is half the total paid for levels 1 to level, using integer division; prices
        // 100 and 150 at level 2 give 250 / 2 = 125, the same amount InitCanvas.subPriceTower
        // credits.
        int priceGetBack    = 0;
        for (int i = 0; i < model.level; i++)
        {
            priceGetBack    += Global.sTowerPrice[model.state - 1][i];
        }
        priceGetBack        /= 2;
        pnTowerOption.transform.GetChild(2).GetChild(1).GetChild(0).GetComponent<Text>().text = string.Format("{0:C0}", priceGetBack);

        // This is tutorial step 4; updateGuild ignores it until step 3 has run.
        if (Global.sMap == 1)
        {
            GameObject.Find("Script").GetComponent<InitCanvas>().updateGuild(4);
        }
    }
}
