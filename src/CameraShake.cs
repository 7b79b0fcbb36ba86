using UnityEngine;

/// <summary>
/// Jolts the camera for a few frames and puts it back; frames count even while the game is paused.
/// </summary>
public class CameraShake : MonoBehaviour
{
    private int mFrames;
    private Vector3 mOffset;

    public void shake()
    {
        mFrames = 10;
    }

    private void Update()
    {
        transform.position = transform.position - mOffset;
        mOffset = Vector3.zero;
        if (mFrames > 0)
        {
            mFrames--;
            mOffset = new Vector3(Random.Range(-0.3f, 0.3f), 0, Random.Range(-0.3f, 0.3f));
            transform.position = transform.position + mOffset;
        }
    }
}
