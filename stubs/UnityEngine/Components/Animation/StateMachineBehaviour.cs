// Stand-in for UnityEngine's StateMachineBehaviour (engine not available): the script an Animator state calls.
namespace UnityEngine
{
    /// <summary>Script bound to Animator states: called when a state is entered, each step while it runs, and on leaving.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
