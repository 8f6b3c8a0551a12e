// Stand-in for UnityEngine.MonoBehaviour: the base of game scripts; its Unity messages are called by reflection by the
// frame loop (StandIn.Engine); coroutines and Invoke timers run on that loop.
using System;
using System.Collections;
using StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = Messages.CallForEnumerator(this, methodName, value);
            return routine == null ? null : Scheduler.StartCoroutine(this, routine);
        }
        public void StopCoroutine(IEnumerator routine) => Scheduler.StopCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Scheduler.StopCoroutine(this, routine);
        public void StopAllCoroutines() => Scheduler.StopAllCoroutines(this);

        public void Invoke(string methodName, float time) => Scheduler.Invoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Scheduler.Invoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Scheduler.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Scheduler.CancelInvoke(this, methodName);
        public bool IsInvoking() => Scheduler.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Scheduler.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
