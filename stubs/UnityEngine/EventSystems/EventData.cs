// Stand-in for Unity's UnityEngine.EventSystems event data: BaseEventData (used flag)
// and PointerEventData (where the pointer is and which objects it pressed, dragged or entered).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual bool used => m_Used;
        public virtual void Reset() => m_Used = false;
        public virtual void Use() => m_Used = true;
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        public GameObject pointerDrag { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }

        GameObject press;
        /// <summary>The object that received the press; setting a new one remembers the old as lastPress.</summary>
        public GameObject pointerPress
        {
            get => press;
            set
            {
                if (press == value) return;
                lastPress = press;
                press = value;
            }
        }


        public override string ToString() =>
            "position " + position + ", delta " + delta + ", enter " + pointerEnter + ", press " + pointerPress + ", drag " + pointerDrag;
    }
}
