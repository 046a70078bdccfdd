/*
 * Behavior-tree condition that succeeds once the shared target item names this snake's
 * SingleSnaker as its eater. It keeps running otherwise, including while no target is set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Snaker
{
    [TaskDescription("是否靠近目标"),TaskCategory("Snaker")]
    public class CloseToFood : Conditional
    {
        //目标
        public SharedTransform target;
        public SharedTransform moveTrans;
        public override TaskStatus OnUpdate()
        {
            if (target.Value!=null)
            {
                if(target.Value.GetComponent<Item>()!=null
                    && target.Value.GetComponent<Item>().eatenBy == moveTrans.Value.GetComponent<SingleSnaker>())
                {
                    return TaskStatus.Success;
                }
            }
                // Running instead of Failure keeps the tree waiting on this check.
                return TaskStatus.Running;
        }
    }
}
