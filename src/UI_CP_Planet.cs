/*
 * Switches the planet to one index, setting the sprite and the material's _BlendTex from two
 * parallel lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//Planet管理器
public class UI_CP_Planet : MonoBehaviour
{
    public List<Sprite> sps;

    public List<Texture2D> sps_grey;
    public SpriteRenderer sr;

    public Material mat_planet;
    public void SetPlanet(int ind)
    {
        // ind must be valid in both sps and sps_grey.
        sr.sprite = sps[ind];
        mat_planet.SetTexture("_BlendTex", sps_grey[ind]);
    }
}
