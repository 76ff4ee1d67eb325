/*
 * Pooled one-shot sound: PlayAt moves it and plays a clip, Update returns it to the pool once the
 * source stops, and ReInit reactivates it.
 */
using UnityEngine;

public class WorldSound : PoolItem
{
    public AudioSource ass;

    public void PlayAt(AudioClip ac, Vector2 wp)
    {
        transform.position = wp;
        ass.PlayOneShot(ac);
    }

    void Update()
    {
        if (ass.isPlaying == false)
        {
            Release();
        }
    }

    public override void ReInit()
    {
        base.ReInit();
        gameObject.SetActive(true);
    }

    public override void Release()
    {
        base.Release();
        gameObject.SetActive(false);
    }
}
