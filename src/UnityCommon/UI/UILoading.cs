/*
 * Shows a looping sprite animation as a loading indicator under a parent and destroys it after a
 * delay or on request. ShowLoadingWindow reuses a child named after the type or instantiates one,
 * and each ShowView restarts the destroy timer. HideView destroys the object, which also ends the
 * pending timer.
 */
using System.Collections;
using ChillyRoom.Common;
using ChillyRoom.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace UnityCommon.UI
{
    public class UILoading : BaseUIView
    {
        private SimpleAnimator _simpleAnimator;
        private Coroutine _coroutine;

        public static void ShowLoadingWindow(Transform parent, float destroyTime = 3f)
        {
            var uiLoading = UiUtil.GetCommonView<UILoading>(parent);
            uiLoading.ShowView(destroyTime);
        }

        public static void HideLoadingWindow(Transform parent)
        {
            // Matches the name InstantiateCommonView gives the instance, so only windows created
            // through it are found.
            var uiLoading = parent.Find("UILoading");
            if (uiLoading != null)
            {
                uiLoading.GetComponent<UILoading>().HideView();
            }
        }

        public override void InitView()
        {
            _simpleAnimator = transform.GetOrAddComponent<SimpleAnimator>();
            _simpleAnimator.sprites = Singleton<ResourcesHelper>.Instance.Load<LoadingSprites>("Common/loading_sprites")
                .loadingSprites;
            _simpleAnimator.image = transform.Find("Image").GetComponent<Image>();
            _simpleAnimator.isRepeat = true;
            _simpleAnimator.interval = 0.1f;
            _simpleAnimator.RunAnim();
            base.InitView();
        }

        public override void ShowView(params object[] objects)
        {
            float destroyTime = 3f;
            
            if (objects != null)
            {
                // objects[0] must be a boxed float; a boxed int or double makes this unboxing cast
                // throw.
                if(objects.Length >= 1)
                    destroyTime = (float) objects[0];
            }
            
            // Stopping the old timer means a repeated call extends the window, so an earlier timer
            // cannot destroy it first.
            if(_coroutine != null)
                StopCoroutine(_coroutine);

            _coroutine = StartCoroutine(DelayDestory(destroyTime));
        }

        public override void HideView(params object[] objects)
        {
            base.HideView(objects);
            Destroy(gameObject);
        }

        private IEnumerator DelayDestory(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            HideView();
        }
    }
}
