using System;
using UnityEngine;

namespace PublicDefinitions
{
    /// <summary>
    /// An axis-aligned rectangle of the arena, from xMin to xMax and yMin to yMax in world units.
    /// </summary>
    [Serializable]
    public struct Boundary
    {
        public float xMin;
        public float xMax;
        public float yMin;
        public float yMax;

        public Boundary(float _xMin, float _xMax, float _yMin, float _yMax)
        {
            xMin = _xMin;
            xMax = _xMax;
            yMin = _yMin;
            yMax = _yMax;
        }

        public bool Contains(Vector2 pos)
        {
            return pos.x >= xMin && pos.x <= xMax && pos.y >= yMin && pos.y <= yMax;
        }

        /// <summary>
        /// True when the whole circle of the radius round pos lies inside.
        /// </summary>
        public bool Contains(Vector2 pos, float radius)
        {
            return pos.x - radius >= xMin && pos.x + radius <= xMax && pos.y - radius >= yMin && pos.y + radius <= yMax;
        }

        /// <summary>
        /// A random point inside, keeping margin away from each side.
        /// </summary>
        public Vector2 RandomArea(Vector2 margin)
        {
            return new Vector2(UnityEngine.Random.Range(xMin + margin.x, xMax - margin.x), UnityEngine.Random.Range(yMin + margin.y, yMax - margin.y));
        }
    }
}
