/*
 * Turns raw pointer events into single click, double click, long click, drag release and hotkey
 * calls that subclasses override, and passes drag events on to an enclosing ScrollRect so a list
 * of buttons still scrolls. OnPointerDown records the press time, Update raises a long click once
 * the press has lasted 0.6 s without leaving the button, and OnPointerUp raises a click or double
 * click unless a long click or drag already took the press. The flags are reset on enable, and the
 * hotkey is bound while the button is enabled.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectableButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler,
    IBeginDragHandler, IEndDragHandler, IDropHandler, IDragHandler, IHotKeyText
{

    public SaveData_Key.HotKeys hotkey;
    public TMPro.TextMeshProUGUI txt_hotkey;

    [HideInInspector] public bool use_drag; //打开拖拽功能--在拖拽的时候，不要出发点击事件
    protected bool dragging; //是否正实施拖拽操作
    protected bool moved_out; //按下后是否却已经离开过按钮的范围【短按期间】
    [HideInInspector] public bool pressed; //当前是否处于按下状态
    [HideInInspector] public bool use_longClick; //长按默认关闭
    [HideInInspector] public bool use_reClick; //支持重复点击时间,如果打开则必打开use_longClick
    protected bool long_clicked; //是否长按了
    protected float pd_time; //按下时间
    protected float last_click_time = 0; //上一次点击的时间

    //滚动页面父类
    private UnityEngine.UI.ScrollRect ScrollRectParent;

    //是否未按钮选择
    public bool selected = false;


    public virtual void Awake()
    {
        // GetComponentInParent also checks this object itself; the result is cached for the
        // button's lifetime.
        if (ScrollRectParent == null)
        {
            //获取该button在嵌套父对象上的滚动区域对象
            ScrollRectParent = this.GetComponentInParent<ScrollRect>();
        }
    }

    /// <summary>
    /// Resets press state so a button disabled mid-press does not come back half pressed; the
    /// hotkey bound here is removed in OnDisable, while the text hint, bound only on the Steam
    /// channel, is removed in OnDestroy.
    /// </summary>
    public void OnEnable()
    {
        dragging = false;
        moved_out = false;
        long_clicked = false;
        pressed = false;
        InputEventManager.BindClickEvent(hotkey, OnHotKeyDown);
        if (txt_hotkey != null)
        {
            if (SingletonCMN<GlobalObject>.self.target_channel == TARGET_CHANNEL.Steam)
            {
                txt_hotkey.gameObject.SetActive(true);
                InputEventManager.BindTextHint(this, hotkey);
            }
            else
            {
                txt_hotkey.gameObject.SetActive(false);
            }
        }
    }

    private void OnDestroy()
    {
        InputEventManager.UnBindTextHint( this );
    }

    private void OnDisable()
    {
        InputEventManager.RemoveClickEvent(hotkey, OnHotKeyDown);
    }

    //#点击开始了
    public virtual void OnPointerDown(PointerEventData eventData)
    {
        this.moved_out = false;
        this.long_clicked = false;
        this.pd_time = Time.time;
        pressed = true; //开始按下按钮
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        pressed = false; //松开按钮
        // Unity's input module sends pointer-up before end-drag, so after a drag dragging is still
        // true here and the release goes to OnRemoteRelase instead of a click.
        if (use_drag)
        {
            if (!dragging)
            {
                if (!long_clicked)
                {
                    //查看是否开时使用双击操作
                    if (use_reClick)
                    {
                        // Releases less than 0.2 s after the last click or double click count as a
                        // double click: clicks at 5.00 and 5.15 give OnClick then OnReclick, a gap
                        // of 0.25 gives two OnClick.
                        if (Time.time - last_click_time < 0.2f)
                        {
                            OnReclick();
                        }
                        else
                        {
                            OnClick();
                        }
                    }
                    else
                    {
                        OnClick();
                    }

                    last_click_time = Time.time;
                }
            }
            else
            {
                OnRemoteRelase();
            }
        }

        // Without use_drag a drag still sets dragging, so a release after it raises nothing.
        if (!use_drag && !dragging) //未开启拖拽功能的时候
        {
            if (!long_clicked)
            {
                //查看是否开时使用双击操作
                if (use_reClick)
                {
                    if (Time.time - last_click_time < 0.2f)
                    {
                        OnReclick();
                    }
                    else
                    {
                        OnClick();
                    }
                }
                else
                {
                    OnClick();
                }

                last_click_time = Time.time;
            }
        }
    }

    public virtual void Update()
    {
        // long_clicked makes this fire once per press: pressed at 3.0, the first Update after 3.6
        // calls OnLongClick, and the release then raises no click.
        if (pressed && use_longClick && !long_clicked)
        {
            if (moved_out)
            {
                return;
            }
            var dt = Time.time - this.pd_time;
            if (dt > 0.6f)
            {
                //长按激活，怎么样都不会触发点击事件
                long_clicked = true;
                OnLongClick();
            }
        }
    }

    public virtual void OnLongClick()
    {
    }

    // #移出按钮判断
    public virtual void OnPointerExit(PointerEventData eventData)
    {
        // Stays set until the next press or enable, so leaving the button and coming back still
        // blocks the long click.
        moved_out = true;
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        //启动拖拽状态
        this.dragging = true;

        if (this.ScrollRectParent != null)
        {
            //如果存在滚动区域对象，则手动触发滚动区域对象的拖拽开始方法
            this.ScrollRectParent.OnBeginDrag(eventData);
        }
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        if (this.ScrollRectParent != null)
        {
            //如果存在滚动区域对象，则手动触发滚动区域对象的拖拽方法
            this.ScrollRectParent.OnDrag(eventData);
        }

        // A drag with the right mouse button is ended at once by sending pointer-up and end-drag
        // events to itself, so the release still ends a drag and is no click.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            //通过发送事件的方式模拟鼠标拖拽结束以及抬起操作
            ExecuteEvents.Execute(this.gameObject, eventData, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(this.gameObject, eventData, ExecuteEvents.endDragHandler);
        }
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        //结束拖拽状态
        this.dragging = false;
        if (this.ScrollRectParent != null)
        {
            //如果存在滚动区域对象，则手动触发滚动区域对象的结束拖拽方法
            this.ScrollRectParent.OnEndDrag(eventData);
        }
    }

    public virtual void OnDrop(PointerEventData data)
    {
    }

    /// 单击
    protected virtual void OnClick()
    {
    }

    /// 双击
    protected virtual void OnReclick()
    {

    }

    protected virtual void OnHotKeyDown()
    {
       // A hotkey acts as a single click, with no drag, long-click or double-click checks.
       OnClick();
    }
    
    protected virtual void OnRemoteRelase()
    {

    }
    
    public virtual void Select()
    {
        selected = true;
    }

    public virtual void DeSelect()
    {
        selected = false;
    }

    public void SetHotkeyText( string text )
    {
        txt_hotkey.text = text;
    }
}
