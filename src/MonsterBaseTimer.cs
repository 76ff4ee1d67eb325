/*
 * Holds inspector references to a nest, a sprite renderer and a text mesh.
 */
using UnityEngine;

public class MonsterBaseTimer : MonoBehaviour
{
    public BD_MonsterNest nest;
    public SpriteRenderer sr;
    public TextMesh txtm;
}
