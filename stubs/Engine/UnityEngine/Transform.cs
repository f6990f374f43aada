// Stands in for the Unity engine: Transform (hierarchy, positions and scales composed through parents).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;
		Vector3 localPos;
		Vector3 localScl = new Vector3(1f, 1f, 1f);
		// Rotation is stored as given: nothing is drawn, so it is never composed.
		Quaternion rot = Quaternion.identity;
		Vector3 euler;

		internal Transform() { }

		public Transform parent
		{
			get { return parentT; }
			set
			{
				if (value == parentT) return;
				// As in Unity, the world position and scale stay where they were.
				Vector3 pos = position, scl = WorldScale();
				bool before = gameObject.activeInHierarchy;
				SetParentRaw(value);
				position = pos;
				localScl = Divide(scl, parentT == null ? One : parentT.WorldScale());
				if (before != gameObject.activeInHierarchy) EngineHost.ActivationChanged(gameObject, !before);
			}
		}

		internal void SetParentRaw(Transform value)
		{
			if (parentT != null) parentT.children.Remove(this);
			parentT = value;
			if (value != null) value.children.Add(this);
		}

		internal void CopyLocal(Transform t)
		{
			localPos = t.localPos;
			localScl = t.localScl;
			rot = t.rot;
			euler = t.euler;
		}

		static readonly Vector3 One = new Vector3(1f, 1f, 1f);

		static Vector3 Multiply(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		Vector3 WorldScale() { return parentT == null ? localScl : Multiply(parentT.WorldScale(), localScl); }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 position
		{
			// Parent rotation is ignored here: the offset is only scaled, whereas Unity also turns
			// it by the parent's rotation.
			get { return parentT == null ? localPos : parentT.position + Multiply(parentT.WorldScale(), localPos); }
			set
			{
				if (parentT == null) { localPos = value; return; }
				Vector3 p = parentT.position;
				localPos = Divide(new Vector3(value.x - p.x, value.y - p.y, value.z - p.z), parentT.WorldScale());
			}
		}

		public Quaternion rotation { get { return rot; } set { rot = value; euler = EulerOf(value); } }
		/// <summary>
		/// Unlike Unity, local and world rotation are one stored value, even under a rotated
		/// parent.
		/// </summary>
		public Quaternion localRotation { get { return rotation; } set { rotation = value; } }
		public Vector3 eulerAngles { get { return euler; } set { euler = value; rot = Quaternion.Euler(value.x, value.y, value.z); } }
		public Vector3 localEulerAngles { get { return eulerAngles; } set { eulerAngles = value; } }

		/// <summary>
		/// Adds to the stored Euler angles, unlike Unity's Rotate, which multiplies by the new
		/// rotation in the object's own space.
		/// </summary>
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			eulerAngles = new Vector3(euler.x + xAngle, euler.y + yAngle, euler.z + zAngle);
		}

		// Euler angles in degrees (Unity's Z, X, Y order), each in [0, 360).
		static Vector3 EulerOf(Quaternion q)
		{
			double sinX = 2.0 * (q.w * q.x - q.y * q.z);
			double x = System.Math.Abs(sinX) >= 1.0 ? System.Math.PI / 2 * System.Math.Sign(sinX) : System.Math.Asin(sinX);
			double y = System.Math.Atan2(2.0 * (q.w * q.y + q.x * q.z), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
			double z = System.Math.Atan2(2.0 * (q.w * q.z + q.x * q.y), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
			return new Vector3(Degrees(x), Degrees(y), Degrees(z));
		}

		static float Degrees(double radians)
		{
			double d = radians * 180.0 / System.Math.PI % 360.0;
			return (float)(d < 0 ? d + 360.0 : d);
		}

		// On a placeholder, a missing child is made blank on first ask.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = t.FindExisting(part);
				// Unity's Find never creates children; it would return null here.
				if (next == null && t.gameObject.placeholder) next = t.NewChild(part);
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		internal Transform FindExisting(string name)
		{
			foreach (Transform c in children)
				if (!c.destroyed && c.gameObject.name == name) return c;
			return null;
		}

		internal Transform NewChild(string name)
		{
			var child = new GameObject(name, gameObject.asset);
			child.placeholder = true;
			child.transform.SetParentRaw(this);
			return child.transform;
		}

		public int childCount { get { return Live().Count; } }

		public Transform GetChild(int index) { return Live()[index]; }

		List<Transform> Live() { return children.FindAll(c => !c.destroyed); }

		public IEnumerator GetEnumerator() { return Live().GetEnumerator(); }
	}
}
