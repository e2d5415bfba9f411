/*
 * Awake caches the AudioSource and copies the clips set on the object into statics, so other
 * scripts can play sounds without a reference.
 */
using UnityEngine;

public class scr_Sounds : MonoBehaviour
{
    public static AudioSource aud;
    public AudioClip _ac_nextStage, _ac_perfect, _ac_sizeUp, _ac_win, _ac_coin;
    public static AudioClip ac_nextStage, ac_perfect, ac_sizeUp, ac_win, ac_coin;

    void Awake()
    {
        aud = GetComponent<AudioSource>();
        ac_nextStage = _ac_nextStage;
        ac_perfect = _ac_perfect;
        ac_sizeUp = _ac_sizeUp;
        ac_win = _ac_win;
        ac_coin = _ac_coin;
    }
}
