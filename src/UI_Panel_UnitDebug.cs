/*
 * Debug panel for spawning units. The first Show groups every SD_UNIT by its debug_type parsed as
 * a Cate and builds the category buttons and a fixed pool of PAGE_LEN unit buttons. SetCate
 * chooses a category's list and resets to page 0, and RenderList fills the pool with that page's
 * slice. While a unit is selected, Update turns off game input, and a left click outside the UI
 * spawns the unit at the mouse. Alt spawns it as a monster, Shift keeps the selection after
 * spawning, and a right click clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_Panel_UnitDebug : MonoBehaviour
{
    public enum Cate
    {
        NONE,
        DEFAULT,
        SYSTEM,
        LEVEL,
        HARDCORE,
        BATTALION,
        CHRNO,
        DOCTOR,
        M_BUG,
        M_STONE,
        M_MAC,
        OTHER,
        num
    }
    
    public const int PAGE_LEN = 12;

   // Hint
   public TMPro.TextMeshProUGUI txt_hint_name;

   // Cate
   public GameObject tp_cate_btn;
   public Transform con_cate_btns;
   List<UI_UnitDebug_CateBtn> cate_btns;

   // Branc
   public GameObject tp_unit_btn; // 12
   public Transform con_unit_btns;
   List<UI_UnitDebug_UnitBtn> unit_btns;

   // Data
   Dictionary<UI_Panel_UnitDebug.Cate, List<SD_UNIT>> dic_all_data = new Dictionary<Cate, List<SD_UNIT>>();
   public TMPro.TextMeshProUGUI txt_page;
   public MulColor mc_bg;
   List<SD_UNIT> list_unit_cur_page;

   // Selected Unit
   public SD_UNIT selected_unit;
   public Cate cur_cate = Cate.NONE;
   int cur_page;

   bool inited = false;
   public void Show()
   {
      Init();
      gameObject.SetActive(true);
      SetCate(Cate.DEFAULT);
   }

    void Init()
   {
      // The data and buttons are built only once. Later Show calls reuse them.
      if (inited == true)
      {
         return;
      }
      inited = true;

      // reg all unit datas
      dic_all_data.Clear();
      foreach (SD_UNIT sd in SDBase<SD_UNIT>.dic.Values)
      {
         Cate type = UI_Panel_UnitDebug.Cate.NONE;
         // If debug_type does not parse, TryParse leaves type at default, which is NONE. Those
         // units go into the NONE list, which has no button.
         Enum.TryParse<UI_Panel_UnitDebug.Cate>( sd.debug_type, out type);
         RegUnitSd(sd, type);
      }

      // These four units are also listed under DEFAULT, whatever their debug_type is. The
      // dictionary indexer throws if any of these names is absent.
      RegUnitSd(SDBase<SD_UNIT>.dic["T_HARDCORE_MINIBOT"], Cate.DEFAULT);
      RegUnitSd(SDBase<SD_UNIT>.dic["T_HARDCORE_FORTRESS"], Cate.DEFAULT);
      RegUnitSd(SDBase<SD_UNIT>.dic["T_BUG_SPIT"], Cate.DEFAULT);
      RegUnitSd(SDBase<SD_UNIT>.dic["BD_BUG_SPIT"], Cate.DEFAULT);

      // build cate btns
      cate_btns = new List<UI_UnitDebug_CateBtn>();
      // i runs from 1 to 11, giving one button for each category from DEFAULT to OTHER and
      // skipping NONE.
      for (int i = (int)Cate.NONE + 1; i < UI_Panel_UnitDebug.PAGE_LEN; ++i)
      {
         GameObject go = Instantiate(tp_cate_btn, con_cate_btns);
         go.SetActive(true);
         UI_UnitDebug_CateBtn btn = go.GetComponent<UI_UnitDebug_CateBtn>();
         btn.SetUp((Cate)i);
         cate_btns.Add(btn);
      }

      // build units btns
      unit_btns = new List<UI_UnitDebug_UnitBtn>();

      // One pool of PAGE_LEN buttons is reused for every page and category; buttons past the end
      // of the list are hidden.
      for (int i = 0; i < PAGE_LEN; ++i)
      {
         GameObject go = Instantiate(tp_unit_btn, con_unit_btns);
         go.SetActive(true);
         UI_UnitDebug_UnitBtn cb = go.GetComponent<UI_UnitDebug_UnitBtn>();
         unit_btns.Add(cb);
      }
   }   

   void RegUnitSd(SD_UNIT sd, Cate super_type)
   {
      if (dic_all_data.ContainsKey(super_type) == false)
      {
         dic_all_data.Add(super_type, new List<SD_UNIT>());
      }
      dic_all_data[super_type].Add(sd);
   }

    public void Close()
   {
      STG.self.input.active = true;
      gameObject.SetActive(false);
   }

   public void PageLeft()
   {
      if (cur_page > 0)
      {
         cur_page--;
         RenderList();
      }
   }
   public void PageRight()
   {
      // total_page is the index of the last page. 25 units give 24 / 12 = 2, so pages 0..2. An
      // empty list gives -1 / 12 = 0 under integer truncation, so it still counts as one page.
      int total_page = (list_unit_cur_page.Count - 1) / PAGE_LEN;
      if (cur_page < total_page)
      {
         cur_page++;
         RenderList();
      }
   }

   public void SetCate(Cate type)
   {
      // Selecting the category that is already current does nothing, so the page is kept. This
      // also happens when Show asks for DEFAULT again.
      if (cur_cate != type)
      {
         cur_cate = type;
         cur_page = 0;
         if (dic_all_data.ContainsKey(type) == false)
         {
            dic_all_data.Add(type, new List<SD_UNIT>());
         }
         list_unit_cur_page = dic_all_data[type];

         RenderList();
      }
   }

   public void RenderList()
   {
      int total_page = (list_unit_cur_page.Count - 1) / PAGE_LEN;
      txt_page.text = (cur_page + 1).ToString() + "/" + (total_page + 1).ToString();

      for (int i = 0; i < PAGE_LEN; ++i)
      {
         // On page 1, slot i = 3 maps to index 1 × 12 + 3 = 15.
         int index = cur_page * PAGE_LEN + i;
         if (index <= list_unit_cur_page.Count - 1)
         {
            unit_btns[i].gameObject.SetActive(true);
            unit_btns[i].Set(list_unit_cur_page[index]);
            // The callbacks are reassigned on every render. Clicking sets the panel's selected
            // unit, and hovering shows the unit's name in the hint text.
            unit_btns[i].cb_sel = (SD_UNIT sd_unit) => { selected_unit = sd_unit; };
            unit_btns[i].cb_mouse_over = (SD_UNIT sd_data) => { txt_hint_name.text = sd_data.name; };
         }
         else
         {
            unit_btns[i].gameObject.SetActive(false);
         }
      }
   }

   void Update()
   {
      bool is_alt = Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
      bool is_shirt = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

      if (selected_unit != null)
      {
         // Background index 1 means Alt is held and the spawn will be a monster. Index 2 means a
         // player spawn, and index 0 means nothing is selected. Game input is set every frame from
         // the selection state; Close turns it back on.
         mc_bg.setColor((is_alt == true) ? 1 : 2);
         STG.self.input.active = false;
      }
      else
      {
         mc_bg.setColor(0);
         STG.self.input.active = true;
      }

      // Clicks over UI elements, including this panel, never spawn a unit.
      if (selected_unit != null &&
          STG.self.input.IsPointerOverUI(Input.mousePosition) == false && 
          Input.GetMouseButtonDown(0) == true)
      {
         CreateUnit(selected_unit.name, is_alt);

         // stay = false
         if (is_shirt == false)
         {
            selected_unit = null;
         }
      }
      if (Input.GetMouseButtonDown(1) == true)
      {
         selected_unit = null;
      }
   }

   void CreateUnit(string unit_name, bool as_monster)
   {
      if (unit_name == null || unit_name == "")
      {
         return;
      }
      if (as_monster == true)
      {
         // A monster spawn is only created. A player spawn whose type is TROOP is also registered
         // with STG's command object.
         STG.self.CreateUnitFromSD(unit_name, STG.getMouseWP(), Fraction.MONSTER);
      }
      else
      {
         STG_Unit u = STG.self.CreateUnitFromSD(unit_name, STG.getMouseWP(), Fraction.PLAYER);
         if (u.sd.unit_type == UNIT_TYPE.TROOP)
         {
            STG.self.command.RegUnit(u);
         }
      }
   }
}
