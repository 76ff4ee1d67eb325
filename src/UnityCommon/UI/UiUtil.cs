/*
 * Shared UI helpers: wrappers that forward to UILoading and UIWindowDialog, extensions that switch
 * an InputField between plain and password display, get-or-add component helpers, and lookup and
 * instantiation of view prefabs through a PrefabAdapter. Instantiated views are named after their
 * type, which is how GetCommonView and UILoading.HideLoadingWindow find them later.
 */
using System;
using System.Linq;
using ChillyRoom.Common;
using ChillyRoom.Resources;
using ChillyRoom.UI;
using UnityEngine;
using UnityEngine.UI;

namespace UnityCommon.UI
{
	public static class UiUtil
	{
		const string uiLoadingPath = "Common/ui_loading";

		public static void ShowLoadingWindow(Transform parent, float destroyTime = 3f)
		{
			UILoading.ShowLoadingWindow(parent, destroyTime);
		}

		public static void HideLoadingWindow(Transform parent)
		{
			UILoading.HideLoadingWindow(parent);
		}

		public static UIWindowDialog ShowDialogWindow(Transform parent, 
			string title, string content, Action onConfirm, Action onCancel, CommonUiUtil.DialogOption hideConfirmOrCancel = CommonUiUtil.DialogOption.None)
		{
			return UIWindowDialog.ShowDialog(parent, title, content, onConfirm, onCancel, hideConfirmOrCancel);
		}

		public static UIWindowDialog ShowDialogWindow(Transform parent,
			string title, string content, (string confirm, Action confirmAction) onConfirm,
			(string cancel, Action cancelAction) onCancel,
			CommonUiUtil.DialogOption hideConfirmOrCancel = CommonUiUtil.DialogOption.None)
		{
			return UIWindowDialog.ShowNewDialog(parent, title, content, onConfirm, onCancel, hideConfirmOrCancel);
		}
		
		public static void SetInputFieldStandard(this InputField inputField)
		{
			inputField.inputType = InputField.InputType.Standard;
			inputField.contentType = InputField.ContentType.Standard;
			// Reassigning the text through an empty string makes the field take a new value, so
			// its display is rebuilt under the new content type; setting the identical string
			// again would not count as a change.
			var text = inputField.text;
			inputField.text = String.Empty;
			inputField.text = text;
		}

		/// <summary>
		/// 设置成密码
		/// </summary>
		public static void SetInputFieldPassword(this InputField inputField)
		{
			inputField.inputType = InputField.InputType.Password;
			inputField.contentType = InputField.ContentType.Password;
			var text = inputField.text;
			inputField.text = String.Empty;
			inputField.text = text;
		}

		public static T GetOrAddComponent<T>(this Transform transform) where T : Component
		{
			var component = transform.GetComponent<T>();
			// Unity's overloaded == treats a missing component as null, so a component is added
			// only when none exists.
			if (component == null)
			{
				component = transform.gameObject.AddComponent<T>();
			}

			return component;
		}
		
		public static T GetOrAddComponent<T>(this GameObject transform) where T : Component
		{
			var component = transform.GetComponent<T>();
			if (component == null)
			{
				component = transform.gameObject.AddComponent<T>();
			}

			return component;
		}

		public static GameObject GetViewPrefab<T>(string adapterPath) where T : BaseUIView
		{
			return GetViewPrefab(adapterPath, typeof(T).Name);
		}

		public static GameObject GetViewPrefab(string adapterPath,string viewName)
		{
			// The adapter asset is loaded from adapterPath + /prefab_adapter, e.g.
			// Common/prefab_adapter. Null is returned when it fails to load or has no entry whose
			// ViewName equals viewName, and the first match wins.
			var adapter = Singleton<ResourcesHelper>.Instance.Load<PrefabAdapter>(adapterPath + "/prefab_adapter");
			if(adapter != null)
			{
				return adapter.view2Prefabs.FirstOrDefault(a => a.ViewName == viewName)?.Prefab;
			}
			return null;
		}

		public static T GetCommonView<T>(Transform parent) where T : BaseUIView
		{
			// Transform.Find with a plain name searches direct children only, so a view of this
			// type nested deeper is not reused.
			var viewTransform = parent.Find(typeof(T).Name);
			if (viewTransform != null)
			{
				return viewTransform.GetComponent<T>();
			}
			return InstantiateCommonView<T>(parent);
		}

		/// <summary>
		/// 只实例化一个公共view
		/// </summary>
		public static T InstantiateCommonView<T>() where T : BaseUIView
		{
			var prefab = GetViewPrefab<T>("Common");
			if (prefab != null)
			{
				var ga = GameObject.Instantiate(prefab);
				ga.name = typeof(T).Name;
				return ga.GetOrAddComponent<T>();
			}

			return null;
		}

		/// <summary>
		/// 只实例化一个公共view
		/// </summary>
		public static T InstantiateCommonView<T>(Transform parent) where T : BaseUIView
		{
			var prefab = GetViewPrefab<T>("Common");
			if (prefab != null)
			{
				var ga = GameObject.Instantiate(prefab, parent);
				// Naming the instance after the type, e.g. UILoading, lets GetCommonView find and
				// reuse it instead of making another.
				ga.name = typeof(T).Name;
				return ga.GetOrAddComponent<T>();
			}

			return null;
		}

	}
}
