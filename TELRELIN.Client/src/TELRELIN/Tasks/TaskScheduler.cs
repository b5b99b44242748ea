/*
 * Runs a priority-ordered list of Task objects from a MonoBehaviour's lifecycle calls and routes
 * messages to them. Tasks sit in a linked list sorted by ascending Priority, and each per-frame
 * pass walks it front to back, skipping tasks flagged IsReleased. Releasing a task only sets that
 * flag. LateUpdate then unlinks flagged tasks, calls their OnRelease, and delivers every message
 * queued by SendMessage through PostMessage. Awake must be called first, because the list and the
 * queue are created there.
 */
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using TELRELIN.Tasks.Base;

namespace TELRELIN.Tasks {
    /// <summary>
    /// タスクスケジューラー
    /// </summary>
    public class TaskScheduler {
        // 次のタスクID
        // 0は使用しない
        private uint NextTaskID;

        /// <summary>
        /// This is only the initial capacity of the message queue; the queue still grows past 100
        /// entries.
        /// </summary>
        private const int taskCapacity = 100;

        public TaskScheduler(GameMainObject parent) {
            Parent = parent;

            // Ids start at 1 because a Message whose TargetTaskId is 0 is routed by task type
            // rather than by id.
            this.NextTaskID = 1;
        }

        //タスク一覧(優先度別)
        private LinkedList<Task> TaskPriorityList { get; set; }

        /// <summary>
        /// メッセージキュー
        /// </summary>
        private Queue<Message> MessageQueue { get; set; }

        private GameMainObject Parent { get; set; }

        /// <summary>
        /// UnityのMonoObjectのAwake()から呼ばれる
        /// </summary>
        public void Awake() {
            // Until this runs both collections are null, so any other method called earlier throws
            // a NullReferenceException.
            this.TaskPriorityList = new LinkedList<Task>();
            this.MessageQueue = new Queue<Message>(taskCapacity);
        }

        /// <summary>
        /// UnityのMonoObjectのStart()から呼ばれる
        /// </summary>
        public void Start() {
            // Released tasks keep their node until the next LateUpdate, so this pass and the
            // FixedUpdate, Update and LateUpdate passes test IsReleased. A task released during a
            // pass is skipped from that point on, even later in the same pass.
            LinkedListNode<Task> task = this.TaskPriorityList.First;
            while (task != null) {
                if (!task.Value.IsReleased) {
                    task.Value.Start();
                }
                task = task.Next;
            }
        }

        /// <summary>
        /// UnityのMonoObjectのFixedUpdate()から呼ばれる
        /// </summary>
        public void FixedUpdate() {
            LinkedListNode<Task> task = this.TaskPriorityList.First;
            while (task != null) {
                if (!task.Value.IsReleased) {
                    task.Value.FixedUpdate();
                }
                task = task.Next;
            }
        }

        /// <summary>
        /// UnityのMonoObjectのUpdate()から呼ばれる
        /// </summary>
        public void Update() {
            LinkedListNode<Task> task = this.TaskPriorityList.First;
            while (task != null) {
                if (!task.Value.IsReleased) {
                    task.Value.Update();
                }
                task = task.Next;
            }
        }

        /// <summary>
        /// UnityのMonoObjectのLateUpdate()から呼ばれる
        /// </summary>
        public void LateUpdate() {
            LinkedListNode<Task> task = this.TaskPriorityList.First;
            while (task != null) {
                if (!task.Value.IsReleased) {
                    task.Value.LateUpdate();
                }
                task = task.Next;
            }

            // 参照が残っている場合でも削除する
            RemoveFinishedOrExpiredTasks();

            // 残メッセージをすべて送信する
            while (MessageQueue.Count > 0) {
                // Removal ran first, so tasks released this frame no longer receive these
                // messages. The loop rechecks Count on each turn, so any message a handler queues
                // here is also delivered before LateUpdate returns.
                PostMessage(MessageQueue.Dequeue());
            }
        }

        /// <summary>タスクリストに格納する
        /// <para>優先度でタスクの実行位置を決定する</para>
        /// </summary>
        public uint AddTask(Task task) {
            // The new task is inserted before the first node with a strictly higher Priority, so
            // lower values run first and equal priorities keep their insertion order. For example,
            // with priorities 1, 3, 3, 5, a new 3 lands between the second 3 and the 5.
            LinkedListNode<Task> task_after = this.TaskPriorityList.First;
            task.TaskId = this.NextTaskID;
            this.NextTaskID++;

            // 0はタスクIDとして使用しない
            if (this.NextTaskID == 0) {
                // When NextTaskID wraps from uint.MaxValue to 0, it is bumped to 1 so that 0 is
                // never handed out.
                this.NextTaskID++;
            }

            while (task_after != null) {
                if (task_after.Value.Priority > task.Priority) {
                    break;
                }
                task_after = task_after.Next;
            }

            if (task_after == null) {
                TaskPriorityList.AddLast(task);
            } else {
                TaskPriorityList.AddBefore(task_after, task);
            }

            // OnAddTask runs after the task is linked and has its id, so it can already be found
            // through GetTask and targeted by messages.
            task.OnAddTask();

            return task.TaskId;
        }

        /// <summary>
        /// 特定の種類のタスクを解放する
        /// </summary>
        public void ReleaseTask(TaskType type) {
            LinkedListNode<Task> task = this.TaskPriorityList.First;
            while (task != null) {
                if (type == task.Value.TaskType) {
                    // Matching tasks are only flagged, so the walk continues without nodes being
                    // removed from under it.
                    ReleaseTask(task.Value);
                }
                task = task.Next;
            }
        }

        /// <summary>
        /// 特定のタスクIDのタスクを解放する
        /// </summary>
        public void ReleaseTask(uint taskId) {
            Task task = GetTask(taskId);
            if (task != null) {
                ReleaseTask(task);
            }
        }

        /// <summary>
        /// タスクを解放する
        /// </summary>
        ///<param name="task">解放するタスク</param>
        public void ReleaseTask(Task task) {
            // Setting the flag is all that release does here; OnRelease and the actual unlinking
            // happen in the next LateUpdate.
            task.IsReleased = true;
        }

        /// <summary>
        /// すべてのタスクを解放する
        /// </summary>
        public void ReleaseAllTask() {
            LinkedListNode<Task> taskIter = this.TaskPriorityList.First;
            while (taskIter != null) {
                ReleaseTask(taskIter.Value);
                taskIter = taskIter.Next;
            }
        }

        /// <summary>
        /// 解放フラグを建てたタスクを削除します
        /// </summary>
        private void RemoveFinishedOrExpiredTasks() {
            // Walks backward from the last node and takes the previous node before removing the
            // current one, so the walk survives Remove. Each step relocates the node with a linear
            // Find.
            LinkedListNode<Task> task = this.TaskPriorityList.Last;
            while (task != null) {
                LinkedListNode<Task> resultNode;
                if (TryGetTask(task.Value, out resultNode)) {
                    task = resultNode.Previous;
                    if (resultNode.Value.IsReleased) {
                        resultNode.Value.OnRelease();
                        this.TaskPriorityList.Remove(resultNode);
                    }
                }
            }
        }

        public bool TryGetTask(Task pointer, out LinkedListNode<Task> task) {
            // Returns the first node, searching from the head, whose value equals pointer, or null
            // if there is none.
            task = this.TaskPriorityList.Find(pointer);
            return task != null;
        }

        /// <summary>
        /// 指定した種類のタスクにメッセージを送信します
        /// </summary>
        /// <param name="targetTaskType">送信先の種類</param>
        /// <param name="messageID">メッセージ</param>
        /// <param name="param">付加情報</param>
        public void SendMessage(TaskType targetTaskType, int messageID, object param) {
            // メッセージを送信する
            this.MessageQueue.Enqueue(new Message(targetTaskType, messageID, param));
        }

        /// <summary>
        /// 特定のタスクにメッセージを送信します
        /// </summary>
        /// <param name="taskId">対象のタスクID</param>
        /// <param name="messageID">メッセージ</param>
        /// <param name="param">付加情報</param>
        public void SendMessage(uint taskId, int messageID, object param) {
            // メッセージを送信する
            this.MessageQueue.Enqueue(new Message(taskId, messageID, param));
        }

        /// <summary>
        /// 指定した種類のタスクにメッセージを送信し、返事を受け取ります
        /// <para>少なくとも1つのタスクが反応すること</para>
        /// </summary>
        /// <param name="targetTaskType">送信先の種類</param>
        /// <param name="messageID">メッセージ</param>
        /// <param name="param">付加情報</param>
        /// <returns>処理した内容(任意)</returns>
        public object PostMessage(TaskType targetTaskType, int messageID, object param) {
            return PostMessage(new Message(targetTaskType, messageID, param));
        }

        /// <summary>
        /// 特定のタスクにメッセージを送信し、返事を受け取ります
        /// </summary>
        /// <param name="taskId">対象のタスクID</param>
        /// <param name="messageID">メッセージ</param>
        /// <param name="param">付加情報</param>
        /// <returns>処理した内容(任意)</returns>
        public object PostMessage(uint taskId, int messageID, object param) {
            return PostMessage(new Message(taskId, messageID, param));
        }

        /// <summary>
        /// 指定した種類のタスクにメッセージを送信し、返事を受け取ります
        /// <para>少なくとも1つのタスクが反応すること</para>
        /// </summary>
        /// <param name="msg">メッセージ</param>
        /// <returns>処理した内容(任意)</returns>
        public object PostMessage(Message msg) {
            object returnSt = null;
            LinkedListNode<Task> task = this.TaskPriorityList.First;
            while (task != null) {
                // A non-zero TargetTaskId delivers the message to the first task with that id and
                // returns its result at once. Otherwise, every task of the target type (or every
                // task, for Broadcast) handles the message in list order, and the last handler's
                // result is returned, or null if nothing matched. IsReleased is not checked, so a
                // flagged task still handles messages until it is removed.
                if (msg.TargetTaskId != 0) {
                    if (msg.TargetTaskId == task.Value.TaskId) {
                        return task.Value.HandleMessage(msg);
                    }
                } else if (msg.TargetTaskType == TaskType.Broadcast || msg.TargetTaskType == task.Value.TaskType)
                    returnSt = task.Value.HandleMessage(msg);
                task = task.Next;
            }
            return returnSt;
        }

        /// <summary>指定した種類のタスクが存在するかどうかを調べます。</summary>
        /// <param name="targetTaskType">対象のタスク種類</param>
        /// <returns>存在したらtrue</returns>
        public bool TryGetTask(TaskType targetTaskType) {
            // Tasks that are released but not yet removed still count as existing here and in both
            // GetTask overloads.
            LinkedListNode<Task> task = this.TaskPriorityList.First;
            while (task != null) {
                if (targetTaskType == task.Value.TaskType) {
                    return true;
                }
                task = task.Next;
            }
            return false;
        }

        /// <summary>指定したタスクIdのタスクが存在すれば返す。なければnull。</summary>
        /// <param name="taskId">対象のタスクId</param>
        /// <returns>存在したらタスク</returns>
        public Task GetTask(uint taskId) {
            // Linear scan from the head; returns the first task with this id, or null.
            LinkedListNode<Task> task = this.TaskPriorityList.First;
            while (task != null) {
                if (taskId == task.Value.TaskId) {
                    return task.Value;
                }
                task = task.Next;
            }
            return null;
        }

        /// <summary>指定した種類のタスクが存在すれば返す。なければnull。</summary>
        /// <param name="targetTaskType">対象のタスク種類</param>
        /// <returns>存在したらタスク</returns>
        public Task GetTask(TaskType targetTaskType) {
            // Because the list is sorted by ascending Priority, this returns the task of that type
            // with the lowest Priority value.
            LinkedListNode<Task> task = this.TaskPriorityList.First;
            while (task != null) {
                if (targetTaskType == task.Value.TaskType) {
                    return task.Value;
                }
                task = task.Next;
            }
            return null;
        }

        private delegate void UpdateFunc(Task task);
    }
}
