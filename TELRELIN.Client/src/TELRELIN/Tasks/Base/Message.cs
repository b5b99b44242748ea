namespace TELRELIN.Tasks.Base {
    /// <summary>
    /// メッセージ
    /// <para>メッセージ用の情報保持クラス</para>
    /// </summary>
    public class Message {
        /// <summary>
        /// 通信用のパケット送信を提供するタスクメッセージ
        /// </summary>
        public const int GlobalMessage_SendPacket = 1;

        /// <summary>
        /// 指定したタスタイプへのメッセージを作成します
        /// </summary>
        /// <param name="targetTaskType">送信先のタスクタイプ</param>
        /// <param name="messageID">メッセージID</param>
        /// <param name="param">付加情報</param>
        public Message(
            TaskType targetTaskType,
            int messageID, object param) {
            // TargetTaskId 0 means "no specific task", so PostMessage matches this message by
            // TargetTaskType alone.
            this.TargetTaskType = targetTaskType;
            this.TargetTaskId = 0;
            this.ID = messageID;
            this.Param = param;
        }

        /// <summary>
        /// 特定のタスクへのメッセージを作成します
        /// </summary>
        /// <param name="targetTaskId">送信先のタスクID</param>
        /// <param name="messageID">メッセージID</param>
        /// <param name="param">付加情報</param>
        public Message(
            uint targetTaskId,
            int messageID, object param) {
            // The type is only a placeholder here, because a nonzero TargetTaskId is checked first
            // in PostMessage. If targetTaskId is 0, this message goes to every task as a
            // broadcast.
            this.TargetTaskType = TaskType.Broadcast;
            this.TargetTaskId = targetTaskId;
            this.ID = messageID;
            this.Param = param;
        }

        /// <summary>
        /// タスクタイプ
        /// </summary>
        public TaskType TargetTaskType { get; private set; }

        /// <summary>
        /// タスクID
        /// </summary>
        public uint TargetTaskId { get; private set; }

        /// <summary>
        /// メッセージID
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// 付加情報
        /// </summary>
        public object Param { get; private set; }
    }
}
