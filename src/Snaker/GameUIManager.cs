/*
 * Updates the in-game HUD labels and switches between the Game, Revive, RedPacket and GameOver UI
 * groups. It switches by sending ShowUIGroup to components on the same GameObject. OnEnable and
 * GameOver also swap EffectManager's follow camera between the main camera and the UI camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Snaker
{
    public class GameUIManager : MonoBehaviour
    {
        public Camera UICamera;
        public Camera mainCamera;

        #region Text
        public Text snakerLengthTxt;    //小蛇长度文本
        public Text snakerkillTxt;      //小蛇击杀我文本
        public Text gameTimeTxt;        //游戏时间
        public List<HighBoardItem> highBoardList;//排行文本列表
        public GameObject redPacketObj; //红包界面
        #endregion
        public Transform messageBoxParent;//消息框

        //游戏结束界面信息
        public Text killText;//击杀
        public Text lengthText;//最大长度

        void OnEnable()
        {
            SendMessage("ShowUIGroup", "Game");
            // The timer label is visible only in TIME and SURVIVAL modes.
            gameTimeTxt.enabled = GameController.gameMode == GameController.GameMode.TIME||GameController.gameMode == GameController.GameMode.SURVIVAL;

            Singleton<EffectManager>.Instance.followCamera = mainCamera;
        }

        public void ShowSnakerLength(int length)
        {
            snakerLengthTxt.text = "长度: " + length;
        }

        public void ShowKillCount(int count)
        {
            snakerkillTxt.text = "击杀: " + count;
        }

        public void ShowHighBoard(int index, string name, int score)
        {
            highBoardList[index].ShowBoard(name, score);
        }

        public void ShowGameTime(string timeStr)
        {
            gameTimeTxt.text = timeStr;
        }

        public void GameOver()
        {
            //准备进入排行
            Debug.Log("GameOver==" + snakerLengthTxt.text + "击杀==" + snakerkillTxt.text);
            using (AndroidJavaClass jc = new AndroidJavaClass("com.daltetec.UtilsJave"))
            {
                // Passes the length and kill label texts, prefixes included, to a static Java
                // method named rank; the using block disposes the Java class reference.
                jc.CallStatic<int>("rank", snakerLengthTxt.text, snakerkillTxt.text);
            }
            Singleton<AudioManager>.Instance.PlayGameLose();
            SendMessage("ShowUIGroup", "GameOver");

            // Effects follow the UI camera while the game-over screen is up.
            Singleton<EffectManager>.Instance.followCamera = UICamera;

        }

        public void OpenRedPacket(bool gameOver)
        {
            SendMessage("ShowUIGroup", "RedPacket");

            if (gameOver)
            {
                // WaitForGameOver checks once per frame until redPacketObj is inactive, then calls
                // GameOver.
                StartCoroutine("WaitForGameOver");
            }
        }

        IEnumerator WaitForGameOver()
        {
            while (redPacketObj.activeSelf)
            {
                yield return 0;
            }

            GameOver();
        }

        public void ShowRevive()
        {
            SendMessage("ShowUIGroup", "Revive");
        }
    }
}
