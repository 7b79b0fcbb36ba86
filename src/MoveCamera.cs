/*
 * Pans and zooms a top-down camera by mouse drag, scroll wheel or two-finger pinch, keeping the
 * view inside square bounds on x and z. Two marker transforms stand at the estimated top and
 * bottom corners of the view, offset from the camera by its height times rateX and rateY. The
 * limits are checked against these markers, so they are re-placed whenever the height changes.
 * Height is stored in PlayerPrefs under "CameraPos" and restored on the next load, and
 * Global.isPressed is raised during a drag.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveCamera : MonoBehaviour
{
    #region Attribits

    /// <summary>
    /// Pointer position at the previous drag step; each frame's pan is measured from it.
    /// </summary>
    private Vector3 curMouse;

    public Transform mTopPosPre;
    public Transform mBottomPosPre;

    /// <summary>
    /// Ratios of view half-extent to camera height on z and x, used to place the corner markers.
    /// </summary>
    private float rateY;
    private float rateX;
    private float mLimitMax;//62f
    /// <summary>
    /// Lower bound for the bottom marker on x and z, while mLimitMax bounds the top marker.
    /// </summary>
    private float mLimitMin;
    /// <summary>
    /// Screen DPI over 300, so drag and pinch respond similarly across pixel densities.
    /// </summary>
    private float rateScreen;
    /// <summary>
    /// Set while two fingers are zooming, and blocks panning until a release clears it.
    /// </summary>
    private bool isZoom;
    private Vector3 velocity;
    #endregion

    #region Init


    /// <summary>
    /// Restores the saved height only if it is above 10, capped at 37 on maps 1 to 9, the same cap
    /// zoomCamera applies there.
    /// </summary>
    void Awake()
    {

        if (PlayerPrefs.GetFloat("CameraPos") >10)
        {
            Vector3 pos = transform.position;
            pos.y = PlayerPrefs.GetFloat("CameraPos");
            if (Global.sMap <= 9 && pos.y > 37)
            {
                pos.y = 37;
            }
            transform.position = pos;
        }
        // e.g. a 450-dpi screen gives 1.5.
        rateScreen = Screen.dpi / 300f;
    }

    void Start()
    {
        isZoom = false;
        mLimitMin = 1;
        mLimitMax = 62;
        // Maps from 10 on allow a larger area, 95 instead of 62.
        if (Global.sMap >= 10)
        {
            mLimitMax = 95;
        }
        rateY = 0.4625f;
        // Widens the x ratio by aspect; at 1920x1080 it is about 0.822.
        rateX = (rateY * Screen.width) / Screen.height;
        // At height 40 and 16:9, the top marker sits 18.5 ahead on z and about 32.9 on x; the
        // bottom marker sits the same amount behind.
        Vector3 pos = mTopPosPre.position;
        pos.x = transform.position.x + transform.position.y * rateX;
        pos.z = transform.position.z + transform.position.y * rateY;
        mTopPosPre.position = pos;
        pos = mBottomPosPre.position;
        pos.x = transform.position.x - transform.position.y * rateX;
        pos.z = transform.position.z - transform.position.y * rateY;
        mBottomPosPre.position = pos;


    }
    #endregion

    #region Update-Private Method

    /// <summary>
    /// Drag panning: the pointer movement since the last step is scaled by camera height so panning
    /// speed follows zoom, e.g. 10 pixels at height 40 with rateScreen 1 give 2. Each axis is then
    /// clamped to touchR, and small jitters are zeroed.
    /// </summary>
    void moveCamera()
    {
        if (Input.GetMouseButtonDown(0) && !isZoom)
        {
            curMouse = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0) && !isZoom)
        {

            Vector2 stM = curMouse;
            Vector2 endM = Input.mousePosition;
            Vector2 direct = endM - stM;

            float touchSen = 0.1f * rateScreen;
            float touchR = 2 * rateScreen;

            direct = 0.005f * direct * transform.position.y * rateScreen;

            if (!direct.Equals(new Vector2()))
            {


                if (direct.x > touchR)
                {
                    direct.x = touchR;
                }
                else if (direct.x < -touchR)
                {
                    direct.x = -touchR;
                }
                if (direct.y > touchR)
                {
                    direct.y = touchR;
                }
                else if (direct.y < -touchR)
                {
                    direct.y = -touchR;
                }

                Global.isPressed = true;

                // Dead zones: y under 0.1 times rateScreen and x under 0.15 times rateScreen count
                // as no movement.
                if (direct.y < touchSen && direct.y > -touchSen)
                {
                    direct.y = 0;
                }
                if (direct.x < touchSen * 1.5f && direct.x > -touchSen * 1.5f)
                {
                    direct.x = 0;
                }

                float x = transform.position.x + direct.x;
                float z = transform.position.z + direct.y;
                transform.position = new Vector3(x, transform.position.y, z);
                // After applying the move, it is undone on any axis that did not move, or whose
                // marker on the moving side is already past its limit.
                if (direct.y > touchSen && mTopPosPre.position.z < mLimitMax
                    || direct.y < -touchSen && mBottomPosPre.position.z > mLimitMin)
                {
                }
                else
                {
                    z = transform.position.z - direct.y;
                    transform.position = new Vector3(x, transform.position.y, z);
                }
                if (direct.x > touchSen * 1.5f && mTopPosPre.position.x < mLimitMax
                    || direct.x < -touchSen * 1.5f && mBottomPosPre.position.x > mLimitMin)
                {
                }
                else
                {
                    x = transform.position.x - direct.x;
                    transform.position = new Vector3(x, transform.position.y, z);
                }
                curMouse = Input.mousePosition;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // isZoom is cleared only on a release that still reports a touch.
            if (Input.touchCount >= 1)
            {
                isZoom = false;
            }
            Global.isPressed = false;
        }
    }

    /// <summary>
    /// value is the height change: negative lowers the camera and only acts above 25, positive
    /// raises it and only acts below 52, and maps 1 to 9 stop rising above 37.
    /// </summary>
    void zoomCamera()
    {
        float value = Input.GetAxis("Mouse ScrollWheel") * 10;
        if (Input.touchCount >= 2)
        {
            Touch tZero = Input.GetTouch(0);
            Touch tOne = Input.GetTouch(1);

            Vector3 tZeroPre = tZero.position - tZero.deltaPosition;
            Vector3 tOnePre = tOne.position - tOne.deltaPosition;

            float oldT = (tZeroPre - tOnePre).magnitude;
            float newT = (tZero.position - tOne.position).magnitude;
            // Spreading the fingers gives a negative value and lowers the camera; the value is
            // clamped to ±2 per frame, e.g. fingers parting 20 pixels in a 0.02 s frame give -40,
            // clamped to -2.
            value = 100 * Time.deltaTime * (oldT - newT) / rateScreen;
            if (value > 2f)
            {
                value = 2f;
            }
            else if (value < -2f)
            {
                value = -2f;
            }

        }
        if (value < 0)
        {
            if (transform.position.y > 25)
            {
                if (Input.touchCount >= 2)
                {
                    isZoom = true;
                }

                Vector3 pos = transform.position;
                pos.y += value;
                transform.position = pos;
                // Height is saved on every step so Awake can restore it.
                PlayerPrefs.SetFloat("CameraPos", pos.y);
                //Limit 
                pos.y = 0;


                pos.x = transform.position.x;

                pos.x = transform.position.x + transform.position.y * rateX;
                pos.z = transform.position.z + transform.position.y * rateY;
                mTopPosPre.position = pos;
                pos.x = transform.position.x;
                pos.x = transform.position.x - transform.position.y * rateX;
                pos.z = transform.position.z - transform.position.y * rateY;
                mBottomPosPre.position = pos;
            }

        }
        else if (value > 0)
        {
            if (transform.position.y < 52)
            {
                if (Input.touchCount >= 2)
                {
                    isZoom = true;
                }
                if (Global.sMap <= 9)
                {
                    if (transform.position.y > 37)
                    {
                        return;
                    }
                }
                Vector3 pos = transform.position;
                pos.y += value;
                transform.position = pos;
                PlayerPrefs.SetFloat("CameraPos", pos.y);
                //Limit 
                pos.y = 0;
                pos.x = transform.position.x;
                pos.x = transform.position.x + transform.position.y * rateX;
                pos.z = transform.position.z + transform.position.y * rateY;
                mTopPosPre.position = pos;
                pos.x = transform.position.x;
                pos.x = transform.position.x - transform.position.y * rateX;
                pos.z = transform.position.z - transform.position.y * rateY;
                mBottomPosPre.position = pos;
                // Raising the camera widens the view, so the camera is shifted back by however far
                // a marker passed its limit on each axis.
                pos = transform.position;
                if (mTopPosPre.position.x > mLimitMax)
                {
                    pos.x = transform.position.x + (mLimitMax - mTopPosPre.position.x);
                }
                else if (mBottomPosPre.position.x < mLimitMin)
                {

                    pos.x = transform.position.x + (mLimitMin - mBottomPosPre.position.x);
                }
                if (mTopPosPre.position.z > mLimitMax)
                {
                    pos.z = transform.position.z + (mLimitMax - mTopPosPre.position.z);

                }
                else if (mBottomPosPre.position.z < mLimitMin)
                {
                    pos.z = transform.position.z + (mLimitMin - mBottomPosPre.position.z);
                }
                transform.position = pos;

            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Panning is skipped with two or more touches so a pinch does not also drag.
        if (Input.touchCount <= 1)
        {
            moveCamera();
        }
        zoomCamera();
    }
    #endregion
}
