/*
 * Minimap marker for one unit: Init picks its sprite by side, and UpdateIcon shows or hides it by
 * fog-of-war visibility at the marker's position.
 */
using UnityEngine;

public class MiniIcon_Unit : MonoBehaviour
{
    public MulSp icon;

    private bool inited = false;

    public bool hide_in_fow = true;

    public void Init(STG_Unit unit)
    {
        inited = true;
        // Player units get sprite 1, and every other fraction gets sprite 2.
        if (unit.fraction == Fraction.PLAYER)
        {
            icon.setSprite(1, true);
        }
        else
        {
            icon.setSprite(2, true);
        }
    }


    public void UpdateIcon()
    {
        if (!hide_in_fow || STG.self.fow.QuerryPosVisible(transform.position))
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }

    }

    public void SetIcon(Sprite sp)
    {
		icon.setSprite(sp, true);
    }

}
