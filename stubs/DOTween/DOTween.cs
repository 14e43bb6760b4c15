// Working replacement of DOTween (DG.Tweening): tweens run linearly over game time from the value at
// their start to the target, then call OnComplete. Only the members the games call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {

	public delegate void TweenCallback();

	public enum Ease { Linear }
	public enum RotateMode { Fast, LocalAxisAdd }
	public enum PathType { CatmullRom }
	public enum PathMode { TopDown2D }

	public class Tween {
		internal Transform target;
		internal float duration, elapsed;
		internal Action<float> apply;
		internal TweenCallback onComplete;
	}

	public class Tweener : Tween { }

	public static class DOTween {
		internal static List<Tween> tweens = new List<Tween>();
		private static TweenRunner runner;

		internal static Tweener Add(Transform target, float duration, Action<float> apply) {
			if (runner == null) {
				runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
				tweens.Clear();
			}
			Tweener t = new Tweener { target = target, duration = duration, apply = apply };
			tweens.Add(t);
			return t;
		}

		public static int Kill(object target, bool complete = false) {
			return Stop(tweens.FindAll(t => ReferenceEquals(t.target, target)), complete);
		}

		public static int KillAll(bool complete = false) { return Stop(new List<Tween>(tweens), complete); }

		private static int Stop(List<Tween> killed, bool complete) {
			foreach (Tween t in killed) {
				tweens.Remove(t);
				if (complete) {
					t.apply(1);
					if (t.onComplete != null) t.onComplete();
				}
			}
			return killed.Count;
		}

		// Steps every tween by a frame; tweens of destroyed objects are dropped.
		internal static void Step() {
			foreach (Tween t in tweens.ToArray()) {
				if (!tweens.Contains(t)) continue;
				if (t.target == null) {
					tweens.Remove(t);
					continue;
				}
				t.elapsed += Time.deltaTime;
				bool done = t.elapsed >= t.duration - 1e-4f;
				t.apply(done ? 1 : t.elapsed / t.duration);
				if (done) {
					tweens.Remove(t);
					if (t.onComplete != null) t.onComplete();
				}
			}
		}
	}

	public class TweenRunner : MonoBehaviour {
		private void Update() { DOTween.Step(); }
	}

	public static class TweenSettingsExtensions {
		/// <summary>
		/// The ease is ignored here and every tween stays linear, unlike DOTween, where SetEase
		/// changes the curve and the default ease is OutQuad.
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
			t.onComplete = action;
			return t;
		}
	}

	public static class ShortcutExtensions {
		/// <summary>
		/// snapping is ignored here, unlike DOTween, where true rounds the values to whole numbers;
		/// the same holds for DOMoveX, DOMoveY and DOLocalMove.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) {
			Vector3 start = target.position;
			return DOTween.Add(target, duration, f => target.position = Vector3.Lerp(start, endValue, f));
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) {
			float start = target.position.x;
			return DOTween.Add(target, duration, f => target.position = new Vector3(start + (endValue - start) * f, target.position.y, target.position.z));
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) {
			float start = target.position.y;
			return DOTween.Add(target, duration, f => target.position = new Vector3(target.position.x, start + (endValue - start) * f, target.position.z));
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) {
			Vector3 start = target.localPosition;
			return DOTween.Add(target, duration, f => target.localPosition = Vector3.Lerp(start, endValue, f));
		}

		// Rotations are about z: Fast takes the shortest way to the angle, LocalAxisAdd turns by it.
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
			Quaternion start = target.localRotation;
			float from = target.eulerAngles.z;
			float by = mode == RotateMode.LocalAxisAdd ? endValue.z : Mathf.DeltaAngle(from, endValue.z);
			if (mode == RotateMode.LocalAxisAdd) {
				return DOTween.Add(target, duration, f => target.localRotation = start * Quaternion.AngleAxis(by * f, Vector3.forward));
			}
			return DOTween.Add(target, duration, f => target.rotation = Quaternion.Euler(0, 0, from + by * f));
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
			Vector3 start = target.localScale;
			return DOTween.Add(target, duration, f => target.localScale = Vector3.Lerp(start, endValue, f));
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration) {
			float start = target.localScale.x;
			return DOTween.Add(target, duration, f => target.localScale = new Vector3(start + (endValue - start) * f, target.localScale.y, target.localScale.z));
		}

		// Goes through the waypoints in straight segments, at an even speed.
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode) {
			// pathType and pathMode are ignored here, unlike DOTween, where CatmullRom makes a
			// curved path through the waypoints.
			List<Vector3> points = new List<Vector3> { target.position };
			points.AddRange(path);
			float length = 0;
			for (int i = 1; i < points.Count; i++) length += Vector3.Distance(points[i - 1], points[i]);
			return DOTween.Add(target, duration, f => {
				float left = f * length;
				for (int i = 1; i < points.Count; i++) {
					float segment = Vector3.Distance(points[i - 1], points[i]);
					if (left <= segment || i == points.Count - 1) {
						target.position = Vector3.Lerp(points[i - 1], points[i], segment > 0 ? Mathf.Clamp(left / segment, 0, 1) : 1);
						return;
					}
					left -= segment;
				}
			});
		}

		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
	}
}
