using UnityEngine;

/// <summary>
/// Ties the on and off events to playing and stopping the main particle system.
/// </summary>
public class ENV_Particle_Base : ENV_Manager_Base
{
	//ENV : background decoration tiles that can turn on or off

	public ParticleSystem main_particle;

	//=============================================================
	//기본 override
	//=============================================================

	public override void StartENV()
	{
		base.StartENV();

		main_particle.Play();


	}
	
	public override void StopENV()
	{
		base.StopENV();

		main_particle.Stop();
	}
}
