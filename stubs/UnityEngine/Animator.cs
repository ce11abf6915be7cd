// Stand-ins for Unity's Animator (keeps its parameters; no state is played and no clips run),
// AnimatorStateInfo, AnimatorControllerParameter and StateMachineBehaviour.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        /// <summary>True for the state's name or its "Layer.State" path.</summary>
        public bool IsName(string name) =>
            stateName != null && (name == stateName || name.EndsWith("." + stateName));
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, AnimatorControllerParameter> parameterTable = new Dictionary<string, AnimatorControllerParameter>();
        readonly Dictionary<int, string> states = new Dictionary<int, string>();

        /// <summary>The parameters set so far, in the order they were first set.</summary>
        public AnimatorControllerParameter[] parameters => parameterTable.Values.ToArray();

        AnimatorControllerParameter Parameter(string name, AnimatorControllerParameterType type)
        {
            if (!parameterTable.TryGetValue(name, out var p))
                parameterTable[name] = p = new AnimatorControllerParameter { name = name, type = type };
            return p;
        }

        public void SetBool(string name, bool value) => Parameter(name, AnimatorControllerParameterType.Bool).defaultBool = value;
        public bool GetBool(string name) => parameterTable.TryGetValue(name, out var p) && p.defaultBool;
        public void SetFloat(string name, float value) => Parameter(name, AnimatorControllerParameterType.Float).defaultFloat = value;
        /// <summary>Sets the trigger; with no transitions to use it up, it stays set until ResetTrigger.</summary>
        public void SetTrigger(string name) => Parameter(name, AnimatorControllerParameterType.Trigger).defaultBool = true;
        public void ResetTrigger(string name) => Parameter(name, AnimatorControllerParameterType.Trigger).defaultBool = false;

        /// <summary>No state is played, so no layer is in a named state.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { stateName = states.TryGetValue(layerIndex, out var s) ? s : null };
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
