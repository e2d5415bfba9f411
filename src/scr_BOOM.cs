/*
 * Slides an object back and forth along local X and blows it up when a Player-tagged collider
 * enters its trigger. Start sets two endpoints half of moveDist either side of the start position,
 * and Update eases toward one and then the other. Explode pushes nearby rigidbodies, stops the
 * motion, disables the BoxCollider and hides the meshes.
 */
using UnityEngine;

public class scr_BOOM : MonoBehaviour
{
    public float radius = 30;
    public float speed = 2.5f;
    public float moveDist = 5f;
    public float stärke = 1f;
    private bool move = true;
    private Transform tr;
    private Vector3 v3_right;
    private Vector3 v3_left;
    private bool bl_hin;
    public ParticleSystem ps;
    public GameObject obj_fire;

    void Start()
    {
        tr = transform;

        v3_right = tr.localPosition;
        v3_left = v3_right;

        v3_left.x -= moveDist / 2;
        v3_right.x += moveDist / 2;

        bl_hin = Random.Range(0, 2) == 1;

        // The random direction and the random speed between 2 and 3 replace the inspector value,
        // so objects placed together move out of step.
        speed = Random.Range(2f, 3f);
    }

    void Update()
    {
        if (move)
        {
            if (bl_hin)
            {
                // Lerp covers speed*deltaTime of the remaining gap each frame (2.5*0.02 = 5%), so
                // it never lands exactly on the target, and the 0.25 margin lets the direction
                // flip.
                tr.localPosition = Vector3.Lerp(tr.localPosition, v3_right, speed * Time.deltaTime);

                if (tr.localPosition.x >= v3_right.x - 0.25f)
                {
                    bl_hin = false;
                }
            }
            else
            {
                tr.localPosition = Vector3.Lerp(tr.localPosition, v3_left, speed * Time.deltaTime);

                if (tr.localPosition.x <= v3_left.x + 0.25f)
                {
                    bl_hin = true;
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Explode();
        }
    }

    void Explode()
    {
        ps.Play();
        Collider[] colliders = Physics.OverlapSphere(tr.position, radius);

        obj_fire.SetActive(false);
        foreach (Collider nearbyObject in colliders)
        {
            // Layer 0 is Unity's Default layer, and objects on it are not pushed.
            if (nearbyObject.gameObject.layer != 0)
            {
                Rigidbody r = nearbyObject.GetComponent<Rigidbody>();
                if (r != null)
                {
                    // The default stärke of 1 gives a force of 0.001.
                    r.AddExplosionForce(stärke / 1000, tr.position, radius);
                }
            }
        }
        move = false;
        GetComponent<BoxCollider>().enabled = false;
        foreach (MeshRenderer m in GetComponentsInChildren<MeshRenderer>())
        {
            m.enabled = false;
        }
        GetComponent<MeshRenderer>().enabled = false;
    }
}
