/*
 * Behavior-tree condition that succeeds when the target item already has an eater other than this
 * snake. It fails when there is no target, no Item component or no eater, and when this snake is
 * the eater.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Snaker
{
    [TaskDescription("目标食物是否已经被别人吃了"),TaskCategory("Snaker")]
    public class FoodEatenByOthers : Conditional
    {
        //目标
        public SharedTransform target;
        public SharedTransform moveTrans;
        public override TaskStatus OnUpdate()
        {
            if(target.Value != null
                && target.Value.GetComponent<Item>()!=null
                && target.Value.GetComponent<Item>().eatenBy != null
                && target.Value.GetComponent<Item>().eatenBy != moveTrans.Value.GetComponent<SingleSnaker>())
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }
    }
}
