// Stand-in for the uGUI tween add-on (TweenMain, TweenPos, TweenScale, TweenRot): not the add-on.
// A tween runs from `from` to `to` over duration after delay (in unscaled time: the games play
// tweens while Time.timeScale is 0), then disables itself and calls
// OnFinished, so `enabled` means running.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class TweenMain : MonoBehaviour
    {
        public enum Method { Linear, EaseIn, EaseOut, EaseInOut, easeInCubic }

        public float duration = 1f;
        public float delay;
        public Method method = Method.Linear;
        public UnityEvent OnFinished = new UnityEvent();

        float factor;
        float waited;
        bool forward = true;

        public void ResetToBeginning()
        {
            factor = forward ? 0f : 1f;
            waited = 0f;
            Apply(Ease(factor));
        }

        public void Play() { Play(forward); }
        public void PlayForward() { Play(true); }
        public void PlayReverse() { Play(false); }

        void Play(bool isForward)
        {
            forward = isForward;
            waited = 0f;
            enabled = true;
        }

        void Update()
        {
            if (waited < delay) { waited += Time.unscaledDeltaTime; return; }
            float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
            factor = Mathf.Clamp01(factor + (forward ? step : -step));
            Apply(Ease(factor));
            if (forward ? factor >= 1f : factor <= 0f)
            {
                enabled = false;
                OnFinished.Invoke();
            }
        }

        float Ease(float t)
        {
            switch (method)
            {
                case Method.EaseIn: return t * t;
                case Method.EaseOut: return 1f - (1f - t) * (1f - t);
                case Method.EaseInOut: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Method.easeInCubic: return t * t * t;
                default: return t;
            }
        }

        protected abstract void Apply(float t);
    }

    public class TweenPos : TweenMain
    {
        public Vector3 from, to;
        protected override void Apply(float t) { transform.localPosition = from + (to - from) * t; }

        public static TweenPos Tween(GameObject go, float duration, Vector3 pos)
        {
            var tp = go.GetComponent<TweenPos>() ?? go.AddComponent<TweenPos>();
            tp.from = go.transform.localPosition;
            tp.to = pos;
            tp.duration = duration;
            tp.ResetToBeginning();
            tp.PlayForward();
            return tp;
        }
    }

    public class TweenScale : TweenMain
    {
        public Vector3 from = Vector3.one, to = Vector3.one;
        protected override void Apply(float t) { transform.localScale = from + (to - from) * t; }
    }

    public class TweenRot : TweenMain
    {
        public Vector3 from, to;
        protected override void Apply(float t) { transform.localEulerAngles = from + (to - from) * t; }
    }
}
