/*
 * Keeps one cached instance per window prefab name and hands it out on request. GetWindow loads
 * the prefab from Resources and parents it under the transform tagged "CANVAS", or reuses the
 * cached instance and brings it to the front. The popup properties are shortcuts for GetWindow
 * with fixed names. GetCanvas builds one child canvas per UI_WINDOW.LAYER, sorted by layer. A
 * separate stack records window order and drops destroyed or disabled entries lazily. Init must
 * run before any lookup because it creates the cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Manager : SingletonCMN<UI_Manager>
{
	/// <summary>
	/// Each property read goes through GetWindow, so the first read instantiates the popup and
	/// every later read also moves it to the front.
	/// </summary>
	public UIPOPUP_General popup_general { get { return GetWindow<UIPOPUP_General>(PATH_GENERAL); } }
	public UI_POP_CMD_INFO popup_cmd_info { get { return GetWindow<UI_POP_CMD_INFO>(PATH_CMD_INFO); } }
	public UIPOPUP_Debug popup_debug { get { return GetWindow<UIPOPUP_Debug>(PATH_DEBUG); } }
	public UI_POP_HELP popup_pop_help { get { return GetWindow<UI_POP_HELP>(PATH_HELP); } }
	public UI_POP_HELP_TUT popup_pop_help_tut { get { return GetWindow<UI_POP_HELP_TUT>(PATH_HELP_TUT); } }
	public UI_POP_OPTION popup_option { get { return GetWindow<UI_POP_OPTION>(PATH_OPTION); } }
	public UI_POP_ACH popup_ach { get { return GetWindow<UI_POP_ACH>(PATH_POP_ACH); } }
	public UI_MAIN_PAUSE pop_up_pause_main { get { return GetWindow<UI_MAIN_PAUSE>(PATH_PAUSE_MAIN); } }
	public UI_CP_POP_PAUSE pop_up_pause_cp { get { return GetWindow<UI_CP_POP_PAUSE>(PATH_PAUSE_CP); } }
	public UI_POP_BUY_FORMAL_EDITION pop_buy_formal_edition { get { return GetWindow<UI_POP_BUY_FORMAL_EDITION>(PATH_BUY_FORMAL_EDITION); } }
	/// <summary>
	/// ui_dic is created here rather than at its declaration, so any GetWindow call before Init
	/// throws NullReferenceException.
	/// </summary>
	protected override void Init()
	{
		base.Init();
		ui_dic = new Dictionary<string, UI_WINDOW>();
	}

	protected void InitCanvas()
	{
		// If no active object carries the tag, FindGameObjectWithTag returns null and reading
		// transform throws.
		cv_root = GameObject.FindGameObjectWithTag("CANVAS").transform;
	}


	/// <summary>
	/// The as cast yields null when the window's component is not a T.
	/// </summary>
	public T OpenWindow<T>(string ui_prefab_name)where T:UI_WINDOW{
		return OpenWindow(ui_prefab_name) as T;
	}

	public UI_WINDOW OpenWindow(string ui_prefab_name)
	{
		// Show runs on every call, even when the cached window is already visible.
		var win = GetWindow(ui_prefab_name);
		if(win != null){
			win.Show();
		}
		return win;
	}

	/// <summary>
	/// With force_new set, the new instance is never stored in ui_dic, so CloseWindow, HideWindow
	/// and IsOpening cannot find it by name.
	/// </summary>
	public UI_WINDOW GetWindow(string ui_prefab_name, bool force_new = false)
	{
		//从dic里尝试获取窗口
		if(!force_new && ui_dic.ContainsKey(ui_prefab_name))
		{
			//存在，且未被摧毁
			if(ui_dic[ui_prefab_name] != null)
			{
				// The Unity null check above treats a destroyed window as null. Moving it to last
				// sibling draws it above its siblings on the same canvas.
				ui_dic[ui_prefab_name].transform.SetAsLastSibling();
				return ui_dic[ui_prefab_name].GetComponent<UI_WINDOW>();
			}
			else
				ui_dic.Remove(ui_prefab_name);//否则，从字典里移除
		}
		
		// Resources.Load returns null for an unknown path, and Instantiate then throws.
		GameObject prefab = Resources.Load<GameObject>(ui_prefab_name);
		// The root is looked up lazily and again whenever the cached root has been destroyed.
		if(cv_root == null)
			InitCanvas();
		GameObject go = null;
		// Without a canvas root, the window is instantiated at the scene root.
		if(cv_root)
			go = UnityEngine.Object.Instantiate(prefab, cv_root) ;
		else
			go = UnityEngine.Object.Instantiate(prefab);

		// A prefab without a UI_WINDOW component returns null and is not cached.
		var win_obj = go.GetComponent<UI_WINDOW>();
		if(win_obj != null)
		{
			if(!force_new)
				ui_dic.Add(ui_prefab_name, win_obj);
			go.transform.SetAsLastSibling();
			return win_obj;
		}
		return null;
	}

	public T GetWindow<T>(string ui_prefab_name, bool force_new = false)where T:UI_WINDOW
	{
		return GetWindow(ui_prefab_name, force_new) as T;
	}

	/// <summary>
	/// Unlike HideWindow, this reads the indexer directly, so a name that was never cached throws
	/// KeyNotFoundException.
	/// </summary>
	public void CloseWindow(string ui_prefab_name)
	{
		if(ui_dic[ui_prefab_name] != null)
			UnityEngine.Object.Destroy(ui_dic[ui_prefab_name].gameObject);
		ui_dic.Remove(ui_prefab_name);
	}

	/// <summary>
	/// Hiding keeps the instance in ui_dic, so the next GetWindow reuses it.
	/// </summary>
	public void HideWindow(string ui_prefab_name)
	{
		if(ui_dic.ContainsKey(ui_prefab_name) && ui_dic[ui_prefab_name] != null)
			ui_dic[ui_prefab_name].Hide(); 
	}

	/// <summary>
	/// One generated canvas per non-default layer. Destroyed entries are removed and rebuilt on the
	/// next request.
	/// </summary>
	protected Dictionary<UI_WINDOW.LAYER, Transform> dic_canvas = new Dictionary<UI_WINDOW.LAYER, Transform>();
	public Transform GetCanvas(UI_WINDOW.LAYER layer)
	{
		// DEFAULT returns cv_root itself, which is still null if no window or canvas has been
		// requested yet.
		if(layer == UI_WINDOW.LAYER.DEFAULT)
			return cv_root;
		if(dic_canvas.ContainsKey(layer))
		{
			if(dic_canvas[layer] != null)
				return dic_canvas[layer];
			else
				dic_canvas.Remove(layer);
		}
		if(cv_root == null)
			InitCanvas();
		GameObject go = new GameObject("CANVAS_" + layer.ToString());
		go.transform.SetParent(cv_root, false);
		var canvas = go.AddComponent<Canvas>();
		var ray = go.AddComponent<UnityEngine.UI.GraphicRaycaster>();

		// The new raycaster is registered with the STG input only when an STG instance exists.
		if(STG.self != null)
			STG.self.input.grs.Add(ray);

		// The cast works only because adding a Canvas gives the object a RectTransform, so this
		// must follow AddComponent<Canvas>.
		var rt = go.transform as RectTransform;
		// Anchors at 0 and 1 with zero offsets stretch the canvas over its whole parent.
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.offsetMin = Vector2.zero;
		rt.offsetMax = Vector2.zero;

		canvas.overrideSorting = true;
		canvas.gameObject.layer = LayerMask.NameToLayer("UI");

		canvas.sortingLayerName = "UI";
		// overrideSorting lets each layer sort on its own. A layer whose enum value is 2 gets
		// order 2000, above every layer with a lower value.
		canvas.sortingOrder = ((int)layer) * 1000;
		dic_canvas.Add(layer, go.transform);
		return go.transform;
	}

	/// <summary>
	/// True only for a cached, live window whose component is active and enabled.
	/// </summary>
	public bool IsOpening(string window)
	{
		if(!ui_dic.ContainsKey(window))
			return false;
		if(ui_dic[window] == null)
			return false;
		return ui_dic[window].isActiveAndEnabled;
	}
#region STACK 窗口堆栈
	/// <summary>
	/// Entries may go stale when windows are destroyed or disabled. IsStackEmpty pops them from the
	/// top.
	/// </summary>
	protected Stack<UI_WINDOW>ui_stack = new Stack<UI_WINDOW>();

	//窗口是否在堆栈顶
	public bool IsStackTop(UI_WINDOW window)
	{
		// IsStackEmpty prunes stale top entries first, so Peek sees a live window.
		if(IsStackEmpty())
			return false;
		return (ui_stack.Peek() == window);
	}
	//获取窗口并压入栈
	public T StackWindow<T>(string ui_prefab_name)where T:UI_WINDOW
	{
		// The window is pushed but not shown; the caller must call Show.
		var win = GetWindow<T>(ui_prefab_name);
		PushToStack(win);
		return win;
	}
	//压入堆栈
	public void PushToStack(UI_WINDOW window)
	{
		// This only blocks pushing the current top again; the same window can still sit deeper in
		// the stack.
		if(IsStackTop(window))
			return;
		ui_stack.Push(window);
	}

	//堆栈是否为空(空指栈内无处于激活状态的窗口)
	public bool IsStackEmpty()
	{
		// Pops from the top until it reaches a live window whose component is enabled. For
		// example, with B disabled on top of live A, B is popped and the result is false with A on
		// top.
		bool found = false;
		while (!found && ui_stack.Count > 0) {
			var win = ui_stack.Peek();
			if(win == null || !win.enabled)
				ui_stack.Pop();
			else
				found = true;
		}
		return ui_stack.Count == 0;
	}

	/// <summary>
	/// Returns true and pops only when the window is the live top. Stale entries on top are pruned
	/// first by IsStackTop.
	/// </summary>
	public bool PopWindow(UI_WINDOW window)
	{
		if(IsStackTop(window))
		{
			ui_stack.Pop();
			return true;
		}
		else if(ui_stack.Count > 0 && ui_stack.Peek() == null)
			ui_stack.Pop();
		return false;
	}
#endregion
	/// <summary>
	/// These names are passed straight to Resources.Load, so they must match prefab paths inside a
	/// Resources folder.
	/// </summary>
	public const string PATH_GENERAL 		= "pop_general";
	public const string PATH_DEBUG 			= "pop_debug";
	public const string PATH_CMD_INFO 		= "pop_cmd_info";
	public const string PATH_MOD_INFO 		= "pop_mod_info";
	public const string PATH_HELP 			= "pop_help";
	public const string PATH_HELP_TUT 		= "pop_help_tut";
	public const string PATH_UNIT_INFO 		= "pop_unit_info";
	public const string PATH_OPTION		 	= "pop_option";
	public const string PATH_POP_ACH 		= "pop_ach_notice";

	public const string PATH_PAUSE_MAIN		= "pop_pause_main";
	public const string PATH_PAUSE_CP		= "pop_pause_cp";


	public const string PATH_BUY_FORMAL_EDITION = "POP_BUY_FORMAL_EDITION";
	
	/// <summary>
	/// One instance per prefab name. Entries can hold destroyed objects until GetWindow finds them
	/// and removes them.
	/// </summary>
	protected Dictionary<string, UI_WINDOW> ui_dic;
	/// <summary>
	/// Found lazily by tag through InitCanvas.
	/// </summary>
	protected Transform cv_root;
}
