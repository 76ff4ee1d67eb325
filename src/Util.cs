/*
 * Small helpers: an unpadded minutes:seconds formatter and a clone-and-activate for components.
 */
using UnityEngine;

public class Util  
{
	public static string toTimeString(float seconds)
	{
		// Minutes are not padded: 125.7 gives 2:05.
		int minutes = (int)(seconds / 60);
		int seconds_remain = (int)(seconds - minutes * 60);
		string s = minutes.ToString() + ":" + seconds_remain.ToString("00");
		return s;
	}

	public static T Dulplicate<T>(MonoBehaviour compo, Transform parent = null) where T:MonoBehaviour
	{
		var obj = GameObject.Instantiate(compo.gameObject, parent);
		obj.SetActive(true);
		return obj.GetComponent<T>();
	}
}
