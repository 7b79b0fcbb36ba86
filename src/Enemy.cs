/*
 * Moves one enemy along one of three waypoint lines in Map. setState seeds its model and start
 * point, Update steers and moves it toward mNextPos each frame, and OnTriggerEnter advances the
 * waypoint index when it touches a tagged point of its own line. Towers call setAttack to take
 * health, slow it or kill it, and a kill pays a price and shows a floating "+price" text. Reaching
 * the line's last point costs the player a life through setSubHeath, and the kill and end-of-line
 * paths finish in disable, which plays a death effect, hides the object and checks for a win.
 */
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// World point the enemy currently steers toward; Update reads it every frame.
    /// </summary>
    private Vector3 mNextPos;

    private GameObject scriptPre;
    private GameObject canvasPre;
    private GameObject enemyPre;

    /// <summary>
    /// Cached in Awake as the first child of the first child; its scale is set from the remaining
    /// health fraction.
    /// </summary>
    private Transform heathBar;

    /// <summary>
    /// Last waypoint passed, so a repeated trigger on the same point does not advance nextPos
    /// twice.
    /// </summary>
    private Vector3 curPos;
    /// <summary>
    /// Index into the line's point list of the waypoint being approached; the lookups in setState
    /// need it to be at least 1.
    /// </summary>
    public int nextPos;
    public EnemyModel mModel;
    /// <summary>
    /// Set once the enemy is killed so Update stops moving it during the death animation.
    /// </summary>
    private bool isDeath;

    private void Start()
    {
        // At quality 0, animation and extra visuals are switched off.
        if (PlayerPrefs.GetInt(Global.KEY_QUALITY) == 0)
        {
            if (GetComponent<Animator>() != null)
                GetComponent<Animator>().enabled = false;

            if (mModel.level == 6 || mModel.level == 7)
                this.transform.GetChild(0).GetComponent<Animation>().enabled = false;
            else if (mModel.level == 4 || mModel.level == 8)
                this.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = false;

            // Starts at 1 so child 0, the health bar container used in Awake, stays active.
            for (int i = 1; i < this.transform.GetChild(0).childCount; i++)
            {
                this.transform.GetChild(0).GetChild(i).gameObject.SetActive(false);
            }
        }

    }

    private void Awake()
    {
        heathBar = this.transform.GetChild(0).GetChild(0);
        scriptPre = GameObject.Find("Script");
        canvasPre = GameObject.Find("Canvas");
        enemyPre = GameObject.Find("Enemy");
    }

    public void setState(EnemyModel model, bool isEmpty)
    {
        isDeath = false;
        // A fresh model is built so the passed model is only read from.
        mModel = new EnemyModel();

        mModel.level = model.level;
        mModel.line = model.line;

        // Speed here is 1.5 times the table value, while resetSpeed restores the plain table
        // value.
        mModel.speed = Global.sEnemySpeed[mModel.level - 1] * 1.5f;
        // Health grows with map number, e.g. map 16 gives a factor of 1 + 15/15 = 2.
        mModel.heath = Global.sEnemyHeath[mModel.level - 1] * (1 + (Global.sMap - 1) / 15.0f);

        if (Global.sMap == 27)
        {
            mModel.line = 1;
            mModel.heath += Global.sCurWave * mModel.heath / 100.0f;
        }

        // A non-empty call restores a saved enemy: health, bar size, position and waypoint index
        // come from the passed model.
        if (!isEmpty)
        {
            mModel.heathBarSize = model.heathBarSize;
            mModel.curHeath = model.curHeath;
            mModel.posX = model.posX;
            mModel.posZ = model.posZ;

            // Bar scale is the level's bar size times remaining health fraction, e.g. 0.2 at half
            // health gives 0.1.
            float per = mModel.curHeath / mModel.heath;
            heathBar.localScale = Vector3.one * mModel.heathBarSize * per;

            //change pos
            transform.position = new Vector3(mModel.posX, 0, mModel.posZ);
            nextPos = model.nextPos;

            if (mModel.line == 1)
            {
                // The previous point counts as already passed, so the next trigger must be a
                // different point.
                curPos = Map.mLinePoses[nextPos - 1];
                mNextPos = Map.mLinePoses[nextPos];
            }
            else if (mModel.line == 2)
            {
                curPos = Map.mLinePoses2[nextPos - 1];
                mNextPos = Map.mLinePoses2[nextPos];
            }
            else if (mModel.line == 3)
            {
                curPos = Map.mLinePoses3[nextPos - 1];
                mNextPos = Map.mLinePoses3[nextPos];
            }
        }
        else
        {
            // Levels not listed here keep whatever heathBarSize the new model starts with.
            if (mModel.level == 1 || mModel.level == 2)
            {
                mModel.heathBarSize = 0.1f;
            }
            else if (mModel.level == 3 || mModel.level == 7)
            {
                mModel.heathBarSize = 0.13f;
            }
            else if (mModel.level == 4 || mModel.level == 5 || mModel.level == 6)
            {
                mModel.heathBarSize = 0.2f;
            }
            else if (mModel.level == 8)
            {
                mModel.heathBarSize = 0.027f;
            }
            else if (mModel.level == 9 || mModel.level == 10)
            {
                mModel.heathBarSize = 0.57f;
            }

            heathBar.localScale = Vector3.one * mModel.heathBarSize;

            mModel.curHeath = mModel.heath;
            nextPos = 1;

            // A new enemy spawns at the line's first point with a random offset up to 1 unit in x
            // and z, then targets point 1.
            if (mModel.line == 1)
            {
                mNextPos = Map.mLinePoses[nextPos - 1];
                mNextPos.x += Random.Range(-1.0f, 1.0f);
                mNextPos.z += Random.Range(-1.0f, 1.0f);
                transform.position = mNextPos;
                curPos = Map.mLinePoses[nextPos - 1];
                mNextPos = Map.mLinePoses[nextPos];
            }
            else if (mModel.line == 2)
            {
                mNextPos = Map.mLinePoses2[nextPos - 1];
                mNextPos.x += Random.Range(-1.0f, 1.0f);
                mNextPos.z += Random.Range(-1.0f, 1.0f);
                transform.position = mNextPos;
                curPos = Map.mLinePoses2[nextPos - 1];
                mNextPos = Map.mLinePoses2[nextPos];

            }
            else if (mModel.line == 3)
            {
                mNextPos = Map.mLinePoses3[nextPos - 1];
                mNextPos.x += Random.Range(-1.0f, 1.0f);
                mNextPos.z += Random.Range(-1.0f, 1.0f);
                transform.position = mNextPos;
                curPos = Map.mLinePoses3[nextPos - 1];
                mNextPos = Map.mLinePoses3[nextPos];

            }
        }
    }

    private void Update()
    {
        if (!isDeath)
        {
            Quaternion curQuaternion = transform.rotation;
            // The enemy turns gradually toward the target at a rate scaled by its speed, then
            // always moves along its own forward axis.
            Quaternion newQuaternion = Quaternion.LookRotation((mNextPos - transform.position).normalized);
            curQuaternion = Quaternion.Slerp(curQuaternion, newQuaternion, Time.deltaTime * mModel.speed);
            // The x and z quaternion components are copied from the current rotation before it is
            // applied.
            curQuaternion.x = transform.rotation.x;
            curQuaternion.z = transform.rotation.z;
            transform.rotation = curQuaternion;
            transform.Translate(Vector3.forward * mModel.speed * Time.deltaTime);

            // Height is pinned to 0 after each move.
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        }

    }

    /// <summary>
    /// Only waypoints tagged for the enemy's own line count. With 5 points, nextPos climbs to 4,
    /// and a later trigger while nextPos is 4 ends the run.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag.Equals("Line") && mModel.line == 1)
        {
            Vector3 temp = col.transform.position;

            // Equality with curPos filters a second trigger from the point just passed.
            if (!curPos.Equals(temp) && nextPos < Map.mLinePoses.Count - 1)
            {
                //next_point
                curPos = temp;
                nextPos++;
                mNextPos = Map.mLinePoses[nextPos];
            }
            else if (nextPos == Map.mLinePoses.Count - 1)
            {
                //end
                setSubHeath();
            }
        }
        else if (col.transform.tag.Equals("Line2") && mModel.line == 2)
        {
            Vector3 temp = col.transform.position;

            if (!curPos.Equals(temp) && nextPos < Map.mLinePoses2.Count - 1)
            {
                //next_point
                curPos = temp;
                nextPos++;
                mNextPos = Map.mLinePoses2[nextPos];
            }
            else if (nextPos == Map.mLinePoses2.Count - 1)
            {
                //end
                setSubHeath();
            }
        }
        else if (col.transform.tag.Equals("Line3") && mModel.line == 3)
        {
            Vector3 temp = col.transform.position;

            if (!curPos.Equals(temp) && nextPos < Map.mLinePoses3.Count - 1)
            {
                //next_point
                curPos = temp;
                nextPos++;
                mNextPos = Map.mLinePoses3[nextPos];
            }
            else if (nextPos == Map.mLinePoses3.Count - 1)
            {
                //end
                setSubHeath();
            }
        }
    }

    private void setSubHeath()
    {
        // Reaching the end takes one life; the loss screen opens only when the count reaches
        // exactly 0.
        Global.sHeath--;
        AudioManager.Instance.PlayGWarning2();

        if (Global.sHeath == 0)
        {
            Global.sIsWin = false;
            scriptPre.GetComponent<InitCanvas>().showResult();
        }

        Camera.main.GetComponent<CameraShake>().shake();
        scriptPre.GetComponent<InitCanvas>().updatePrice(2);
        disable();
    }

    public void setAttack(TowerModel model)
    {
        // Damage must exceed current health to only wound; e.g. health 10 and damage 10 falls
        // through to the kill branch.
        if (mModel.curHeath > model.damage)
        {
            mModel.curHeath -= model.damage;

            float per = mModel.curHeath / mModel.heath;
            heathBar.localScale = Vector3.one * mModel.heathBarSize * per;

            // A state-9 tower slows the enemy to its table speed times that tower level's factor,
            // and only if this is slower than its current speed.
            if (model.state == 9)
            {
                float tempSpeed = Global.sEnemySpeed[mModel.level - 1] * Global.sFrezeTime[model.level - 1];

                if (tempSpeed < mModel.speed)
                {
                    mModel.speed = tempSpeed;
                }
            }
        }
        else if (mModel.curHeath > 0)
        {
            // Levels 3 and below play a death animation first; higher levels vanish at once.
            if (mModel.level <= 3)
            {
                AudioManager.Instance.PlayGEDeath(1);
                setDeath();
            }
            else
            {
                disable();
            }

            Global.sPrice += Global.sEnemyPrice[mModel.level - 1];
            scriptPre.GetComponent<InitCanvas>().updatePrice(3);
            AudioManager.Instance.PlayGCoin();

            //pricetime
            Transform tempText = canvasPre.transform.GetChild(0);

            // Uses the first inactive text under the canvas's first child; if all are active no
            // popup is shown.
            for (int i = 0; i < tempText.childCount; i++)
            {
                if (!tempText.GetChild(i).gameObject.activeSelf)
                {
                    tempText = tempText.GetChild(i);
                    tempText.GetComponent<Text>().text = "+" + Global.sEnemyPrice[mModel.level - 1];
                    tempText.gameObject.SetActive(true);
                    tempText.position = Camera.main.WorldToScreenPoint(transform.position);
                    break;
                }
            }

            isDeath = true;
            mModel.curHeath = 0;
            heathBar.localScale = Vector3.zero;

            // The index is stepped back so slot 1 is read again after each EnemyEffect is
            // disabled.
            for (int i = 1; i < this.gameObject.transform.childCount; i++)
            {
                Transform child = this.gameObject.transform.GetChild(i);

                child.GetComponent<EnemyEffect>().disable();

                i--;
            }
        }
    }

    public void resetSpeed()
    {
        mModel.speed = Global.sEnemySpeed[mModel.level - 1];
    }

    private void setDeath()
    {
        GetComponent<Animator>().SetInteger("State", 2);
        // disable runs four seconds later, after the death animation.
        Invoke("disable", 4);
    }

    public void disable()
    {
        // Levels 3 and below reset the animator to walk from the start and leave blood; levels 6
        // and 7 leave blood, others sparks.
        if (mModel.level <= 3)
        {
            GetComponent<Animator>().Play("walk", 0, 0);
            GameObject obj = ObjectPoolerManager.Instance.bloodPooler.GetPooledObject();
            obj.transform.position = this.transform.position;
        }
        else
        {
            //death effect
            if (mModel.level == 6 || mModel.level == 7)
            {
                AudioManager.Instance.PlayGEDeath(2);
                GameObject obj = ObjectPoolerManager.Instance.bloodPooler.GetPooledObject();
                obj.transform.position = this.transform.position;
            }
            else
            {
                AudioManager.Instance.PlayEffect(2);
                GameObject obj = ObjectPoolerManager.Instance.sparksPooler.GetPooledObject();
                obj.transform.position = this.transform.position;
            }
        }

        this.gameObject.SetActive(false);

        // The win shows only after the last wave spawned, no enemy child remains and a life is left.
        if (Global.sIsLastEnemy && Global.sHeath > 0)
            if (ValriroUtil.Listchild(enemyPre).Count == 0)
            {
                Global.sIsWin = true;
                scriptPre.GetComponent<InitCanvas>().showResult();
            }
    }
}
