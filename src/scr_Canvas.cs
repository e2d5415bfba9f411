/*
 * Sets the CanvasScaler to match width when the aspect, floored to one decimal, is at most 0.5
 * (9:16 gives 0.5625, which floors to 0.5), and to match height otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class scr_Canvas : MonoBehaviour
{
    void Start()
    {
        CanvasScaler c = gameObject.GetComponent<CanvasScaler>();
        float fl_aspect = (Mathf.Floor(Camera.main.aspect * 10) / 10);
        if (fl_aspect <= (Mathf.Floor(5.625f) / 10))
        {
            c.matchWidthOrHeight = 0;
        }
        else
        {
            c.matchWidthOrHeight = 1;
        }
    }
}
