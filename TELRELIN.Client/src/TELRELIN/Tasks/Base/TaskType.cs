namespace TELRELIN.Tasks.Base
{
    /// <summary>
    /// Kind of a scheduled task; a message sent to Broadcast reaches every task.
    /// </summary>
    public enum TaskType
    {
        Broadcast,
        FieldTask,
    }
}
