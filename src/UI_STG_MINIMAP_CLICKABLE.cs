/*
 * Lets the player drag on the minimap to move the main camera. While the pointer is held inside
 * the rect, each frame maps the pointer to a world point under the minimap camera. It then sends
 * the offset from that point to the main camera as a drag change. Releasing or leaving the rect
 * stops it.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class UI_STG_MINIMAP_CLICKABLE : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public RectTransform rt;

    protected bool dragging;
    public void Update () {
        if (dragging)
        {
            Vector2 ld_pos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, Input.mousePosition, STG.self.ui.ui_camera, out ld_pos);
            // Divides by half the rect height, so with a centred pivot the top edge maps to y = 1.
            ld_pos /= rt.rect.height *.5f;

            // Scales by the orthographic size, so y = 1 lands exactly on the top of the minimap
            // camera's view.
            Vector3 tar_pos = STG.self.minimap_cam.transform.position + (Vector3)ld_pos * STG.self.minimap_cam.orthographicSize;
            STG.self.input.OnDragChange((Vector2)(Camera.main.transform.position - tar_pos));
        }
    }
    public virtual void OnPointerDown (PointerEventData eventData) {
        dragging = true;
    }

    public virtual void OnPointerUp (PointerEventData eventData) {
        dragging = false;
    }

    /// <summary>
    /// Leaving the rect ends the drag too, so a release outside it can't leave dragging stuck on.
    /// </summary>
    public virtual void OnPointerExit (PointerEventData eventData) {
        dragging = false;
    }
}
