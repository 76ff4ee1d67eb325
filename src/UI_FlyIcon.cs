/*
 * Flies an item icon from a screen position to the UI element that matches the item's resource
 * type. DoFlyIcon picks the target, builds a non-clickable command button for the item, and starts
 * the flight coroutine. The coroutine eases the icon toward the target for 0.4 s, shrinks and
 * destroys it over 0.2 s, then invokes the optional callback. During the flight img_cover blocks
 * raycasts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_FlyIcon : MonoBehaviour
{
	public Image img_cover;

	public RectTransform tar_ghp;
	public RectTransform tar_tech;
	public RectTransform tar_exp;
	public RectTransform tar_skill_item;
	public RectTransform tar_res;

	//==================================================

	public void DoFlyIcon( Item item, Vector3 from_pos, System.Action cb = null )
	{
		Transform target = GetFlyTarget(item);

		GameObject icon = CreateFlyingThing(item);
		StartCoroutine( proc_Fly( icon, from_pos, target, cb ) );
	}

	GameObject CreateFlyingThing( Item item )
	{	
		//그냥 버튼으로 처리함. 플레이어가 어차피 소지한 것이다.
		CMD_BTN img = CMN_BTN.CreatBtn_CMD(this.transform );
		img.SetData( item, null );		
		img.Render();
		img.SetRaycastTarget(false);

		return img.gameObject;
	}

	Transform GetFlyTarget( Item item )
	{
		Transform target = null;
		// When a stage exists, command items prefer their own bottom command slot and resources
		// use the stage resource bar; otherwise the fallback fields are used. Unlisted types leave
		// the target null, and an error is logged.
		switch(item.res_type)
		{
			case Item.ResType.HERO_EXP:
			{
				target = tar_exp;
			}
			break;
			case Item.ResType.GHP:
			{
				target = tar_ghp;
			}
			break;
			case Item.ResType.CMD_ITEM:
			case Item.ResType.FIXED_CMD_ITEM:
			{
				target = tar_skill_item;

				Transform special_target = GetFlyTarget_StgHeroCmd( item );
				if(special_target != null)
				{
					target = special_target;
				}
			}
			break;
			case Item.ResType.FIXED_HERO_TECH:
			case Item.ResType.HERO_TECH:
			case Item.ResType.HERO_TECH2:
			{
				target = tar_tech;
			}
			break;
			case Item.ResType.METAL: 
			case Item.ResType.POP: 
			case Item.ResType.ENG:
			case Item.ResType.BUILDER:
			case Item.ResType.AMMO: 
			case Item.ResType.BD_CHARGE:
			{
				if(STG.self != null)
				{
					target = STG.self.ui.top.res_bar.GetResTarget( item.res_type ) ;
				}
				else
				{
					target = tar_res;
				}
			}
			break;
		}

		if(target == null)
		{
			Debug.LogError("TARGET IS NOT DEFINED");
		}

		return target;
	}

	Transform GetFlyTarget_StgHeroCmd( Item item )
	{
		if(STG.self == null)
		{
			return null;
		}

		Transform cmd_ins = STG.self.ui.bottom_cmds.GetFlyIconTarget( item.sd_cmd );
		if(cmd_ins == null)
		{
			return null;
		}
		else
		{
			return cmd_ins;
		}
	}

	IEnumerator proc_Fly( GameObject go, Vector3 from_pos, Transform target, System.Action cb )
	{
		if(img_cover != null)
		{
			img_cover.raycastTarget = true;
		}

		go.transform.position = from_pos;

		float timer = 0;
		while(timer < 0.4f)
		{
			// Each frame covers 14% of the remaining distance, so about 24 frames at 60 fps close
			// about 97% of the gap; a null target leaves the icon in place.
			Vector3 move_pos = target != null ? Vector3.Lerp( go.transform.position, target.transform.position, 0.14f ) : go.transform.position;
			go.transform.position = move_pos;

			timer += Time.deltaTime;

			yield return null;
		}

		go.transform.DOScale(0f, 0.2f);
		Destroy(go, 0.2f);

		yield return new WaitForSeconds(0.2f);

		if(img_cover != null)
		{
			img_cover.raycastTarget = false;
		}

		if(cb != null)
		{
			cb();
		}
	}
}
