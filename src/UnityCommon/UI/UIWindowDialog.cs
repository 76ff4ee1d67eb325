/*
 * A confirm/cancel dialog built from a prefab. Clicking either button runs its callback and then
 * destroys the dialog, so each instance is used once. ShowDialog and ShowNewDialog instantiate and
 * fill the dialog, choose which buttons show and return it. The Set methods return the same
 * instance, so calls can be chained after showing.
 */
using System;
using ChillyRoom.UI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityCommon.UI
{
    public class UIWindowDialog : BaseUIView
    {
        public Image titleImage;
        public Text titleText;
        public Text contentText;
        public Action onConfirm;
        public Action onCancel;
        public Button AgreeBtn;
        public Button DisAgreeBtn;
        public Image Background;
        public Sprite ErrSprite;
        public Sprite NormalSprite;
        
        public override void InitView()
        {
            // Children are found by fixed paths under DialogContent, so a prefab lacking any of
            // them throws a null reference here.
            Background = transform.Find("DialogContent").GetComponent<Image>();
            titleText = transform.Find("DialogContent/Title").GetComponent<Text>();
            titleImage = titleText.transform.Find("Image").GetComponent<Image>();
            contentText = transform.Find("DialogContent/Content").GetComponent<Text>();
            AgreeBtn = transform.Find("DialogContent/Btns/AgreeBtn").GetComponent<Button>();
            DisAgreeBtn = transform.Find("DialogContent/Btns/DisAgreeBtn").GetComponent<Button>();

            AgreeBtn.onClick.AddListener(OnClickConfirm);
            DisAgreeBtn.onClick.AddListener(OnClickCancel);
            
            base.InitView();
        }

        public override void HideView(params object[] objects)
        {
            base.HideView(objects);
            Destroy(gameObject);
        }

        void OnClickConfirm()
        {
            // The callback runs before the dialog is destroyed, so it can still read the dialog's
            // fields.
            onConfirm?.Invoke();
            HideView();
        }

        void OnClickCancel()
        {
            onCancel?.Invoke();
            HideView();
        }

        public UIWindowDialog SetTitleImage(Sprite sprite,bool imageActive)
        {
            titleImage.sprite = sprite;
            titleImage.gameObject.SetActive(imageActive);
            return this;
        }
        
        public UIWindowDialog SetBackground(Sprite sprite)
        {
            Background.sprite = sprite;
            return this;
        }

        public UIWindowDialog SetTitleActive(bool imageActive)
        {
            titleText.gameObject.SetActive(imageActive);
            return this;
        }
        
        public UIWindowDialog SetTitleText(string text,float lineSpace = 1f)
        {
            titleText.text = text;
            titleText.lineSpacing = lineSpace;
            return this;
        }
        
        public UIWindowDialog SetContentText(string text,float lineSpace = 1f)
        {
            contentText.text = text;
            contentText.lineSpacing = lineSpace;
            return this;
        }

        public UIWindowDialog SetContentAnchor(TextAnchor anchor)
        {
            contentText.alignment = anchor;
            return this;
        }

        public UIWindowDialog SetBgWidth(float width = 800f)
        {
            // Only the width changes; the current height is read back and kept.
            Background.GetComponent<RectTransform>().sizeDelta =
                new Vector2(width, Background.GetComponent<RectTransform>().sizeDelta.y);
            return this;
        }

        public static UIWindowDialog ShowNewDialog(Transform parent, string title, string content,
            (string confirm, Action confirmAction) onConfirm,
            (string cancel, Action cancelAction) onCancel,
            CommonUiUtil.DialogOption hideConfirmOrCancel = CommonUiUtil.DialogOption.None)
        {
            // Uses the UIWindowBigDialog entry of the Common prefab adapter, not the
            // UIWindowDialog one used by ShowDialog. If no prefab is found, the method returns
            // null.
            var dialogPrefab = UiUtil.GetViewPrefab("Common", "UIWindowBigDialog");
            if (dialogPrefab != null)
            {
                GameObject ga = GameObject.Instantiate(dialogPrefab, parent);
                ga.name = "UIWindowDialog";
                // titleText and the other fields are read right after this, so the component must
                // already have them set at this point.
                var dialog = UiUtil.GetOrAddComponent<UIWindowDialog>(ga);
                // Replace turns the two-character sequence backslash-n into a real line break, so
                // text stored with escaped newlines shows on separate lines.
                dialog.titleText.text = title.Replace("\\n", "\n");
                dialog.contentText.text = content.Replace("\\n", "\n");
                dialog.contentText.alignment = TextAnchor.MiddleCenter;
                dialog.onConfirm = onConfirm.confirmAction;
                dialog.onCancel = onCancel.cancelAction;
                var t = dialog.transform;
                // Resetting local position and scale centres the dialog on the parent at unit
                // scale, whatever values the prefab's root carries.
                t.localPosition = Vector3.zero;
                t.localScale = Vector3.one;
                
                // ConfirmOnly hides AgreeBtn and labels only DisAgreeBtn; CancelOnly hides
                // DisAgreeBtn and labels only AgreeBtn; any other option labels both.
                if (hideConfirmOrCancel == CommonUiUtil.DialogOption.ConfirmOnly)
                {
                    dialog.AgreeBtn.gameObject.SetActive(false);
                    DealBtnImageText(dialog.DisAgreeBtn, onCancel.cancel);
                }
                else if (hideConfirmOrCancel == CommonUiUtil.DialogOption.CancelOnly)
                {
                    dialog.DisAgreeBtn.gameObject.SetActive(false);
                    DealBtnImageText(dialog.AgreeBtn, onConfirm.confirm);
                }
                else
                {
                    DealBtnImageText(dialog.AgreeBtn, onConfirm.confirm);
                    DealBtnImageText(dialog.DisAgreeBtn, onCancel.cancel);
                }

                return dialog;
            }

            return null;
        }

        private static void DealBtnImageText(Button button, string text)
        {
            // Null or empty text leaves the button's image face as it is. Otherwise the Image
            // child is hidden and the Text child is shown with the label.
            if (!string.IsNullOrEmpty(text))
            {
                button.transform.Find("Image").gameObject.SetActive(false);
                var btnText = button.transform.Find("Text").GetComponent<Text>();
                btnText.text = text;
                btnText.gameObject.SetActive(true);
            }
        }
        
        public static UIWindowDialog ShowDialog(Transform parent, string title, string content, 
            Action onConfirm, Action onCancel = null,
            CommonUiUtil.DialogOption hideConfirmOrCancel = CommonUiUtil.DialogOption.None)
        {
            var dialog = UiUtil.InstantiateCommonView<UIWindowDialog>(parent);
            dialog.titleText.text = title.Replace("\\n", "\n");
            dialog.contentText.text = content.Replace("\\n", "\n");
            
            // Length is counted after newline replacement; for example, a 30-character message is
            // aligned upper left and a 20-character one is centred.
            if (dialog.contentText.text.Length > 28)
            {
                dialog.contentText.alignment = TextAnchor.UpperLeft;
            }
            else
            {
                dialog.contentText.alignment = TextAnchor.MiddleCenter;
            }
            
            dialog.onConfirm = onConfirm;
            dialog.onCancel = onCancel;
            
            var t = dialog.transform;
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
            
            // Unlike ShowNewDialog, this leaves the button labels as the prefab has them.
            if (hideConfirmOrCancel == CommonUiUtil.DialogOption.ConfirmOnly)
            {
                dialog.AgreeBtn.gameObject.SetActive(false);
            }
            else if (hideConfirmOrCancel == CommonUiUtil.DialogOption.CancelOnly)
            {
                dialog.DisAgreeBtn.gameObject.SetActive(false);
            }

            return dialog;
        }
    }
}
