// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour: the base of the UI components, with
// the lifecycle methods they override.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        /// <summary>Active and enabled in the scene; a prefab asset is not.</summary>
        public virtual bool IsActive() => isActiveAndEnabled && !gameObject.isAsset;
    }
}
