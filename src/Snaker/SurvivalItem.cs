/*
 * Forwards show and fire to every survival group, and reports a fire success when any group's
 * chosen areas contain the position, stopping at the first group that does.
 */
using UnityEngine;

namespace Snaker
{
    public class SurvivalItem : MonoBehaviour
    {
        public SurvivalGroup[] survivalGroups;

        public void Show()
        {
            foreach (var group in survivalGroups)
            {
                group.SpawnAreas();
            }
        }

        public void Fire()
        {
            foreach (var group in survivalGroups)
            {
                group.FireAreas();
            }
        }

        public bool FireSuccess(Vector2 itemPos)
        {
            foreach (var group in survivalGroups)
            {
                if (group.FireSuccess(itemPos))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
