/*
 * Binds a child Toggle to a boolean option through a getter and a setter. SetUp reads the current
 * value and forwards user changes to the setter. Update re-reads the getter every frame, so the
 * toggle follows changes made elsewhere. An optional image can be shown or hidden separately.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class UI_OPT_TOGGLE : MonoBehaviour
{
    public Image img;
    /// <summary>
    /// Stays null until SetUp runs, so Update does nothing before that.
    /// </summary>
    Toggle slider;

    public Func<bool> ValueGetter;
    public Action<bool> ValueSetter;

    public void SetUp(Func<bool> _ValueGetter, Action<bool> _ValueSetter)
    {
        ValueGetter = _ValueGetter;
        ValueSetter = _ValueSetter;

        slider = GetComponentInChildren<Toggle>(true);
        slider.isOn = ValueGetter();

        // Each SetUp call adds another listener rather than replacing the earlier one.
        slider.onValueChanged.AddListener( (v) =>
        {
            ValueSetter( v );
        });
    }

    public void SetImg( Sprite sp )
    {
        this.img.sprite = sp;
        this.img.gameObject.SetActive( true );
    }

    public void SetImgOff()
    {
        this.img.gameObject.SetActive( false );
    }

    private void Update()
    {
        if( slider != null )
        {
            slider.isOn = ValueGetter();
        }
    }
}
