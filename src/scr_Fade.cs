/*
 * Fades an Image from opaque to clear when a scene starts, and from clear to opaque before loading
 * the scene index given to SetScene. The static bl_aktiv and i_scene survive the scene load, so
 * the next scene's instance starts active and, with bl_forward false, fades in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class Scr_Fade : MonoBehaviour
{
    private static bool bl_aktiv = true;

    private Image img;
    private Color col;
    bool bl_forward;
    private static int i_scene;

    // Use this for initialization
    void Start()
    {
        img = GetComponent<Image>();
        col = img.color;
        col.a = 1;
    }
    public static void SetScene(int scene)
    {
        i_scene = scene;
        bl_aktiv = true;
    }
    // Update is called once per frame
    void Update()
    {
        if (bl_aktiv == true)
        {
            if (bl_forward == true)
            {
                // At 5 per second, each fade takes about 0.2 seconds.
                col.a += 5 * Time.deltaTime;
                if (col.a >= 1f)
                {
                    bl_forward = false;
                    SceneManager.LoadScene(i_scene);
                }
            }
            else
            {
                col.a -= 5 * Time.deltaTime;
                if (col.a <= 0f)
                {
                    bl_aktiv = false;
                    bl_forward = true;
                    col.a = 0f;
                    // Turning off raycastTarget once the image is clear lets clicks reach the UI
                    // behind it.
                    img.raycastTarget = false;
                }
            }
            img.color = col;
        }
    }
}
