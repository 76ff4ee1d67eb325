/*
 * Moves to a world position and emits one alert particle there.
 */
using UnityEngine;

public class MiniBattleAlert : MonoBehaviour
{
	public ParticleSystem ps;

	public void DoAlert(Vector3 wpos)
	{
		transform.position = wpos;
		ps.Emit(1);
	}
}
