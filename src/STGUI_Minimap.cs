/*
 * Every frame, the minimap image shows the event camera texture while an event is showing, and the
 * normal minimap texture otherwise. The two buttons pan the camera over 0.3 s to the average troop
 * position or to the player base.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class STGUI_Minimap : MonoBehaviour
{
	[Header("UI")]
	public CanvasGroup cg_bg;
	public RectTransform rt_clickable;
	public UI_STG_MINIMAP_CLICKABLE clickable;
	[Header("Feed")]
	public RawImage raw;
	public RenderTexture texture_minimap;
	public RenderTexture texture_event;
	// Button
	[Header("Button")]
	public Button btn_base;
	public Button btn_troop;
	// Start is called before the first frame update
	void Start()
	{
		// btn事件已经被ui editor赋予给函数
	}

	// Update is called once per frame
	void Update()
	{
		if (STG.self.event_cam.is_showing())
		{
			raw.texture = texture_event;
		}
		else
		{
			raw.texture = texture_minimap;
		}
	}

	public void OnClk_CamPos_Troop()
	{
		// The average position is recomputed before it is read, so the camera goes to where the
		// troops are now.
		STG.self.command.UpdateAvePos();
		SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI, true);
		STG.self.cam.LookAt(STG.self.command.avg_pos, 0.3f, null);
	}

	public void OnClk_CamPos_Base()
	{
		// The click sound plays even when the base is missing or dead and the camera does not
		// move.
		SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI, true);
		if ((STG.level_data.player_base == null) || STG.level_data.player_base.dead)
		{
			return;
		}
		STG.self.cam.LookAt(STG.level_data.player_base.GetBodyCenter(), 0.3f, null);
	}
}
