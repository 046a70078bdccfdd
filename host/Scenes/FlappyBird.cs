/*
 * Registers the FlappyBird scene with Engine and, when it is built, assembles it in code: an event
 * system, an AudioManager with its AudioSource and clips, a MenuUIManager whose birdItems array
 * holds the bird slots, and a canvas with an exit button, a hidden ExitBox and the
 * ExitCheckerManager that links the two. Every bird slot shares one array of animator controllers.
 * The ExitBox is given the event system that the build creates first, so the event system has to
 * exist before the box is built.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BraroZa;
using FlappyBird;
using static Host.Scenes.Build;

namespace Host.Scenes
{
    /// <summary>The FlappyBird menu: four bird slots under the MenuUIManager, the sounds, and the
    /// exit button with its quit box (ExitCheckerManager with useExitBox on, ExitBox).</summary>
    public static class FlappyBird
    {
        public const string FirstScene = "FlappyBird";
        public const int Birds = 4;

        public static void Register()
        {
            // The scene name here is a literal that equals FirstScene, so the two have to be
            // changed together if either is renamed.
            Engine.RegisterScene("FlappyBird", BuildScene);
        }

        static void BuildScene()
        {
            var es = Add<EventSystem>("EventSystem");

            var audioManager = Add<AudioManager>("AudioManager");
            audioManager.gameObject.AddComponent<AudioSource>();
            Clips(audioManager);

            var anims = new RuntimeAnimatorController[Birds];
            // The controllers are looked up as Bird1 to Bird4, at index plus one, and each slot
            // later receives the whole array rather than only its own entry.
            for (int i = 0; i < Birds; i++) anims[i] = Asset<RuntimeAnimatorController>("Bird" + (i + 1));
            var menu = Add<MenuUIManager>("BirdMenu");
            menu.birdItems = new BirdItem[Birds];
            for (int i = 0; i < Birds; i++)
            {
                var bird = Add<BirdItem>("Bird" + (i + 1), menu.transform);
                // Slots are 2.4 apart starting at x = -3.6. Slot 0 is at -3.6 and slot 3 is at
                // -3.6 + 7.2 = 3.6, so the row is centred on x = 0 at height -1.34.
                bird.transform.localPosition = new Vector3(-3.6f + 2.4f * i, -1.34f, 0);
                bird.birdAnims = anims;
                bird.animator = bird.gameObject.AddComponent<Animator>();
                bird.spriteRender = bird.gameObject.AddComponent<SpriteRenderer>();
                bird.spriteRender.sprite = Asset<Sprite>("bird");
                bird.locker = Add<SpriteRenderer>("Lock", bird.transform).gameObject;
                bird.locker.GetComponent<SpriteRenderer>().sprite = Asset<Sprite>("lock");
                menu.birdItems[i] = bird;
            }

            var canvas = UI("Canvas");
            var box = UI<ExitBox>("ExitBox", canvas, false);
            box.es = es;
            box.boxTs = box.gameObject.AddComponent<TweenScale>();
            box.boxTs.from = Vector3.one * 0.5f;
            box.boxTs.to = Vector3.one;
            box.boxTs.duration = 0.2f;
            // The scale tween goes from half size to full size in 0.2 s and is left disabled, so
            // it does not play while the box is being built.
            box.boxTs.enabled = false;
            Button("ExitGame", box.transform, "退出", box, "ExitGame");
            box.cancelObject = Button("Cancel", box.transform, "取消", box, "Cancel").gameObject;

            var checker = Add<ExitCheckerManager>("ExitChecker");
            checker.useExitBox = true;
            checker.eb = box;
            // The exit button is given no target and no method, and the checker keeps a reference
            // to the button itself.
            checker.exitButton = Button("ExitButton", canvas, "退出", null, null);
        }
    }
}
