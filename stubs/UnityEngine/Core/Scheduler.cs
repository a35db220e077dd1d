// Stand-in for the Unity engine: runs coroutines and Invoke timers frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Scheduler
	{
		class PendingInvoke
		{
			internal MonoBehaviour owner;
			internal string methodName;
			internal float dueTime;
		}

		static List<Coroutine> running = new List<Coroutine>();
		static List<PendingInvoke> invokes = new List<PendingInvoke>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine coroutine = new Coroutine();
			coroutine.owner = owner;
			coroutine.routine = routine;
			coroutine.methodName = methodName ?? NameOf(routine);
			GameObject go = owner.gameObject;
			if (routine == null)
			{
				Debug.LogError("Coroutine couldn't be started because the routine is null!");
				coroutine.finished = true;
				return coroutine;
			}
			if (owner.destroyed || !ReferenceEquals(go, null) && (!go.inWorld || !go.activeInHierarchy))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				coroutine.finished = true;
				return coroutine;
			}
			running.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		static string NameOf(IEnumerator routine)
		{
			string typeName = routine == null ? "" : routine.GetType().Name;
			int open = typeName.IndexOf('<');
			int close = typeName.IndexOf('>');
			return open >= 0 && close > open ? typeName.Substring(open + 1, close - open - 1) : typeName;
		}

		static void Step(Coroutine coroutine)
		{
			if (coroutine.finished)
			{
				return;
			}
			coroutine.lastStepFrame = Time.frameCount;
			bool more;
			try
			{
				more = coroutine.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (coroutine.finished)
			{
				return;
			}
			if (!more)
			{
				Finish(coroutine);
				return;
			}
			object current = coroutine.routine.Current;
			// Any other yielded value, such as a CustomYieldInstruction, just waits one frame
			// here; Unity would keep waiting until its keepWaiting turns false.
			coroutine.waitKind = Coroutine.WaitKind.NextFrame;
			WaitForSeconds seconds = current as WaitForSeconds;
			Coroutine child = current as Coroutine;
			if (seconds != null)
			{
				coroutine.waitKind = Coroutine.WaitKind.Seconds;
				coroutine.resumeTime = Time.time + seconds.seconds;
			}
			else if (current is WaitForEndOfFrame)
			{
				coroutine.waitKind = Coroutine.WaitKind.EndOfFrame;
			}
			else if (child != null && !child.finished)
			{
				coroutine.waitKind = Coroutine.WaitKind.Child;
				child.waiters.Add(coroutine);
			}
		}

		static void Finish(Coroutine coroutine)
		{
			coroutine.finished = true;
			running.Remove(coroutine);
			foreach (Coroutine waiter in coroutine.waiters)
			{
				if (!waiter.finished && waiter.waitKind == Coroutine.WaitKind.Child)
				{
					Step(waiter);
				}
			}
			coroutine.waiters.Clear();
		}

		static void Kill(Coroutine coroutine)
		{
			coroutine.finished = true;
			running.Remove(coroutine);
		}

		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine coroutine in running.ToArray())
			{
				if (ReferenceEquals(coroutine.owner, owner) && coroutine.methodName == methodName)
				{
					Kill(coroutine);
				}
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine coroutine in running.ToArray())
			{
				if (ReferenceEquals(coroutine.owner, owner))
				{
					Kill(coroutine);
				}
			}
		}

		internal static void RunCoroutines()
		{
			foreach (Coroutine coroutine in running.ToArray())
			{
				if (coroutine.finished || coroutine.lastStepFrame == Time.frameCount)
				{
					continue;
				}
				if (coroutine.owner.destroyed)
				{
					Kill(coroutine);
					continue;
				}
				if (coroutine.waitKind == Coroutine.WaitKind.NextFrame || coroutine.waitKind == Coroutine.WaitKind.Seconds && Time.time >= coroutine.resumeTime)
				{
					Step(coroutine);
				}
			}
		}

		internal static void RunEndOfFrame()
		{
			foreach (Coroutine coroutine in running.ToArray())
			{
				if (!coroutine.finished && coroutine.waitKind == Coroutine.WaitKind.EndOfFrame)
				{
					if (coroutine.owner.destroyed)
					{
						Kill(coroutine);
						continue;
					}
					Step(coroutine);
				}
			}
		}

		internal static void Invoke(MonoBehaviour owner, string methodName, float time)
		{
			if (Messages.Find(owner.GetType(), methodName) == null)
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			PendingInvoke pending = new PendingInvoke();
			pending.owner = owner;
			pending.methodName = methodName;
			pending.dueTime = Time.time + time;
			invokes.Add(pending);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string methodName)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && i.methodName == methodName);
		}

		internal static void RunInvokes()
		{
			List<PendingInvoke> due = invokes.FindAll(i => i.dueTime <= Time.time);
			due.Sort((a, b) => a.dueTime.CompareTo(b.dueTime));
			foreach (PendingInvoke pending in due)
			{
				if (!invokes.Remove(pending))
				{
					continue;
				}
				if (!pending.owner.destroyed)
				{
					Messages.Call(pending.owner, pending.methodName);
				}
			}
		}

		internal static void Clear()
		{
			foreach (Coroutine coroutine in running)
			{
				coroutine.finished = true;
			}
			running.Clear();
			invokes.Clear();
		}
	}
}
