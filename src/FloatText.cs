/*
 * Spawns short-lived text that rises 0.4 units in 0.4 seconds, then destroys itself after
 * life_time. A static map of occupied start points keeps texts that appear together from
 * overlapping.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class FloatText : MonoBehaviour
{
    private static Dictionary<Vector3, GameObject> dic_pos = new Dictionary<Vector3, GameObject>();//防止位置重复的数据

    public TextMeshPro txtm1;

    public void Show(string str, Vector3 wpos, float life_time = 0.8f)
    {
        // Each clash shifts the text down 0.33; a third text at one spot starts 0.66 below the
        // first.
        while(dic_pos.ContainsKey(wpos))//位置不能重合
        {
            wpos += Vector3.down * 0.33f;
        }
        start_pos = wpos;
        dic_pos.Add(start_pos, gameObject);

        txtm1.text = str;
        transform.position = wpos;
        transform.DOMoveY(wpos.y + 0.4f, 0.4f);
        Destroy(gameObject, life_time);
    }
    public void SetSize(float size)
    {
        this.transform.localScale = Vector3.one * size;
    }
    Vector3 start_pos;
    void OnDestroy()
    {
        // Frees the start point so later texts can use it; start_pos must be the exact key Show
        // added.
        dic_pos.Remove(start_pos);
    }
    public static FloatText CreateFloatText(string str, Vector3 wpos, float life_time = 0.8f)
    {
        wpos.z = -3;//放在人物屏幕前

        var obj = GameObject.Instantiate(STG.self.tp_FloatText, STG.self.transform);
        obj.SetActive(true);
        var text = obj.GetComponent<FloatText>();
        text.Show(str, wpos, life_time);
        return text;
    }
}
