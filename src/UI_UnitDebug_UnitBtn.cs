/*
 * Unit button in the debug panel. It shows a unit's icon and display name, and forwards clicks and
 * pointer-enter to the callbacks that the panel assigns. Each frame it shows the highlighted
 * background while the panel's selected unit is the same object as its data.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_UnitDebug_UnitBtn : MonoBehaviour, IPointerEnterHandler
{
   public MulSp msp_bg;
   public Image img;
   public TMPro.TextMeshProUGUI txt;
   public GameObject hint;
   public TMPro.TextMeshProUGUI hint_txt;
   SD_UNIT data;
   public UI_Panel_UnitDebug unit_debug;
   public Action<SD_UNIT> cb_sel;
   public Action<SD_UNIT> cb_mouse_over;

   public void Set(SD_UNIT data_)
   {
      data = data_;

      Sprite s = null;
      // Icon folders are checked in the order cmd, monster, boss, and the first match wins. If
      // none match, the image is hidden and only the name is shown.
      if (IconDic.self.Has("cmd", data.name) == true)
      {
         s = IconDic.self.Get("cmd", data.name);
      }
      else if (IconDic.self.Has("monster", data.name) == true)
      {
         s = IconDic.self.Get("monster", data.name);
      }
      else if (IconDic.self.Has("boss", data.name) == true)
      {
         s = IconDic.self.Get("boss", data.name);
      }
      if (s != null)
      {
         img.sprite = s;
         img.gameObject.SetActive(true);
      }
      else
      {
         img.gameObject.SetActive(false);
      }
      txt.gameObject.SetActive(true);

      txt.text = data.display_name;
   }

   void Update()
   {
      // Both sides are cast to object, so this compares references and ignores any overloaded
      // equality operator.
      if ((object)unit_debug.selected_unit == (object)data)
      {
         msp_bg.setSprite(1, false);
      }
      else
      {
         msp_bg.setSprite(0, false);
      }
   }

   public void SetAsEmpty()
   {
      // After this, pointer-enter does nothing. A click passes null to cb_sel, and through the
      // panel's callback that clears the selection.
      data = null;
      img.gameObject.SetActive(false);
      txt.gameObject.SetActive(false);
   }

   public void SetSelected(bool selected)
   {
      if (selected == true)
      {
         msp_bg.setSprite(1, true);
      }
      else
      {
         msp_bg.setSprite(0, true);
      }
   }
    public void OnClk()
   {
      // With no callback assigned, a click does nothing.
      if (cb_sel != null)
      {
         cb_sel(data);
      }
   }

   public void OnPointerEnter(PointerEventData eventData)
   {
      if (data != null)
      {
         if (cb_mouse_over != null)
         {
            cb_mouse_over(data);
         }
      }
   }
}
