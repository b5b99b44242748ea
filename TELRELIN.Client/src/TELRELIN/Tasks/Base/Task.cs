using UnityEngine;

namespace TELRELIN.Tasks.Base {
    /// <summary>
    /// タスククラス
    /// </summary>
    public abstract class Task {
        /// <summary>
        /// このタスクへ送信されたメッセージを処理します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <returns>処理した内容(任意)</returns>
        public abstract object HandleMessage(Message message);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="taskType">タスクタイプ</param>
        /// <param name="priority">優先度</param>
        public Task(
            TaskType taskType,
            int priority) {
            // Lower values run earlier: TaskScheduler.AddTask places a task in front of the first
            // task with a strictly greater Priority.
            Priority = priority;

            TaskType = taskType;

            // Release is only a flag. The scheduler skips flagged tasks and removes them later, in
            // its LateUpdate.
            IsReleased = false;
        }

        /// <summary>
        /// タスクID(管理に使用)
        /// </summary>
        public uint TaskId { get; set; }

        /// <summary>
        /// TaskType
        /// </summary>
        public TaskType TaskType { get; private set; }

        /// <summary>
        /// 優先度
        /// </summary>
        public int Priority { get; private set; }

        /// <summary>
        /// タスククラスが処理時に使用するパラメータ
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// フェード時に呼び出すパラメータ
        /// </summary>
        public object FadeData { get; set; }

        /// <summary>
        /// タスクを解放するフラグ
        /// <para>trueにすると、リストから削除され、今後Updateは呼び出されない</para>
        /// </summary>
        public bool IsReleased { get; set; }

        /// <summary>
        /// Called by the scheduler's Start for every unreleased task in the list at that moment. A
        /// task added afterwards gets OnAddTask but never Start.
        /// </summary>
        public virtual void Start() {
        }

        public virtual void FixedUpdate() {
        }

        public virtual void Update() {
        }

        public virtual void LateUpdate() {
        }

        /// <summary>
        /// タスクの追加時に実行する
        /// </summary>
        public virtual void OnAddTask() {
        }

        /// <summary>
        /// タスクの解放時に実行する
        /// </summary>
        public virtual void OnRelease() {
        }
    }
}
