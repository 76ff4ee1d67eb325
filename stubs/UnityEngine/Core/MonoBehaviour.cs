// Stand-in for UnityEngine.MonoBehaviour (Unity engine): coroutines, Invoke timers, print; lifecycle run by Engine.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => Scheduler.StartByName(this, methodName, null);
        public void StopCoroutine(Coroutine routine) => Scheduler.Stop(this, routine);
        public void StopCoroutine(string methodName) => Scheduler.StopByName(this, methodName);
        public void StopAllCoroutines() => Scheduler.StopAll(this);
        public void Invoke(string methodName, float time) => Scheduler.Invoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Scheduler.Invoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Scheduler.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => Scheduler.IsInvoking(this, methodName);
    }
}
