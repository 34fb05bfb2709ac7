// Stand-in for the Unity engine: not Unity's API. The host's way to press UI objects, sending the
// pointer events Unity's event system would send to the object under the finger.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class UIHost
    {
        /// <summary>
        /// A click: every IPointerClickHandler on the object (a Button runs onClick when interactable,
        /// an EventTrigger its PointerClick entries).
        /// </summary>
        public static void Click(GameObject target)
        {
            Send<IPointerClickHandler>(target, handler => handler.OnPointerClick(new PointerEventData()));
        }

        public static void PointerDown(GameObject target)
        {
            Send<IPointerDownHandler>(target, handler => handler.OnPointerDown(new PointerEventData()));
        }

        public static void PointerUp(GameObject target)
        {
            Send<IPointerUpHandler>(target, handler => handler.OnPointerUp(new PointerEventData()));
        }

        /// <summary>
        /// Like Unity's event system: only an active object, and only its enabled components, get the event.
        /// </summary>
        private static void Send<T>(GameObject target, Action<T> send) where T : class
        {
            if (!target.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in target.GetComponents<Component>())
            {
                T handler = component as T;
                Behaviour behaviour = component as Behaviour;
                if (handler != null && (behaviour == null || behaviour.isActiveAndEnabled))
                {
                    // As Unity's event system: a script's exception is logged and the game goes on.
                    try
                    {
                        send(handler);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
