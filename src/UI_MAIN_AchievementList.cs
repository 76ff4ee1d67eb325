/*
 * Window that adds nothing to UI_WINDOW; its Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MAIN_AchievementList : UI_WINDOW
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
