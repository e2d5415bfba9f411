/*
 * Holds the selected skin index and the list of owned skins as statics.
 */
using System.Collections.Generic;
using UnityEngine;

public class scr_Shop : MonoBehaviour
{
    public static int i_selectedSkin;
    public static List<int> skins = new List<int>();
}
