/*
 * Shows a requested number of copies of the temp prefab under this object, reusing earlier copies
 * and creating only the ones still missing.
 */
using UnityEngine;
using System.Collections.Generic;


public class MulItem : MonoBehaviour
{
    List<GameObject> items = new List<GameObject>();
    public GameObject temp;
    /// <summary>
    /// 根据数量显示预制体
    /// </summary>
    /// <param name="num">显示个数</param>
    public void SetItem(int num)
    {
        foreach (GameObject obj in items)
        {
            obj.SetActive(false);
        }
        // For example, SetItem(2) after SetItem(5) hides all five, then reactivates the first two.
        for(int i=0;i<num;i++)
        {
            if(i>= items.Count)
            {
                GameObject x = GameObject.Instantiate(temp, transform);
                items.Add(x);
            }
            items[i].SetActive(true);
        }
    }
}
