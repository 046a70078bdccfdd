/*
 * Behavior-tree condition that picks the nearest edible pooled item with the given tag and stores
 * it in the shared target. Each update rescans the pool, so the target is replaced every tick. The
 * task succeeds once a target exists and keeps running while none qualifies.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Snaker
{
    [TaskDescription("找出距离自己最近的食物"),TaskCategory("Snaker")]
    public class FindFood : Conditional
    {
        //目标
        public SharedTransform target;
        public SharedTransform moveTrans;
        public string targetTag;

        public override void OnAwake()
        {
            base.OnAwake();

        }

        public override TaskStatus OnUpdate()
        {
            // This overwrites any earlier target, with null when nothing qualifies.
            target.Value = FindOneFood();
            if (target.Value != null)
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Running;
            }

        }

       


        /// <summary>
       /// 尝试查找一个食物作为目标食物
       /// </summary>
       /// <returns></returns>
        private Transform FindOneFood()
        {
            Transform nearestTrans = null;
            // Starting at infinity lets the first item always win. The strict comparison keeps the
            // earlier item in the list on a tie.
            float nearestDistance = Mathf.Infinity;
            // Only pooled items in use whose tag equals targetTag and that can be eaten count; an
            // empty list leaves the target null and the task running.
            List<Item> itemList = Singleton<GameController>.Instance.itemSpawner.itemPool.UsingList.FindAll(obj=>obj.tag==targetTag && obj.CanBeEaten());
            foreach (var item in itemList)
            {
                // Distance is measured in the XY plane, so depth is ignored.
                float distance = Vector2.Distance(moveTrans.Value.position, item.transform.position);
                if (distance < nearestDistance)
                {
                        nearestDistance = distance;
                        nearestTrans = item.transform;
                }
            }
            return nearestTrans;

        }
    }
}
