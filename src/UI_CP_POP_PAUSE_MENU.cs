/*
 * Pause-menu page that shows or hides its buttons based on whether a stage is running, whether the
 * chapter is named "TUT", and whether the current level is named "EMPTY". Each action first opens
 * the shared general popup with a localized hint. Its first button then runs the action: restart
 * the level, quit to the MAIN scene, give up the campaign, or skip a tutorial level or the whole
 * tutorial campaign.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class UI_CP_POP_PAUSE_MENU : UI_WINDOW
{
    public Button btn_restart;
    public Button btn_give_cp;
    public Button btn_to_main;

    public Button btn_skip_tut_level;
    public Button btn_skip_tut_cp;
    public override void Show(bool sfx = true)
    {
        base.Show(sfx);

        // The campaign menu's script is preferred. The stage's level data is used only when the
        // menu has none.
        CPScript cp_script = CPMENU.cpscript;
        if( cp_script == null )
            cp_script = STG.level_data.cpscript;
        var is_tut = cp_script.cp_logic.sd_chapter.name == "TUT";
        var is_empty = false;

        // With no current level, is_empty stays false.
        if( cp_script.cp_logic.cur_level != null )
            is_empty = cp_script.cp_logic.cur_level.sd_level.name == "EMPTY";

        // Outside a stage the skip-tutorial control skips the whole campaign; inside a stage it
        // skips only the current level.
        if( STG.self == null )
        {
            btn_skip_tut_cp.gameObject.SetActive( is_tut );
        }
        else
        {
            btn_skip_tut_level.gameObject.SetActive( is_tut );
        }

        // Giving up is offered only on a normal level that is neither tutorial nor EMPTY.
        if( is_tut || is_empty )
        {
            btn_give_cp.gameObject.SetActive( false );
        }
        else
        {
            btn_give_cp.gameObject.SetActive( true );
        }

        // Restart needs a running stage and a real level. For example, an EMPTY level inside a
        // stage hides the button.
        if( STG.self != null && !is_empty )
        {
            btn_restart.gameObject.SetActive( true );
        }
        else
        {
            btn_restart.gameObject.SetActive( false );
        }
    }

    public override void Hide(bool sfx = true)
    {
        base.Hide( sfx );
    }

    public void OnClk_Help()
    {
        SingletonCMN<UI_Manager>.self.popup_pop_help.Show( true );
    }

    public void OnClk_Option()
    {
        SingletonCMN<UI_Manager>.self.StackWindow<UI_POP_OPTION>( "pop_option" ).Show();
    }

    public void OnClk_Restart()
    {
        SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_restart_level"), false);
        SingletonCMN<UI_Manager>.self.popup_general.SetButton1(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "btn_confirm"), () =>
        {
            // Level data is told about the restart before the STG scene reloads.
            STG.level_data.OnLevelRestart();
            SceneManager.LoadScene("STG");
        });
    }

    public void OnBtn_QuitToMain()
    {
        SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_back_to_menu"), false);
        SingletonCMN<UI_Manager>.self.popup_general.SetButton1(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "btn_confirm"), () =>
        {
            SingletonCMN<SFX>.self.Play( SFX.lib.ac_panel_close, SoundChannel.UI );

            // Level cleanup runs only when a stage is active, before switching to MAIN.
            if(STG.self!=null)
            {
                STG.level_data.CleanUpLevel();
            }

            SceneManager.LoadScene("MAIN");
        });
    }

    public void OnClk_GiveUpCP()
    {
        SingletonCMN<UI_Manager>.self.popup_general.Show( SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_give_up_cp"), false);
        SingletonCMN<UI_Manager>.self.popup_general.SetButton1(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "btn_confirm"), () =>
        {
            // In a stage the level data handles the give-up. In the campaign menu the campaign is
            // completed instead. Either way the UI_WINDOW on the parent object is hidden, and then
            // this page is hidden.
            if(STG.self != null)
            {
                STG.level_data.OnGiveUp();
                transform.parent.GetComponent<UI_WINDOW>().Hide();
            }
            else if( CPMENU.self != null )
            {
                CPMENU.self.DoCompleteCP();
                transform.parent.GetComponent<UI_WINDOW>().Hide();
            }
            Hide();
        });
    }

    public void OnCli_Skip_TUT()
    {
        SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_skip_tut"), false);
        SingletonCMN<UI_Manager>.self.popup_general.SetButton1(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "btn_skip"), () => 
        {
            // The reward-skip flag is set before LevelWin. Continue then runs as if the
            // end-of-level button were pressed, and the pause popup is closed.
            STG.level_data.skip_reward = true;
            STG.level_data.LevelWin(null);
            STG.level_data.OnLevelEndBtn_Continue();
            SingletonCMN<UI_Manager>.self.pop_up_pause_cp.Hide();
        });
    }

    public void OnCli_Skip_Campaign()
    {
        // Uses the same hint text as the level skip.
        SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_skip_tut"), false);

        // This callback reports the skip with false. The confirm action clears it before reporting
        // true.
        SingletonCMN<UI_Manager>.self.popup_general.callback = () => {
            SingletonCMN<TAManager>.self.SkipTut(TAManager.SkipTutAction.TUT_CP, false);
        };

        SingletonCMN<UI_Manager>.self.popup_general.SetButton1(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "btn_skip"), () => 
        {
            SingletonCMN<UI_Manager>.self.popup_general.callback = null;

            SingletonCMN<TAManager>.self.SkipTut(TAManager.SkipTutAction.TUT_CP, true);

            // The completed-tutorial count and the CP_WIN state are set before reloading the
            // CPMENU scene.
            SingletonCMN<GlobalObject>.self.main.tut_completed_levels = 2;
            CPMENU.cpscript.state = STG_CP_STATE.CP_WIN;

            UnityEngine.SceneManagement.SceneManager.LoadScene( "CPMENU" );
            SingletonCMN<UI_Manager>.self.pop_up_pause_cp.Hide();
        });
    }

}
