/*
 * Copies a unit resource's floor sprite onto its own renderer when one exists, and can destroy its
 * GameObject.
 */
using UnityEngine;

public class BuildingMark : MonoBehaviour
{
	public SpriteRenderer sp;

	public void DoMark(UnitRes res)
	{
		if(res.FLOOR_IMG != null)
		{
			var sr = res.FLOOR_IMG.GetComponent<SpriteRenderer>();
			if(sr != null)
			{
				sp.sprite = sr.sprite;
			}
		}
	}

	public void Kill()
	{
		Destroy(this.gameObject);
	}
}
