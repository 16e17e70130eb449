// Stand-in for the Unity engine: MonoBehaviour (Invoke, coroutines) and the yield instructions.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) { Engine.invoke(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.invoke(this, methodName, time, repeatRate); }

		public void CancelInvoke(string methodName) { Engine.cancelInvoke(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value) { return Engine.startCoroutine(this, methodName, value); }

		public void StopCoroutine(string methodName) { Engine.stopCoroutines(this, methodName, null); }

		public void StopCoroutine(IEnumerator routine) { Engine.stopCoroutines(this, null, routine); }
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		internal object waitFor;
		internal float until;
		internal int frame;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
	}
}
