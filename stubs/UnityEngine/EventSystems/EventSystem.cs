// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the current event system and the
// selected object. The scene always holds one, so asking for the current one when none is live
// creates it.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static EventSystem currentField;

        public static EventSystem current
        {
            get
            {
                if (currentField == null) currentField = systems.Count > 0 ? systems[systems.Count - 1] : null;
                if (currentField == null) currentField = new GameObject("EventSystem").AddComponent<EventSystem>();
                return currentField;
            }
            set => currentField = value;
        }

        public GameObject currentSelectedGameObject { get; private set; }
        public bool alreadySelecting { get; private set; }

        protected override void OnEnable()
        {
            systems.Remove(this);
            systems.Add(this);
            if (currentField == null) currentField = this;
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            if (currentField == this) currentField = null;
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        /// <summary>Sends Deselect to the old selection and Select to the new one.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            alreadySelecting = true;
            if (selected != currentSelectedGameObject)
            {
                ExecuteEvents.Execute(currentSelectedGameObject, pointer, ExecuteEvents.deselectHandler);
                currentSelectedGameObject = selected;
                ExecuteEvents.Execute(currentSelectedGameObject, pointer, ExecuteEvents.selectHandler);
            }
            alreadySelecting = false;
        }
    }
}
