/*
 * Drives the player: horizontal dragging steers it, forward speed builds up during FixedUpdate,
 * and the camera follows at a fixed offset. Restart resets the shared statics and then applies
 * difficulty to the speed. A tap that is not on selected UI starts the game through scr_Game. A
 * Stop trigger halts movement, disables the colliders involved and marks the current cup as
 * checked. SizeUp then grows the player and pulls the camera back, and when both reach their
 * targets it resumes movement. While the player is stopped, balls inside its trigger get a fixed
 * launch velocity.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MoreMountains.NiceVibrations;
using UnityEngine.EventSystems;

public class scr_Player : MonoBehaviour
{
    float sens = 8;
    public static Transform tr; Rigidbody rb; Transform tr_camera;
    public BoxCollider box_; public static BoxCollider box;
    Vector3 v3_cameraDistance; Vector3 v3_cameraDistanceTo; Vector3 v3_camEndLook = new Vector3(-7.5f, 0, 0); Vector3 v3_cameraX;
    Vector3 v3_velocity; Vector3 v3_ballVelocity = new Vector3(0, 5, 62);
    Vector3 v3_move;
    Vector3 v3_now;

    bool bl_start;

    public static bool bl_move = false;
    float startInput;
    public static float playerSpeed = 50, rand;
    public static float fl_scale = 1.8f,fl_camScale = 1;
    public static bool done, perfect;
    public Transform tr_targetStaubsauger; public static Transform tr_targetStaubsaugerS; Vector3 v3_Staubsauger;
    public TrailRenderer trail; public static TrailRenderer trailS;

    public Color c_trail2;

    public scr_Game scr_game;

    float speedNow;

    public static bool bl_sizeUp;
    public Transform staub_par;Vector3 v3_scaleTo;
    public static MeshRenderer mr;
    public Material mat_perfect; public static Material mat_perfectS;
    public static Material mat_normal;

    private void Awake()
    {
        tr_targetStaubsaugerS = tr_targetStaubsauger;
        tr = transform;
    }

    void Start()
    {
        Restart();
        mat_perfectS = mat_perfect;

        mr = tr.GetChild(2).GetComponent<MeshRenderer>();
        // Reading material through the renderer gives this renderer its own material instance, and
        // mat_normal keeps that instance.
        mat_normal = mr.material;

        rb = GetComponent<Rigidbody>();

        tr_camera = Camera.main.transform;
        v3_cameraDistance = tr.position - tr_camera.position;
        v3_cameraDistanceTo = v3_cameraDistance;

        Gradient g_trail = new Gradient();
        // The trail uses one colour throughout and fades from alpha 0.15 to fully transparent.
        g_trail.SetKeys(new GradientColorKey[] {new GradientColorKey(c_trail2,0), new GradientColorKey(c_trail2, 1) }, new GradientAlphaKey[] { new GradientAlphaKey(0.15f, 0), new GradientAlphaKey(0f, 1)});
        trail.colorGradient = g_trail;
        trailS = trail;
    }

    /// <summary>
    /// Static fields keep their values across scene loads, so every run resets them here.
    /// playerSpeed must return to 50 before GetDifficulty adds to it.
    /// </summary>
    void Restart()
    {
        done = false;
        bl_move = false;
        box = box_;fl_scale = 1.8f;fl_camScale = 1;
        bl_sizeUp = false;
        playerSpeed = 50;

        scr_Perm.GetDifficulty();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Stores the pointer offset so that on the press frame the target equals the player's
            // current x, so the player does not jump. Dividing by 720 scales for screen width:
            // sens 8 on a 1440-pixel screen gives 16 pixels per unit.
            startInput = Input.mousePosition.x - rb.position.x * sens * (Screen.width / 720f);

            if (!EventSystem.current.currentSelectedGameObject&&!scr_Game.bl_start)
            {
                scr_game.GameStart();
            }
        }

        if (Input.GetMouseButton(0))
        {
            v3_move.x = (Input.mousePosition.x - startInput) / sens / (Screen.width / 720f);

            // Clamps the steering target to plus or minus rand.
            if (v3_move.x > rand)
            {
                v3_move.x = rand;
            }
            else if (v3_move.x < rand * -1)
            {
                v3_move.x = rand * -1;
            }
        }

        if (bl_sizeUp)
        {
            SizeUp();
        }
    }

    private void FixedUpdate()
    {
        if (scr_Game.bl_start)
        {
            // The x velocity is proportional to the distance from the target. Because this runs in
            // FixedUpdate, Time.deltaTime returns the fixed step.
            v3_velocity = (v3_move - rb.position) * 1000 * Time.deltaTime;

            if (bl_move)
            {
                if (speedNow < playerSpeed)
                {
                    // Speed ramps up by 1/50 of its target on each fixed step, so a speed of 60
                    // rises by 1.2 per step and needs about 50 steps. speedNow is reset only by a
                    // Stop trigger.
                    speedNow += playerSpeed / 50;
                }
            }

            v3_velocity.z = bl_move ? speedNow : 0;

            rb.velocity = v3_velocity;
            v3_now.x = rb.position.x; v3_now.z = rb.position.z; v3_now.y = 0;
            // Forcing y to 0 keeps the player on the ground plane whatever the physics did.
            rb.position = v3_now;

            v3_Staubsauger = v3_now;
            // The target object stays 4.5 units ahead of the player on the ground.
            v3_Staubsauger.z += 4.5f;
            v3_Staubsauger.y = 0;
            tr_targetStaubsauger.position = v3_Staubsauger;
        }

        if (!done)
        {
            v3_cameraX = tr.position - v3_cameraDistance;
            tr_camera.position = v3_cameraX;
        }
        else
        {
            // After the run is done, the camera stops following and turns toward the end view at
            // 12 degrees per second.
            tr_camera.localRotation = Quaternion.RotateTowards(tr_camera.localRotation, Quaternion.Euler(v3_camEndLook), 12*Time.deltaTime);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Stop")
        {
            speedNow = 0;trail.emitting = false;
            other.GetComponent<BoxCollider>().enabled = false;
            // Both the Stop collider and the player box are disabled, so the same stop cannot fire
            // again.
            box.enabled = false;
            bl_move = false;
            // The cup of the current stage is marked as checked.
            scr_Game.scr_cup[scr_Game.stageNow].bl_check = true;

            tr_targetStaubsauger.gameObject.SetActive(false);
        }
        else if(other.tag == "Ball")
        {
            // Haptics need both the platform flag and the player's setting.
            if (scr_Perm.bl_vibrate && scr_Perm.bl_setVibrate)
            {
                MMVibrationManager.Haptic(HapticTypes.LightImpact, false);
            }
            other.gameObject.layer = 0;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (!bl_move)
        {
            if (other.tag == "Ball")
            {
                // Balls get a launch velocity only while the player is halted, and they get it on
                // every physics step they stay inside.
                other.GetComponent<Rigidbody>().velocity = v3_ballVelocity;
            }
        }
    }

    void SizeUp()
    {
        v3_scaleTo = Vector3.one * fl_scale;
        // The y scale is two thirds of the others, so an fl_scale of 1.8 targets (1.8, 1.2, 1.8).
        // The scale moves at 2 units per second.
        v3_scaleTo.y = 0.6666f * fl_scale;
        tr.localScale = Vector3.MoveTowards(tr.localScale, v3_scaleTo, Time.deltaTime * 2);

        v3_cameraDistance = Vector3.MoveTowards(v3_cameraDistance, v3_cameraDistanceTo*fl_camScale, 12 * Time.deltaTime);

        // MoveTowards lands exactly on its target, so this exact equality does become true once
        // both the scale and the camera offset have arrived.
        if (tr.localScale == v3_scaleTo && v3_cameraDistance == v3_cameraDistanceTo*fl_camScale)
        {
            bl_sizeUp = false;
            bl_move = true;
            trail.emitting = true;
            // The target object takes the new player scale, and staub_par grows by 0.2 on every
            // completed size-up.
            tr_targetStaubsauger.localScale = tr.localScale;staub_par.localScale += Vector3.one*0.2f;

            if (perfect)
            {
                // The target object was hidden at the Stop trigger, and it reappears here only
                // when perfect is set.
                tr_targetStaubsaugerS.gameObject.SetActive(true);
            }
        }
    }
}
