// Stand-in for Unity's UnityEngine.EventSystems handler interfaces and ExecuteEvents: sends an event to
// every enabled component of a GameObject that handles it.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler
        {
            get { return (handler, data) => handler.OnPointerDown(data as PointerEventData); }
        }

        public static EventFunction<IPointerUpHandler> pointerUpHandler
        {
            get { return (handler, data) => handler.OnPointerUp(data as PointerEventData); }
        }

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return (handler, data) => handler.OnPointerClick(data as PointerEventData); }
        }

        public static EventFunction<ISubmitHandler> submitHandler
        {
            get { return (handler, data) => handler.OnSubmit(data); }
        }

        /// <summary>
        /// Calls the function on each component of the target that implements T (Behaviours only when
        /// active and enabled). A handler's exception is logged and the others still run. Returns
        /// whether any handler was found.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null)
            {
                return false;
            }
            List<T> handlers = new List<T>();
            foreach (Component component in target.GetComponents<Component>())
            {
                if (!(component is T))
                {
                    continue;
                }
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                handlers.Add((T)(object)component);
            }
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
            return handlers.Count > 0;
        }
    }
}
