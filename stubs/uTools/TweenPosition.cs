// Working replacement for the uTools tween library: TweenPosition moves the local position from
// -> to over duration while enabled and playing. Written from the game's calls, not uTools' code.
using UnityEngine;

namespace uTools {

	public class Tweener : MonoBehaviour {
		public enum Style { Once, Loop, PingPong }
		public Style style = Style.Once;
		public float duration = 1f;
		protected float factor;
		bool _playing;

		public void Play() {
			enabled = true;
			_playing = true;
		}

		void Update() {
			if (!_playing) return;
			factor += Time.deltaTime / duration;
			if (factor >= 1f && style == Style.Once) _playing = false;
			float t = style == Style.Once ? System.Math.Min(factor, 1f)
				: style == Style.Loop ? factor % 1f
				: 1f - System.Math.Abs(factor % 2f - 1f);
			OnUpdate(t);
		}

		protected virtual void OnUpdate(float t) {}
	}

	public class TweenPosition : Tweener {
		public Vector3 from, to;
		protected override void OnUpdate(float t) {
			transform.localPosition = from + (to - from) * t;
		}
	}
}
