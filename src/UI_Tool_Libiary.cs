/*
 * Reusable uGUI and scene helpers, plus the campaign screens that use them. The static library's
 * main pattern is ReplaceOrAddItemToList after HideChildren: every child of a list is hidden, then
 * slot 0, 1, 2… is reused or instantiated from a prefab and re-shown, so leftover slots stay
 * hidden instead of being destroyed. The MonoBehaviours fill these lists from shared game state
 * (GlobalObject.self, CPMENU.cpscript, the SDBase tables) and use DOTween for small scale, fade
 * and colour animations. UI_CP_LevelInfo hands the chosen level to CPMENU to start loading, and
 * UI_CP_LEVEL_RESULT animates the score and experience gain before it commits the experience to
 * the hero data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

using DG.Tweening;
internal static class UI_Tool_Libiary
{
    /// <summary>
    /// Returns component T on the list item at index, reusing an existing child or instantiating
    /// item_object as a new last child. Callers fill indices in ascending order right after
    /// HideChildren, so when a child is missing, index equals childCount and the new object lands
    /// at that index. Any exception in the block is logged and default(T) is returned, so callers
    /// may get null.
    /// </summary>
    public static T ReplaceOrAddItemToList<T>(Transform list_transform, GameObject item_object, int index)
    {
        T result = default(T);
        try
        {
            GameObject go;
            // Reuse a child when one exists at this position. Otherwise grow the list by one.
            if (list_transform.childCount <= index)
            {
                go = GameObject.Instantiate(item_object, list_transform);
            }
            else
            {
                go = list_transform.GetChild(index).gameObject;
            }
            // Reused children may have been hidden by HideChildren, so re-show them.
            go.SetActive(true);
            result = go.GetComponent<T>();
        }
        catch
        {
            Debug.LogError("对象不存在" + typeof(T).Name + "组件");

        }

        return result;
    }



    /// <summary>
    /// Deactivates children from start_ind to the end and leaves earlier children untouched.
    /// UI_CP_Complete passes 1 and fills from index i+1, so child 0 is never hidden or reused.
    /// </summary>
    public static void HideChildren(Transform parent,int start_ind = 0)
    {
        for(int i=start_ind;i<parent.childCount;i++)
        {
            parent.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shuffles sibling order in place. At step i it picks a random child from positions i..count-1
    /// (Random.Range with ints excludes the max) and moves it to position i. With three children,
    /// step 0 picks among all three, step 1 among the last two, and step 2 has only itself.
    /// </summary>
    public static void RandomChild(this Transform target)
    {
        for(int i=0;i<target.childCount;i++)
        {
            target.GetChild(UnityEngine.Random.Range(i,target.childCount)).SetSiblingIndex(i);
        }
    }

    /// <summary>
    /// Walks from the last child down, so indices stay valid when DestroyImmediate removes children
    /// at once. Plain Destroy is deferred to the end of the frame, so the children still count
    /// until then.
    /// </summary>
    public static void DestroyChildren(Transform parent, bool immediately = false)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Transform child = parent.GetChild(i);
            if(immediately)
            {
                GameObject.DestroyImmediate(child.gameObject);
            }
            else
            {
                GameObject.Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Uses activeSelf, so a child whose own flag is on counts even when an ancestor is inactive.
    /// </summary>
    public static int GetActiveChildCount(this Transform parent)
    {
        int num = 0;
        foreach (Transform child in parent)
        {
            if(child.gameObject.activeSelf)
            {
                num++;
            }
        }
        return num;
    }





    /// <summary>
    /// Binds a command button to sd_cmd, or turns it into an empty slot when sd_cmd is null. In the
    /// null case the select handler is cleared, so an empty slot keeps no handler from a previous
    /// binding.
    /// </summary>
    public static void RenderInfoCMD(CMD_BTN btn, SD_Cmd sd_cmd, bool render_sub_con = false)
    {
        if (sd_cmd != null)
        {
            btn.render_sub_as_connection = render_sub_con;
            btn.renderUnlockedState = true;
            btn.SetData(sd_cmd);
            btn.Render();
            // The handler reads the command from the clicked button, not from sd_cmd, so it shows
            // whatever data the button holds when it is clicked.
            btn.Event_Select = (seleted_btn) =>
            {
                UI_Manager.self.GetWindow<UI_POP_CMD_INFO>("pop_cmd_info").Show(seleted_btn.data_sdcmd);
            };
        }
        else
        {
            btn.SetData(null);
            btn.RenderEmpty();
            btn.Event_Select = null;
        }
    }
    public static void Swap(object a, object b)
    {
        var c = a;
        a = b;
        b = c;
    }
    /// <summary>
    /// Gives a short press pulse. It shrinks to target_scale over half of duration and yoyos back
    /// over the other half; with defaults, 0.05 s down to 0.9 and 0.05 s back.
    /// </summary>
    public static void DanceScale(this Transform target,float target_scale = 0.9f, float duration = 0.1f)
    {
        // Completing and then killing any running tween first makes a rapid second call start from
        // the settled scale, not from the middle of a pulse.
        target.DOComplete();
        target.DOKill();

        var oldscale = target.localScale;
        var one_time = duration / 2;

        target.DOScale(target_scale, one_time)
        .SetLoops(2, LoopType.Yoyo);
    }
    /// <summary>
    /// Spawns a unit's animated model under tf at world position wpos and prepares it for portrait
    /// rendering. Callers own the returned object and must destroy it themselves.
    /// </summary>
    public static GameObject RenderUnitProtraitOnUI(SD_UNIT unit, Vector3 wpos, Transform tf = null, float facing = 0.33f, int order = 3000)
    {
        // Checks that the controller defines a parameter before it is set, so only the parameters
        // each model's controller declares get written. It scans the parameter list on each call.
        Func<Animator, string, bool> hasParameter = (ani, name) =>
        {
            return ani.parameters.Any(param => param.name == name);
        };

        var model_name = unit.model;
        // unit.model may be a key in the SD_Model table. In that case the table's model_path is
        // loaded instead of the raw name.
        if (SDBase<SD_Model>.Has(model_name, false))
        {
            model_name = SDBase<SD_Model>.dic[unit.model].model_path;
        }
        var go = GameObject.Instantiate(UnitResManager.self.AcquireAniRes(model_name).ANI.gameObject, tf);
        var animator = go.GetComponentInChildren<Animator>();
        // Lets any script on the spawned hierarchy configure itself from the unit.
        // DontRequireReceiver means models without such a handler are fine.
        go.BroadcastMessage("OnSetAnimation", unit, SendMessageOptions.DontRequireReceiver);

        if (animator != null)
        {
            animator.SetTrigger("show");
            if (hasParameter(animator, "general_speed"))
            {
                animator.SetFloat("general_speed", 1);
            }

            if (hasParameter(animator, "attack_speed"))
            {
                animator.SetFloat("attack_speed", 1);
            }

            if (hasParameter(animator, "move_speed"))
            {
                animator.SetFloat("move_speed", unit.mov_speed);
            }

            if (hasParameter(animator, "facing"))
            {
                animator.SetFloat("facing", facing);
            }

            if (hasParameter(animator, "facing_atk"))
            {
                animator.SetFloat("facing_atk", facing);
            }
        }

        go.transform.position = wpos;

        // The scale of 100 is applied as an absolute local scale. UI_UnitProtrait multiplies it
        // afterwards by its own scale field.
        go.transform.localScale = Vector3.one * 100;

        go.layer = LayerMask.NameToLayer("PROTRAIT");
        var sortinggroup = go.GetComponentInChildren<UnityEngine.Rendering.SortingGroup>();

        // Passing true includes inactive descendants, so parts enabled later are also on the
        // portrait layer.
        foreach (var tft in go.GetComponentsInChildren<Transform>(true))
        {
            tft.gameObject.layer = go.layer;
        }

        return go;
    }


}

/// <summary>
/// Places a unit portrait on this UI object each time it is enabled and destroys it on disable.
/// When click is set, it opens the command info popup for the unit on press.
/// </summary>
public class UI_UnitProtrait : MonoBehaviour
{
    public float scale = 1;
    public string unit_name;
    public float facing;
    public bool click = false;

    void OnEnable()
    {
        // The unit must exist in the SD_UNIT table. An empty or unknown unit_name simply shows no
        // portrait.
        if (!string.IsNullOrEmpty(unit_name) && SDBase<SD_UNIT>.Has(unit_name, true))
        {
            var go = UI_Tool_Libiary.RenderUnitProtraitOnUI(SDBase<SD_UNIT>.dic[unit_name], transform.position, transform, 0.33f);
            go.transform.localScale *= scale;
        }

        if (click)
        {
            var btn_cmp = GetComponent<Button>();
            if (btn_cmp == null)
            {
                btn_cmp = gameObject.AddComponent<Button>();
            }
            // OnEnable runs on every re-enable, so old listeners are removed first to avoid
            // stacking duplicate popups.
            btn_cmp.onClick.RemoveAllListeners();
            btn_cmp.onClick.AddListener(() =>
            {
                // The same unit_name is used as a key into the SD_Cmd table. Units with no
                // matching command entry do nothing on click.
                if (string.IsNullOrEmpty(unit_name) || !SDBase<SD_Cmd>.dic.ContainsKey(unit_name))
                {
                    return;
                }

                UI_Manager.self.GetWindow<UI_POP_CMD_INFO>("pop_cmd_info").Show(SDBase<SD_Cmd>.dic[unit_name]);
            });
        }
    }

    void OnDisable()
    {
        // Destroys every child immediately, not only the spawned portrait, so any children placed
        // under this object in the editor are removed as well.
        UI_Tool_Libiary.DestroyChildren(transform, true);
    }

    void OnDrawGizmos()
    {
        // Draws a one-unit wire cube whose centre is half a unit above the pivot, to mark where
        // the portrait stands.
        Gizmos.DrawWireCube(transform.position + Vector3.up / 2, Vector3.one);
    }




}
/// <summary>
/// 这个脚本适配于需根据频道显示和隐藏的活动
/// </summary>
public class UI_VisibleByChannel : MonoBehaviour
{
    /// <summary>
    /// An empty list hides the object under every channel.
    /// </summary>
    public List<TARGET_CHANNEL> visible_channel = new List<TARGET_CHANNEL>();

    /// <summary>
    /// The check runs only when the object is enabled. Once hidden, it will not re-check until
    /// something else activates it.
    /// </summary>
    void OnEnable()
    {

        if (visible_channel.Contains(GlobalObject.self.target_channel))
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
public class UI_Whitable : MonoBehaviour
{
    public Image image;
    public Color img_color;

    /// <summary>
    /// DOColor with 0 duration snaps the image to img_color. The second tween then fades it to
    /// white over one second.
    /// </summary>
    public void DoWhite()
    {
        image.DOColor(img_color, 0);
        image.DOColor(Color.white, 1);
    }
}


public class POP_PLAYER_CMD_INFO : UI_WINDOW
{
    public Transform con_cmds;
    public GameObject cmd_btn_prefab;

    /// <summary>
    /// Hides all slots, then binds one button per command in list order. Slots beyond cmds.Count
    /// stay hidden.
    /// </summary>
    public void Show(List<SD_Cmd> cmds)
    {
        base.Show();
        UI_Tool_Libiary.HideChildren(con_cmds);
        for (int i = 0; i < cmds.Count; i++)
        {
            UI_Tool_Libiary.RenderInfoCMD(UI_Tool_Libiary.ReplaceOrAddItemToList<CMD_BTN>(con_cmds, cmd_btn_prefab, i), cmds[i]);
        }
    }

    /// <summary>
    /// Same as the SD_Cmd overload, but each entry is unwrapped through its sd field first.
    /// </summary>
    public void Show(List<EqCmd> cmds)
    {
        base.Show();
        UI_Tool_Libiary.HideChildren(con_cmds);
        for (int i = 0; i < cmds.Count; i++)
        {
            UI_Tool_Libiary.RenderInfoCMD(UI_Tool_Libiary.ReplaceOrAddItemToList<CMD_BTN>(con_cmds, cmd_btn_prefab, i), cmds[i].sd);
        }
    }
}
public class UI_CP_CMP_LEVEL_ICON : MonoBehaviour
{
    public MulSp msp_btm;
    public Image img_level;
    public Image img_unknown;
    public Image img_mark;
    /// <summary>
    /// Draws one level slot of the campaign summary. A null LevelData means the level is not
    /// reached and shows the unknown image. Completed levels (normal or tutorial) get bottom sprite
    /// 0, the mark, and a 0.3 grey tint; every other case gets sprite 1, no mark and white.
    /// </summary>
    public void RenderLevel(LevelData ld)
    {
        if (ld != null)
        {
            img_level.gameObject.SetActive(true);
            img_unknown.gameObject.SetActive(false);

            img_level.sprite = ld.sd_level.GetLevelIcon();
            img_level.SetNativeSize();
        }
        else
        {
            img_level.gameObject.SetActive(false);
            img_unknown.gameObject.SetActive(true);
        }

        // The tint is reset even when the level image is hidden, so a reused slot never keeps a
        // stale grey tint.
        if (ld != null)
        {
            if (ld.state == LevelDataState.COMPLETED || ld.state == LevelDataState.COMPLETED_TUT)
            {
                msp_btm.setSprite(0);

                img_mark.gameObject.SetActive(true);
                img_level.color = new Color(0.3f, 0.3f, 0.3f);
            }
            else
            {
                msp_btm.setSprite(1);

                img_mark.gameObject.SetActive(false);
                img_level.color = Color.white;
            }
        }
        else
        {
            msp_btm.setSprite(1);

            img_mark.gameObject.SetActive(false);
            img_level.color = Color.white;
        }
    }
}
/// <summary>
/// End-of-campaign summary window. It reads the current campaign from GlobalObject.self and the
/// level and tech lists from CPMENU.cpscript.
/// </summary>
public class UI_CP_Complete : UI_WINDOW
{
    [Header("Header")]
    public TextMeshProUGUI txt_date;
    public TextMeshProUGUI txt_diff;
    public TextMeshProUGUI txt_hero;
    public Localized_MulSp header_msp;
    public Image icon_chapter;
    public Image icon_hero;

    [Header("Statistic")]
    public Transform con_techs;
    public MulSp msp_bg;
    public MulColor txt_mc_time;
    public MulColor txt_mc_1;
    public MulColor txt_mc_2;

    [Header("level")]
    public Transform con_levels;
    public GameObject prefab_level_item;

    public Action callback_confirm;

    CPScript data;

    /// <summary>
    /// Variant index 0 of the background, header and text colours is used for a win; index 1 is
    /// used for every other state.
    /// </summary>
    public void Show()
    {
        base.Show();

        data = GlobalObject.self.cur_compaign;

        icon_chapter.sprite = IconDic.self.Get("planet", data.cp_logic.sd_chapter.name);

        icon_hero.sprite = data.heroData.sd_hero.GetIcon();
        

        if (data.state == STG_CP_STATE.CP_WIN)
        {
            msp_bg.setSprite(0);
            header_msp.SetSprite(0);

            txt_mc_time.setColor(0);
            txt_mc_1.setColor(0);
            txt_mc_2.setColor(0);
        }
        else
        {
            msp_bg.setSprite(1);
            header_msp.SetSprite(1);

            txt_mc_time.setColor(1);
            txt_mc_1.setColor(1);
            txt_mc_2.setColor(1);
        }

        txt_date.text = data.last_played_date;
        txt_diff.text = string.Format("{0} ({1})", data.cp_logic.sd_chapter.dis_name, ConstData.GetDiffString(data.diff_ind));
        txt_hero.text = data.heroData.sd_hero.display_name;

        // Child 0 of con_levels is left alone; level i goes into child i+1.
        UI_Tool_Libiary.HideChildren(con_levels, 1);
        // One icon per level in the campaign total. Indices past the played levels render as
        // unknown via RenderLevel(null).
        for (int i = 0; i < CPMENU.cpscript.cp_logic.GetTotalLevelNum(); i++)
        {
            var level_item = UI_Tool_Libiary.ReplaceOrAddItemToList<UI_CP_CMP_LEVEL_ICON>(con_levels, prefab_level_item, i + 1);
            level_item.gameObject.SetActive(true);
            if (i < CPMENU.cpscript.cp_logic.levels.Count)
            {
                level_item.RenderLevel(CPMENU.cpscript.cp_logic.levels[i]);
            }
            else
            {
                level_item.RenderLevel(null);
            }
        }

        // Tech buttons follow the same layout and also skip child 0. The button prefab is loaded
        // from Resources on every Show.
        UI_Tool_Libiary.HideChildren(con_techs, 1);
        var prefab_tech_item = Resources.Load<GameObject>("TECH_BTN");
        for (int i = 0; i < CPMENU.cpscript.hero_techs.Count; i++)
        {
            var btn = UI_Tool_Libiary.ReplaceOrAddItemToList<UI_TECH_BTN>(con_techs, prefab_tech_item, i + 1);
            btn.SetData(CPMENU.cpscript.hero_techs[i].sd);
            btn.Render();
            btn.EVNET_CLICK = UI_TECH_BTN.ShowInfo;
        }
    }

    /// <summary>
    /// Every way of closing the window, not only the confirm button, fires callback_confirm.
    /// </summary>
    public override void Hide(bool sfx = true)
    {
        base.Hide(sfx);

        OnClk_Confirm();
    }


    public void OnClk_Confirm()
    {
        callback_confirm?.Invoke();
    }

    public void OnBtn_History()
    {

    }

    public void OnBtn_Statistic()
    {

    }
}
public class UI_CP_PROGRESS_NODE : MonoBehaviour
{
    public Toggle toggle;
    public MulSp mulsp;
    public void SetData(int sprite_ind, bool is_on = false)
    {
        mulsp.setSprite(sprite_ind);
        toggle.isOn = is_on;
    }
    public void Turn(bool op)
    {
        toggle.isOn = op;
    }
}
/// <summary>
/// A row of progress nodes built from reused child objects. _nodes mirrors the active children in
/// order, so its Count is the next free child index.
/// </summary>
public class UI_CP_PROGRESS_STAGE : MonoBehaviour
{
    public GameObject node_prefab;
    List<UI_CP_PROGRESS_NODE> _nodes = new List<UI_CP_PROGRESS_NODE>();
    public List<UI_CP_PROGRESS_NODE> nodes { get { return _nodes; } }

    /// <summary>
    /// Clearing the list resets the next Add to child 0. The hidden children stay for reuse.
    /// </summary>
    public void Clear()
    {
        _nodes.Clear();
        UI_Tool_Libiary.HideChildren(transform);
    }

    public void Add(int type, bool is_on = true)
    {
        var node = UI_Tool_Libiary.ReplaceOrAddItemToList<UI_CP_PROGRESS_NODE>(transform, node_prefab, _nodes.Count);
        node.SetData(type, is_on);
        _nodes.Add(node);
    }
}
// 关卡图标
public class UI_CP_LevelIcon : MonoBehaviour
{
    public LevelData levelData;

    public SpriteRenderer icon;
    public MulColor mc_icon;

    public MulSp msp_ring;

    public SpriteRenderer sr_fx;
    public Transform main;

    public MulSp img_tag;
    public Action<LevelData> cb_action;


    /// <summary>
    /// Assigns the level and picks visuals by state. Locked levels have no glow or tag and colour
    /// 0; open levels glow with tag 0 and colour 1. Both completed states use tag 1 and colour 2
    /// without the glow. The ring always resets to sprite 0.
    /// </summary>
    public void SetData(LevelData ld)
    {
        levelData = ld;

        msp_ring.setSprite(0);

        icon.sprite = levelData.sd_level.GetLevelIcon();
        switch (ld.state)
        {
            case LevelDataState.LOCKED:
                sr_fx.gameObject.SetActive(false);
                img_tag.gameObject.SetActive(false);

                mc_icon.setColor(0);
                break;
            case LevelDataState.NORMAL:
                sr_fx.gameObject.SetActive(true);
                img_tag.gameObject.SetActive(true);
                img_tag.setSprite(0, false);

                mc_icon.setColor(1);
                break;
            case LevelDataState.COMPLETED:
                sr_fx.gameObject.SetActive(false);
                img_tag.gameObject.SetActive(true);
                img_tag.setSprite(1, false);

                mc_icon.setColor(2);
                break;
            case LevelDataState.COMPLETED_TUT:
                sr_fx.gameObject.SetActive(false);
                img_tag.gameObject.SetActive(true);
                img_tag.setSprite(1, false);

                mc_icon.setColor(2);
                break;
        }
    }

    /// <summary>
    /// Entry animation for a newly shown level icon. It uses the x scale as the uniform base scale,
    /// so a non-uniform scale comes out uniform afterwards.
    /// </summary>
    public IEnumerator ShowUp(float delay)
    {
        var cur = transform.localScale.x;
        transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(delay);

        SingletonCMN<SFX>.self.Play(SFX.lib.ac_new_stage_appear, SoundChannel.UI, true);

        // Snaps to 70% of the base scale, then grows to full size over 0.3 s. The wait below
        // matches that length.
        transform.DOScale(0.7f * cur, 0f);
        transform.DOScale(1f * cur, 0.3f)
        .SetEase(Ease.InCubic);

        yield return new WaitForSeconds(0.3f);

        // These loops run forever (-1). main pulses to an absolute scale of 1.1, and the glow
        // sprite expands to 2 while fading out, restarting each second.
        main.DOScale(1.1f, 1)
        .SetLoops(-1, LoopType.Yoyo);

        sr_fx.gameObject.SetActive(true);
        sr_fx.transform.DOScale(2, 1f)
        .SetLoops(-1, LoopType.Restart);
        sr_fx.DOFade(0, 1)
        .SetLoops(-1, LoopType.Restart);
    }

    public string GetDisplayName(LevelData level)
    {
        return level.sd_level.display_name;
    }

    #region 用户事件
    /// <summary>
    /// Unity calls this for mouse release on this object's collider. Releases over UI elements are
    /// ignored, so a click on an overlaid panel does not also pick the level behind it.
    /// </summary>
    void OnMouseUp()
    {
        if (CPMENU.self.mouseUIChecker.IsPointerOverUI(Input.mousePosition))
            return;
        cb_action?.Invoke(levelData);
    }
    #endregion



}
/// <summary>
/// Level detail popup. It can hold several alternative levels, switched with the buttons in
/// btn_levels, and starting the selected one begins loading.
/// </summary>
public class UI_CP_LevelInfo : UI_WINDOW
{
    [Header("Objects")]
    public TextMeshProUGUI txt_stage_name;

    public TextMeshProUGUI txt_level_mission;

    public TextMeshProUGUI txt_level_des;

    public List<UI_CP_LV_MUTATION> mutation_items;

    public MulSp msp_difficult;

    public GameObject btn_con;

    public Image icon_level;

    public Image icon_reward;

    public GameObject group_reward;

    [HideInInspector]
    public LevelData leveldata_sel;

    [HideInInspector]
    public List<LevelData> leveldatas;

    [Header("选关按钮")]
    public List<UI_LEVELINFO_SW_BTN> btn_levels = new List<UI_LEVELINFO_SW_BTN>();

    bool showing_monster_boss = true;
    bool inited = false;

    /// <summary>
    /// A single level is wrapped into a one-item list so the rest of the code always works on
    /// leveldatas. When there are several levels, the button matching ld is selected; otherwise
    /// button 0 is.
    /// </summary>
    public void OpenWith(LevelData ld, List<LevelData> lds = null)
    {
        base.Show();

        if (!inited)
        {
            inited = true;
        }

        leveldata_sel = ld;


        if (lds == null)
        {
            leveldatas = new List<LevelData>();
            leveldatas.Add(ld);
        }
        else
        {
            leveldatas = lds;
        }

        SetUpBtns();

        if (leveldatas.Count > 1)
        {
            var ind = leveldatas.IndexOf(ld);
            btn_levels[ind].Selecte();
        }
        else
        {
            btn_levels[0].Selecte();
        }
    }
    /// <summary>
    /// Binds the first leveldatas.Count buttons and hides the rest. Levels beyond the number of
    /// buttons get no button. The switch container is shown only when there is a choice.
    /// </summary>
    void SetUpBtns()
    {
        for (int i = 0; i < btn_levels.Count; i++)
        {
            if (i < leveldatas.Count)
            {
                // The lambda needs its own copy of i. Capturing the loop variable directly would
                // make every button report the value i has after the loop.
                int temp_i = i;

                btn_levels[i].gameObject.SetActive(true);
                btn_levels[i].RenderLevel(leveldatas[i], () => OnBtn_Level(temp_i));
            }
            else
            {
                btn_levels[i].gameObject.SetActive(false);
            }
        }

        if (leveldatas.Count > 1)
        {
            btn_con.SetActive(true);
        }
        else
        {
            btn_con.SetActive(false);
        }
    }

    /// <summary>
    /// Redraws the panel from leveldata_sel. The reward group is shown only when the level has a
    /// reward, and the mutation slots follow the same show-first-N, hide-rest pattern.
    /// </summary>
    public void RefreshData()
    {
        icon_level.sprite = leveldata_sel.sd_level.GetLevelIcon();

        if (leveldata_sel.level_reward == null)
        {
            group_reward.gameObject.SetActive(false);
        }
        else
        {
            group_reward.gameObject.SetActive(true);
            icon_reward.sprite = leveldata_sel.level_reward.GetSp();
        }

        txt_stage_name.text = leveldata_sel.sd_level.display_name;
        txt_level_mission.text = leveldata_sel.sd_level.des;

        for (int i = 0; i < mutation_items.Count; i++)
        {
            if (i < leveldata_sel.mutation_terms.Count)
            {
                mutation_items[i].gameObject.SetActive(true);
                mutation_items[i].RenderMutation(leveldata_sel.mutation_terms[i]);
            }
            else
            {
                mutation_items[i].gameObject.SetActive(false);
            }
        }
    }
    #region 用户事件
    public void OnBtn_SwitchLevelTarget()
    {
        SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI_LOW, true);

        showing_monster_boss = !showing_monster_boss;
    }
    public void OnBtn_Close()
    {
        Hide();
    }
    /// <summary>
    /// The campaign logic is told first, then the selection is put in STG.level_data for the stage
    /// to read, and loading begins before this popup hides.
    /// </summary>
    public void OnBtn_Start()
    {
        CPMENU.cpscript.cp_logic.OnLevelStart(leveldata_sel);
        STG.level_data = leveldata_sel;
        CPMENU.self.StartLoading();

        Hide();
    }
    /// <summary>
    /// Every button except the chosen one is deselected, then the panel is redrawn for
    /// leveldatas[ind].
    /// </summary>
    public void OnBtn_Level(int ind)
    {
        leveldata_sel = leveldatas[ind];
        for (int i = 0; i < btn_levels.Count; i++)
        {
            if (i != ind)
            {
                btn_levels[i].DeSelecte();
            }
        }

        RefreshData();
    }
    #endregion
}
/// <summary>
/// Post-level result screen. It counts up the score and experience over ANI_TIME seconds, previews
/// any level-ups, then commits the experience to the hero and offers newly unlocked techs.
/// </summary>
public class UI_CP_LEVEL_RESULT : UI_WINDOW
{
    public UnityEngine.UI.Image img_hero;
    public UnityEngine.UI.Image img_exp_bar;
    public TMPro.TextMeshProUGUI txt_score;
    public TMPro.TextMeshProUGUI txt_exp;
    public TMPro.TextMeshProUGUI txt_level;
    public UnityEngine.UI.Button btn_next;
    public UnityEngine.CanvasGroup cg_pop_new_tech;
    public UnityEngine.Transform tf_content_new_tech;
    public System.Action callback;
    const float ANI_TIME = 3f;
    LevelData data;
    public void Show(LevelData _data)
    {
        base.Show();
        data = _data;

        StartCoroutine(proc_Ani());

        btn_next.onClick.RemoveAllListeners();
        btn_next.onClick.AddListener(OnClk_Continue);
        btn_next.interactable = true;

        cg_pop_new_tech.gameObject.SetActive(false);
    }
    /// <summary>
    /// All level and experience values in the loop are local preview copies. The hero data is
    /// changed only by AddExp after the loop.
    /// </summary>
    private System.Collections.IEnumerator proc_Ani()
    {
        StringBuilder sb = new StringBuilder();
        List<SD_Tech> new_unlock_tech = new List<SD_Tech>();

        //显示角色对应
        //显示角色等级，经验
        var data_hero = GlobalObject.self.AcquireData_Hero(CPMENU.cpscript.heroData.sd_hero.name);

        //显示动画
        bool ani_score_end = false;
        float timer = 0f;
        float total_score = data.total_score;
        float total_exp = ConstData.ScoreToExp(total_score);

        float extra_exp = 0;
        // Each HERO_EXP reward adds 10% bonus experience. Two such rewards give extra_exp 0.2, so
        // 1000 base experience becomes 1200 and the text shows +20%.
        foreach (var item in data.final_level_rewards)
        {
            if (item.res_type == Item.ResType.HERO_EXP)
            {
                extra_exp += 0.1f;
            }
        }


        total_exp += total_exp * extra_exp;


        int temp_level = data_hero.hero_level;

        float temp_exp = data_hero.hero_exp;
        float get_exp = 0;

        img_hero.sprite = IconDic.self.Get("hero_protrait", data_hero.sd_name);
        img_hero.SetNativeSize();
        btn_next.gameObject.SetActive(false);


        // Each frame shows every value scaled by min(1, timer / ANI_TIME). At 1.5 s of 3 s, a
        // monster score of 500 shows 250.
        while (true)
        {
            timer += Time.deltaTime;

            sb.Clear();
            sb.Append(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_battle_score"));
            sb.Append(Mathf.CeilToInt(data.score_monster * Mathf.Min(1, timer / ANI_TIME)));
            sb.Append("\n");
            sb.Append(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_time_score"));
            sb.Append(Mathf.CeilToInt(data.score_time * Mathf.Min(1, timer / ANI_TIME)));
            sb.Append("\n");
            sb.Append(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_mission_score"));
            sb.Append(Mathf.CeilToInt(data.score_mission * Mathf.Min(1, timer / ANI_TIME)));
            sb.Append("\n");
            sb.Append(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_total_score"));
            sb.Append(Mathf.CeilToInt(total_score * Mathf.Min(1, timer / ANI_TIME)));

            txt_score.text = sb.ToString();

            float show_exp = total_exp * Mathf.Min(1, timer / ANI_TIME);
            sb.Clear();
            sb.Append(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_get_exp"));
            sb.Append(Mathf.CeilToInt(show_exp));
            sb.AppendFormat("(<color=#8CD0EF>+{0}</color>%)", extra_exp * 100);

            txt_exp.text = sb.ToString();

            sb.Clear();
            sb.Append(temp_level);
            txt_level.text = sb.ToString();
            var temp_need = data_hero.GetExpForLevel(temp_level + 1);
            img_exp_bar.fillAmount = (temp_exp + show_exp - get_exp) / temp_need;

            // Preview level-up. With temp_exp 80, need 100 and show_exp 30, 80 + 30 − 0 = 110 >
            // 100. Then get_exp becomes 30, temp_exp becomes 0 and the level goes up, so the bar
            // restarts from what is gained after this point. At most one level is gained per
            // frame.
            if (temp_exp + show_exp - get_exp > temp_need && data_hero.CanUpgrade(temp_level))
            {
                get_exp += show_exp - get_exp;
                temp_exp = 0;

                new_unlock_tech.AddRange(data_hero.GetNewUnlockTechs(++temp_level));
                StartCoroutine(Proc_LevelUp());
            }

            // Checked before the skip test below, so after a skip or timeout the loop runs one
            // more frame with full values and then stops.
            if (ani_score_end) break;
            // A touch or any key skips ahead by jumping the timer to the end.
            if (timer > ANI_TIME || Input.touchCount > 0 || Input.anyKey)
            {
                ani_score_end = true;
                timer = ANI_TIME;
            }

            yield return null;
        }

        data_hero.AddExp(total_exp);

        // From here, the bar and level text come from the updated hero data rather than the
        // preview.
        img_exp_bar.fillAmount = data_hero.hero_exp / data_hero.GetExpForLevel(data_hero.hero_level + 1);
        txt_level.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_level") + data_hero.hero_level.ToString();
        btn_next.gameObject.SetActive(true);

        if (new_unlock_tech.Count > 0)
        {
            cg_pop_new_tech.gameObject.SetActive(true);
            // The tech popup snaps to transparent and fades in over 0.5 s.
            cg_pop_new_tech.DOFade(0, 0);
            cg_pop_new_tech.DOFade(1, 0.5f);
            ShowNewTechs(new_unlock_tech, UI_TECH_BTN.ShowInfo);
        }

    }
    /// <summary>
    /// Fills the tech list with reused buttons. A tech whose unlock level is above its hero's
    /// current level is drawn locked. After AddExp this uses the hero's updated level.
    /// </summary>
    public void ShowNewTechs(List<SD_Tech> techs, Action<UI_TECH_BTN> cb_onClick = null)
    {

        UI_Tool_Libiary.HideChildren(tf_content_new_tech);
        var prefab_tech_item = Resources.Load<GameObject>("TECH_BTN");
        for (int i = 0; i < techs.Count; i++)
        {
            var btn = UI_Tool_Libiary.ReplaceOrAddItemToList<UI_TECH_BTN>(tf_content_new_tech, prefab_tech_item, i);
            btn.data = techs[i];
            btn.EVNET_CLICK = cb_onClick;
            btn.Render();
            var data_hero = SingletonCMN<GlobalObject>.self.AcquireData_Hero(techs[i].hero);
            if (techs[i].unlock_level > data_hero.hero_level)
            {
                btn.SetAsLocked();
            }
        }
    }

    /// <summary>
    /// Killing earlier tweens lets back-to-back level-ups restart the pulse cleanly: up to 1.1 over
    /// 0.2 s, then back to 1 over 0.1 s.
    /// </summary>
    IEnumerator Proc_LevelUp()
    {
        txt_level.transform.DOKill();
        txt_level.transform.DOScale(1.1f, 0.2f);
        yield return new WaitForSeconds(0.2f);
        txt_level.transform.DOScale(1, 0.1f);
    }



    #region 用户事件
    /// <summary>
    /// Listeners are removed and the button disabled before the callback runs, so a second click
    /// cannot fire the callback twice.
    /// </summary>
    public void OnClk_Continue()
    {
        btn_next.onClick.RemoveAllListeners();
        btn_next.interactable = false;

        callback?.Invoke();
        Hide();
    }
    #endregion
}
