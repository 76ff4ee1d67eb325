/*
 * Runs queued jobs one at a time. While jobs remain, Update adds time and sets progress to
 * time_passed over time_max. When time reaches time_max, or 1 second with quick build, it calls
 * the callback, resets progress and removes one job.
 */
using UnityEngine;

public class Worker {
	private System.Action CALLBACK;

	public float time_passed;
	public SuperValue<float> time_max;
	
	/// <summary>
	/// 进度值
	/// </summary>
	public float progress_value;

	public int jobs;

	public Worker( System.Action cb ) {
		jobs = 0;
		progress_value = 0;
		CALLBACK = cb;
	}

	public void Reset() {
		jobs = 0;
		progress_value = 0;
		time_passed = 0;
	}

	public void AddJob() {
		jobs++;
	}

	public void Update( float delta ) {
		
		if ( jobs > 0 ) {
			time_passed += delta;

			progress_value = time_passed / time_max.value;
			
			if ( time_passed >= time_max.value || ( STG_Debug.use_quick_build && time_passed >= 1f ) ) {
				if ( CALLBACK != null ) CALLBACK();

				// Extra time is dropped; for example, with time_max 5 a frame ending at 5.3 starts
				// the next job at 0.
				time_passed = 0;
				progress_value = 0;

				jobs--;
			}
		}
	}
}
