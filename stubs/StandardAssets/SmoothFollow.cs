// Stand-in for Standard Assets' SmoothFollow camera script (UnityStandardAssets.Utility): not the package.
// After each frame it puts its camera Height above and Distance behind the target, turned CameraAngle
// degrees about the vertical, looking down at the target; no damping.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class SmoothFollow : MonoBehaviour
    {
        public Transform target;
        public float Distance = 10f;
        public float Height = 5f;
        public float CameraAngle;

        void LateUpdate()
        {
            if (target == null)
                return;
            var turn = Quaternion.Euler(0, CameraAngle, 0);
            transform.position = target.position + turn * new Vector3(0, Height, -Distance);
            transform.rotation = turn * Quaternion.Euler(Mathf.Atan2(Height, Distance) * Mathf.Rad2Deg, 0, 0);
        }
    }
}
