/*
 * Component holding a SuperTilemapEditor tilemap reference, a grid-keyed flag dictionary and two
 * grid lists; its per-frame update does nothing.
 */
using System.Collections.Generic;
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;

public class FX_CP_DECO_MAP : MonoBehaviour
{
	#region "fields and properties"
	
	public STETilemap tilemap;

	private Dictionary<Inctor2, bool> dic_all = new Dictionary<Inctor2, bool>();
	private List<Inctor2> seeds = new List<Inctor2>();
	private List<Inctor2> seeds_temp = new List<Inctor2>();

	#endregion
	void Update()
	{
	}
	
}
