/*
 * Level select for a chapter whose levels come from ChapterLogic_RANDOM. Init reorders the land
 * children, spreads them with an evenly spaced point generator, hides unused lands and puts one
 * level icon on each used land. Clicks pass the whole random level list to the info panel.
 * Completing a level replays a grow-in of the lands before the icons reappear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LEVEL_SELECT_CHAPTER_ALL_RANDOM : LEVEL_SELECT_CHAPTER
{
    public Canvas canvas;
    public Transform con_lands;

    List<Transform> lands = new List<Transform>();
    List<UI_CP_LevelIcon> icons = new List<UI_CP_LevelIcon>();

    ChapterLogic_RANDOM logic_desert;

    public override void Init()
    {
        base.Init();

        canvas.worldCamera = Camera.main;

        // The cast throws if logic is another ChapterLogic type, and it must run before
        // RandomLandPos, which reads logic_desert.
        logic_desert = (ChapterLogic_RANDOM)logic;

        icons.Clear();

        UI_Tool_Libiary.RandomChild(con_lands);

        RandomLandPos();

        //去掉list中多的陆地
        for (int i = 0; i < con_lands.childCount; i++)
        {                
            Transform land = con_lands.GetChild(i).transform;
            // Lands beyond the level count are hidden, e.g. 8 lands and 5 levels leave children 5
            // to 7 inactive.
            if (i >= logic_desert.random_levels.Count)
            {
                land.gameObject.SetActive(false);
                continue;
            }
            else
            {
                land.gameObject.SetActive(true);
            }

            UI_CP_LevelIcon icon = this.CreateIcon(logic_desert.random_levels[i]);
            icon.transform.parent = land;
            // Places the icon one local unit along -z from the land's origin.
            icon.transform.localPosition = Vector3.back;
            // Cancels the land's X scale, e.g. a land scale of 0.6 gives 166.7, so relative to the
            // land's parent the icon keeps a scale of 100.
            icon.transform.localScale = Vector3.one * 100f / land.localScale.x;

            icons.Add(icon);
            lands.Add(land);
        }
    }

    public void RandomLandPos()
    {
        // Generates one point per random level, and those points are multiplied by the canvas
        // reference pixels per unit below.
        EvenSpacedPointGen ps = new EvenSpacedPointGen(2.5f, logic_desert.random_levels.Count ,new Vector2(3.2f,1.8f), 5f, 6, Vector2.zero);

        float ratio = canvas.GetComponent<CanvasScaler>().referencePixelsPerUnit;

        // con_lands needs at least as many children as there are levels, or GetChild throws.
        for (int i = 0; i < logic_desert.random_levels.Count; i++)
        {
            con_lands.GetChild(i).localPosition = ps.points[i]*ratio;
        }
            
    }

    public override void OnLevelBtnClick(LevelData ld)
    {
        if (SingletonCMN<GlobalObject>.self.allow_debug && Input.GetKey(KeyCode.P))
        {
            CPMENU.cpscript.cp_logic.OnLevelStart(CPMENU.cpscript.cp_logic.GetNextLevel());
            CPMENU.self.OnLevelSummaryComplete();
            return;
        }
        // Passes the whole random level list along with the chosen level, where the base class
        // passes null.
        CPMENU.self.panel_levelinfo.OpenWith(ld, logic_desert.random_levels);
    } 

    public override void OnLevelComplete()
    {
        DoShowAni();
    }

    private void DoShowAni()
    {
        // Icons are hidden first, and Proc_Show turns them back on once the land tweens finish.
        foreach (UI_CP_LevelIcon icon in icons)
            icon.gameObject.SetActive(false);

        StartCoroutine(Proc_Show());
    }

    IEnumerator Proc_Show()
    {
        //显示陆地
        
        foreach (Transform tr in lands)
        {
            // Zero-duration tweens snap each land to scale 0 at the world origin. One-second
            // tweens then grow it to 0.6 and move it back to the position read just before the
            // snap.
            tr.DOScale(0, 0);
            tr.DOScale(0.6f, 1);
            Vector3 pos = tr.transform.position;
            tr.DOMove(Vector3.zero, 0);
            tr.DOMove(pos, 1);
        }
            
        // Waits the same one second as the land tweens before showing the icons.
        yield return new WaitForSeconds(1f);
        foreach (UI_CP_LevelIcon icon in icons)
            icon.gameObject.SetActive(true);

    }

}
