/*
 * Runs delayed actions on game time from one static list, and creates its own GameObject when none
 * exists so that Update runs. Tasks share an Id so that Kill can remove a group at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Common
{
	public class TaskScheduler : SingleScript<TaskScheduler>
	{
		#region Static Fields

		private static readonly List<Task> Tasks = new List<Task>();

		#endregion

		#region Public Methods and Operators

		public static void CreateTask(Action action, int id, float delay, Action callback = null)
		{
			if (Instance == null)
			{
				new GameObject("TaskScheduler").AddComponent<TaskScheduler>();
			}

			Tasks.Add(new Task { Action = action, Id = id, Time = Time.time + delay, Callback = callback });
		}

		public static void CreateTask(Action action, float delay)
		{
			CreateTask(action, 0, delay);
		}

		public static void Kill(int id)
		{
			Tasks.RemoveAll(i => i.Id == id);
		}

		public void Update()
		{
			// A snapshot of due tasks runs in time order, and tasks added during this pass wait
			// for the next frame.
			foreach (var task in Tasks.Where(i => i.Time <= Time.time).OrderBy(i => i.Time).ToList())
			{
				// Skips tasks that an earlier action already killed and tasks whose action belongs
				// to a destroyed Unity object; the task leaves the list in either case.
				if (!Tasks.Remove(task) || task.Action?.Target is UnityEngine.Object script && !script)
				{
					continue;
				}

				if (task.Action != null)
				{
					task.Action();
				}

				if (task.Callback != null)
				{
					task.Callback();
				}
			}
		}

		#endregion

		private class Task
		{
			public Action Action;

			public Action Callback;

			public int Id;

			public float Time;
		}
	}
}
