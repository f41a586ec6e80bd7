// Stand-in for UnityEngine (not Unity's code): AsyncOperation of a scene load; yielding on it waits until it is done.
namespace UnityEngine
{
    // Unity derives it from YieldInstruction; here it is a CustomYieldInstruction so the frame loop waits on isDone.
    public class AsyncOperation : CustomYieldInstruction
    {
        internal AsyncOperation() { }

        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public override bool keepWaiting { get { return !isDone; } }
    }
}
