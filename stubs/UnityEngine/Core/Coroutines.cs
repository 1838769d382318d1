// Stand-in of the Unity engine: yield instructions, Coroutine and AsyncOperation (run by the player loop in Engine.cs).
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        internal int m_Kind, m_Frame;
        internal float m_Until;
        internal object m_Wait;
        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;
        // made by engine calls that finish at once; scene loads make pending ones
        public AsyncOperation() : this(true) { }
        internal AsyncOperation(bool done) { m_IsDone = done; m_Progress = done ? 1f : 0f; }
        public bool isDone => m_IsDone;
        public float progress => m_Progress;
    }
}
