/*
 * On tall screens (aspect floored to one decimal is at most 0.5), the local position is scaled by
 * 720/width*height/1280, which is about 1.22 at 1080x2340.
 */
using UnityEngine;

public class scr_Camera : MonoBehaviour
{
    void Start()
    {
        float fl_aspect = (Mathf.Floor(Camera.main.aspect * 10) / 10);
        if (fl_aspect <= (Mathf.Floor(5.625f) / 10))
        {
            float f = 720f / Screen.width * Screen.height / 1280;
            transform.localPosition *= f;
        }
    }
}
