/*
 * Circular no-tap zone. While enabled, a touch point closer than radius to its position spawns an
 * error effect, plays an error sound and clears the by-reference tapable flag. Update, which also
 * runs in edit mode, scales the object to twice the radius.
 */
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

[ExecuteInEditMode]
public class TapMark : MonoBehaviour
{
    public float radius;

    void OnEnable()
    {
        SingletonCMN<GlobalEvent>.self.EVENT_TOUCH_MOVE_BEFORE += OnTouchMove;
    }
    void OnDisable()
    {
        SingletonCMN<GlobalEvent>.self.EVENT_TOUCH_MOVE_BEFORE -= OnTouchMove;
    }

    void OnTouchMove(ref Vector2 mp, ref bool tapable)
    {
        if (Vector2.Distance(mp, (Vector2)transform.position) < radius)
        {
            VEffect.CreateAtPos("SKILL_CAST_ERROR", mp);
            SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click_error, SoundChannel.UI, true);
            tapable = false;
        }
    }

    void Update()
    {
        transform.localScale = Vector3.one * radius * 2;
    }
}
