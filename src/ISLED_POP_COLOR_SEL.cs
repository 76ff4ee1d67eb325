/*
 * Runs a hue-and-shade colour picker popup. Show(Color, callback) keeps only the hue of the given
 * colour, at full saturation and value, as base_color, draws a hue bar and a 256 by 256 shade
 * block from it, and stores the callback. Dragging the bar picks a new base hue and redraws the
 * block. Dragging the block moves block_pos, which UpdateSelectedColor turns into one texel of the
 * block texture. While use_update is true each such change goes to the callback; Confirm sends
 * selected_color once more and hides, and both drags move a pointer with a one-pixel preview that
 * is hidden when the drag ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ISLED_POP_COLOR_SEL : UI_WINDOW
{
	[HideInInspector]
	public bool use_update = true;

	[Header("展示图片")]
	public RawImage color_bar;
	public RawImage color_block;

	[Header("按钮")]
	public Button btn_confirm;
	public Button btn_cancel;

	[Header("指针")]
	public GameObject pointer;
	public RawImage color_preview;

	UI_Event_Agent ea_bar;
	UI_Event_Agent ea_block;
	Texture2D tex_bar;
	Texture2D tex_block;
	Texture2D tex_preview;
	/// <summary>
	/// Normalised position inside the shade block; the default (1,1) scales past the last texel and
	/// is clamped to (255,255), the brightest and most saturated corner.
	/// </summary>
	Vector2 block_pos = Vector2.one;

	Color base_color;
	Color selected_color;
	TOOL_Brush brush;
	Action<Color> callback;
	int ColorLevel = 256;
	/// <summary>
	/// Seven stops, with red repeated at the end, give six equal segments around the hue circle for
	/// the bar.
	/// </summary>
	Color[] Original_Color = new Color[]{ Color.red, Color.yellow, Color.green, Color.cyan, Color.blue, Color.magenta, Color.red };
	Color[] array_bar;
	Color[] array_block;
	Vector3[] temp_coners = new Vector3[4];

	void Awake()
	{
		btn_confirm.onClick.AddListener(OnBtn_Confirm);
		btn_cancel.onClick.AddListener(OnBtn_Cancel);

		// Reuses an event agent already on the image or adds one, so the drag handlers below
		// always have a source.
		if (!color_bar.TryGetComponent<UI_Event_Agent>(out ea_bar))
			ea_bar = color_bar.gameObject.AddComponent<UI_Event_Agent>();
		if (!color_block.TryGetComponent<UI_Event_Agent>(out ea_block))
			ea_block = color_block.gameObject.AddComponent<UI_Event_Agent>();

		ea_bar.EVENT_ON_DRAG += OnBarDrag;
		ea_block.EVENT_ON_DRAG += OnBlockDrag;
		ea_bar.EVENT_END_DRAG += OnBarDragEnd;
		ea_block.EVENT_END_DRAG += OnBlockDragEnd;
	}
	private void OnDestroy()
	{
		btn_confirm.onClick.RemoveListener(OnBtn_Confirm);
		btn_cancel.onClick.RemoveListener(OnBtn_Cancel);
		ea_bar.EVENT_ON_DRAG -= OnBarDrag;
		ea_block.EVENT_ON_DRAG -= OnBlockDrag;
		ea_bar.EVENT_END_DRAG -= OnBarDragEnd;
		ea_block.EVENT_END_DRAG -= OnBlockDragEnd;
	}
	
	public void Show(Color preview, Action<Color> cb)
	{
		base.Show(true);
		callback = cb;

		var temp_hsv = new Vector3();
		Color.RGBToHSV(preview, out temp_hsv.x, out temp_hsv.y, out temp_hsv.z);
		// Saturation and value are forced to 1 so the block can span white-to-hue across and
		// black-to-colour upward.
		base_color = Color.HSVToRGB(temp_hsv.x, 1f, 1f);
		SetUp_ColorBar();
		UpdateColorBlock();

		// UpdateColorBlock has already set selected_color from the block at block_pos and, with
		// use_update on, passed that block colour to the new callback; this replaces it with the
		// given colour, so confirming without dragging returns the preview.
		selected_color = preview;
	}
	public override void Show(bool sfx = true)
	{
		base.Show(sfx);
		// Reopens with the last base hue and a null callback, so a later Confirm only hides.
		this.Show(base_color, null);
	}
	public override void Hide(bool sfx = true) 
	{
		base.Hide(sfx);
	}
	public void OnBtn_Confirm()
	{
		callback?.Invoke(selected_color);
		Hide();
	}
	public void OnBtn_Cancel()
	{
		Hide();
	}

	void SetUp_ColorBar()
	{
		if (array_bar == null)
			array_bar = new Color[ColorLevel];

		var texture = new Texture2D(ColorLevel, 1);
		// With 256 levels and 6 segments, step is 256/6+1 = 43, so shift = i/43 reaches at most 5
		// for i = 255 and shift+1 never passes index 6.
		int step = (ColorLevel / (Original_Color.Length - 1)) + 1;
		for (int i = 0; i < ColorLevel; i++)
		{
			int shift = i / step;
			// Example: i = 50 gives shift 1 and t = (50-43)/43 ≈ 0.16, a colour just past yellow
			// toward green.
			var color = Color.Lerp(Original_Color[shift], Original_Color[shift + 1], (1f*i - shift*step) / step);
			array_bar[i] = color;
		}
		texture.SetPixels(array_bar);		
		texture.Apply();
		color_bar.texture = texture;
		tex_bar = texture;
	}

	private void UpdateColorBlock()
	{
		if (tex_block == null)
			tex_block = new Texture2D(ColorLevel, ColorLevel);

		if (array_block == null)
			array_block = new Color[ColorLevel * ColorLevel];

		for (int i = 0; i < ColorLevel; i++)
		{
			for (int j = 0; j < ColorLevel; j++)
			{
				// i is the column and blends from white at the left to the base hue; j is the row
				// and darkens from black at the bottom up to that blend, since SetPixels fills
				// rows from the bottom.
				Color color = Color.Lerp(Color.white, base_color, 1f*i / ColorLevel);
				color = Color.Lerp(Color.black, color, 1f*j / ColorLevel);

				// Row-major index: column i plus row j times the width.
				array_block[i + j * ColorLevel] = color;
			}
		}
		tex_block.SetPixels(array_block);
		tex_block.Apply();
		tex_block.wrapMode = TextureWrapMode.Clamp;
		color_block.texture = tex_block;
		UpdateSelectedColor();
	}

	void UpdateSelectedColor()
	{
		// block_pos is scaled to texel units and clamped into 0..255 on each axis, so a drag
		// outside the block picks the nearest edge texel.
		Inctor2 temp = new Inctor2(block_pos * (float)ColorLevel);
		if (temp.x < 0) temp.x = 0;
		if (temp.y < 0) temp.y = 0;
		if (temp.x >= ColorLevel) temp.x = ColorLevel - 1;
		if (temp.y >= ColorLevel) temp.y = ColorLevel - 1;
		selected_color = tex_block.GetPixel(temp.x, temp.y);

		// With use_update on, every intermediate colour reaches the callback live, not only on
		// Confirm.
		if(use_update)
			callback?.Invoke(selected_color);
	}

	void OnBarDrag(UnityEngine.EventSystems.PointerEventData data)
	{
		var mp = data.position;
		var rect = color_bar.rectTransform.rect;
		Vector2 localpos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(color_bar.rectTransform, mp, data.enterEventCamera, out localpos);

		// Local x is measured from the pivot; ratio is 0 at local x = -width and 1 at local x = 0.
		float ratio = (rect.width + localpos.x) / rect.width;

		// Mathf.Lerp clamps ratio to 0..1, so the sampled texel stays within 0..255 even when the
		// drag passes the bar's ends.
		base_color = tex_bar.GetPixel((int)Mathf.Lerp(0, 255, ratio), 0);
		UpdateColorBlock();

		//指针
		if (data.enterEventCamera != null)
		{
			// Corner 0 is bottom-left and corner 2 top-right; their screen projections bound the
			// pointer.
			color_bar.rectTransform.GetWorldCorners(temp_coners);

			// 计算屏幕位置
			var screen_Min = (Vector2)data.enterEventCamera.WorldToScreenPoint(temp_coners[0]);
			var screen_Max = (Vector2)data.enterEventCamera.WorldToScreenPoint(temp_coners[2]);

			// 限制指针位置在屏幕内，以及在 色相条 中
			if (mp.x < screen_Min.x) mp.x = screen_Min.x;
			if (mp.y < screen_Min.y) mp.y = screen_Min.y;
			if (mp.x > screen_Max.x) mp.x = screen_Max.x;
			if (mp.y > screen_Max.y) mp.y = screen_Max.y;

			// 产生指针，并设置 预览
			ShowPointerAndSetColor(data.enterEventCamera.ScreenToWorldPoint(mp), base_color);
		}
	}

	void OnBarDragEnd(UnityEngine.EventSystems.PointerEventData data)
	{
		HidePointer();
	}

	void OnBlockDrag(UnityEngine.EventSystems.PointerEventData data)
	{
		var mp = data.position;
		var rect = color_block.rectTransform.rect;
		Vector2 localpos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(color_block.rectTransform, mp, data.enterEventCamera, out localpos);

		Vector2 wh = new Vector2(rect.width, rect.height);
		// Same pivot-relative mapping as the bar, on both axes; it is not clamped here because
		// UpdateSelectedColor clamps the texel.
		block_pos = (wh + localpos) / wh;
		UpdateSelectedColor();

		// 指针
		if (data.enterEventCamera != null)
		{
			color_block.rectTransform.GetWorldCorners(temp_coners);

			// 计算屏幕位置
			var screen_Min = (Vector2)data.enterEventCamera.WorldToScreenPoint(temp_coners[0]);
			var screen_Max = (Vector2)data.enterEventCamera.WorldToScreenPoint(temp_coners[2]);

			// 限制指针位置在屏幕内，以及在 色块 中
			if (mp.x < screen_Min.x) mp.x = screen_Min.x;
			if (mp.y < screen_Min.y) mp.y = screen_Min.y;
			if (mp.x > screen_Max.x) mp.x = screen_Max.x;
			if (mp.y > screen_Max.y) mp.y = screen_Max.y;

			// The block preview shows the picked shade, while the bar preview shows the new base
			// hue.
			ShowPointerAndSetColor(data.enterEventCamera.ScreenToWorldPoint(mp), selected_color);
		}
	}

	void OnBlockDragEnd(UnityEngine.EventSystems.PointerEventData data)
	{
		HidePointer();
	}

	void ShowPointerAndSetColor(Vector2 wpos, Color color)
	{
		pointer.gameObject.SetActive(true);
		pointer.transform.position = wpos;

		// The one-pixel preview texture is created once and rewritten on each drag step.
		if (tex_preview == null)
			tex_preview = new Texture2D(1, 1);
		tex_preview.SetPixel(0, 0, color);
		tex_preview.Apply();
		color_preview.texture = tex_preview;
	}

	void HidePointer()
	{
		pointer.gameObject.SetActive(false);
	}
}
