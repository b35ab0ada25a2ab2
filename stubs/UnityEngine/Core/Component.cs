// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: lifecycle state, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner?.transform; }
        }

        public override string name
        {
            get { return owner != null ? owner.name : base.name; }
            set
            {
                if (owner != null)
                {
                    owner.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInParent<T>(includeInactive);
        }

    }

    public class Behaviour : Component
    {
        private bool enabledSelf = true;
        internal bool awoken;
        internal bool started;
        internal bool enableSent; // OnEnable delivered and OnDisable not yet

        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (enabledSelf == value)
                {
                    return;
                }
                enabledSelf = value;
                if (owner == null || Engine.Building || !awoken || destroyed || !owner.activeInHierarchy)
                {
                    return;
                }
                if (value && !enableSent)
                {
                    enableSent = true;
                    Messages.Send(this, "OnEnable");
                }
                else if (!value && enableSent)
                {
                    enableSent = false;
                    Messages.Send(this, "OnDisable");
                }
            }
        }

        internal void SetEnabledQuietly(bool value)
        {
            enabledSelf = value;
        }

        public bool isActiveAndEnabled
        {
            get { return enabledSelf && !destroyed && owner != null && owner.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        // Finds the coroutine method by name (private too) on this behaviour's class.
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            object result = Messages.Call(this, methodName, value == null ? new object[0] : new[] { value }, out bool found);
            if (!found || !(result is IEnumerator routine))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + name);
                return null;
            }
            return Coroutines.Start(this, routine, methodName);
        }

        /// <summary>
        /// Only the by-name stop exists here; Unity's MonoBehaviour can also stop a coroutine by
        /// its IEnumerator or Coroutine handle and has StopAllCoroutines.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            Coroutines.Stop(this, c => c.methodName == methodName);
        }

    }
}
