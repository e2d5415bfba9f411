/*
 * Pops an image up once, the first time a Player-tagged collider touches the trigger. The image
 * grows from zero to its original scale, holds for 0.75 seconds, then shrinks to zero and is
 * hidden. Update runs these phases through bl_up, bl_stay and bl_down, and the first flag stops
 * the trigger from restarting the sequence.
 */
using UnityEngine;

public class scr_ExclamationMark : MonoBehaviour
{
    public Transform tr_image;
    Vector3 v3_image;
    float delta;
    bool bl_stay;
    bool bl_down;
    bool bl_up;
    bool first;
    public void Start()
    {
        // The scale set in the scene is saved as the grow target before the image is hidden.
        v3_image = tr_image.localScale;
        tr_image.gameObject.SetActive(false);
    }

    void Update()
    {
        if (bl_up)
        {
            tr_image.localScale = Vector3.MoveTowards(tr_image.localScale, v3_image, Time.deltaTime * 2f);
            // An exact comparison works here because MoveTowards returns the target itself once it
            // is within one step.
            if (tr_image.localScale == v3_image)
            {
                bl_stay = true;
                bl_up = false;
            }
        }
        if (bl_stay)
        {
            delta += Time.deltaTime;
            if (delta >= 0.75f)
            {
                bl_down = true;
                bl_stay = false;
                delta = 0f;
            }
        }
        if (bl_down)
        {
            tr_image.localScale = Vector3.MoveTowards(tr_image.localScale, Vector3.zero, Time.deltaTime * 6f);
            if (tr_image.localScale == Vector3.zero)
            {
                bl_down = false;
                tr_image.gameObject.SetActive(false);
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && first == false)
        {
            tr_image.localScale = Vector3.zero;
            tr_image.gameObject.SetActive(true);
            bl_up = true;
            first = true;
        }
    }
    /// <summary>
    /// This repeats OnTriggerEnter, and because of first, only whichever of the two runs first has
    /// an effect.
    /// </summary>
    public void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player" && first == false)
        {
            tr_image.localScale = Vector3.zero;
            tr_image.gameObject.SetActive(true);
            bl_up = true;
            first = true;
        }
    }
}
