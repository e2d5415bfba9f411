/*
 * Destroys any object that enters its trigger unless tagged "Player", playing the particle effect
 * where it entered; Start sets the child's scale to one and recentres it.
 */
using UnityEngine;

public class scr_Enemy : MonoBehaviour
{
    public ParticleSystem ps;
    public Transform tr_can;

    void Start()
    {
        tr_can.SetParent(null);
        tr_can.localScale = Vector3.one;
        tr_can.SetParent(transform);
        tr_can.localPosition = Vector3.zero;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player")
        {
            ps.Play();
            ps.transform.position = other.transform.position;
            other.transform.position = Vector3.zero;
            Destroy(other.gameObject);
        }
    }
}
