// Stand-in for the Unity engine's animation (Animator, Animation, RuntimeAnimatorController): not
// Unity. Nothing is animated: they hold the parameters, controller and clips the scripts set, so
// that what is playing can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        readonly HashSet<string> triggers = new HashSet<string>();

        public void SetInteger(string name, int value) { integers[name] = value; }
        public int GetInteger(string name) { int v; return integers.TryGetValue(name, out v) ? v : 0; }
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    /// <summary>Plays clips by name, one after another; each clip lasts clipLength seconds.</summary>
    public class Animation : Behaviour
    {
        public float clipLength = 1f;
        readonly Queue<string> queued = new Queue<string>();
        string playing;
        float startedAt;

        public string current
        {
            get
            {
                while (playing != null && Time.time - startedAt >= clipLength)
                {
                    startedAt += clipLength;
                    playing = queued.Count > 0 ? queued.Dequeue() : null;
                }
                return playing;
            }
        }

        public bool Play(string name)
        {
            queued.Clear();
            playing = name;
            startedAt = Time.time;
            return true;
        }

        public void PlayQueued(string name)
        {
            if (current == null) Play(name);
            else queued.Enqueue(name);
        }
    }
}
