/*
 * Unity component holding a building's line and color sprites plus a 2D offset.
 */
using UnityEngine;

public class BuildingSetting : MonoBehaviour
{
    public Sprite sp_line;
    public Sprite sp_color;

    public Vector2 offset;
}
