/*
 * Base level-select view for one chapter. Init destroys icons made earlier, and CreateIcon spawns
 * an icon from the LEVEL_ICON resource under this object and routes its clicks to OnLevelBtnClick.
 * GetPos finds child positions for layout. Subclasses override Init, OnLevelBtnClick and
 * OnLevelComplete to place icons and react in their own chapter style.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LEVEL_SELECT_CHAPTER : MonoBehaviour
{ 
    public ChapterLogic logic;
    /// <summary>
    /// Filled only by CreateIcon, and emptied by Init after it destroys each icon's object.
    /// </summary>
    [HideInInspector]
    public List<UI_CP_LevelIcon> level_icons = new List<UI_CP_LevelIcon>();
    /// <summary>
    /// Prefab loaded on the first CreateIcon call and reused afterwards.
    /// </summary>
    GameObject temp_level_icon;

    public virtual void Init()
    {
        foreach (UI_CP_LevelIcon icon in level_icons)
            Destroy(icon.gameObject);
        level_icons.Clear();
    }

    public virtual void OnLevelBtnClick(LevelData ld)
    {
        // Playable levels open the info panel, but in debug mode holding P starts the next level
        // and completes its summary at once.
        if (ld.state == LevelDataState.NORMAL || ld.state == LevelDataState.COMPLETED_TUT)
        {
            if (SingletonCMN<GlobalObject>.self.allow_debug && Input.GetKey(KeyCode.P))
            {
                CPMENU.cpscript.cp_logic.OnLevelStart(CPMENU.cpscript.cp_logic.GetNextLevel());
                CPMENU.self.OnLevelSummaryComplete();
                return;
            }

            CPMENU.self.panel_levelinfo.OpenWith(ld, null);
        }            
        else
        {
            // Other states open the panel only in debug mode with P held.
            if (SingletonCMN<GlobalObject>.self.allow_debug && Input.GetKey(KeyCode.P))
            {
                CPMENU.self.panel_levelinfo.OpenWith(ld, null);
            }
        }
            
    }

    public virtual void OnLevelComplete()
    {
        
    }

    public UI_CP_LevelIcon CreateIcon(LevelData ld)
    {
        if (temp_level_icon == null)
            temp_level_icon = Resources.Load<GameObject>("LEVEL_ICON");

        UI_CP_LevelIcon icon = Instantiate(temp_level_icon, transform).GetComponent<UI_CP_LevelIcon>();
        // The click callback is cleared before SetData and set after it, so no callback is bound
        // while SetData runs.
        icon.cb_action = null;
        icon.SetData(ld);
        icon.cb_action = this.OnLevelBtnClick;
        level_icons.Add(icon);
        return icon;
    }

    /// <summary>
    /// Returns the world position of the ind-th child, counting only children named type_name when
    /// it is not empty; an index past the matches throws.
    /// </summary>
    public Vector3 GetPos(int ind, string type_name = "")
    {
        List<Transform> list = new List<Transform>();
        for (int i=0;i< transform.childCount; ++i)
        {
            if(type_name == "" || transform.GetChild(i).transform.name == type_name)
                list.Add(transform.GetChild(i));
        }

        return list[ind].position;
    }
}
