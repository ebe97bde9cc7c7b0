// Stand-in for Unity's engine (UnityEngine): Transform and RectTransform — a hierarchy with plain
// translation and scale (angles are kept and summed, not applied to positions).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public Vector3 position
        {
            get { return m_Parent is null ? localPosition : m_Parent.position + Mul(m_Parent.lossyScale, localPosition); }
            set { localPosition = m_Parent is null ? value : Div(value - m_Parent.position, m_Parent.lossyScale); }
        }

        public Vector3 eulerAngles
        {
            get { return m_Parent is null ? localEulerAngles : m_Parent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = m_Parent is null ? value : value - m_Parent.eulerAngles; }
        }

        internal Vector3 lossyScale
        {
            get { return m_Parent is null ? localScale : Mul(m_Parent.lossyScale, localScale); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // A path of child names, "a/b"; inactive children count.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t is null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            bool was = EngineLoop.Live(gameObject);
            Vector3 pos = position, scale = lossyScale, angles = eulerAngles;
            m_Parent?.children.Remove(this);
            m_Parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                localScale = p is null ? scale : Div(scale, p.lossyScale);
                eulerAngles = angles;
            }
            EngineLoop.ActiveChanged(gameObject, was);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localEulerAngles += axis * angle;
        }

        // Over a copy, so the loop body may move children.
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        private static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        // A zero scale leaves the value as it is rather than dividing by zero.
        private static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
        }
    }

    // Anchors are not modelled: anchoredPosition is the local x, y.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
