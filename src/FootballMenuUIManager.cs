/*
 * Drives the character-select menu: five display items show a ring of role indices around the
 * current choice, and the arrow handlers slide the container by 4.8 units and recycle the end
 * child to the opposite side. Role indices wrap between 1 and 4 through GetLeftIndex and
 * GetRightIndex. currentSelect is loaded from preferences in Start and saved again in StartGame.
 * The arrow handlers and UpdateTransition share the particle start alphas and the
 * WaitForDisableEffect coroutine, which they stop by name before restarting or hiding the
 * highlight effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Umeng;

public class FootballMenuUIManager : Singleton<FootballMenuUIManager>
{
    // 引用UI元素
    public TweenPos contentTp;                  // 会动的内容
    /// <summary>
    /// Start indexes five entries, from two left of the selection to two right; the arrow handlers
    /// also use this length as the child count of contentTp.
    /// </summary>
    public GameObject[] forSelectItem;          // 展示的头像
    public GameObject selectEffect;             // 选中效果
    public ParticleSystem[] selectPs;           // 选中效果粒子
    
    public int currentSelect;                   // 当前选中头像
    /// <summary>
    /// One entry per particle system, so selectPs may hold at most three; the fade coroutine and
    /// arrow handlers restore these values after driving alpha toward zero.
    /// </summary>
    private float[] startEffectAlpha = new float[3]; // 粒子的起始透明度

    // 初始化页面
    private void Start ()
    {
        // Time.timeScale persists across scene loads, and the fade coroutine advances with scaled
        // Time.deltaTime, so a leftover zero scale would freeze it.
        Time.timeScale = 1f;

        // 获取代表当前选中的头像
        currentSelect = PlayerPrefsManager.FootballPrefs.LoadCurrentRole();

        // 初始化展示的图像
        forSelectItem[0].SendMessage("UpdateUIAndTransition", GetLeftIndex(GetLeftIndex(currentSelect)));
        // With currentSelect 1, the items receive 3, 4, 1, 2, 3 from left to right, because
        // indices wrap between 1 and 4.
        forSelectItem[1].SendMessage("UpdateUIAndTransition", GetLeftIndex(currentSelect));
        forSelectItem[2].SendMessage("UpdateUIAndTransition", currentSelect);
        forSelectItem[3].SendMessage("UpdateUIAndTransition", GetRightIndex(currentSelect));
        forSelectItem[4].SendMessage("UpdateUIAndTransition", GetRightIndex(GetRightIndex(currentSelect)));

        // 获取粒子效果的起始透明度
        for (int i = 0; i < selectPs.Length; i++)
        {
            startEffectAlpha[i] = selectPs[i].startColor.a;
        }

        // 展示粒子效果
        selectEffect.SetActive(true);
        // Stopping by name only affects coroutines started by name, which is why both calls use
        // the string form; restarting resets the 1.5 second delay.
        StopCoroutine("WaitForDisableEffect");
        StartCoroutine("WaitForDisableEffect", false);

        // 统计
        Analytics.SetLogEnabled(true);
        Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Android");
    }
    
    // 左边按钮被按下
    public void LeftArrow()
    {
        // 切换头像
        if (!contentTp.enabled)
        {
            // 坐标平移
            contentTp.from = contentTp.transform.localPosition;
            // Moving the strip left brings the item on the right to the centre, so currentSelect
            // steps to its right neighbour below.
            contentTp.to = contentTp.from + new Vector3(-4.8f, 0, 0);
            contentTp.ResetToBeginning();
            contentTp.Play();

            // 获取当前的选择
            currentSelect = GetRightIndex(currentSelect);

            // 更新显示图片
            for (int i = 1; i < contentTp.transform.childCount; i++)
            {
                // Each child except the first gets UpdateUI with its own name parsed as an
                // integer, so child names must be numeric.
                contentTp.transform.GetChild(i).SendMessage("UpdateUI", int.Parse(contentTp.transform.GetChild(i).name));
            }
            Transform firstChild = contentTp.transform.GetChild(0);
            // The leftmost child is recycled: it moves to the last sibling slot, sits 4.8 units
            // right of the child now second to last, and gets the right neighbour of that child's
            // parsed name, keeping the strip endless; this relies on contentTp having as many
            // children as forSelectItem has entries.
            firstChild.SetSiblingIndex(forSelectItem.Length - 1);
            firstChild.localPosition = new Vector3(contentTp.transform.GetChild(forSelectItem.Length - 2).localPosition.x + 4.8f, firstChild.localPosition.y, firstChild.localPosition.z);
            firstChild.SendMessage("UpdateUI", GetRightIndex(int.Parse(contentTp.transform.GetChild(forSelectItem.Length - 2).name)));
        }
        
        // 隐藏选中效果
        if (selectEffect.activeSelf)
        {
            StopCoroutine("WaitForDisableEffect");

            // Hiding right after stopping the fade also restores the stored start alphas, since a
            // stopped fade may have left them partly faded.
            selectEffect.SetActive(false);
            for (int i = 0; i < selectPs.Length; i++)
            {
                selectPs[i].startColor = new Color(selectPs[i].startColor.r, selectPs[i].startColor.g, selectPs[i].startColor.b, startEffectAlpha[i]);
            }
        }
    }

    // 右边按钮被按下
    public void RightArrow()
    {
        // 切换头像
        if (!contentTp.enabled)
        {
            // 坐标平移
            contentTp.from = contentTp.transform.localPosition;
            // Mirror of LeftArrow: the strip moves right, currentSelect steps to its left
            // neighbour, and the rightmost child is recycled to sibling index 0, 4.8 units left of
            // the new second child.
            contentTp.to = contentTp.from + new Vector3(4.8f, 0, 0);
            contentTp.ResetToBeginning();
            contentTp.Play();

            // 获取当前的选择
            currentSelect = GetLeftIndex(currentSelect);

            // 更新显示图片
            for (int i = 0; i < forSelectItem.Length - 1; i++)
            {
                contentTp.transform.GetChild(i).SendMessage("UpdateUI", int.Parse(contentTp.transform.GetChild(i).name));
            }
            Transform lastChild = contentTp.transform.GetChild(forSelectItem.Length - 1);
            lastChild.SetSiblingIndex(0);
            lastChild.localPosition = new Vector3(contentTp.transform.GetChild(1).localPosition.x - 4.8f, lastChild.localPosition.y, lastChild.localPosition.z);
            lastChild.SendMessage("UpdateUI", GetLeftIndex(int.Parse(contentTp.transform.GetChild(1).name)));
        }

        // 隐藏选中效果
        if (selectEffect.activeSelf)
        {
            StopCoroutine("WaitForDisableEffect");

            selectEffect.SetActive(false);
            for (int i = 0; i < selectPs.Length; i++)
            {
                selectPs[i].startColor = new Color(selectPs[i].startColor.r, selectPs[i].startColor.g, selectPs[i].startColor.b, startEffectAlpha[i]);
            }
        }
    }
    
    // 对所有的Item进行强制的切换动画更新
    public void UpdateTransition()
    {
        for (int i = 0; i < contentTp.transform.childCount; i++)
        {
            contentTp.transform.GetChild(i).SendMessage("UpdateTransition");
        }

        // Re-showing the effect and restarting the coroutine gives the highlight a fresh 1.5
        // second hold before fading.
        selectEffect.SetActive(true);
        StopCoroutine("WaitForDisableEffect");
        StartCoroutine("WaitForDisableEffect", false);
    }

    // 在一段时间之后隐藏效果
    private IEnumerator WaitForDisableEffect(bool rightnow)
    {
        if (!rightnow)
            yield return new WaitForSeconds(1.5f);
        
        float t = 0f;
        // Alpha runs from 1 toward 0 regardless of the stored start alpha, over about one second
        // of scaled time; for example, after 0.25 seconds each start colour alpha is 0.75.
        while (t < 1f)
        {
            foreach (ParticleSystem ps in selectPs)
            {
                ps.startColor = new Color(ps.startColor.r, ps.startColor.g, ps.startColor.b, Mathf.Lerp(1, 0, t));
            }

            t += Time.deltaTime;
            yield return 0;
        }
        
        // Reset
        selectEffect.SetActive(false);
        // After the fade the effect is hidden and the alphas are reset, so the next activation
        // starts at the stored opacity.
        for (int i = 0; i < selectPs.Length; i++)
        {
            selectPs[i].startColor = new Color(selectPs[i].startColor.r, selectPs[i].startColor.g, selectPs[i].startColor.b, startEffectAlpha[i]);
        }
    }

    // StartGameBtn Doing
    // 开始游戏
    public void StartGame()
    {
        // 设置CPU的角色和重力
        CpuController.selectedCpuAvatar = UnityEngine.Random.Range(0, 4);
        
        // 保存当前选择
        PlayerPrefsManager.FootballPrefs.SaveCurrentRole(currentSelect);

        // 跳转到游戏场景
        SceneManager.LoadSceneAsync("HeadSoccer_Game");
    }

    /// <summary>
    /// Steps one role left in the ring, so 1 wraps to 4; any other value simply decreases, so
    /// inputs must stay within 1 to 4.
    /// </summary>
    private int GetLeftIndex(int index)
    {
        if (index == 1) return 4;
        return index - 1;
    }

    private int GetRightIndex(int index)
    {
        // Steps one role right, so 4 wraps to 1.
        if (index == 4) return 1;
        return index + 1;
    }
}
