/*
 * Rain particle effect that also splashes on ground tiles visible on screen. Starting sets the
 * global shader float _RainValue to 100, and stopping or destroying resets it to 0. Each frame it
 * gathers every whole-unit world point on screen whose tile is ground, using the stage map or else
 * the editor design. It then emits about rateOverTime/100 splashes at random points from that
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ENV_Rain : ENV_Particle_Base
{
	public ParticleSystem rain_splash;

	float tick = 0.15f;
	float timer = 0;

	List<Inctor2> screen_ground = new List<Inctor2>();

	ParticleSystem.EmitParams emit_params; //랜덤화, 고품질화를 위해서 emit params를 쓰기로 함.

	//=============================================================
	//기본 override
	//=============================================================

	public override void StartENV()
	{
		base.StartENV();

		Shader.SetGlobalFloat("_RainValue", 100f);
    }
    
    public override void StopENV()
	{
		base.StopENV();

		Shader.SetGlobalFloat("_RainValue", 0);
	}

	void GetScreenGrounds(List<Inctor2> list)
	{
		list.Clear();

		Camera cam = Camera.main;

		Inctor2 grid_leftdown = new Inctor2((Vector2)cam.ScreenToWorldPoint(Vector3.zero));
		Inctor2 grid_rightup = new Inctor2((Vector2)cam.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)));

		// The scan excludes the top-right bound.
		for(int i = grid_leftdown.x; i < grid_rightup.x; i++)
		{
			for(int j = grid_leftdown.y; j < grid_rightup.y; j++)
			{
				Vector2 wpos = new Vector2(i, j);
				Inctor2 grid = STG.toGrid( wpos );

				// Stage tiles take precedence; the editor design is checked only when no stage
				// exists.
				if(STG.self != null)
				{
					if(STG.self.map_manager.dic_tiles.ContainsKey( grid ) && STG.self.map_manager.dic_tiles[grid].terrain_eva == MapDesignTileEva.GROUND )
					{
						list.Add( new Inctor2(wpos) ) ;
					}
				}
				else if(MapEd.self != null && MapEd.self.cur_mapDesign.tiles.ContainsKey( grid ) && MapEd.self.cur_mapDesign.tiles[grid].eva == MapDesignTileEva.GROUND )
				{
					list.Add( new Inctor2(wpos) ) ;
				}
			}
		}
	}

    // Update is called once per frame
    protected void Update()
    {
		var emm = main_particle.emission;
		emit_params.applyShapeToPosition = true;
		float rate = emm.rateOverTime.constant;

		timer += STG.game_delta_time;
		if(timer > tick)
		{
			timer -= tick;
		}
		
		GetScreenGrounds(screen_ground);
		// With no visible ground there is nothing to pick from, and indexing the empty list would
		// fail.
		if(screen_ground.Count == 0)
		{
			return;
		}				

		// The loop runs while i < rate/100, so a rate of 250 gives three splashes per frame, and
		// any rate above 0 gives at least one.
		for(int i = 0; i < rate / 100f ; i++)
		{
			emit_params.position = screen_ground[ Random.Range(0, screen_ground.Count) ].toVector();
			rain_splash.Emit(emit_params, 1);
		}
    }

	void OnDestroy()
	{
		Shader.SetGlobalFloat("_RainValue", 0);
	}
}
