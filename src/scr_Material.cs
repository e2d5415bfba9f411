/*
 * Cycles the shared star material through hues. On every third LateUpdate, the hue advances at 500
 * degrees per second of that frame's delta time. While bl_staranim is set, the hue wraps at 360
 * and is applied at saturation 0.75 and full value.
 */
using UnityEngine;

public class scr_Material : MonoBehaviour
{
    public Material mat_starPlayer; public static Material mat_starplayer;

    public static bool bl_staranim;

    float fl_hue; Color c_star;int i_frame;

    void Start()
    {
        mat_starplayer = mat_starPlayer;
        bl_staranim = false;
    }

    private void LateUpdate()
    {
        if (i_frame == 3)
        {
            fl_hue += Time.deltaTime*500;

            if (bl_staranim)
            {
                if (fl_hue>=360)
                {
                    fl_hue = 0;
                }

                c_star = Color.HSVToRGB(fl_hue / 360, 0.75f, 1);
                mat_starplayer.color = c_star;
            }

            i_frame = 0;
        }
        i_frame++;
    }
}
