/*
 * Forwards EventSystem pointer and drag callbacks to public delegate fields so other code can
 * subscribe without its own handler component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// Because it implements the drag interfaces, the EventSystem sends drags to this object rather
/// than to a parent handler, even when the drag delegates are null.
/// </summary>
public class UI_Event_Agent : MonoBehaviour, IPointerDownHandler ,IPointerClickHandler, IPointerUpHandler,IPointerExitHandler, IPointerEnterHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{

    public System.Action<PointerEventData> EVENT_POINTER_UP;

    public System.Action<PointerEventData> EVENT_POINTER_DOWN;

    public System.Action<PointerEventData> EVENT_POINTER_CLICK;

    public System.Action<PointerEventData> EVENT_POINTER_ENTER;

    public System.Action<PointerEventData> EVENT_POINTER_EXIT;

    public System.Action<PointerEventData> EVENT_BEGIN_DRAG;

    public System.Action<PointerEventData> EVENT_ON_DRAG;

    public System.Action<PointerEventData> EVENT_END_DRAG;
    /// <summary>
    /// Each handler calls its delegate only when something is attached, so unset events are
    /// ignored.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (EVENT_POINTER_UP != null)
        {
            EVENT_POINTER_UP(eventData);
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (EVENT_POINTER_DOWN != null)
        {
            EVENT_POINTER_DOWN(eventData);
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (EVENT_POINTER_CLICK != null)
        {
            EVENT_POINTER_CLICK(eventData);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(EVENT_POINTER_ENTER != null)
        {
            EVENT_POINTER_ENTER(eventData);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (EVENT_POINTER_EXIT != null)
        {
            EVENT_POINTER_EXIT(eventData);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (EVENT_BEGIN_DRAG!= null)
        {
            EVENT_BEGIN_DRAG(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (EVENT_ON_DRAG != null)
        {
            EVENT_ON_DRAG(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (EVENT_END_DRAG != null)
        {
            EVENT_END_DRAG(eventData);
        }
    }
}
