/*
 * Spawns particle effects from a prefab under a parent and tracks them by key. Both factories copy
 * the parent's layer, store the key, the destroy callback and the deactivate-only flag, and pass
 * that flag to the AutoDestroyEffect components on the instance. The second factory also keeps the
 * effect over a transform seen through one camera. Enabling plays the particles, disabling stops
 * them and drops the follow target, and destruction reports the key and object to the callback.
 */
namespace BraroZa
{
    using System;
    using UnityEngine;

    public class EffectItem : AutoDestroyEffect
    {
        private ParticleSystem ps;
        private AutoDestroyEffect[] childPs;

        private Action<string, GameObject> onDestroy;

        private string key;

        private bool onlyDeactivate;

        private Transform followTrans;

        private Vector3 followOffset;

        private Camera followCamera;

        private Camera effectCamera;

        public static GameObject CreateEffectItem(string _key, GameObject effect, Transform parent, Vector3 worldPos, Action<string, GameObject> _onDestroy, bool _onlyDeactivate)
        {
            var effectItem = Instantiate(effect);
            effectItem.name = _key + "_" + effect.name;
            effectItem.transform.SetParent(parent);
            effectItem.transform.position = worldPos;

            // Only the root takes the parent's layer; child objects keep the layer they have in
            // the prefab.
            effectItem.layer = parent.gameObject.layer;

            // The prefab needs an EffectItem on its root, otherwise item is null here.
            EffectItem item = effectItem.GetComponent<EffectItem>();
            item.key = _key;
            item.onDestroy = _onDestroy;
            item.onlyDeactivate = _onlyDeactivate;
            item.Init();

            return effectItem;
        }

        public static GameObject CreateEffectItem(string _key, Camera _followCamera, Camera _effectCamera, GameObject effect, Transform parent, Transform _followTrans, Vector3 _followOffset, Action<string, GameObject> _onDestroy, bool _onlyDeactivate)
        {
            var effectItem = Instantiate(effect);
            effectItem.name = _key + "_" + effect.name;
            // No position is set here; Update places the effect once a follow target is present.
            effectItem.transform.SetParent(parent);

            effectItem.layer = parent.gameObject.layer;

            EffectItem item = effectItem.GetComponent<EffectItem>();
            item.key = _key;
            item.followCamera = _followCamera;
            item.effectCamera = _effectCamera;
            item.onDestroy = _onDestroy;
            item.onlyDeactivate = _onlyDeactivate;
            item.followTrans = _followTrans;
            item.followOffset = _followOffset;
            item.Init();

            return effectItem;
        }

        private void Init()
        {
            this.OnlyDeactivate = onlyDeactivate;
            // childPs is filled in OnEnable, which Unity runs inside Instantiate for an active
            // prefab; for an inactive prefab it is still null here and only this component gets
            // the flag.
            if (childPs != null)
            {
                foreach (var childP in childPs)
                {
                    childP.OnlyDeactivate = onlyDeactivate;
                }
            }
        }

        public void SetFollowTrans(Transform _followTrans)
        {
            followTrans = _followTrans;
        }

        public void SetFollowOffest(Vector3 _followOffset)
        {
            followOffset = _followOffset;
        }

        private void Update()
        {
            if (followTrans != null)
            {
                // Projects the followed point to the screen through followCamera, then back into
                // the world through effectCamera at the effect's current depth: with the effect at
                // z 0 and that camera at z -10, the depth is 10.
                var screenPos = followCamera.WorldToScreenPoint(followTrans.position + followOffset);
                this.transform.position = effectCamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, this.transform.position.z - effectCamera.transform.position.z));
            }
        }

        public override void OnEnable()
        {
            if (ps == null)
            {
                ps = GetComponent<ParticleSystem>();
            }
            if (childPs == null)
            {
                childPs = GetComponentsInChildren<AutoDestroyEffect>();
            }
            if (!ps.isPlaying)
            {
                ps.Play();
            }
            base.OnEnable();
        }

        private void OnDisable()
        {
            // A deactivated instance that is reused stays put until SetFollowTrans is called
            // again.
            followTrans = null;
            if (ps.isPlaying)
            {
                ps.Stop();
            }
        }

        private void OnDestroy()
        {
            followTrans = null;
            if (onDestroy != null)
            {
                onDestroy(key, gameObject);
            }
        }
    }
}
