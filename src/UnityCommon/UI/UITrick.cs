/*
 * Toggles a button between two states. Unclick shows UnClickSprite, hides ShowOrHideGa and masks
 * the input fields as passwords; Clicked shows ClickSprite and the object and reveals the text.
 * Each click flips the state, and disabling the component resets it to Unclick.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityCommon.UI
{
	public class UITrick : MonoBehaviour
	{
		public enum State
		{
			Unclick,
			Clicked
		}
		public Sprite UnClickSprite;
		public Sprite ClickSprite;
		public GameObject ShowOrHideGa;
		public InputField[] ClearOrCipherInputField;
		
		public Button button;
		public Image SpriteImage;
		
		private State _state;

		public State MyState
		{
			get => _state;
			set
			{
				// HandleState runs on every set, even when the value is unchanged, so assigning
				// the same state reapplies its visuals.
				HandleState(value);
				_state = value;
			}
		}

		void Awake()
		{
			// Unassigned references fall back to this object's Button and that button's Image.
			if (button == null)
			{
				button = GetComponent<Button>();
			}
			if (SpriteImage == null)
			{
				SpriteImage = button.transform.GetComponent<Image>();
			}
			button.onClick.AddListener(HandleTrick);
			MyState = State.Unclick;
		}

		void OnDisable()
		{
			MyState = State.Unclick;
		}

		void HandleTrick()
		{
			if (MyState == State.Unclick)
			{
				MyState = State.Clicked;
			}
			else
			{
				MyState = State.Unclick;
			}
		}
		
		void HandleState(State state)
		{
			if (state == State.Unclick)
			{
				SpriteImage.sprite = UnClickSprite;
				if (ShowOrHideGa)
				{
					ShowOrHideGa.gameObject.SetActive(false);
				}
				if (ClearOrCipherInputField != null)
				{
					foreach (var inputField in ClearOrCipherInputField)
					{
						inputField.SetInputFieldPassword();
					}
				}
			}
			else
			{
				SpriteImage.sprite = ClickSprite;
				if (ShowOrHideGa)
				{
					ShowOrHideGa.gameObject.SetActive(true);
				}
				if (ClearOrCipherInputField != null)
				{
					foreach (var inputField in ClearOrCipherInputField)
					{
						inputField.SetInputFieldStandard();
					}
				}
			}
		}
	}
}
