/*
 * Plays game sounds through pooled AudioSource objects. Each public Play method picks a clip and
 * starts a PlaySound coroutine. That coroutine takes an object from
 * ObjectPoolerManager.Instance.soundPooler, plays the clip once, waits for the clip's length and
 * then deactivates the object. Sounds play only while the "MusicSound" preference is 0, which is
 * also what PlayerPrefs.GetInt returns when the key was never set. Callers reach the component
 * through the static Instance set in Awake, and several calls pass a limit that
 * ValriroUtil.isAudioExit checks, together with the clip name, before anything plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	//	SOUND_TOWER
	public AudioClip t1;
	public AudioClip t2;
	public AudioClip t3;
	public AudioClip t3_2;
	public AudioClip t5;
	public AudioClip t7;
	public AudioClip t8;
	public AudioClip t10;
	public AudioClip t10_1;

	public AudioClip gUpgrade;
	public AudioClip gSell;
	public AudioClip gFlag;
	public AudioClip gBuildSuccess;
	public AudioClip gClick;
	public AudioClip gClick2;
	public AudioClip gEnemyDeath1;
	public AudioClip gEnemyDeath2;
	public AudioClip gError;
	public AudioClip gLose;
	public AudioClip gWarning;
	public AudioClip gWarning2;
	public AudioClip gWin;
	public AudioClip gCoin;

	public List<AudioClip> effect;
	public List<AudioClip> enemy;

	/// <summary>
	/// Holds the last instance whose Awake ran; InitCanvas and DrapDropController call through it.
	/// </summary>
	public static AudioManager Instance { get; private set;}

	void Awake () 
	{ 
		Instance = this;
    }

	/// <summary>
	/// The state is 1-based, so state 1 plays enemy[0]; every enemy clip is played with limit 1.
	/// </summary>
	public void PlayEnemy (int state)
	{
		int limitSound = 1;
		StartCoroutine(PlaySound(enemy[state-1], limitSound));
	}
	
	/// <summary>
	/// States 1 to 4 play effect[0] to effect[3] with limit 3; any other state plays nothing.
	/// </summary>
	public void PlayEffect (int state)
	{
		int limitSound = 3;
        switch (state)
        {
            case 1:
                StartCoroutine(PlaySound(effect[0], limitSound));
                break;
            case 2:
                StartCoroutine(PlaySound(effect[1], limitSound));
                break;
            case 3:
                StartCoroutine(PlaySound(effect[2], limitSound));
                break;
            case 4:
                StartCoroutine(PlaySound(effect[3], limitSound));
                break;
        }
    }
    /// <summary>
    /// State 1 picks gEnemyDeath2 and every other value picks gEnemyDeath1, both with limit 3.
    /// </summary>
    public void PlayGEDeath(int state)
    {
        if (state == 1)
        {
            StartCoroutine(PlaySound(gEnemyDeath2, 3));
        }
        else
        {
            StartCoroutine(PlaySound(gEnemyDeath1, 3));
        }
    }
    public void PlayGCoin()
    {
        StartCoroutine(PlaySound(gCoin, 3));
    }
    public void PlayGUpgrade()
    {
        StartCoroutine(PlaySound(gUpgrade));
    }
    public void PlayGSell()
    {
        StartCoroutine(PlaySound(gSell));
    }
    public void PlayGFlag()
    {
        StartCoroutine(PlaySound(gFlag));
    }
    public void PlayGBuildSuccess()
    {
        StartCoroutine(PlaySound(gBuildSuccess));
    }
    public void PlayGError()
    {
        StartCoroutine(PlaySound(gError));
    }
    public void PlayGGameOver()
    {
        StartCoroutine(PlaySound(gLose));
    }
    public void PlayGClick()
    {
        StartCoroutine(PlaySound(gClick));
    }
    public void PlayGClick2()
    {
        StartCoroutine(PlaySound(gClick2));
    }
    public void PlayGWarning()
    {
        StartCoroutine(PlaySound(gWarning));
    }
    public void PlayGWarning2()
    {
        StartCoroutine(PlaySound(gWarning2));
    }
    public void PlayGVictory()
    {
        StartCoroutine(PlaySound(gWin));
    }
    /// <summary>
    /// States 1, 2 and 5 use limit 2 and the rest use limit 3. States 11 and 12 play t3_2 and
    /// t10_1, and states with no case, such as 4, 6 and 9, play nothing.
    /// </summary>
    public void PlayTowerInit (int state)
    {
        int limitSound = 3;
        switch (state)
        {
            case 1:
                limitSound = 2;
                StartCoroutine(PlaySound(t1, limitSound));
                break;
            case 2:
                limitSound = 2;
                StartCoroutine(PlaySound(t2, limitSound));
                break;
            case 3:
                StartCoroutine(PlaySound(t3, limitSound));
                break;
            case 5:
                limitSound = 2;
                StartCoroutine(PlaySound(t5, limitSound));
                break;
            case 7:                 
                StartCoroutine(PlaySound(t7, limitSound));
                break;
            case 8:               
                StartCoroutine(PlaySound(t8, limitSound));
                break;
            case 10:               
                StartCoroutine(PlaySound(t10, limitSound));
                break;
            case 11:
                StartCoroutine(PlaySound(t3_2, limitSound));
                break;
            case 12:
                StartCoroutine(PlaySound(t10_1, limitSound));
                break;
        }
	}

   


    /// <summary>
    /// This overload plays whenever sound is on and the pooler exists, without renaming the pooled
    /// object or checking ValriroUtil.isAudioExit.
    /// </summary>
    IEnumerator PlaySound(AudioClip clip)
	{
		if (PlayerPrefs.GetInt ("MusicSound") == 0 && ObjectPoolerManager.Instance.soundPooler != null)
        {
			GameObject sound	= ObjectPoolerManager.Instance.soundPooler.GetPooledObject();
			sound.SetActive (true);
			
			sound.GetComponent<AudioSource> ().PlayOneShot (clip);
			// WaitForSeconds runs on scaled time, so while Time.timeScale is 0 (pause or defeat in
			// InitCanvas) the pooled object stays active until time resumes.
			yield return new WaitForSeconds (clip.length);
			
			sound.SetActive (false);
		}		
	}
	IEnumerator PlaySound(AudioClip clip, int limit)
	{
		string	nameCurSount	= clip.name;
		if (PlayerPrefs.GetInt ("MusicSound") == 0 && ObjectPoolerManager.Instance.soundPooler != null && !ValriroUtil.isAudioExit (nameCurSount, limit))
        {
			GameObject sound	= ObjectPoolerManager.Instance.soundPooler.GetPooledObject();
			sound.SetActive (true);
			// The pooled object takes the clip's name, the same string passed to
			// ValriroUtil.isAudioExit with the limit.
			sound.name			= nameCurSount;
			
			sound.GetComponent<AudioSource> ().PlayOneShot (clip);
			yield return new WaitForSeconds (clip.length);
			
			sound.SetActive (false);
		}		
	}
}
