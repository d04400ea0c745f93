namespace WaveEngine.Common
{
    /// <summary>
    /// State of a scheduled task.
    /// </summary>
    public enum TaskState
    {
        None,
        Waiting,
        Running,
        Finished,
        Aborted
    }
}
