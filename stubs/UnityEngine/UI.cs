/*
 * Stand-in for the Unity engine: UnityEngine.UI's Text and UnityEngine.Events' UnityEvent.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>
        /// This runs only the AddListener listeners. Unity's Invoke also runs persistent listeners.
        /// </summary>
        public void Invoke()
        {
            foreach (var listener in listeners.ToArray()) listener();
        }
    }
}
