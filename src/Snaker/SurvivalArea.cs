/*
 * A rectangular zone whose bounds come from four marker transforms and whose sprite switches from
 * normal to fire; re-enabling restores the normal sprite.
 */
using UnityEngine;

namespace Snaker
{
    public class SurvivalArea : GameObjectCacher
    {
        public Transform leftTrans;
        public Transform rightTrans;
        public Transform upTrans;
        public Transform downTrans;

        public PublicDefinitions.Boundary boundary
        {
            get
            {
                // Rebuilt on every read from the markers' current world positions, so moving a
                // marker moves the bounds.
                return new PublicDefinitions.Boundary(leftTrans.position.x, rightTrans.position.x, downTrans.position.y, upTrans.position.y);
            }
        }

        private void OnEnable()
        {
            spriteRenderer.sprite = GameManager.Instance.survivalNormalSprite;
        }

        public void SetFire()
        {
            spriteRenderer.sprite = GameManager.Instance.survivalFireSprite;
        }
    }
}
