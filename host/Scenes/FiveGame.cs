/*
 * Builds FiveGame's one scene: an EventSystem, audio with a looping music source, and a canvas
 * whose FiveGameCtrl is given every board part, panel, button, text and result sprite it uses. The
 * piece prefab is made separately and handed to the controller, along with the Pieces parent that
 * placed pieces go under. Home buttons call HomeClickButtons with 1, 2 or 3. The pause, result and
 * quit panels start hidden, and each has its own buttons and a Selected element.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FiveGame;
using static Host.Scenes.Build;

namespace Host.Scenes
{
    /// <summary>The FiveGame scene: the board, home, pause, result and quit panels, the piece prefab
    /// and the sounds, with the buttons wired as the scene wires them.</summary>
    public static class FiveGame
    {
        public const string FirstScene = "FiveGame";

        public static void Register()
        {
            Engine.RegisterScene("FiveGame", BuildScene);
        }

        static void BuildScene()
        {
            var es = Add<EventSystem>("EventSystem");

            var audioManager = Add<AudioManager>("AudioManager");
            audioManager.gameObject.AddComponent<AudioSource>();
            audioManager.musicAS = Add<AudioSource>("Music", audioManager.transform);
            audioManager.musicAS.loop = true;
            Clips(audioManager);

            var canvas = UI("Canvas");
            // The controller also keeps the EventSystem, so it can drive button focus from code.
            var ctrl = canvas.gameObject.AddComponent<FiveGameCtrl>();
            ctrl.es = es;

            // The piece is built outside the canvas and becomes a prefab, which the controller
            // copies under pieceParent.
            var piece = UI("Piece");
            piece.gameObject.AddComponent<Image>();
            // Sprite order sets each index's colour: 0 is black and 1 is white.
            piece.gameObject.AddComponent<FivePiece>().pieceSprites = new[] { Asset<Sprite>("black"), Asset<Sprite>("white") };
            ctrl.piecePrefab = Prefab(piece.gameObject);

            var board = UI("Board", canvas);
            ctrl.pieceParent = UI("Pieces", board);
            ctrl.cursorImage = UI<Image>("Cursor", board);
            ctrl.cursorImage.sprite = Asset<Sprite>("cursor");
            // The cursor's transform and its Image are the same object, kept once to move it and
            // once to change how it looks.
            ctrl.cursor = ctrl.cursorImage.transform;
            ctrl.ingameInstrucment = UI("Instruction", canvas).gameObject;
            ctrl.name1 = Text("Name1", board, "");
            ctrl.name2 = Text("Name2", board, "");

            ctrl.homePanel = UI("HomePanel", canvas);
            ctrl.homeSingle = Button("HomeSingle", ctrl.homePanel, "单人模式", ctrl, "HomeClickButtons:1");
            ctrl.homePvp = Button("HomePvp", ctrl.homePanel, "双人对战", ctrl, "HomeClickButtons:2");
            ctrl.homeExit = Button("HomeExit", ctrl.homePanel, "退出游戏", ctrl, "HomeClickButtons:3");
            // Each label is found with GetComponentInChildren on its button, which gives null if
            // the button has no Text.
            ctrl.homeTxt1 = ctrl.homeSingle.GetComponentInChildren<Text>();
            ctrl.homeTxt2 = ctrl.homePvp.GetComponentInChildren<Text>();
            ctrl.homeTxt3 = ctrl.homeExit.GetComponentInChildren<Text>();

            // Every panel from here on is created hidden, and each Button in it calls the named
            // method on the controller.
            ctrl.pausePanel = UI("PausePanel", canvas, false);
            ctrl.pauseContinue = Button("PauseContinue", ctrl.pausePanel, "继续游戏", ctrl, "HidePausePanel");
            Button("PauseRestart", ctrl.pausePanel, "重新开始", ctrl, "RestartGame");
            Button("PauseHome", ctrl.pausePanel, "返回主页", ctrl, "BackToHome");
            ctrl.pauseSelected = UI("PauseSelected", ctrl.pausePanel);

            ctrl.resultPanel = UI("ResultPanel", canvas, false);
            ctrl.winLose = UI<Image>("WinLose", ctrl.resultPanel);
            ctrl.winBg = UI("WinBg", ctrl.resultPanel).gameObject;
            ctrl.nameBg = UI("NameBg", ctrl.resultPanel).gameObject;
            ctrl.resultName = Text("ResultName", ctrl.nameBg.transform, "");
            ctrl.resultRestart = Button("ResultRestart", ctrl.resultPanel, "再来一局", ctrl, "RestartGame");
            Button("ResultHome", ctrl.resultPanel, "返回主页", ctrl, "BackToHome");
            ctrl.resultSelected = UI("ResultSelected", ctrl.resultPanel);
            // Win, lose and draw sprites are kept on the controller for the WinLose image on the
            // result panel.
            ctrl.win = Asset<Sprite>("win");
            ctrl.lose = Asset<Sprite>("lose");
            ctrl.draw = Asset<Sprite>("draw");

            ctrl.confirmPanel = UI("ConfirmPanel", canvas, false);
            ctrl.confirmExit = Button("ConfirmExit", ctrl.confirmPanel, "退出", ctrl, "ConfirmQuit");
            Button("ConfirmCancel", ctrl.confirmPanel, "取消", ctrl, "HideQuitPanel");
            ctrl.quitSelected = UI("QuitSelected", ctrl.confirmPanel);
        }
    }
}
