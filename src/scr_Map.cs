/*
 * Runs a gem-priced shop for upgrade levels: the static index counts levels bought, Check derives
 * the price, shows the bought objects and sets the cost text and buy button, and Buy spends gems,
 * advances index, refreshes and saves through scr_Perm.
 */
using UnityEngine;
using UnityEngine.UI;

public class scr_Map : MonoBehaviour {
    public GameObject[] allobjects;
    public static bool max;
    /// <summary>
    /// Static, so every instance shares the bought level and it lasts across scene loads while the
    /// app runs.
    /// </summary>
    public static int index;int i_cost;
    public Text txt_cost;
    public Text txt_gemsOut;
    public Text txt_gems;
    public Button but_Buy;

    void Start()
    {
        Check();
    }

    void Check()
    {
        // Price of the next level: 25 at level 0, 100 at level 1, and 300 at any higher level.
        if (index == 0)
        {
            i_cost = 25;
        }
        else if (index == 1)
        {
            i_cost = 100;
        }
        else i_cost = 300;

        // With index 2, elements 0 and 1 show and the rest hide.
        for (int i = 0; i < allobjects.Length; i++)
        {
            if (i < index)
            {
                allobjects[i].SetActive(true);
            }
            else
            {
                allobjects[i].SetActive(false);
            }
        }

        txt_gemsOut.text = scr_Perm.i_gems.ToString();
        txt_gems.text = scr_Perm.i_gems.ToString();

        if (scr_Perm.i_gems >= i_cost)
        {
            but_Buy.interactable = true;
            txt_cost.color = Color.white;
        }
        else
        {
            but_Buy.interactable = false;
            txt_cost.color = Color.gray;
        }

        // Once every object is bought, this overrides the affordability state set above.
        if (index != allobjects.Length)
        {
            txt_cost.text = i_cost.ToString();
        }
        else
        {
            max = true;
            txt_cost.text = "max";
            txt_cost.color = Color.white;
            but_Buy.interactable = false;
        }
        
    }

    public void Buy()
    {
        if (allobjects.Length != index)
        {
            if (scr_Perm.i_gems >= i_cost)
            {
                scr_Perm.i_gems = scr_Perm.i_gems - i_cost;
                index++;
                Check();
                scr_Perm.Save();
            }
        }
    }

    public void Back()
    {
        Scr_Fade.SetScene(0);
    }
}
