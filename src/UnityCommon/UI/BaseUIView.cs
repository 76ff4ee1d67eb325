/*
 * Base MonoBehaviour for views. Show and hide set the Active flag and toggle the GameObject.
 * InitView runs once through the hasInitView guard, whether Awake, ShowView or HideView comes
 * first. An override of InitView must call the base, or the flag stays false and InitView runs
 * again on every show or hide.
 */
using System;
using UnityEngine;

namespace UnityCommon.UI
{
    /// <summary>
    /// 基础组件
    /// </summary>
    public class BaseUIView : MonoBehaviour, IView
    {
        protected bool hasInitView = false;

        public virtual bool Active { get; set; }

        public virtual void Awake()
        {
            if (!hasInitView)
            {
                InitView();
            }
        }

        public virtual void InitView()
        {
            hasInitView = true;
        }

        public virtual void ShowView(params System.Object[] objects)
        {
            Active = true;
            if (!hasInitView)
            {
                InitView();
            }
            gameObject.SetActive(true);
        }

        public virtual void HideView(params System.Object[] objects)
        {
            Active = false;
            if (!hasInitView)
            {
                InitView();
            }
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Only CANCEL has an effect, and it hides the view. Every event reports true, handled or
        /// not.
        /// </summary>
        public virtual bool OnEvent(NavigationEvent navigationEvent)
        {
            switch (navigationEvent)
            {
                case NavigationEvent.CANCEL:
                    HideView();
                    break;
            }
            
            return true;
        }
    }
}
