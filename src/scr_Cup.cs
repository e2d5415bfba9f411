/*
 * Counts balls resting inside a trigger volume and, one second after counting is armed, decides
 * whether the stage is passed. Trigger enter and exit keep i_ballCount, the shared score and the
 * label in step. Update waits on bl_check, then CheckBridge picks the outcome and may set
 * bl_rotate, which drives BridgeRotate every frame until the bridge reaches its target angle and
 * advances the stage or ends the level. Init must run first, since it sets the thresholds and the
 * base scale used by the LateUpdate bounce.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.NiceVibrations;

public class scr_Cup : MonoBehaviour {

    public Transform tr_bridge;
    public Text txt_ballCount;
    private bool bl_play;
    private float fl_time;
    /// <summary>
    /// Defaults only; Init replaces both from the bridge parent's scale, so the bounce enlarges x
    /// and y by 10% and keeps z.
    /// </summary>
    private Vector3 v3_up = new Vector3(1f, 1.1f, 1.1f);
    private Vector3 v3_down = new Vector3(1f, 1f, 1f);
    private bool bl_up = true;
    public ParticleSystem[] ps;
    public int i_ballMax;
    public int i_ballNeed;
    public int i_ballCount;
    public bool bl_check;
    float fl_delta;
    public bool bl_rotate;
    public ParticleSystem psHell;
    public bool bl_bonusLine;
    Text txt_gemsOut;
    Text txt_gems;
    [Space(16)]
    public Transform tr_L;
    public Transform tr_R;
    public Transform tr_parRays;
    public Transform stop;
    public bool red;
    bool bl_bridgeBounceAnim;

    public void Init(int max)
    {
        i_ballMax = max;
        // Half of the maximum, rounded down: max 7 gives 3.5, truncated to 3.
        i_ballNeed = (int)(i_ballMax / 2f);
        txt_ballCount.text = i_ballCount + "/" + i_ballNeed;
        if (bl_bonusLine)
        {
            var main = psHell.main;
            main.startColor = Color.HSVToRGB(150 / 180f, 1, 1);
            txt_ballCount.text = "FINISH";
        }
        v3_up.z = tr_bridge.parent.localScale.z;
        v3_up.y = tr_bridge.parent.localScale.y * 1.1f;
        v3_up.x = tr_bridge.parent.localScale.x * 1.1f;
        v3_down = tr_bridge.parent.localScale;
    }
    void Start()
    {
        // At stage 0, Pow(1.125, 0) is 1, so rand is 15 minus twice the player's x scale;
        // BridgeRotate recomputes it with the stage exponent.
        scr_Player.rand = 30 * Mathf.Pow(1.125f, 0f) / 2 - scr_Player.tr.localScale.x * 2f;
        // Relies on obj_gemsS having a second child with a Text, whose own first child also has a
        // Text.
        txt_gemsOut = scr_Game.obj_gemsS.transform.GetChild(1).GetChild(0).GetComponent<Text>();
        txt_gems = scr_Game.obj_gemsS.transform.GetChild(1).GetComponent<Text>();
    }

    void Update()
    {
        if (bl_check)
        {
            fl_delta += Time.deltaTime;
            // The delay lets balls settle; enter and exit keep counting until the check runs and
            // clears bl_check.
            if (fl_delta >= 1f)//verzögerung
            {
                CheckBridge();
                bl_check = false;
            }
        }
        if (bl_rotate)
        {
            BridgeRotate();
        }
    }

    /// <summary>
    /// The bonus line always rotates the bridge; otherwise it passes only when the count reaches
    /// i_ballNeed and is perfect at i_ballMax, and a shortfall sets bl_waitEnd without rotating.
    /// </summary>
    void CheckBridge()
    {
        if (bl_bonusLine)
        {
            foreach (ParticleSystem p in ps)
            {
                p.Play();
                // Inside the loop, so the sound plays once per particle system.
                scr_Sounds.aud.PlayOneShot(scr_Sounds.ac_nextStage);
            }
            if (i_ballCount >= i_ballMax)
            {
                scr_Sounds.aud.PlayOneShot(scr_Sounds.ac_perfect);
                scr_Game.ChangePerfectText(true);
            }
            else
            {
                scr_Game.ChangePerfectText(false);
            }
            scr_Player.perfect = false;
            bl_rotate = true;
            psHell.Play();
        }
        else if (i_ballCount >= i_ballNeed)
        {
            scr_Sounds.aud.PlayOneShot(scr_Sounds.ac_nextStage);

            // Fires when the next level is a multiple of five (i_level 4, 9, …), the current stage
            // is the second-to-last, and the level is not 0.
            if (((scr_Perm.i_level + 1) % 5 == 0) && scr_Game.stageNow == scr_Perm.i_stages - 2 && scr_Perm.i_level != 0)
            {
                scr_Game.obj_bonusTextS.SetActive(true);
            }

            if (i_ballCount >= i_ballMax)
            {
                foreach (ParticleSystem p in ps)
                {
                    p.Play();
                }
                scr_Sounds.aud.PlayOneShot(scr_Sounds.ac_perfect);
                scr_Player.perfect = true;
                scr_Game.ChangePerfectText(true);

                // A perfect stage swaps in the star material; a plain pass restores the normal
                // one.
                scr_Player.mr.material = scr_Material.mat_starplayer;
                scr_Material.bl_staranim = true;
            }
            else
            {
                scr_Player.perfect = false;
                scr_Game.ChangePerfectText(false);

                scr_Player.mr.material = scr_Player.mat_normal;
                scr_Material.bl_staranim = false;
            }
            bl_rotate = true;
            psHell.Play();
        }
        else
        {
            scr_Game.bl_waitEnd = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Balls count only while bl_check is armed, so entries before arming or after the check
        // are ignored.
        if (other.tag == "Ball" && bl_check == true)
        {
            i_ballCount++;
            if (bl_bonusLine)
            {
                scr_Perm.i_gems++;
                txt_gemsOut.text = scr_Perm.i_gems.ToString();
                txt_gems.text = scr_Perm.i_gems.ToString();
            }

            scr_Game.i_score++;
            // Vibrates only for the first ball counted.
            if (scr_Perm.bl_vibrate && i_ballCount == 1 && scr_Perm.bl_setVibrate)
            {
                MMVibrationManager.Haptic(HapticTypes.MediumImpact);
            }
            other.gameObject.layer = 9;
            scr_Game.scoreBounceAnim = true;
            txt_ballCount.text = i_ballCount + "/" + i_ballNeed;
            // The colour changes exactly when the threshold is reached; red then marks that it was
            // reached, so a later drop below restores the other colours.
            if (i_ballCount == i_ballNeed)
            {
                txt_ballCount.color = Color.HSVToRGB(55 / 180f, 0.75f, 1);
                txt_ballCount.GetComponent<Outline>().effectColor = Color.HSVToRGB(80 / 180f, 1, 0.5f);
                red = true;
            }
            else if (i_ballCount < i_ballNeed && red == true)
            {
                txt_ballCount.color = Color.HSVToRGB(0, 0.75f, 1);
                txt_ballCount.GetComponent<Outline>().effectColor = Color.HSVToRGB(0, 1, 0.5f);
            }
            if (bl_bonusLine)
            {
                txt_ballCount.text = "FINISH";
            }
            // Every counted entry restarts the bounce from its growing phase.
            bl_bridgeBounceAnim = true;
            bl_up = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Ball" && bl_check == true)
        {
            other.gameObject.layer = 11;
            // Exit reverses the count and score, but gems added on the bonus line stay.
            i_ballCount--;
            scr_Game.i_score--;
            txt_ballCount.text = i_ballCount + "/" + i_ballNeed;
            if (bl_bonusLine)
            {
                txt_ballCount.text = "FINISH";
            }
        }
    }

    void LateUpdate()
    {
        if (bl_bridgeBounceAnim)
        {
            if (bl_up)
            {
                tr_bridge.parent.localScale = Vector3.MoveTowards(tr_bridge.parent.localScale, v3_up, Time.deltaTime * 2f);
                // Exact comparison works because MoveTowards returns the target itself once within
                // one step.
                if (tr_bridge.parent.localScale.x == v3_up.x)
                {
                    bl_up = false;
                }
            }
            else
            {
                tr_bridge.parent.localScale = Vector3.MoveTowards(tr_bridge.parent.localScale, v3_down, Time.deltaTime * 3f);
                if (tr_bridge.parent.localScale.x == v3_down.x)
                {
                    bl_up = true;
                    bl_bridgeBounceAnim = false;
                }
            }
        }
    }

    void BridgeRotate()
    {
        // Turns at 180 degrees per second; the Quaternion equality below is approximate, so it
        // completes when close enough.
        tr_bridge.localRotation = Quaternion.RotateTowards(tr_bridge.localRotation,
        Quaternion.Euler(0f, -90, 90f), 180 * Time.deltaTime);

        if (tr_bridge.localRotation == Quaternion.Euler(0f, -90, 90f))
        {
            scr_Game.stageNow++;
            scr_LevelBar.ChangeStageColor();
            bl_rotate = false;
            scr_Player.box.enabled = true;
            // Each stage grows the player; at stage 2, rand is 30 × 1.265625 / 2 ≈ 18.98 minus
            // twice the x scale.
            if (scr_Game.stageNow < scr_Perm.i_stages)
            {
                scr_Player.fl_scale += 0.25f;
                scr_Player.fl_camScale += 0.1f;
                scr_Player.playerSpeed += 5f;
                scr_Player.rand = 30 * Mathf.Pow(1.125f, scr_Game.stageNow) / 2 - scr_Player.tr.localScale.x * 2f;
                scr_Player.bl_sizeUp = true;
                scr_Game.obj_sizeTextS.SetActive(true);
                scr_Sounds.aud.PlayOneShot(scr_Sounds.ac_sizeUp);
            }
            else
            {
                // Past the final stage the level is won and i_level advances.
                scr_Game.won = true;
                scr_Player.done = true;
                scr_Player.bl_move = true;
                scr_Player.trailS.emitting = true;
                scr_Player.playerSpeed = 140;
                scr_Game.bl_waitEnd = true;
                scr_Perm.i_level++;
            }
        }
    }
}
