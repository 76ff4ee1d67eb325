/*
 * A debug popup that fills tabbed panels with generated buttons bound to lambdas over global game
 * state. UIDebugBtnBOOL reads its value through a getter callback and writes the opposite value
 * through a setter. UIDebugBtnSIMPLE just runs its callback. Show destroys the buttons made last
 * time and rebuilds the option and global panels. It then fills either the campaign panel, or the
 * campaign and stage panels, depending on whether CPMENU.self or STG.self exists, and opens the
 * first panel.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System;

public class UIDebugBtnBOOL : MonoBehaviour
{
    public TextMeshProUGUI txt;

    public Func<bool> CB_GetValue;
    public Action<bool> CB_SetValue;

    string str;
    bool value;

    public void SetUp(string _str, Func<bool> _CB_GetValue, Action<bool> _CB_SetValue)
    {
        str = _str;
        CB_GetValue = _CB_GetValue;
        CB_SetValue = _CB_SetValue;
        Render();
    }
    public void OnClk()
    {
        // Flips the value cached by the last Render, then Render reads it again through the
        // getter, so the label shows what the setter actually stored.
        CB_SetValue(!value);
        Render();
    }
    public void Render()
    {
        value = CB_GetValue();
        txt.text = str + " : " + (value ? "ON" : "OFF");
        // Fades the text to full opacity for ON and to half for OFF over one second.
        txt.DOFade(value ? 1 : 0.5f, 1f);
    }
}

public class UIDebugBtnSIMPLE : MonoBehaviour
{
    public TextMeshProUGUI txt;

    public Action CB_Click;

    string str;
    bool value;

    public void SetUp(string _str, Action _CB_Click)
    {
        str = _str;
        CB_Click = _CB_Click;
        Render();
    }
    public void OnClk()
    {
        CB_Click?.Invoke();
        Render();
    }
    public void Render()
    {
        txt.text = str;
    }


}


public class UIPOPUP_Debug : UI_WINDOW
{
    public Transform[] panels;
    public GameObject[] sw_btns;
    public UIDebugBtnBOOL btn_bool_tp;

    public UIDebugBtnSIMPLE btn_simple_tp;
    public UIDebugBtnSIMPLE btn_place;

    public TextMeshProUGUI txt_title;

    public Debug_ItemSelect item_select;

    /// <summary>
    /// Holds every object made by the GenBtn helpers, so Clear can destroy them on the next Show
    /// and buttons don't pile up.
    /// </summary>
    private List<GameObject> btns = new List<GameObject>();


    public void Show()
    {
        gameObject.SetActive(true);
        item_select.Close();
        Clear();
        Init_Option(panels[0]);
        Init_Global(panels[1]);
        // The tabs for panels 2 and 3 start hidden and are shown only when their panel gets
        // filled.
        sw_btns[2].SetActive(false);
        sw_btns[3].SetActive(false);
        // CPMENU comes first; the stage branch runs only when no CPMENU exists, and it fills both
        // the campaign panel and the stage panel.
        if (CPMENU.self != null)
        {
            Init_CPMENU(panels[2]);
            sw_btns[2].SetActive(true);
        }
        else if (STG.self != null)
        {
            Init_CPMENU(panels[2]);
            Init_STG(panels[3]);
            sw_btns[2].SetActive(true);
            sw_btns[3].SetActive(true);
        }

        SwitchPanel(0);
    }
    void Clear()
    {
        foreach (var btn in btns)
        {
            Destroy(btn);
        }
        btns.Clear();
    }
    void Init_Option(Transform panel)
    {
        GenBtn_SIMPLE(panel).SetUp("复制设备ID", () => { GUIUtility.systemCopyBuffer = SingletonCMN<TAManager>.self.GetDeviceID(); });
        GenBtn_SIMPLE(panel).SetUp("回到档案选择", () => { SceneManager.LoadScene("CONFIG_SEL"); });
        GenBtn_SIMPLE(panel).SetUp("购买游戏", () => { SingletonCMN<GlobalObject>.self.main.game_purchased = true; });
    }
    void Init_Global(Transform panel)
    {
        GenBtn_SIMPLE(panel).SetUp("解锁所有英雄", () => { foreach (var sd in SingletonCMN<GlobalObject>.self.main.dic_hero) sd.Value.Unlock(); });
        GenBtn_SIMPLE(panel).SetUp("解锁所有章节", () => { foreach (var sd in SingletonCMN<GlobalObject>.self.main.dic_chapter.Values) sd.Unlock(); });
    }
    void Init_CPMENU(Transform panel)
    {
        // The first two campaign actions return early if CPMENU.self is null at click time; the
        // base health buttons call CPMENU.cpscript directly.
        GenBtn_SIMPLE(panel).SetUp("立即完成战役", () => { if (CPMENU.self == null) return; CPMENU.cpscript.state = STG_CP_STATE.CP_WIN; CPMENU.self.DoCompleteCP(); });
        GenBtn_SIMPLE(panel).SetUp("立即完成当前关卡", () => { if (CPMENU.self == null) return; CPMENU.cpscript.cp_logic.OnLevelStart(CPMENU.cpscript.cp_logic.GetNextLevel()); CPMENU.self.OnLevelSummaryComplete(); });
        GenBtn_SIMPLE(panel).SetUp("+100基地血量", () => { CPMENU.cpscript.AddGHP(100); });
        GenBtn_SIMPLE(panel).SetUp("-100基地血量", () => { CPMENU.cpscript.AddGHP(-100); });

    }
    void Init_STG(Transform panel)
    {
        GenBtn_SIMPLE(panel).SetUp("截屏模式", () => { STG.self.debug.SwitchCaptureMode(); });
        GenBtn_BOOL(panel).SetUp("暂停敌方攻击波次", () => { return STG.self.debug.pause_logic_time; }, value => { STG.self.debug.pause_logic_time = value; });
        GenBtn_SIMPLE(panel).SetUp("立即完成关卡", () => { CompleteLevel(); });

        GenBtn_BOOL(panel).SetUp("无敌模式", () => { return STG_Debug.mode_god; }, v => { STG_Debug.mode_god = v; });
        GenBtn_BOOL(panel).SetUp("快速建造模式", () => { return STG_Debug.use_quick_build; }, v => { STG_Debug.use_quick_build = v; });

        GenBtn_SIMPLE(panel).SetUp("技能重置冷却", () => { STG_Debug.CMDReset(); });
        GenBtn_SIMPLE(panel).SetUp("增加1000金属", () => { STG.self.metal += 1000; });
        GenBtn_SIMPLE(panel).SetUp("新增物品", () => { OpenSelector_EqItem();});

        // Creates the QuickTestScriptManager host object on first use and registers the
        // SystetmInfo script only if it is not already there, so repeated clicks add nothing.
        GenBtn_SIMPLE(panel).SetUp("显示帧率信息", () =>
        {
            var qtsm = QuickTestScriptManager.self;
            if (qtsm == null)
            {
                var temp = new GameObject("EXTRA_TEST_SCRIPT");
                qtsm = temp.AddComponent<QuickTestScriptManager>();
            }
            if (!qtsm.Has<QuickTest_SystetmInfo>())
            {
                var s = new ParsableObject();
                s.Parse("SystetmInfo");
                qtsm.RegisterScript(s);
            }
            
            
        });

    }


    void CompleteLevel()
    {
        STG.level_data.LevelWin();
    }
    void OpenSelector_Eq()
    {
        item_select.cb_eq = (sd) =>
        {
            EqCmd temp = EqCmd.CreateFromEqSD(sd, CmdPurpose.NONE);
            CPMENU.cpscript.heroData.AddCmdByCategory(temp, CMD_CATEGORY.SKILL);

            // Holding Left Control keeps the selector open so that several picks can be added in a
            // row.
            if (!Input.GetKey(KeyCode.LeftControl))
            {
                item_select.Close();
            }
        };
        item_select.ShowEq();
    }

    void OpenSelector_EqItem()
    {
        item_select.cb_eq = (sd) =>
        {
            // Items go to the stage through STG.self with the ITEM_COMMON purpose, while
            // OpenSelector_Eq adds skills to the campaign hero data.
            EqCmd temp = EqCmd.CreateFromEqSD(sd, CmdPurpose.ITEM_COMMON);
            STG.self.AddCmdByCategory(temp, CMD_CATEGORY.ITEM);

            if (!Input.GetKey(KeyCode.LeftControl))
            {
                item_select.Close();
            }
        };
        item_select.ShowItem();
    }

    UIDebugBtnBOOL GenBtn_BOOL(Transform con)
    {
        // Clones the template under the given panel, activates the clone and records it in btns
        // for Clear.
        var obj = Instantiate(btn_bool_tp.gameObject, con);
        obj.SetActive(true);
        var script = obj.GetComponent<UIDebugBtnBOOL>();
        btns.Add(obj);
        return script;
    }

    UIDebugBtnSIMPLE GenBtn_SIMPLE(Transform con)
    {
        var obj = Instantiate(btn_simple_tp.gameObject, con);
        obj.SetActive(true);
        var script = obj.GetComponent<UIDebugBtnSIMPLE>();
        btns.Add(obj);
        return script;
    }

    void GenBtn_Place(Transform con)
    {
        var obj = Instantiate(btn_place.gameObject, con);
        obj.SetActive(true);
        btns.Add(obj);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SwitchPanel(int ind)
    {
        // The title comes from the text of the tab button with the same index, so sw_btns and
        // panels must line up by index.
        txt_title.text = sw_btns[ind].GetComponentInChildren<TextMeshProUGUI>().text;
        foreach (var pan in panels)
        {
            pan.gameObject.SetActive(false);
        }
        panels[ind].gameObject.SetActive(true);
    }

}
