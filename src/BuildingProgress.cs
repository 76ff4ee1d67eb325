/*
 * Animates a building's construction through the shader float _Progress on two sprite materials.
 * OnBDStart, called with a UnitRes or with two sprites, sets the sprites, caches their materials
 * and resets progress, so it must run before OnBDProgress, which writes twice the given percent.
 * OnBDEnd's coroutine then carries _Progress from 2 to 3 and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BuildingProgress : MonoBehaviour
{
    Material m1;
    Material m2;
    public SpriteRenderer sr1;
    public SpriteRenderer sr2;
    public GameObject floor_img;

    public void OnBDStart(UnitRes res)
	{
		var setting = res.GetComponentInChildren<BuildingSetting>();
		if (setting != null)
		{
			OnBDStart(setting.sp_line, setting.sp_color);
			sr1.transform.position += (Vector3)setting.offset;
			sr2.transform.position += (Vector3)setting.offset;
		} else
		{
			Debug.LogWarning("BuildingDelegate no building setting for " + res.name);
		}
		if (res.FLOOR_IMG != null)
		{
			floor_img = Instantiate(res.FLOOR_IMG.gameObject, transform) as GameObject;
		}
	}
	public void OnBDStart(Sprite sp, Sprite sp2)
	{
		sr1.sprite = sp;
		sr2.sprite = sp2;
		m1 = sr1.material;
		m2 = sr2.material;
		// For example, a 400-pixel-tall rect sets _HalfHeight to 2, and both materials use sr1's
		// height.
		m1.SetFloat("_HalfHeight", sr1.sprite.rect.height / 200);
		m2.SetFloat("_HalfHeight", sr1.sprite.rect.height / 200);
		OnBDProgress(0f);
	}
	/// <summary> 从0开始建造 </summary>
	public void OnBDProgress(float percent)
    {
		m1.SetFloat("_Progress", percent * 2);
		m2.SetFloat("_Progress", percent * 2);
    }
	public void OnBDEnd()
	{
		StartCoroutine(proc_Ending());
	}
	public void Kill()
    {
		GameObject.Destroy(gameObject);
    }

	IEnumerator proc_Ending()
    {
		//更新
		float timer = 2;
		while (timer < 3)
		{
			// Climbing from 2 to 3 takes 0.3 of the time accumulated from STG.game_delta_time.
			timer += STG.game_delta_time / 0.3f;
			m1.SetFloat("_Progress", timer);
			m2.SetFloat("_Progress", timer);
			yield return null;
		}
		Kill();
	}
}
