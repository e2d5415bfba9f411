/*
 * Builds a row of stage markers under this UI object, one for each of scr_Perm.i_stages, centred
 * on x = 0 and spaced 40 units apart. It then places end caps on both sides of the row and labels
 * them with the current and next level numbers. LevelUI must run before ChangeStageColor, because
 * that method reads the static copy of the marker array.
 */
using UnityEngine;
using UnityEngine.UI;

public class scr_LevelBar : MonoBehaviour
{
    public Image img_first,img_last;

    public GameObject pref_levelImg;

    /// <summary>
    /// img_levelS mirrors img_level so that the static ChangeStageColor can reach the markers of
    /// the bar that is in the scene.
    /// </summary>
    Image[] img_level;public static Image[] img_levelS;

    void LevelUI()
    {
        img_level = new Image[scr_Perm.i_stages];

            float f_spacing = 40f;

            Vector3 v3 = new Vector3();

            if (scr_Perm.i_stages % 2== 0)
            {
                int i_center = scr_Perm.i_stages / 2;
                // An even count has no middle marker, so the row starts half a spacing off centre:
                // 4 stages gives i_center 2, a start of -60, and x values of -60, -20, 20 and 60.
                float f_position = -f_spacing * i_center + f_spacing / 2;

                for (int a = 0; a < scr_Perm.i_stages; a++)
                {
                    Transform clone;
                    clone = Instantiate(pref_levelImg).transform;
                    img_level[a] = clone.GetComponent<Image>();
                    clone.SetParent(transform, false);
                    v3 = new Vector3(f_position + f_spacing * a, 0, 0);
                    clone.localPosition = v3;
                }
            }
            else
            {
                int i_center = scr_Perm.i_stages / 2;
                // An odd count puts the middle marker at 0: 3 stages gives a start of -40 and x
                // values of -40, 0 and 40.
                float f_position = -f_spacing * i_center;

                for (int a = 0; a < scr_Perm.i_stages; a++)
                {
                    Transform clone;
                    clone = Instantiate(pref_levelImg).transform;
                    img_level[a] = clone.GetComponent<Image>();
                    clone.SetParent(transform, false);
                    v3 = new Vector3(f_position + f_spacing * a, 0, 0);
                    clone.localPosition = v3;
                }
            }

        img_last.transform.SetParent(transform, false);
        // The right cap's centre sits half a spacing past the last marker plus half the cap's own
        // width, which leaves its inner edge 20 units from that marker; img_first mirrors this on
        // the left.
        float f_x = img_level[img_level.Length - 1].transform.localPosition.x + f_spacing / 2 + img_last.GetComponent<RectTransform>().sizeDelta.x / 2;
        img_last.transform.localPosition = new Vector3(f_x, 0, 0);

        img_first.transform.SetParent(transform, false);
        f_x = img_level[0].transform.localPosition.x - f_spacing / 2 - img_first.GetComponent<RectTransform>().sizeDelta.x / 2;
        img_first.transform.localPosition = new Vector3(f_x, 0, 0);

        img_levelS = img_level;
    }

    // Start is called before the first frame update
    void Start()
    {
        LevelUI();

        // Displayed numbers are one-based. A stored i_level of 4 shows 5 on the left cap, and
        // because 5 is a multiple of 5 the right cap reads NEW BEACH instead of 6.
        if ((scr_Perm.i_level + 1)%5==0&&scr_Perm.i_level!=0)
        {
            img_last.transform.GetChild(0).GetComponent<Text>().text = "NEW BEACH";
            img_last.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "NEW BEACH";
        }
        else
        {
            img_last.transform.GetChild(0).GetComponent<Text>().text = (scr_Perm.i_level + 2).ToString();
            img_last.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = (scr_Perm.i_level + 2).ToString();
        }
        

        img_first.transform.GetChild(0).GetComponent<Text>().text = (scr_Perm.i_level+1).ToString();
        img_first.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = (scr_Perm.i_level + 1).ToString();
    }

    public static void ChangeStageColor()
    {
        // stageNow is one-based here, so stage 1 activates the first child of marker index 0.
        img_levelS[scr_Game.stageNow-1].transform.GetChild(0).gameObject.SetActive(true);
    }
}
