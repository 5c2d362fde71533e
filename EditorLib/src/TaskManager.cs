/*
 * Keeps an ordered list of tasks, runs them one after another on the calling thread with progress
 * reporting, and saves or restores the list as XML. Task types are registered by name in two
 * dictionaries, so saving can write a name and loading can map it back, with an assembly search as
 * a fallback. Progress counts finished tasks, while Progress2 is handed to each running task.
 * StartTasks checks the BackgroundWorker's cancel flag between tasks, and TaskStarted and
 * TaskFinished are raised around each Run.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Xml;
using System.Collections.Generic; 
using System.Reflection;
using Editor.Xml;
using Editor.Utils;

using System.Windows.Forms;
using Editor.Configuration.WW2Project;
using Editor.Localization;
using Editor.SectFile;
using Editor.Configuration; 

namespace Editor
{
	/// <summary>
	/// Summary description for TaskManager.
	/// </summary>
	public class TaskManager : IXmlObject, IProgress
	{
		public delegate void TaskRunHandler(ITask task);
		public event TaskRunHandler TaskStarted;
		public event TaskRunHandler TaskFinished;

		/// <summary>
		/// information of task to run
		/// </summary>
		class TaskRunInfo
		{
			public TaskRunInfo(ITask task)
			{
				m_task = task;
			}

			public ITask m_task;
			public Thread m_threadTask;
			public DateTime m_timeStarted;
			public DateTime m_timeFinished;
		}
		ArrayList m_tasks = new ArrayList();
		/// <summary>
		/// Holds the task that is inside StartTask. Its finally block removes the entry again.
		/// </summary>
		ArrayList m_runningTasks = new ArrayList();
		
		TaskProgress m_progress = new TaskProgress();
		TaskProgress m_progress2 = new TaskProgress();

		public TaskProgress Progress
		{
			get { return m_progress; }
		}
		public TaskProgress Progress2
		{
			get { return m_progress2; }
		}

		SortedDictionary<String, Type> m_dicNameToType = new SortedDictionary<string, Type>();
		IDictionary<Type, String> m_dicTypeToName = new Dictionary<Type, string>();

		/// <summary>
		/// Re-registering overwrites each direction separately. If type T is registered as "A" and
		/// then as "B", both names map to T, but T maps back only to "B".
		/// </summary>
		public void RegisterTaskType(String taskName, Type taskType)
		{
			m_dicNameToType[taskName] = taskType;
			m_dicTypeToName[taskType] = taskName;
		}
		public IDictionary<String, Type> DicNameToType
		{
			get { return m_dicNameToType; }
		}
		public String GetTaskName(Type taskType)
		{
			// Throws KeyNotFoundException for an unregistered type, so SaveTasksToXml fails on
			// such a task.
			return m_dicTypeToName[taskType];
		}
		public Type GetTaskType(String name)
		{
			return m_dicNameToType[name];
		}

		/// <summary>
		/// -1 means no task is in progress. StartTasks sets this to the index being run, and
		/// GetProgress01 reads it.
		/// </summary>
		int m_iCurrentTask = -1;
		public void AddTask(ITask task)
		{
			TaskRunInfo taskInfo = new TaskRunInfo(task);
			m_tasks.Add(taskInfo);
		}

		public void Clear()
		{
			// Running tasks are aborted only when any are in progress.
			m_tasks.Clear();
			if (m_runningTasks.Count > 0)
			{
				Abort();
			}
		}

		public void StartTasks(BackgroundWorker bw)
		{
			Progress.Minimum = 0;
			Progress.Maximum = m_tasks.Count;
			Progress.Value = 0;

			for (int i = 0; i < m_tasks.Count;i ++)
			{
				// Cancellation is checked only between tasks, so a running task must watch bw
				// itself. An early return leaves m_iCurrentTask at the last index run and leaves
				// the progress text unchanged.
				if (bw != null && bw.CancellationPending)
				{
					return;
				}
				m_iCurrentTask = i;
				TaskRunInfo item = GetTaskRunInfo(i);
				Progress.ProgressText = item.m_task.ToString();

				StartTask(m_iCurrentTask, bw);
				// Steps even when the task threw, because StartTask logs and swallows exceptions.
				Progress.PerformStep();
			}
			m_iCurrentTask = -1;
			Progress.ProgressText = "Done";
		}
		public ITask GetTask(int index)
		{
			ITask result = null;
			TaskRunInfo taskInfo = GetTaskRunInfo(index);
			if (taskInfo != null)
			{
				result = taskInfo.m_task;
			}
			return result;
		}
		private TaskRunInfo GetTaskRunInfo(int index)
		{
			TaskRunInfo taskInfo = null;
			// Any index out of range, including -1, gives null.
			if (0 <= index && index < m_tasks.Count)
			{
				taskInfo = m_tasks[index] as TaskRunInfo;
			}
			return taskInfo;
		}
		void StartTask(int index, BackgroundWorker bw)
		{
			TaskRunInfo taskInfo = GetTaskRunInfo(index);
			if (taskInfo != null)
			{
				m_runningTasks.Add(taskInfo);
				try
				{
					taskInfo.m_timeStarted = DateTime.Now;
					try
					{
						if (TaskStarted != null)
						{
							TaskStarted(taskInfo.m_task);
						}
						Editor.Utils.Log.WriteLog(taskInfo.m_task.ToString() + " started");
						// An exception from Run or from a handler is logged and swallowed.
						// TaskFinished is then not raised, but the finish time is still recorded.
						taskInfo.m_task.Run(m_progress2, bw);
						Editor.Utils.Log.WriteLog(taskInfo.m_task.ToString() + " finished");
						if (TaskFinished != null)
						{
							TaskFinished(taskInfo.m_task);
						}
					}
					catch (Exception exp)
					{
						Editor.Utils.Log.WriteLog(exp);
					}
					taskInfo.m_timeFinished = DateTime.Now;
				}
				finally
				{
					// Runs even if the catch block itself throws, so the entry never stays in the
					// running list.
					m_runningTasks.Remove(taskInfo);
				}
			}	
		}

		public void Abort()
		{
			foreach (TaskRunInfo task in m_runningTasks)
			{
				if (task != null && task.m_threadTask != null)
				{
					task.m_threadTask.Abort();
				}
			}
			// The running list is emptied whether or not each entry had a thread to abort.
			m_runningTasks.Clear();
		}
		public void Suspend()
		{
			foreach (TaskRunInfo task in m_runningTasks)
			{
				if (task != null && task.m_threadTask != null)
				{
					if (task.m_threadTask.ThreadState == ThreadState.Running)
					{
						task.m_threadTask.Suspend();
					}
				}
			}
		}
		public void Resume()
		{
			foreach (TaskRunInfo task in m_runningTasks)
			{
				if (task != null && task.m_threadTask != null)
				{
					if (task.m_threadTask.ThreadState == ThreadState.Suspended)
					{
						task.m_threadTask.Resume();
					}
				}
			}
		}

		#region load/save to xml interface
		/// <summary>
		/// load tasks from xml
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public ITask[] LoadTasksFromXml(XmlElement node)
		{
			ArrayList tasks = new ArrayList();

			XmlNodeList nodes = Xml.Xml.GetChildElementsByName(node, "task");

			// create all tasks from nodes
			foreach (XmlElement childNode in nodes)
			{
				string type = (string)Xml.Xml.GetAttrValue(childNode, "type", string.Empty);
				// A "VersionBuilder." prefix is stripped, so "VersionBuilder.Foo" is looked up as
				// "Foo".
				string need = "VersionBuilder.";
				if (type.StartsWith(need))
				{
					type = type.Substring(need.Length);
				}

				// An unregistered name leaves taskType null, so the assembly fallback below is tried.
				Type taskType;
				m_dicNameToType.TryGetValue(type, out taskType);

				if (taskType == null && type.LastIndexOf(".") > 0)
				{
					// Only a name with a dot gives an assembly name to load.
					string assName = type.Substring(0, type.LastIndexOf("."));

					Assembly ass = Assembly.LoadWithPartialName(assName);
					if (ass != null)
					{
						// Searches the type ignoring case and returns null instead of throwing
						// when it is absent.
						taskType = ass.GetType(type, false, true);
					}
				}

				if (taskType == null)
				{
					Editor.Utils.Log.WriteLog("type " + type + " can not be loaded!", "Error");
					Editor.Utils.Log.WriteLog("task with[" + childNode.InnerXml + "] is not created!", "Error");
					continue;
				}

				try
				{
					// Needs a parameterless constructor. A failure here or in LoadFromXml is
					// logged and the node is skipped, and an object that is not an ITask is
					// dropped without a log entry.
					object oTask = Activator.CreateInstance(taskType);
					ITask task = oTask as ITask;
					if (task != null)
					{
						IXmlObject xmlObj = task as IXmlObject;
						if (xmlObj != null)
						{
							xmlObj.LoadFromXml(childNode);
						}
						tasks.Add(task);
					}
				}
				catch (Exception exp)
				{
					Editor.Utils.Log.WriteLog(exp);
					Editor.Utils.Log.WriteLog("task with[" + childNode.InnerXml + "] is not created!", "Error");
				}
			}

			return (ITask[]) tasks.ToArray(typeof(ITask));
		}

		/// <summary>
		/// save tasks to xml
		/// </summary>
		/// <param name="tasks"></param>
		/// <param name="parentNode"></param>
		public void SaveTasksToXml(ITask[] tasks, XmlElement parentNode)
		{
			foreach (ITask task in tasks)
			{
				XmlElement node = Xml.Xml.CreateNode(parentNode, "task");
				String type = GetTaskName(task.GetType());
				Xml.Xml.AppendAttribute(node, "type", type);
				if (task is IXmlObject)
				{
					((IXmlObject) task).SaveToXml(node);
				}
			}
		}
		#endregion

		#region IXmlObject interface
		public void LoadFromXml(XmlElement node)
		{
			// Aborts any running tasks and empties the list first, so the loaded tasks replace the
			// old ones instead of being appended.
			Clear();
			ITask[] tasks = this.LoadTasksFromXml(node);
			foreach (ITask task in tasks)
			{
				this.AddTask(task);
			}
		}

		public void SaveToXml(XmlElement parentNode)
		{
			this.SaveTasksToXml(this.Tasks, parentNode);
		}
		#endregion

		public ITask[] Tasks
		{
			get
			{
				// A new array in list order. Changing it does not change the manager's list.
				ITask[] tasks = new ITask[m_tasks.Count];
				int i = 0;
				foreach (TaskRunInfo info in m_tasks)
				{
					tasks[i ++] = info.m_task;
				}
				return tasks;
			}
		}

		#region IProgress interface
		public string GetTaskText()
		{
			return null;
		}

		public string GetProgressText()
		{
			return null;
		}

		/// <summary>
		/// Example: with 5 tasks, the current index 2 and the subtask at 0.5, this gives 0.2 × 2.5
		/// = 0.5. When idle the index is -1, so the result is negative.
		/// </summary>
		public float GetProgress01()
		{
			int total = m_tasks.Count;
			int curr = m_iCurrentTask;
			float deltaperTask = 1.0f / total;
			// A task adds its own fraction only if it also implements IProgress. Otherwise it
			// counts as 0 until the index moves on.
			IProgress subTask = GetTask(curr) as IProgress;
			float subProgress01 = subTask != null ? subTask.GetProgress01() : 0;
			float progress01 = deltaperTask * (curr + subProgress01);

			return progress01;
		}
		#endregion
	}
}
