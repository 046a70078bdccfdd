using UnityEngine;
using static Host.Scenes.Build;

namespace Host.Scenes
{
    /// <summary>The FT_Slasher scene: a character with its attack and idle animation, its collider and the
    /// click Button, and the slash effect prefab (a looped particle system stopped by
    /// CFX3_AutoStopLoopedEffect).</summary>
    public static class FT_Slasher
    {
        public const string FirstScene = "FT_Slasher";

        public static void Register()
        {
            Engine.RegisterScene("FT_Slasher", BuildScene);
        }

        static void BuildScene()
        {
            var effect = Object("Effect");
            var ps = effect.AddComponent<ParticleSystem>();
            ps.loop = true;
            ps.playOnAwake = true;
            effect.AddComponent<CFX3_AutoStopLoopedEffect>();
            effect.AddComponent<CFX3_Demo_Translate>();
            Prefab(effect);

            var character = Object("Character");
            character.AddComponent<Animation>();
            character.AddComponent<BoxCollider>();
            character.AddComponent<SpriteRenderer>().sprite = Asset<Sprite>("character");
            var button = character.AddComponent<global::FT_Slasher.Button>();
            button.objectToAnimate = character.transform;
            button.effectToPlay = effect.transform;
        }
    }
}
