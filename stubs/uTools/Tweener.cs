// Stand-in for the uTools tweening plug-in: the Tweener base that drives a factor from 0 to 1
// over duration seconds of game time.
using UnityEngine;

namespace uTools
{
	public abstract class Tweener : MonoBehaviour
	{
		public float duration = 1f;

		private float elapsed;

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
			elapsed += Time.deltaTime;
			float factor = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
			OnUpdate(factor, factor >= 1f);
			if (factor >= 1f) enabled = false;
		}

		protected abstract void OnUpdate(float factor, bool isFinished);
	}
}
