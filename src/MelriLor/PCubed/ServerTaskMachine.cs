using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.PCubed
{
	/// <summary>
	/// Runs server tasks along their links, starting with the first task added, all sharing one data dictionary.
	/// A task's success or failure goes on to the task linked for it; the machine completes when a task with no
	/// success link succeeds and fails when a task with no failure link fails.
	/// </summary>
	public class ServerTaskMachine
	{
		public enum Result
		{
			Undetermined,
			Completed,
			Failed
		}

		private readonly List<ServerTask> _tasks = new List<ServerTask>();
		private readonly Dictionary<ServerTask, ServerTask> _onSuccess = new Dictionary<ServerTask, ServerTask>();
		private readonly Dictionary<ServerTask, ServerTask> _onFailure = new Dictionary<ServerTask, ServerTask>();
		private Action<ServerTaskMachine> _callback;
		private bool _logSteps;

		public Result TaskResult { get; private set; }

		public Dictionary<string, object> Data { get; private set; }

		public void AddServerTasks(ServerTask[] tasks)
		{
			_tasks.AddRange(tasks);
		}

		public void LinkServerTask(ServerTask task, ServerTask onSuccess, ServerTask onFailure)
		{
			_onSuccess[task] = onSuccess;
			_onFailure[task] = onFailure;
		}

		/// <summary>
		/// Adds the tasks, each one's success going on to the next and any failure ending the machine.
		/// </summary>
		public void AddLinearSuccessServerTasks(ServerTask[] tasks)
		{
			AddServerTasks(tasks);
			for (int i = 0; i < tasks.Length - 1; i++)
			{
				LinkServerTask(tasks[i], tasks[i + 1], null);
			}
		}

		/// <summary>
		/// Starts the first task with data (a new dictionary if null). The callback gets the machine once it has
		/// completed or failed; with logSteps each task's outcome is logged.
		/// </summary>
		public void Begin(Action<ServerTaskMachine> callback, Dictionary<string, object> data, bool logSteps)
		{
			_callback = callback;
			_logSteps = logSteps;
			Data = data ?? new Dictionary<string, object>();
			TaskResult = Result.Undetermined;
			Run(_tasks[0]);
		}

		private void Run(ServerTask task)
		{
			task.Run(Data, success => OnTaskDone(task, success));
		}

		private void OnTaskDone(ServerTask task, bool success)
		{
			if (_logSteps)
			{
				Debug.Log("ServerTaskMachine: " + task.GetType().Name + (success ? " succeeded" : " failed"));
			}
			ServerTask next;
			(success ? _onSuccess : _onFailure).TryGetValue(task, out next);
			if (next != null)
			{
				Run(next);
				return;
			}
			TaskResult = success ? Result.Completed : Result.Failed;
			if (_callback != null)
			{
				_callback(this);
			}
		}
	}
}
