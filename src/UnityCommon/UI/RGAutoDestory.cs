/*
 * Destroys its own GameObject d_time seconds after Start, using Invoke; CancelDestroy stops the
 * timer and OnTaken starts it again.
 */
using UnityEngine;

namespace UnityCommon.UI
{
    /// <summary>
    /// 自动销毁脚本
    /// </summary>
    public class RGAutoDestory : MonoBehaviour
    {
        //设置销毁时间
        public float d_time = 1f;

        void Start()
        {
            OnTaken();
        }

        void DoDestory()
        {
            //销毁该组件
            Destroy(gameObject);
        }

        public void OnTaken()
        {
            // A negative d_time turns this off. The IsInvoking check keeps a repeated OnTaken from
            // stacking a second timer.
            if (d_time >= 0 && !IsInvoking(nameof(DoDestory)))
            {
                Invoke(nameof(DoDestory), d_time);
            }
        }

        public void CancelDestroy()
        {
            CancelInvoke(nameof(DoDestory));
        }
    }
}
