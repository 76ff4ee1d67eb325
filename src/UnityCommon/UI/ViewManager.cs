/*
 * Keeps global navigation state: a stack of views being shown and a list of views kept showing.
 * RunNavigationEvent offers an event to the stacked views from top to bottom, then to the kept
 * views in insertion order, and stops at the first OnEvent that returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityCommon.UI
{
    /// <summary>
    /// 视图管理器
    /// </summary>
    public class ViewManager
    {
        /// <summary>
        /// 正在显示的Uiform
        /// </summary>
        private static Stack<IView> ShowingViews = new Stack<IView>();
        /// <summary>
        /// Both collections are static, so they are shared by the whole program.
        /// </summary>
        private static IList<IView> PersistViews = new List<IView>();

        /// <summary>
        /// 加载一个uiform就压入窗体栈
        /// </summary>
        public static void PushView(IView view)
        {
            ShowingViews.Push(view);
        }

        /// <summary>
        /// 推出并返回一个UIform
        /// </summary>
        public static IView PopView()
        {
            // Pop and Peek throw InvalidOperationException on an empty stack.
            return ShowingViews.Pop();
        }

        /// <summary>
        /// 返回，不推出
        /// </summary>
        public static IView PeekView()
        {
            return ShowingViews.Peek();
        }

        /// <summary>
        /// 关掉但不返回，中间节点直接去除
        /// </summary>
        public static void RemoveView(IView view)
        {
            // Where enumerates a Stack from top to bottom, and Reverse plus the Stack constructor
            // push it back bottom first. The remaining order is kept, and every copy of view is
            // dropped.
            ShowingViews = new Stack<IView>(ShowingViews.Where(a => a != view).Reverse());
        }

        /// <summary>
        /// 保持显示的页面列表
        /// </summary>
        public static bool ExistPersistView(IView view)
        {
            return PersistViews.Contains(view);
        }
        
        /// <summary>
        /// 加入保持显示的View
        /// </summary>
        public static void AddPersistView(IView view)
        {
            if (!ExistPersistView(view))
            {
                PersistViews.Add(view);
            }
        }
        
        /// <summary>
        /// 保持显示的页面列表中移除
        /// </summary>
        public static void RemovePersistView(IView view)
        {
            PersistViews.Remove(view);
        }

        public static bool RunNavigationEvent(NavigationEvent navigationEvent)
        {
            if (ShowingViews != null && ShowingViews.Count > 0)
            {
                // Iterating a copy lets a handler push, pop or remove views during dispatch
                // without breaking the enumeration; the copy still yields the top view first.
                foreach (var stackView in new Stack<IView>(ShowingViews.Reverse()))
                {
                    try
                    {
                        if (stackView.OnEvent(navigationEvent))
                        {
                            return true;
                        }
                    }
                    catch (Exception e)
                    {
                        // A view that throws is logged and skipped, and the event moves on to the
                        // next view.
                        Debug.LogError(e);
                    }
                }
            }

            if (PersistViews != null && PersistViews.Count > 0)
            {
                foreach (var view in PersistViews.ToList())
                {
                    try
                    {
                        if (view.OnEvent(navigationEvent))
                        {
                            return true;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
            }

            return false;
        }
    }
}
