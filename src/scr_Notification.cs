using UnityEngine;

public class scr_Notification : MonoBehaviour
{
    private string title = "Clean the Beach!", content = "Clean the Beach and get rewarded!";
    
    void Start()
    {
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
        }
    }
}
