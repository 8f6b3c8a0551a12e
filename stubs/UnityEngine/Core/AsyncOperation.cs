// Stand-in for UnityEngine.AsyncOperation / ResourceRequest: operations of the stand-in finish at once
// (isDone true, progress 1); a coroutine yielding one resumes on the next frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone = true;
        public bool isDone => m_IsDone;
        public float progress => m_IsDone ? 1f : 0f;

        event Action<AsyncOperation> m_Completed;
        public event Action<AsyncOperation> completed
        {
            add { if (m_IsDone) value?.Invoke(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }
        internal void Complete()
        {
            m_IsDone = true;
            m_Completed?.Invoke(this);
            m_Completed = null;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }
}
