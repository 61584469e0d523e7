/*
 * A Tweener that moves a transform along a cubic Bezier curve defined by the first four path
 * points. OnUpdate maps the tween factor into t in the range 0 to 1. The value setter then places
 * the target in world or local space. Start falls back to this object's transform.
 */
using UnityEngine;

namespace uTools
{
	/// <summary>
	/// Bezier(베지어 곡선)
	/// </summary>
	public class Bezier : Tweener {
		public Transform target;
		
		public Vector3[] path;
		public bool isWorld;
		
		private float from = 0;
		private float to = 1.0f;
		private float mValue = 0;

		public float value {
			get {
				return mValue;
			}
			set {
				mValue = value;
				if(target != null) {
					if(isWorld) {
						target.position = GetBezierPoint(mValue);
					} else {
						target.localPosition = GetBezierPoint(mValue);
					}
				}
			}
		}
		
		protected override void Start() {
			if(this.target == null) {
				this.target = transform;
			}
		}
		
		protected override void OnUpdate(float factor, bool isFinished) {
			float _t = from + factor * (to - from);
			// Because from and to are 0 and 1, _t equals factor; clamping keeps overshooting
			// factors on the curve.
			value = Mathf.Clamp01(_t);
		}
		
		public void OnDrawGizmos() {
			if(path == null) return;
			
			for(int i=0; i<path.Length; i++) {
				// Gizmos use world coordinates, so the spheres match the path only when isWorld is
				// set.
				Gizmos.DrawWireSphere(path[i], 1);	
			}
		}
		
		// 3차 베지어곡선
		public Vector3 GetBezierPoint(float t) {
			// The path needs at least four points; any extra points are ignored here.
			return GetBezierPoint(t, path[0], path[1], path[2], path[3]);
		}
	
		public Vector3 GetBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3) {
			float u = 1 - t;
			float tt = t * t;
			float uu = u * u;
			float uuu = uu * u;
			float ttt = tt * t;
			// Bernstein form: t=0 gives p0, t=1 gives p3, and t=0.5 weights the points 1/8, 3/8,
			// 3/8, 1/8.
			Vector3 B = uuu * p0;
			B += 3 * uu * t * p1;
			B += 3 * u * tt * p2;
			B += ttt * p3;
			return B;
		}
	}
}
