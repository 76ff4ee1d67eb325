/*
 * Renders three stage progress items of four entries each, where the fourth entry uses type 1 and
 * the others type 0.
 */
using UnityEngine;

public class UI_LEVEL_PROGRESS : MonoBehaviour
{
    public GameObject stage_prefab;

    public void Render(int completed_stage, int completed_levels)
    {
        UI_Tool_Libiary.HideChildren(transform);
        for (int place = 0; place < 3; place++)
        {
            // Children are hidden first; each place then reuses or adds the item at that position.
            var new_prog = UI_Tool_Libiary.ReplaceOrAddItemToList<UI_CP_PROGRESS_STAGE>(transform, stage_prefab, place);
            new_prog.Clear();
            for (int i = 0; i < 4; i++)
            {
                // Stages before completed_stage get every entry without the false flag. The
                // current stage gets that only for its first completed_levels entries, and later
                // stages always get false. Example: stage 1 with 2 levels: stage 0 has four, stage
                // 1 two, stage 2 none.
                if (place < completed_stage)
                    new_prog.Add(i == 3 ? 1 : 0);
                else if (place == completed_stage)
                {
                    if (i < completed_levels)
                        new_prog.Add(i == 3 ? 1 : 0);
                    else
                        new_prog.Add(i == 3 ? 1 : 0, false);
                }
                else
                    new_prog.Add(i == 3 ? 1 : 0, false);
            }
        }
    }
}
