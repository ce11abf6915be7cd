// Stand-in for Unity's UnityEngine.UI.InputField: a text field that holds its text, raises
// onValueChanged when the text changes and onEndEdit when an edit (begun by a click or
// ActivateInputField) ends. Nothing is drawn and no keyboard is opened.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler, IDeselectHandler
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public bool isFocused { get; private set; }

        public string text
        {
            get => m_Text;
            set => SetText(value);
        }

        void SetText(string value)
        {
            value ??= "";
            if (m_Text == value) return;
            m_Text = value;
            if (!gameObject.isAsset) m_OnValueChanged.Invoke(value);
        }

        /// <summary>Starts an edit; the field keeps focus until the edit ends.</summary>
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            isFocused = true;
        }

        /// <summary>Ends the edit, raising onEndEdit with the text.</summary>
        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (isFocused) DeactivateInputField(); else ActivateInputField();
        }

        public virtual void OnDeselect(BaseEventData eventData) => DeactivateInputField();

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }
    }
}
