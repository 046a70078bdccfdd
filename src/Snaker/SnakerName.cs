/*
 * Keeps a name label's mesh at sorting order 152 whenever enabled, and each frame matches its
 * parent's active state and places it at the target's position plus the offset.
 */
using UnityEngine;

namespace Snaker
{
    public class SnakerName : GameObjectCacher
    {
        public MeshRenderer mr;
        public Transform target;
        public Vector2 offset = new Vector2(0, 1);

        private void OnEnable()
        {
            mr.sortingOrder = 152;
        }

        private void Update()
        {
            gameObject.SetActive(transform.parent.gameObject.activeSelf);
            transform.position = target.position + new Vector3(offset.x, offset.y);
        }
    }
}
