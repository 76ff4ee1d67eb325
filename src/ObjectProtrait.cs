/*
 * Lazily created singleton that shows one unit model under its own transform, seen through its
 * camera and render texture. ShowAndClean activates it and destroys earlier children, so call it
 * before adding. ShowProtraitEq then adds the linked unit for hero, troop or building commands.
 * AddUnit instantiates the unit's animation resource, sets the animator parameters it has, and
 * fits the camera zoom to the model height.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public  class ObjectProtrait : MonoBehaviour
{
	#region fields and properties

	private static ObjectProtrait self;
	
	public Camera cam;
	public RenderTexture rt;

	#endregion
	public static ObjectProtrait GetSelf()
	{
		// The first call loads and instantiates the ObjectProtrait prefab from Resources; later
		// calls return the cached instance.
		if(self == null)
		{
			//샘플용때문에 Resource로 로딩합니다.
			GameObject loaded = Resources.Load<GameObject>("ObjectProtrait");
			var go = Instantiate(loaded);
			self = go.GetComponent<ObjectProtrait>();
		}

		return self;
	}

	//하나의 오브젝트를 찍는다. 카메라 zoom으로 해상을 조정한다.

	public bool ShowProtraitEq( SD_Cmd cmd, float y_offset = -0.5f )
	{
		ShowAndClean();
		switch(cmd.type)
		{
			case CmdBaseType.HERO:
			case CmdBaseType.TROOP:
			case CmdBaseType.BD:
			{
				// Commands with no linked unit leave the switch and return false, as do skills and
				// any other type.
				if( string.IsNullOrEmpty(cmd.linked_unit) == false )
				{
					AddUnit(cmd.linked_unit, y_offset);
					return true;
				}
			}
			break;
			case CmdBaseType.SKILL:
			{
				return false;
			}
		}

		return false;
	}

	public void ShowAndClean()
	{
		this.gameObject.SetActive(true);

		for(int i = this.transform.childCount-1; i >= 0; i--)
		{
			Destroy(this.transform.GetChild(i).gameObject);
		}
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	public GameObject AddUnit(string unit, float y_offset = -0.5f)
	{
		var sd_unit = SDBase<SD_UNIT>.dic[unit];

		string diet_model = sd_unit.model;
		// If the model name is an SD_Model key, its model_path is used instead; otherwise the name
		// itself is the resource key.
		if(SDBase<SD_Model>.Has(diet_model, false))
		{
			diet_model = SDBase<SD_Model>.dic[sd_unit.model].model_path;
		}

		UnitRes res =  SingletonCMN<UnitResManager>.self.AcquireAniRes( diet_model );
		var ins = Instantiate(res.ANI.gameObject, this.transform);
		ins.transform.localPosition = new Vector3(0, y_offset, 1);

		Animator ani = ins.GetComponentInChildren<Animator>();
		ins.BroadcastMessage("OnSetAnimation", sd_unit, SendMessageOptions.DontRequireReceiver);
		
		

		if(ani != null)
		{
			ani.SetTrigger("show");
			// Each parameter is checked first, so animators that lack it are skipped.
			if(hasParameter(ani, "general_speed"))	ani.SetFloat("general_speed", 1f);
			if(hasParameter(ani, "attack_speed"))	ani.SetFloat("attack_speed", 1f);

			if(hasParameter(ani, "move_speed"))		ani.SetFloat("move_speed", sd_unit.mov_speed);
			if(hasParameter(ani, "facing"))			ani.SetFloat("facing", 0.333f);
			if(hasParameter(ani, "facing_atk"))		ani.SetFloat("facing_atk", 0.333f);
		}

		// Zoom follows model height with a floor: a height of 2 gives 2.2, while 0.5 gives 1.2.
		cam.orthographicSize = Mathf.Max( res.size.y * 1.1f, 1.2f);

		return ins;
	}

	IEnumerator proc_SP_PJT(ParsableObject ps)
	{
		string pjt = ps.GetAsString("pjt", "");
		int num = ps.GetAsInt("num", 0);
		string end_effect = ps.GetAsString("end_effect", "");

		GameObject res_pjt = Resources.Load<GameObject>(pjt);
		// Without a loadable projectile prefab the coroutine ends at once.
		if(res_pjt==  null)
		{
			yield break;
		}

		GameObject res_veffect = Resources.Load<GameObject>(end_effect);

		List<Vector3> end_poses = new List<Vector3>();

		for(int i = 0; i < num; i++)
		{
			GameObject inspj = Instantiate(res_pjt, this.transform);
			Vector3 start_pos = new Vector3(-2f, 2f, 1f) + (Vector3)Random.insideUnitCircle * 0.5f;
			Vector3 end_pos = new Vector3(0, 0, 1f) + (Vector3)Random.insideUnitCircle * 0.5f;
			end_poses.Add(end_pos);

			inspj.transform.localPosition = start_pos;
			inspj.transform.DOLocalMove( end_pos, 0.5f);
			
			Destroy(inspj, 0.5f);
		}

		// This matches the 0.5 s tween and destroy time, so end effects play at the stored end
		// points as the projectiles vanish.
		yield return new WaitForSeconds(0.5f);

		for(int i = 0; i < num; i++)
		{
			VEffect inspe = Instantiate(res_veffect, this.transform).GetComponent<VEffect>();
			if(inspe)
			{
				inspe.transform.localPosition = end_poses[i];
				inspe.Play();
			}
		}

		cam.orthographicSize = 1.25f;
	}

	
	bool hasParameter(Animator ani, string name)
	{
		return ani.parameters.Any(param => param.name == name);
	}


}
