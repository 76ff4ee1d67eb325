/*
 * Builds the chapter view only once, by instantiating the Resources prefab named after the current
 * chapter's sd_chapter.name under this object. Each Render call then refreshes its logic and calls
 * Init again.
 */
using UnityEngine;
using DG.Tweening;

public class LEVEL_SELECT_CONTAINER : MonoBehaviour
{
    [HideInInspector]    
    public LEVEL_SELECT_CHAPTER chapter_renderer;

    public void Render()
    {
        if (chapter_renderer == null)
        {
            SD_Chapter sd_chapter = CPMENU.cpscript.cp_logic.sd_chapter;
            // The prefab must carry a LEVEL_SELECT_CHAPTER component, or chapter_renderer stays
            // null and the Init call below throws.
            GameObject renderer_object = Instantiate(Resources.Load<GameObject>(sd_chapter.name), transform) as GameObject;

            chapter_renderer = renderer_object.GetComponent<LEVEL_SELECT_CHAPTER>();
        }

        chapter_renderer.logic = CPMENU.cpscript.cp_logic;
        chapter_renderer.Init();
    }
}
