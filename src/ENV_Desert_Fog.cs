/*
 * Fog particle effect sized to the map. On start it takes the map dimensions from the stage,
 * swapped for 90 or 270 degree rotations, or else from the editor design. It then scales the
 * emitter to cover that area and sets emission in proportion to the area. SetValue reuses the
 * stored size, so SetSize must have run first.
 */
using UnityEngine;

public class ENV_Desert_Fog : ENV_Particle_Base
{

	//=============================================================
	//기본 override
	//=============================================================

	private Vector2 size;
	public float fog_strength = 3f;  //타일 100개 기준, 초당 몇 개씩 만들 것인지에 대한 값.

	public override void StartENV()
	{
		base.StartENV();

		if(STG.self != null)
		{
			MapDesign md = STG.level_data.map_design;

			float size_x = md.map_size_x;
			float size_y = md.map_size_y;
			if(STG.level_data.map_flip == MapFlipStrategy.ROT_90 || STG.level_data.map_flip == MapFlipStrategy.ROT_270)
			{
				size_x = md.map_size_y;
				size_y = md.map_size_x;
			}

			SetSize(size_x, size_y);
		}
		else if(MapEd.self != null)
		{
			SetSize(MapEd.self.cur_mapDesign.map_size_x, MapEd.self.cur_mapDesign.map_size_y);
		}
	}

	public void SetSize(float x, float y)
	{
		size = new Vector2(x, y);

		var shm = main_particle.shape;
		shm.scale = new Vector3(x, y, 1f);

		var emm = main_particle.emission;
		// A 20 by 30 map at strength 3 gives 20*30*3/100 = 18 particles per second.
		emm.rateOverTime = x * y * fog_strength / 100f;

		var mainmm = main_particle.main;
		// Caps the particle count at the steady-state population: 18 per second with a 5 s
		// lifetime gives 90.
		mainmm.maxParticles = (int)((float)emm.rateOverTime.constant * mainmm.startLifetime.constant);
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();

		main_particle.transform.position = Vector3.zero;
	}


	public override void SetValue(float value)
	{
		base.SetValue(value);

		// A value of 1 restores the default strength of 3.
		fog_strength = value * 3;

		var em = main_particle.emission;
		em.rateOverTime = size.x * size.y * fog_strength / 100f;
	}
}
