/*
 * Builds and drives the consent window for the user agreement, privacy notice and child privacy
 * notice, wiring controls that InitView finds by fixed child paths. Consent is kept in PlayerPrefs
 * under one key, and each permission toggle keeps its own state under that item's Key. The
 * permission list comes from a JSON text resource filtered by channel. Agree succeeds only when
 * the read toggle and every forced permission toggle are on, and DealAgreeBtnState shows that same
 * condition through the Agree button's sprite. Disagree quits the application before consent and
 * withdraws consent after it, and static events let other code react to agreeing, refusing and
 * withdrawing.
 */
using System;
using BraroNia.RealName;
using UnityCommon.UI;
using UnityEngine;
using UnityEngine.UI;
using BraroNia.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BraroNia.Resources;
using BraroNia.Common;
using Newtonsoft.Json;
using UnityRealName.UI;

public class PrivacyPolicyView : BaseUIView
{
    public UnityEngine.UI.Button UserAgreeBtn;
    public UnityEngine.UI.Button PrivacyNoticeBtn;
    public UnityEngine.UI.Button ChildPrivacyBtn;
    public UnityEngine.UI.Button AgreeBtn;
    public UnityEngine.UI.Button DisAgreeBtn;

    public GameObject UserAgreeSR;
    public GameObject PrivacyNoticeSR;
    public GameObject ChildPrivacySR;
    /// <summary>
    /// Holds the three notice scroll views so ClickShowNotice can activate exactly one of them and
    /// deactivate the rest; InitView fills it in.
    /// </summary>
    private GameObject[] showNoticeSRs;

    public UnityEngine.UI.Toggle ReadPrivacyToggle;
    public Sprite ReadSprite;
    public Sprite UnReadSprite;

    public UnityEngine.UI.Button ExitBtn;

    public RectTransform ContentTransform;

    public GameObject Permissions;
    public GameObject permissionItem;
    public Transform permissionContent;

    public VerticalLayoutGroup PrivacyVerticalLayoutGroup;

    public Image[] PrivacyImages;

    bool hasFixImageHeight;

    /// <summary>
    /// Stored as 1 or 0 under the AgreeUserPrivacy PlayerPrefs key; a missing key or any stored
    /// value other than 1 reads as false.
    /// </summary>
    public static bool HasAgreePrivacyPolicy
    {
        get => PlayerPrefs.GetInt("AgreeUserPrivacy", 0) == 1;
        set => PlayerPrefs.SetInt("AgreeUserPrivacy", value ? 1 : 0);
    }

    /// <summary>
    /// Maps each permission on screen to its toggle; Agree and DealAgreeBtnState scan it for forced
    /// items, and Disagree resets toggles through it. The first SetPermission call creates it.
    /// </summary>
    private Dictionary<PermissionItem, Toggle> permissionItem2Tog;

    private Transform canvasTransform;

    public static event Action DisAgreePrivacyPolicy;

    public static event Action AgreePrivacyPolicy;

    /// <summary>
    /// Raised only when an earlier agreement is withdrawn, after the window's controls have been
    /// reset to their pre-consent state.
    /// </summary>
    public static event Action ReCallAgreePrivacyPolicy;

    /// <summary>
    /// Values are powers of two so that one item can name several platforms, e.g. 3 means Android
    /// and IOS together.
    /// </summary>
    [Serializable]
    [Flags]
    public enum Platform
    {
        Android = 1,
        IOS = 2,
        Switch = 4,
    }

    [Serializable]
    private class PermissionItem
    {
        public string Channel;
        public string Key;

        public Platform Platform;

        public bool FitCurrectPlatform()
        {
            return true;
        }


        public string Title;
        public string Content;
        public bool isForce;

        /// <summary>
        /// Parses the JSON array in the PrivacyPolicy/Permissions text asset, keeps items whose
        /// Channel is Base or the configured channel name, ignoring case, and sorts forced items
        /// first.
        /// </summary>
        public static PermissionItem[] GetPermissionItems()
        {
            return JsonConvert.DeserializeObject<PermissionItem[]>(Singleton<ResourcesHelper>.Instance
                    .Load<TextAsset>("PrivacyPolicy/Permissions").text)
                .Where(a => a.FitCurrectPlatform() && ( a.Channel.Equals("Base", StringComparison.OrdinalIgnoreCase) || a.Channel.Equals(CommonConfig.Config.ChannelName,StringComparison.OrdinalIgnoreCase) ) )
                .OrderByDescending(a => a.isForce).ToArray();
        }
    }

    /// <summary>
    /// Every control is looked up by a fixed hierarchy path, so renaming a child in the prefab
    /// makes Find return null and the GetComponent call that follows throw.
    /// </summary>
    public override void InitView()
    {
        UnityCommon.Util.CommonAgent.Init();
        var commonInst = UnityCommon.Util.Singleton<UnityCommon.UI.UnityCommonUiAgent>.Inst;
        var contentTransform = transform.Find("content");
        var titleTransform = contentTransform.Find("TitleContent");
        UserAgreeBtn = titleTransform.Find("useAgreementButton").GetComponent<Button>();
        PrivacyNoticeBtn = titleTransform.Find("privacyNoticeButton").GetComponent<Button>();
        ChildPrivacyBtn = titleTransform.Find("childPrivacynoticeButton").GetComponent<Button>();

        var BtnTransform = transform.Find("content/BtnContent");
        AgreeBtn = BtnTransform.Find("AgreeButton").GetComponent<Button>();
        DisAgreeBtn = BtnTransform.Find("DisagreeButton").GetComponent<Button>();
        ExitBtn = BtnTransform.Find("CloseBtn").GetComponent<Button>();


        ContentTransform = contentTransform.Find("Content").GetComponent<RectTransform>();
        UserAgreeSR = ContentTransform.Find("UseAgreementSR").gameObject;
        PrivacyNoticeSR = ContentTransform.Find("PrivacyNoticeSR").gameObject;
        ChildPrivacySR = ContentTransform.Find("ChildPrivacynoticeSR").gameObject;

        ReadPrivacyToggle = contentTransform.Find("TogglePar/Toggle").GetComponent<Toggle>();

        Permissions = contentTransform.Find("Permissions").gameObject;
        permissionContent = Permissions.transform.Find("Scroll View/Viewport/Content").transform;
        permissionItem = permissionContent.Find("Toggle").gameObject;

        PrivacyVerticalLayoutGroup = PrivacyNoticeSR.transform.Find("viewport/content")
            .GetComponent<VerticalLayoutGroup>();
        // Collected once here; ChangeImageHeight resizes only these images, so images added under
        // the layout later are not covered.
        PrivacyImages = PrivacyVerticalLayoutGroup.transform.GetComponentsInChildren<Image>();

        // The Agree button's starting sprite is the ready look and the hidden image's sprite is
        // the not-ready look; DealAgreeBtnState swaps between the two.
        ReadSprite = AgreeBtn.image.sprite;
        UnReadSprite = contentTransform.Find("hideImage").GetComponent<Image>().sprite;
        canvasTransform = UnityRealName.UI.UnityRealNameUiUtil.GetRealNameCanvas().transform;

        showNoticeSRs = new[] { UserAgreeSR, PrivacyNoticeSR, ChildPrivacySR };

        UserAgreeBtn.onClick.AddListener(() => { ClickShowNotice(UserAgreeSR, UserAgreeBtn); });
        PrivacyNoticeBtn.onClick.AddListener(() =>
        {
            ClickShowNotice(PrivacyNoticeSR, PrivacyNoticeBtn);
            if (!hasFixImageHeight)
            {
                StartCoroutine(ChangeImageHeight());
            }
        });
        ChildPrivacyBtn.onClick.AddListener(() => { ClickShowNotice(ChildPrivacySR, ChildPrivacyBtn); });

        AgreeBtn.onClick.AddListener(Agree);
        DisAgreeBtn.onClick.AddListener(Disagree);

        // Opens the user agreement tab first by invoking its click handler, which hides the other
        // notices and the permission panel.
        UserAgreeBtn.onClick.Invoke();
        // The read checkbox row is visible only while no consent is stored.
        ReadPrivacyToggle.transform.parent.gameObject.SetActive(!HasAgreePrivacyPolicy);
        DealAgreeBtnState();
        ReadPrivacyToggle.onValueChanged.AddListener(_ => { DealAgreeBtnState(); });


        // The label switches between a refuse text and a withdraw text depending on stored
        // consent; Disagree's withdraw path sets it again the same way.
        DisAgreeBtn.GetComponentInChildren<Text>().text = HasAgreePrivacyPolicy ? "撤回同意" : "拒绝";


        ExitBtn.onClick.AddListener(() => { HideView(); });
        // The close button appears only after consent, so a first-time user has to agree or
        // refuse.
        ExitBtn.gameObject.SetActive(HasAgreePrivacyPolicy);


        // The template row stays hidden; SetPermission clones it and activates each clone.
        permissionItem.gameObject.SetActive(false);
        SetPermission(PermissionItem.GetPermissionItems());

        // Only the clones are active children, because the template was deactivated just above.
        var liveSrollViewport = Enumerable.Range(0, permissionContent.childCount).Select(a => permissionContent.GetChild(a))
            .Where(a => a.gameObject.activeSelf)
            .ToArray();

        // When only one row is active, First and Last are the same row and its graphics are
        // cleared by both branches.
        var First = liveSrollViewport.FirstOrDefault();
        if (First != null)
        {
            First.transform.GetComponentsInChildren<MaskableGraphic>()
                .ToList().ForEach(a => { a.material = null; });
        }

        var Last = liveSrollViewport.LastOrDefault();
        if (Last != null)
        {
            Last.transform.GetComponentsInChildren<MaskableGraphic>()
                .ToList().ForEach(a => { a.material = null; });
        }

        base.InitView();
    }

    /// <summary>
    /// Hiding also destroys the window, so each ShowWindow call instantiates a new one.
    /// </summary>
    public override void HideView(params object[] objects)
    {
        base.HideView(objects);
        Destroy(gameObject);
    }


    public static bool NeedShowPrivacyPolicy;

    /// <summary>
    /// Instantiates the RealName prefab for this view under parent and adds the component at
    /// runtime. With forceShowPrivacy, it then invokes the privacy notice button after ShowView,
    /// which opens that tab and starts the image resize.
    /// </summary>
    public static void ShowWindow(Transform parent, bool forceShowPrivacy)
    {
        var go = GameObject.Instantiate(UnityCommon.UI.UiUtil.GetViewPrefab("RealName", nameof(PrivacyPolicyView)),
            parent);
        go.name = nameof(PrivacyPolicyView); //GameObject名称设置为类名
        var view = go.AddComponent<PrivacyPolicyView>();
        view.ShowView();
        if (forceShowPrivacy)
        {
            view.PrivacyNoticeBtn.onClick.Invoke();
        }
    }

    /// <summary>
    /// The screen size is checked every fifth frame; frame counts from 0 and resets at 5, so it
    /// stays far below the byte limit.
    /// </summary>
    const byte interval = 5;
    byte frame;

    void Update()
    {
        frame++;
        if (frame >= interval)
        {
            frame = 0;
            // ScreenResolution starts at zero, so the first check normally finds a difference and
            // triggers a resize. After that, only a change of more than one pixel on either axis
            // restarts ChangeImageHeight.
            if (Math.Abs(ScreenResolution.x - Screen.width) > 1 || Math.Abs(ScreenResolution.y - Screen.height) > 1)
            {
                ScreenResolution = new Vector2(Screen.width, Screen.height);
                StartCoroutine(ChangeImageHeight());
            }
        }
    }

    private Vector2 ScreenResolution;

    /// <summary>
    /// Before consent, confirming stores false, raises DisAgreePrivacyPolicy and quits the
    /// application. After consent, confirming clears the stored consent, restores the pre-consent
    /// controls, resets each permission toggle to its forced default and raises
    /// ReCallAgreePrivacyPolicy.
    /// </summary>
    public void Disagree()
    {
        if (!HasAgreePrivacyPolicy)
        {
            UIWindowDialog.ShowDialog(canvasTransform, "提示", "确定要拒绝用户协议、隐私条款、儿童隐私保护说明吗?", () =>
            {
                HasAgreePrivacyPolicy = false;
                DisAgreePrivacyPolicy?.Invoke();
                Debug.Log("Quit");
                Application.Quit();
            });
        }
        else
        {
            CommonUiUtil.ShowDialogWindow(canvasTransform, "提示", "确定要撤回同意用户协议、隐私条款、儿童隐私保护说明吗?", () =>
            {
                HasAgreePrivacyPolicy = false;
                DealAgreeBtnState();
                ReadPrivacyToggle.transform.parent.gameObject.SetActive(!HasAgreePrivacyPolicy);
                DisAgreeBtn.GetComponentInChildren<Text>().text = HasAgreePrivacyPolicy ? "撤回同意" : "拒绝";
                ExitBtn.gameObject.SetActive(HasAgreePrivacyPolicy);
                // Consent is now false, so every toggle becomes interactable again; forced items
                // go back on and are stored as 1, and optional items go off and are stored as 0.
                foreach (var item in permissionItem2Tog)
                {
                    item.Value.interactable = !HasAgreePrivacyPolicy;
                    item.Value.isOn = item.Key.isForce;
                    PlayerPrefs.SetInt(item.Key.Key ?? "",item.Key.isForce ? 1 : 0);
                }

                ReCallAgreePrivacyPolicy?.Invoke();
            });
        }
    }

    /// <summary>
    /// Succeeds when the read toggle is on and all forced toggles are on; if there are no forced
    /// items, All returns true and only the read toggle matters. Otherwise it switches to the
    /// privacy notice tab and shows either a request to read and tick, or the titles of the forced
    /// items still off, joined by commas.
    /// </summary>
    public void Agree()
    {
        if (ReadPrivacyToggle.isOn && permissionItem2Tog.Where(a=>a.Key.isForce).All(a => a.Value.isOn))
        {
            HasAgreePrivacyPolicy = true;
            AgreePrivacyPolicy?.Invoke();
            HideView();
            return;
        }

        if (!ReadPrivacyToggle.isOn)
        {
            PrivacyNoticeBtn.onClick.Invoke();
            CommonUiUtil.ShowMsg(canvasTransform, "请先阅读隐私协议，并勾选已同意按钮");
        }
        else
        {
            PrivacyNoticeBtn.onClick.Invoke();

            CommonUiUtil.ShowMsg(canvasTransform,
                string.Join(",", permissionItem2Tog.Where(a => a.Key.isForce && !a.Value.isOn).Select(a => a.Key.Title)) + "为必须权限，请先勾选才能正常提供游戏服务");
        }
    }

    /// <summary>
    /// Activates only the chosen scroll view. The permission panel is shown only on the privacy
    /// notice tab, where the content's bottom offset grows from 135 to 245 to make room for it.
    /// </summary>
    void ClickShowNotice(GameObject gameObject, Button btn)
    {
        foreach (var item in showNoticeSRs)
        {
            var show = item == gameObject;
            // The scroll position is reset to the top only when the view was hidden, so clicking
            // the tab that is already open keeps the reader's place.
            if (show && item.activeInHierarchy == false)
            {
                item.GetComponent<ScrollRect>().verticalNormalizedPosition = 1; //强刷
            }

            item.gameObject.SetActive(show);
        }


        var permission = PrivacyNoticeSR == gameObject;
        ContentTransform.offsetMin = new Vector2(ContentTransform.offsetMin.x, permission ? 245 : 135);
        Permissions.gameObject.SetActive(permission);
    }

    /// <summary>
    /// Clones the template row for each item under permissionContent. Before consent, each toggle
    /// starts at the item's forced flag and forced items are stored as 1; after consent, toggles
    /// load their stored values and are locked.
    /// </summary>
    private void SetPermission(PermissionItem[] permissionItemDatas)
    {
        if (permissionItem2Tog == null)
        {
            permissionItem2Tog = new System.Collections.Generic.Dictionary<PermissionItem, Toggle>();
        }
        else
        {
            permissionItem2Tog.Clear();
        }

        foreach (PermissionItem item in permissionItemDatas)
        {
            var itemGO = Instantiate(permissionItem, permissionContent);

            var tempData = item;
            itemGO.transform.Find("Title").GetComponent<Text>().text =
                tempData.isForce ? item.Title + "(必须)" : item.Title + "(非必须)";
            itemGO.transform.Find("Content").GetComponent<Text>().text = tempData.Content;
            var toggle = itemGO.GetComponent<Toggle>();
            if (HasAgreePrivacyPolicy)
            {
                var isOn = PlayerPrefs.GetInt(tempData.Key ?? "", 0) == 1;
                toggle.isOn = isOn;
            }
            else
            {
                toggle.isOn = tempData.isForce;
                if (tempData.isForce)
                {
                    PlayerPrefs.SetInt(tempData.Key ?? "", 1);
                }
            }

            toggle.interactable = !HasAgreePrivacyPolicy;

            permissionItem2Tog[tempData] = toggle;
            // Every change is written to PlayerPrefs at once; only forced items recompute the
            // Agree sprite, because optional items do not affect that condition.
            toggle.onValueChanged.AddListener(a =>
            {
                PlayerPrefs.SetInt(tempData.Key ?? "", a ? 1 : 0);
                if (tempData.isForce)
                {
                    DealAgreeBtnState();
                }
            });
            itemGO.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides Agree once consent is stored; otherwise it picks the ready sprite under the same
    /// condition that Agree checks.
    /// </summary>
    private void DealAgreeBtnState()
    {
        AgreeBtn.gameObject.SetActive(!HasAgreePrivacyPolicy);
        if (ReadPrivacyToggle.isOn && permissionItem2Tog.Where(a=>a.Key.isForce).All(a => a.Value.isOn))
        {
            AgreeBtn.image.sprite = ReadSprite;
        }
        else
        {
            AgreeBtn.image.sprite = UnReadSprite;
        }
    }


    /// <summary>
    /// Turns childControlHeight on for one frame and then off again to force a layout pass. It then
    /// gives each image the first image's width and a height scaled by its sprite's aspect ratio,
    /// e.g. width 600 with a 300 by 450 sprite rect gives 600 / 300 * 450 = 900.
    /// </summary>
    private IEnumerator ChangeImageHeight()
    {
        PrivacyVerticalLayoutGroup.childControlHeight = true;
        yield return new WaitForEndOfFrame();
        PrivacyVerticalLayoutGroup.childControlHeight = false; //改变状态强制刷新一次
        if (PrivacyImages != null && PrivacyImages.Length != 0)
        {
            var oription = PrivacyImages[0].GetComponent<RectTransform>().sizeDelta;
            for (int i = 0; i < PrivacyImages.Length; i++)
            {
                PrivacyImages[i].GetComponent<RectTransform>().sizeDelta = new Vector2(oription.x,
                    oription.x / PrivacyImages[i].sprite.textureRect.width *
                    PrivacyImages[i].sprite.textureRect.height);
            }
        }
    }
}
