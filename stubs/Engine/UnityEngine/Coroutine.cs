// Stands in for the Unity engine: coroutines and what they yield (YieldInstruction, WaitForSeconds, AsyncOperation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		readonly List<Coroutine> waiters = new List<Coroutine>();
		internal bool done, stopped;
		int lastFrame;
		float resumeAt;
		Coroutine waitFor;
		object waitDone;

		Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		// Runs the routine up to its first yield, as StartCoroutine does.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			var co = new Coroutine(owner, routine);
			running.Add(co);
			co.Advance();
			return co;
		}

		bool Ready
		{
			get
			{
				if (done || stopped || waitFor != null || lastFrame == Time.frameCount) return false;
				if (waitDone is WWW www) return www.isDone;
				if (waitDone is AsyncOperation op) return op.isDone;
				// A little slack, so that summed frame times don't cost a frame.
				return Time.time >= resumeAt - 1e-4f;
			}
		}

		// Resumes every coroutine whose wait is over; called once a frame after Update.
		internal static void StepAll()
		{
			foreach (Coroutine co in running.ToArray())
				if (co.Ready) co.Advance();
			running.RemoveAll(co => co.done || co.stopped);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in running)
				if (ReferenceEquals(co.owner, owner)) co.stopped = true;
		}

		void Advance()
		{
			lastFrame = Time.frameCount;
			waitFor = null;
			waitDone = null;
			resumeAt = 0f;
			while (true)
			{
				if (owner.destroyed) stopped = true;
				if (stopped) return;
				bool more;
				try { more = routine.MoveNext(); }
				catch (System.Exception e)
				{
					stopped = true;
					Debug.LogException(e);
					return;
				}
				if (!more) { Finish(); return; }
				object y = routine.Current;
				Coroutine nested = y as Coroutine ?? (y is IEnumerator e2 ? Start(owner, e2) : null);
				if (nested != null)
				{
					if (nested.done) continue;
					waitFor = nested;
					nested.waiters.Add(this);
					return;
				}
				if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				else if (y is WWW || y is AsyncOperation) waitDone = y;
				return;
			}
		}

		void Finish()
		{
			done = true;
			foreach (Coroutine w in waiters)
				if (!w.stopped && !w.owner.destroyed) w.Advance();
			waiters.Clear();
		}
	}
}
