/*
 * Sets the CanvasScaler to match width (0) when the screen is as narrow as or narrower than
 * desiredWidth/desiredHeight, otherwise height (1), once at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScale : MonoBehaviour
{
    public float desiredWidth;
    public float desiredHeight;

    void Start()
    {
        float desiredRatio = desiredWidth / desiredHeight;
        float curRatio = (float)Screen.width / (float)Screen.height;

        if (curRatio <= desiredRatio)
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
        }
        else
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
        }
    }
}
