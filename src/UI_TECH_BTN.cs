/*
 * Tech button that holds an SD_Tech and draws it according to the tech's function type. An upgrade
 * shows the target command's icon beside the tech icon. A change shows the old and new command
 * icons under a cover. A PS tech shows its icon centered. A level of 2 selects alternate
 * background and cover frames. Lock overlays are applied after Render, and clicks and long clicks
 * go to assignable callbacks. ShowInfo is a ready-made click handler that opens the tech info
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UI_TECH_BTN : SelectableButton
{
    /// <summary>
    /// Null marks an empty slot.
    /// </summary>
    public SD_Tech          data;
    public MulSp            msp_bg;
    public MulSp            cmd_mask_left;
    public MulSp            cmd_mask_right;

    public Image            icon_cmd1;
    public Image            icon_cmd2;

    public Image            icon_tech_right;
    public Image            icon_tech_center;

    public MulSp            mc_cover;

	public Action<UI_TECH_BTN>			EVNET_CLICK;
	public Action<UI_TECH_BTN>			EVNET_LONG_CLICK;

    public MulSp            msp_lock_cover;
    public MulColor mc_lock_cover;

    int type;


    //=========================
    public void SetData(SD_Tech tech)
    {
        this.data = tech;
    }

    /// <summary>
    /// Every optional layer, including the lock cover, is hidden first so a reused button keeps
    /// nothing from its previous tech. SetAsLocked and SetAsUnAcquired must therefore be called
    /// after Render.
    /// </summary>
    public void Render()
    {
        msp_lock_cover.gameObject.SetActive(false);
        cmd_mask_left.gameObject.SetActive(false);
        cmd_mask_right.gameObject.SetActive(false);
        icon_tech_right.gameObject.SetActive(false);
        icon_tech_center.gameObject.SetActive(false);
        mc_cover.gameObject.SetActive(false);


        // An empty slot shows background frame 0 only.
        if(data == null)
        {
            msp_bg.setSprite(0,true);
            msp_bg.setSprite(0,true);
        }
        else
        {
            switch( data.function_type )
            {
                case SD_Tech.FunctionType.CMD_UP:
                    {
                        // The tech's command keys must exist in the shared SD_Cmd table.
                        var cmd = SDBase<SD_Cmd>.dic[ data.target_cmd ];
                        cmd_mask_left.gameObject.SetActive(true);
                        icon_cmd1.sprite = cmd.GetIconSp();
                        // Mask frame 0 is used for SKILL commands and frame 1 for any other
                        // command type.
                        if(cmd.type == CmdBaseType.SKILL)
                        {
                            cmd_mask_left.setSprite(0,true);
                        }
                        else
                        {
                            cmd_mask_left.setSprite(1,true);
                        }

                        icon_tech_right.gameObject.SetActive(true);
                        icon_tech_right.sprite = this.data.GetIconSp();

                        // Background frames come in pairs: upgrade 1 or 2, change 3 or 4, PS 5 or
                        // 6. The higher frame is used only when level is exactly 2.0. For example,
                        // a level 2 change uses background 4 and cover 1.
                        msp_bg.setSprite(data.level == 2.0f ? 2 : 1,true);
                    }
                    break;
                case SD_Tech.FunctionType.CMD_CHANGE:
                    {

                        var cmd = SDBase<SD_Cmd>.dic[ data.target_cmd ];
                        var cmd2 = SDBase<SD_Cmd>.dic[ data.new_cmd ];
                        cmd_mask_left.gameObject.SetActive(true);
                        icon_cmd1.sprite = cmd.GetIconSp();
                        if(cmd.type == CmdBaseType.SKILL)
                        {
                            cmd_mask_left.setSprite(0,true);
                        }
                        else
                        {
                            cmd_mask_left.setSprite(1,true);
                        }

                        cmd_mask_right.gameObject.SetActive(true);
                        icon_cmd2.sprite = cmd2.GetIconSp();
                        if(cmd2.type == CmdBaseType.SKILL)
                        {
                            cmd_mask_right.setSprite(0,true);
                        }
                        else
                        {
                            cmd_mask_right.setSprite(1,true);
                        }

                        mc_cover.gameObject.SetActive(true);
                        mc_cover.setSprite(data.level==2.0f?1:0,true);

                        msp_bg.setSprite(data.level == 2.0f ? 4 : 3,true);
                    }
                break;
                case SD_Tech.FunctionType.PS:
                    {
                        icon_tech_center.gameObject.SetActive(true);
                        icon_tech_center.sprite = this.data.GetIconSp();
                        msp_bg.setSprite(data.level == 2.0f ? 6 : 5,true);
                    }
                break;
            }
        }
    }

    /// <summary>
    /// Shows the lock cover with color 1 and keeps whatever sprite it last had.
    /// </summary>
    public void SetAsUnAcquired()
    {
        msp_lock_cover.gameObject.SetActive(true);
        mc_lock_cover.setColor(1);
    }


    public void SetAsLocked()
    {
        msp_lock_cover.gameObject.SetActive(true);
        // Reads data.level, so data must not be null here. Level 2 uses lock sprite 1, any other
        // level uses sprite 0, and color 0 is applied.
        msp_lock_cover.setSprite(data.level == 2.0f ? 1 : 0, true);
        mc_lock_cover.setColor(0);
    }


	protected override void OnClick()
	{
		base.OnClick();
		if( EVNET_CLICK != null )
			EVNET_CLICK( this );
	}

	public override void OnLongClick()
	{
		base.OnLongClick();
		// The scale effect and callback run only when the inherited use_longClick is enabled.
		if( use_longClick )
		{
			UI_Tool_Libiary.DanceScale(transform);
			
			if( EVNET_LONG_CLICK != null )
				EVNET_LONG_CLICK( this );
		}
	}

    
    /// <summary>
    /// Static so it can be assigned directly as EVNET_CLICK, as the pause tech page does. Empty
    /// slots open nothing.
    /// </summary>
    public static void ShowInfo( UI_TECH_BTN btn )
    {
        if(btn.data == null)
            return;

        var ui = SingletonCMN<UI_Manager>.self.GetWindow<POP_TECH_INFO>("POP_TECH_INFO", false);
        ui.Show( btn.data );
    }
    
}
