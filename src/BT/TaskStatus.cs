using UnityEngine;

namespace BT
{
    /// <summary>
    /// Success is the zero value, so an unset TaskStatus reads as Success, not Running.
    /// </summary>
    public enum TaskStatus
    {
        /// <summary>
        /// The task completed its execution and succeeded.
        /// </summary>
        Success,
        /// <summary>
        /// The task completed its execution and failed.
        /// </summary>
        Failure,
        /// <summary>
        /// The task is currently being executed.
        /// </summary>
        Running,
        /// <summary>
        /// The task has finished executing.
        /// </summary>
        Complete
    }
}
