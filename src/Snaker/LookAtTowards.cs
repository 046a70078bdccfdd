/*
 * Behavior-tree action that turns the mover's local up axis straight at the target in a single
 * step and then succeeds. It stays running while no target is set.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace Snaker
{
    [TaskDescription("看准某个目标(y轴朝向)"),TaskCategory("Snaker")]
    public class LookAtTowards : Action
    {
        //目标
        public SharedTransform target;
        public SharedTransform moveTrans;


        public override TaskStatus OnUpdate ()
        {
            if (target.Value != null) {
                float angle = Vector2.Angle (target.Value.position - moveTrans.Value.position, moveTrans.Value.up);
                // Vector2.Angle is unsigned, so the dot with the right axis picks the side. A
                // target on the right needs a clockwise (negative z) turn.
                if (Vector2.Dot (target.Value.position - moveTrans.Value.position, moveTrans.Value.right) > 0) {
                    moveTrans.Value.Rotate (-Vector3.forward * angle);
                } else {
                    moveTrans.Value.Rotate (Vector3.forward * angle);
                }
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }

    }
}
