/*
 * Model prefab component that locates its named child parts and takes the hit box size and center
 * from the TARGET_IND sprite. It also clones its ANI child into a UnitAni bound back to this
 * resource.
 */
using System;
using UnityEngine;

public class UnitRes : MonoBehaviour
{
    [NonSerialized]public Transform ANI;
    [NonSerialized]public Transform BAR_DEF;
    [NonSerialized]public Transform SHD_DEF;
    [NonSerialized]public Transform FRAG_DEF;
    [NonSerialized]public Transform TARGET_IND;
    [NonSerialized]public Transform FLOOR_IMG;
    [HideInInspector]public Vector2 size;
    [HideInInspector]public Vector2 center;
    SD_Model sd;
    public void Init()
    {
        ANI=transform.Find("ANI");
        BAR_DEF=transform.Find("BAR_DEF");
        SHD_DEF=transform.Find("SHD_DEF");
        if (SHD_DEF)
        {
            if(!SHD_DEF.gameObject.activeSelf){
                // An inactive shield part counts as absent.
                SHD_DEF=null;
            }
        }
        FRAG_DEF=transform.Find("FRAG_DEF");
        TARGET_IND=transform.Find("TARGET_IND");
        FLOOR_IMG=transform.Find("FLOOR_IMG");
        // Without TARGET_IND the size stays one by one and the center stays at the origin.
        size=Vector2.one;
        center=Vector2.zero;
        if (TARGET_IND!=null)
        {
            size=TARGET_IND.GetComponent<SpriteRenderer>().size;
            center=TARGET_IND.transform.localPosition;
        }
    }
    

    public UnitAni GenAni()
    {
        // Init must have run first so that ANI is set.
        var oo=GameObject.Instantiate(ANI.gameObject);
        UnitAni clone=oo.GetComponent<UnitAni>();
        if (clone==null)
        {
            if (sd==null)
            {
                Debug.LogError("No ANI ? default");
            }
            else
            {
                // The logged name comes from sd when it is set.
                Debug.LogError("No ANI ? "+sd.name);
            }
        }
        clone.res=this;
        return clone;
    }
}
