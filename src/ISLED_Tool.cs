/*
 * Base for map-editor tools: subclasses override the empty hooks they need, and the helpers turn
 * the mouse position into a world point or a grid cell through the main camera.
 */
using UnityEngine;

public class ISLED_Tool
{
	public Sprite tool_icon;
	public Texture2D tool_tex;
	public string display_name;
	public string cata;

	public virtual void OnSelect() {

	}
	public virtual void GetPreview() { }
	public virtual void OnClick() {	}
	public virtual void OnMouseDown() {	}
	public virtual void OnMouseUp() { }
	public virtual void OnPickBtnDown() {	}
	public virtual void OnUpdate() { }
	public virtual void OnDoubleClick() { }

	protected Vector2 MouseWP()
	{
		Vector3 mp = Input.mousePosition;
		// A depth of 10 in front of the main camera is passed to ScreenToWorldPoint; MouseINC uses
		// the same depth before STG.toGrid.
		mp.z = 10;
		return Camera.main.ScreenToWorldPoint(mp);
	}

	public static Inctor2 MouseINC()
	{
		Vector3 mp = Input.mousePosition;
		mp.z = 10;
		return STG.toGrid((Vector2)Camera.main.ScreenToWorldPoint(mp));
	}

	/// <summary>
	/// 选中工具的时候，用层级选择
	/// </summary>
	public virtual void SelectSource() {}
}
