/*
 * Shows a dialogue box whose text types out character by character, then fades it away after a
 * pause. Show fades the canvas group in, restarts the TextTweener and schedules proc_Hide.
 * proc_Hide waits while the tweener reports a running coroutine, then counts down before fading
 * out. Clicks first finish the typing and then shorten the wait.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_STG_DIALOGUE : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
	public CanvasGroup cg;

	public TextMeshProUGUI txt_main;

	private TextTweener txt_tweener;

	private bool hiding;

	private bool skip;

	public void Show(string content, float time = -1f)
	{
		if (STG_Debug.is_capture_mod)
		{
			return;
		}
		// Resets to transparent before fading in over 0.5s, so a repeated Show always fades from
		// zero.
		base.gameObject.SetActive(value: true);
		cg.alpha = 0f;
		DOTweenModuleUI.DOFade(cg, 1f, 0.5f);
		if (txt_tweener == null)
		{
			txt_tweener = new TextTweener();
			txt_tweener.txt_ui = txt_main;
		}
		txt_tweener.DoText(content);
		// Cancels any pending hide, so a new line restarts the 3-second display instead of being
		// cut off by the previous one.
		StopAllCoroutines();
		Hide(3f);
	}

	public void Hide(float delay)
	{
		StartCoroutine(proc_Hide(delay));
	}

	private IEnumerator proc_Hide(float delay)
	{
		// hiding stays false while text is still typing, so clicks during that phase only complete
		// the text.
		hiding = false;
		while (txt_tweener.HasCoroutine())
		{
			yield return null;
		}
		hiding = true;
		skip = false;
		float timer = delay;
		while (timer > 0f)
		{
			timer -= Time.deltaTime;
			// A click only ends the wait once at least 0.3s of it has passed; earlier clicks are
			// cleared each frame. With delay 3, clicks count once timer drops below 2.7.
			if (skip && timer < delay - 0.3f)
			{
				break;
			}
			skip = false;
			yield return null;
		}
		DOTweenModuleUI.DOFade(cg, 0f, 0.3f);
		yield return new WaitForSeconds(0.3f);
		base.gameObject.SetActive(value: false);
	}

	public void Update()
	{
		if (STG_Debug.is_capture_mod)
		{
			base.gameObject.SetActive(value: false);
		}
		if (txt_tweener != null)
		{
			// The tweener is advanced here with the game's own delta time.
			txt_tweener.Update(STG.game_delta_time);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		txt_tweener.skip = true;
		if (hiding)
		{
			skip = true;
		}
	}
}
/// <summary>
/// Reveals text progressively by showing the full string and raising maxVisibleCharacters one step
/// at a time, on a TextMeshProUGUI, a TextMeshPro, or both.
/// </summary>
public class TextTweener : CoroutineObject
{
	public TextMeshProUGUI txt_ui;

	public TextMeshPro txt;

	public float speed_char = 0.02f;

	public string content = "";

	public int char_count;

	public bool skip;

	/// <summary>
	/// Sets the full text at once, restarts the reveal from zero characters and plays the talking
	/// sound once per call.
	/// </summary>
	public void DoText(string _content)
	{
		content = _content;
		char_count = 0;
		skip = false;
		if (txt_ui != null)
		{
			txt_ui.text = "";
		}
		if (txt != null)
		{
			txt.text = "";
		}
		if (txt_ui != null)
		{
			txt_ui.text = content;
		}
		if (txt != null)
		{
			txt.text = content;
		}
		StopAllCoroutines();
		StartCoroutine(proc_DoText());
		SingletonCMN<SFX>.self.Play(SFX.lib.ui_text_talking, SoundChannel.UI);
	}

	private IEnumerator proc_DoText()
	{
		while (char_count < content.Length)
		{
			// skip jumps straight to the full length, which ends the loop after this step.
			if (skip)
			{
				char_count = content.Length;
			}
			else
			{
				char_count++;
			}
			if (txt_ui != null)
			{
				txt_ui.maxVisibleCharacters = char_count;
			}
			if (txt != null)
			{
				txt.maxVisibleCharacters = char_count;
			}
			yield return speed_char;
		}
	}
}
