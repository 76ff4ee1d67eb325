/*
 * Shows a locked or unlocked look, re-rendered every frame. The state comes from a bound function
 * when one is set, otherwise from a stored flag.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_Locker : MonoBehaviour
{
    [Header("绑定")]
    public GameObject img_locker;
    public TextMeshProUGUI txt_hint;
    public MulColor mcl;
    public MulSp msp;

    [Header("设定")]
    public Color unlock_txt_col;
    public Color lock_txt_col;

    bool locker = false;
    System.Func<bool> lock_binder = null;
    /// <summary>
    /// A bound function takes priority over the stored flag.
    /// </summary>
    public bool is_lock
    {
        get {
            if (lock_binder != null)
                return lock_binder();
            return locker;
        }
    }

    /// <summary>
    /// Lock and UnLock drop any bound function so the fixed flag applies again.
    /// </summary>
    public void Lock()
    {
        lock_binder = null;
        locker = true;
    }
    public void UnLock()
    {
        lock_binder = null;
        locker = false;
    }
    public void BindLock(System.Func<bool> binder)
    {
        lock_binder = binder;
    }
    /// <summary>
    /// Locked uses color preset and sprite 0 with lock_txt_col; unlocked uses 1 and unlock_txt_col.
    /// </summary>
    public void Render()
    {
        if (is_lock)
        {
            img_locker?.SetActive(true);
            if (txt_hint)
                txt_hint.color = lock_txt_col;
            mcl?.setColor(0);
            msp?.setSprite(0, true);
        }
        else
        {
            img_locker?.SetActive(false);
            if (txt_hint)
                txt_hint.color = unlock_txt_col;
            mcl?.setColor(1);
            msp?.setSprite(1, true);
        }
    }
    public void Update()
    {
        Render();
    }
}
