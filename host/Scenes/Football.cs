/*
 * Registers two scenes, the avatar menu and the match, and builds each one in code. The menu
 * places five RoleItem slots on a TweenPos strip whose OnFinished calls the menu's
 * UpdateTransition, adds a hidden select effect, and wires the arrow and start buttons to
 * FootballMenuUIManager. The match puts FootballUIManager and UIGroupManager on the canvas and
 * builds three hidden panels that the group list names Game, Pause and GameOver. Head's out
 * parameters write the result tweens straight into the manager's fields, and GameController
 * receives the manager last.
 */
using System.Collections.Generic;
using BraroZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Scenes.Build;

namespace Host.Scenes
{
    /// <summary>The Football ("HeadSoccer") scenes: the avatar menu with its five-slot carousel, and
    /// the match with its HUD, countdown, pause and result panels. The head sprites
    /// Players/Player-Head-0N-c|f|n are the blank placeholders Resources gives.</summary>
    public static class Football
    {
        public const string FirstScene = "HeadSoccer_Menu";

        public static void Register()
        {
            Engine.RegisterScene("HeadSoccer_Menu", BuildMenu);
            Engine.RegisterScene("HeadSoccer_Game", BuildGame);
        }

        static void BuildMenu()
        {
            var menu = Add<FootballMenuUIManager>("Menu");

            // The strip of five heads, 4.8 apart, that the arrows slide by one slot.
            menu.contentTp = Add<TweenPos>("Content", menu.transform);
            menu.contentTp.duration = 0.3f;
            menu.contentTp.enabled = false;
            // UpdateTransition is added as a persistent listener on the strip tween's OnFinished,
            // so it runs when a slide finishes.
            menu.contentTp.OnFinished.AddPersistentListener(menu, "UpdateTransition");
            menu.forSelectItem = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                var item = Add<RoleItem>("Role" + i, menu.contentTp.transform);
                // (i - 2) * 4.8 puts slot 2 at x = 0, slots 1 and 3 at -4.8 and 4.8, and slots 0
                // and 4 at -9.6 and 9.6.
                item.transform.localPosition = new Vector3((i - 2) * 4.8f, 0, 0);
                item.roleSprite = item.gameObject.AddComponent<SpriteRenderer>();
                item.shadow = Add<SpriteRenderer>("Shadow", item.transform);
                var grow = item.gameObject.AddComponent<TweenScale>();
                grow.from = Vector3.one;
                grow.to = Vector3.one * 1.2f;
                grow.duration = 0.3f;
                // Each head's grow tween scales from 1 to 1.2 over 0.3 s and starts disabled. No
                // field stores it here; it can only be reached through the item's object.
                grow.enabled = false;
                menu.forSelectItem[i] = item.gameObject;
            }

            // The select effect object starts inactive. Its two particle systems are children of
            // it and are listed in selectPs in the order Glow, Stars.
            menu.selectEffect = Object("SelectEffect", menu.transform, false);
            menu.selectPs = new[] { Add<ParticleSystem>("Glow", menu.selectEffect.transform), Add<ParticleSystem>("Stars", menu.selectEffect.transform) };

            var canvas = UI("Canvas");
            Button("LeftArrow", canvas, "<", menu, "LeftArrow");
            Button("RightArrow", canvas, ">", menu, "RightArrow");
            Button("StartGame", canvas, "开始", menu, "StartGame");
        }

        static void BuildGame()
        {
            var es = Add<EventSystem>("EventSystem");
            var canvas = UI("Canvas");
            var ui = canvas.gameObject.AddComponent<FootballUIManager>();
            var groups = canvas.gameObject.AddComponent<UIGroupManager>();
            // The UI manager keeps the event system that is built at the top of this method.
            ui.eventSystem = es;

            var hud = UI("Game", canvas, false);
            ui.playerGoalsTxt = Text("PlayerGoals", hud, "0");
            ui.cpuGoalsTxt = Text("CpuGoals", hud, "0");
            ui.timeTxt = Text("Time", hud, "");
            Button("Btn_Pause", hud, "暂停", ui, "Btn_Pause");

            var pause = UI("Pause", canvas, false);
            Button("Btn_Resume", pause, "继续", ui, "Btn_Resume");
            Button("Btn_Restart", pause, "重新开始", ui, "Btn_Restart");
            Button("Btn_Menu", pause, "菜单", ui, "Btn_Menu");

            var over = UI("GameOver", canvas, false);
            ui.gameOverStateImg = UI<Image>("State", over);
            ui.lightImg = UI<Image>("Light", over);
            ui.playerSuccessLight = UI("SuccessLight", over, false).gameObject;
            // The player's head ends its slide at x = -200 and the cpu's head at +200. The out
            // arguments are the manager's own fields, so they hold the tweens as soon as Head
            // returns.
            ui.playerImg = Head("Player", over, -200, out ui.playerTP, out ui.playerTS, out ui.playerTR);
            ui.cpuImg = Head("Cpu", over, 200, out ui.cpuTP, out ui.cpuTS, out ui.cpuTR);
            ui.gameOverScore = Text("Score", over, "");
            Button("Btn_Restart", over, "再来一局", ui, "Btn_Restart");
            Button("Btn_Menu", over, "菜单", ui, "Btn_Menu");
            ui.winSprite = Asset<Sprite>("win");
            ui.drawSprite = Asset<Sprite>("draw");
            ui.loseSprite = Asset<Sprite>("lose");
            ui.drawLightSprite = Asset<Sprite>("drawLight");
            ui.unDrawLightSprite = Asset<Sprite>("light");

            // Each key names one of the three panels built above, and each group holds only that
            // panel's object.
            groups.myUIGroupsList = new List<UIGroupManager.UIGroup>
            {
                new UIGroupManager.UIGroup { key = "Game", objects = new[] { hud.gameObject } },
                new UIGroupManager.UIGroup { key = "Pause", objects = new[] { pause.gameObject } },
                new UIGroupManager.UIGroup { key = "GameOver", objects = new[] { over.gameObject } },
            };

            // The kick-off countdown sits outside the groups, so pausing does not hide it.
            var counter = UI<CounterController>("Countdown", canvas);
            counter.numImg = counter.gameObject.AddComponent<Image>();
            // The countdown sprites are listed 3, 2, 1, so index 0 holds 3.
            counter.number = new[] { Asset<Sprite>("3"), Asset<Sprite>("2"), Asset<Sprite>("1") };

            // GameController is added last and given the UI manager, once all of the manager's
            // fields have been set.
            Add<GameController>("GameController").uiManager = ui;
        }

        /// <summary>A result head: a frame that slides out to its side and is scaled by the result,
        /// holding the head image that grows (winner) or shakes (loser).</summary>
        static Image Head(string name, Transform parent, float x, out TweenPos slide, out TweenScale grow, out TweenRot shake)
        {
            var frame = UI(name + "Head", parent);
            slide = frame.gameObject.AddComponent<TweenPos>();
            // Only the end point is set, so the frame slides toward x, 0, 0 from whatever from
            // value the tween has by default.
            slide.to = new Vector3(x, 0, 0);
            slide.duration = 0.5f;
            var img = UI<Image>(name + "Img", frame);
            grow = img.gameObject.AddComponent<TweenScale>();
            grow.to = Vector3.one * 1.2f;
            grow.duration = 0.5f;
            // Grow and shake are disabled. The slide keeps the enabled state it had when it was
            // added, so it is the only one of the three tweens not switched off here.
            grow.enabled = false;
            shake = img.gameObject.AddComponent<TweenRot>();
            // The shake turns the head by up to 15 degrees around z.
            shake.to = new Vector3(0, 0, 15);
            shake.duration = 0.5f;
            shake.enabled = false;
            return img;
        }
    }
}
