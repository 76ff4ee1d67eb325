/*
 * Draws shadows for registered units as particles of one particle system. RegBto adds a record for
 * a unit, with an offset and scale taken from a given transform. A null unit or transform leaves
 * the record empty, and Update then drops it. Each frame Update walks at most 500 records, removes
 * those whose unit is null, and writes one particle per remaining unit at its position plus
 * offset. That particle is transparent when the unit reports in_shadow. One reused array is passed
 * to the system with the written count.
 */
using System.Collections.Generic;
using UnityEngine;

//실내에서만 그림자 쏘는 애들...
public class ShadowData
{
	public STG_Unit bo;

	public Vector3 offset;
	public float scale;
}

public class ShadowSystem : MonoBehaviour
{
	public List<ShadowData> shds = new List<ShadowData>();

	public ParticleSystem ps;

	ParticleSystem.Particle[] parts = new ParticleSystem.Particle[500];
	Vector3 sc_default = new Vector3(1.5f, 1f, 1.5f);


	int cursor = 0;
	int i = 0;
	int loop_count = 0;


	void Awake()
	{
		for(int i = 0; i < 500; i++)
		{
			parts[i].startColor = Color.white;
			parts[i].startLifetime = 10f;
		}
	}

	void Update()
	{
		if(shds.Count <= 0)
		{
			return;
		}

		cursor = 0;
		loop_count = Mathf.Min(500, shds.Count);
		for(i = 0; i < loop_count; i++)
		{
			if(shds[i].bo == null) //풀에 대기중인 애들이면 넘어가자.
			{
				shds.RemoveAt(i);
				i--;
				loop_count--;

				continue;
			}

			
			parts[cursor].startSize3D = sc_default * shds[i].scale;
			parts[cursor].position = shds[i].bo.transform.position + shds[i].offset;
			parts[cursor].remainingLifetime = 10f;

			if(shds[i].bo.in_shadow)
			{
				parts[cursor].startColor = new Color(0, 0, 0, 0);
			}
			else
			{
				parts[cursor].startColor = Color.white;
			}

			cursor++;

			if(cursor >= parts.Length)
			{
				break;
			}
		}

		ps.SetParticles(parts, cursor);
	}

	public ShadowData RegBto(STG_Unit bto, Transform tf)
	{
		ShadowData shd = new ShadowData();
		shds.Add(shd);

		if(bto == null || tf == null)
		{
			return shd;
		}

		shd.bo = bto;
		shd.offset = tf.localPosition;
		shd.scale = tf.localScale.x * bto.transform.localScale.x;

		return shd;
	}
}
