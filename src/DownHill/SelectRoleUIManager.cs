/*
 * Runs a six-character selection carousel, with character indices 0 to 5 that wrap around. Start
 * fills six slot objects around the saved character. The arrow methods tween the content sideways
 * by deltaPosition, step currentSelect, and move the child at one end to the other end so the
 * strip never runs out. UpdateTransition refreshes the slots, replays the highlight effect and
 * shows either the select button or the unlock button, based on UserInfo's bought flags and star
 * count. BuyPlayer and SelectPlayer write the result back into GameData.UserInfo.
 */
using UnityEngine;
using System.Collections;


using UnityEngine.UI;
using UnityEngine.EventSystems;


namespace DownHill{
public class SelectRoleUIManager : Singleton<SelectRoleUIManager> {

	public TweenPos contentTp;
	public float deltaPosition = 4.8f;

	public GameObject[] forSelectItem;
	/// <summary>
	/// Character index the carousel is centred on, kept in 0..5 by GetLeftIndex and GetRightIndex;
	/// it also indexes prices.
	/// </summary>
	public int currentSelect;

	public GameObject selectEffect;
	public ParticleSystem[] selectPs;
	/// <summary>
	/// Each particle system's starting alpha, captured in Start and written back after a fade or an
	/// early hide so the next showing starts at full strength.
	/// </summary>
	private float[] startEffectAlpha = new float[3];

	public EventSystem eventSystem;
	public GameObject selectPlayerButton;
	public GameObject unlockPlayerButton;
	public Image unlockImg;
	public Image starImg;
	public Text priceTxt;
	public Text starTxt;
	public Color normalColor;
	public Color grayColor;
	private int[] prices=new int[6]{0,50,50,100,200,500};

	private void Start () {
		currentSelect=GameData.UserInfo.currentCharacter;
		// Slots are filled from two to the left up to three to the right of the selection; with
		// currentSelect 0 they show 4, 5, 0, 1, 2, 3.
		forSelectItem[0].SendMessage("UpdateUIAndTransition",GetLeftIndex(GetLeftIndex(currentSelect)));
		forSelectItem[1].SendMessage("UpdateUIAndTransition",GetLeftIndex(currentSelect));
		forSelectItem[2].SendMessage("UpdateUIAndTransition",currentSelect);
		forSelectItem[3].SendMessage("UpdateUIAndTransition",GetRightIndex(currentSelect));
		forSelectItem[4].SendMessage("UpdateUIAndTransition",GetRightIndex(GetRightIndex(currentSelect)));
		forSelectItem[5].SendMessage("UpdateUIAndTransition",GetRightIndex(GetRightIndex(GetRightIndex(currentSelect))));

		for(int i=0;i<selectPs.Length;i++){
			startEffectAlpha[i]=selectPs[i].startColor.a;
		}
		
		selectEffect.SetActive(true);
		// StopCoroutine by name only stops a coroutine started by the same string, so any fade
		// already running is cancelled before a new one starts.
		StopCoroutine("WaitForDisableEffect");
		StartCoroutine("WaitForDisableEffect",false);

		starTxt.text=GameData.UserInfo.getStar.ToString();
	}

	public void LeftArrow(){
		// A move is ignored while the tween is still running, but the effect below is hidden
		// either way.
		if(!contentTp.enabled){
			contentTp.from=contentTp.transform.localPosition;
			contentTp.to=contentTp.from+new Vector3(-deltaPosition,0,0);
			contentTp.ResetToBeginning();
			contentTp.Play();

			// Content moves left, so the character to the right becomes the centre.
			currentSelect=GetRightIndex(currentSelect);


			for(int i=1;i<contentTp.transform.childCount;i++){
				// Each child's name is parsed as the integer index it shows.
				contentTp.transform.GetChild(i).SendMessage("UpdateUI",int.Parse(contentTp.transform.GetChild(i).name));
			}

			Transform movingChild=contentTp.transform.GetChild(0);
			// The leftmost child becomes the last sibling, is placed one deltaPosition to the
			// right of the child before it, and is given the next index after that child.
			movingChild.SetSiblingIndex(forSelectItem.Length-1);
			movingChild.localPosition=new Vector3(contentTp.transform.GetChild(forSelectItem.Length-2).transform.localPosition.x+deltaPosition,movingChild.localPosition.y,movingChild.localPosition.z);
			movingChild.SendMessage("UpdateUI",GetRightIndex(int.Parse(contentTp.transform.GetChild(forSelectItem.Length-2).name)));
		}

		// The effect is hidden at once and its alpha and particle count are restored, so a later
		// UpdateTransition fades from full strength.
		if(selectEffect.activeSelf){
			StopCoroutine("WaitForDisableEffect");
			selectEffect.SetActive(false);
			for(int i=0;i<selectPs.Length;i++){
				selectPs[i].startColor=new Color(selectPs[i].startColor.r,selectPs[i].startColor.g,selectPs[i].startColor.b,startEffectAlpha[i]);
				selectPs[i].maxParticles=30;
			}
		}
	}

	public void RightArrow(){
		if(!contentTp.enabled){
			contentTp.from=contentTp.transform.localPosition;
			contentTp.to=contentTp.from+new Vector3(deltaPosition,0,0);
			contentTp.ResetToBeginning();
			contentTp.Play();

			currentSelect=GetLeftIndex(currentSelect);
			
			
			for(int i=0;i<forSelectItem.Length-1;i++){
				contentTp.transform.GetChild(i).SendMessage("UpdateUI",int.Parse(contentTp.transform.GetChild(i).name));
			}
			
			Transform movingChild=contentTp.transform.GetChild(forSelectItem.Length-1);
			// Mirror of LeftArrow: the rightmost child becomes the first sibling, placed one
			// deltaPosition left of the new second child and given the index before it.
			movingChild.SetSiblingIndex(0);
			movingChild.localPosition=new Vector3(contentTp.transform.GetChild(1).transform.localPosition.x-deltaPosition,movingChild.localPosition.y,movingChild.localPosition.z);
			movingChild.SendMessage("UpdateUI",GetLeftIndex(int.Parse(contentTp.transform.GetChild(1).name)));
		}
		

		if(selectEffect.activeSelf){
			StopCoroutine("WaitForDisableEffect");
			selectEffect.SetActive(false);
			for(int i=0;i<selectPs.Length;i++){
				selectPs[i].startColor=new Color(selectPs[i].startColor.r,selectPs[i].startColor.g,selectPs[i].startColor.b,startEffectAlpha[i]);
				selectPs[i].maxParticles=30;
			}
		}
	}

	public void UpdateTransition(){
		for(int i=0;i<contentTp.transform.childCount;i++){
			contentTp.transform.GetChild(i).SendMessage("UpdateTransition");
		}

		selectEffect.SetActive(true);
		StopCoroutine("WaitForDisableEffect");
		StartCoroutine("WaitForDisableEffect",false);

		// The unlock button shows the price; it greys out and stops responding when the stars are
		// below that price.
		if(GameData.UserInfo.GetBoufhtCharacter(currentSelect)){
			selectPlayerButton.SetActive(true);
			unlockPlayerButton.SetActive(false);
		}else{
			selectPlayerButton.SetActive(false);
			unlockPlayerButton.SetActive(true);
			priceTxt.text=string.Format("{0}解锁",prices[currentSelect]);
			if(GameData.UserInfo.getStar>=prices[currentSelect]){
				MaterialManager.SetNormalMat(unlockImg);
				MaterialManager.SetNormalMat(starImg);
				unlockPlayerButton.GetComponent<Button>().interactable=true;
				priceTxt.GetComponent<Outline>().effectColor=normalColor;
			}else{
				MaterialManager.SetGrayMat(unlockImg);
				MaterialManager.SetGrayMat(starImg);
				unlockPlayerButton.GetComponent<Button>().interactable=false;
				priceTxt.GetComponent<Outline>().effectColor=grayColor;
			}
		}
	}

	public void BuyPlayer(){
		// Stars are spent and the flag is written only when the balance covers the price.
		if(GameData.UserInfo.getStar>=prices[currentSelect]){
			GameData.UserInfo.getStar-=prices[currentSelect];
			starTxt.text=GameData.UserInfo.getStar.ToString();
			GameData.UserInfo.SetBoughtCharacter(currentSelect);
		}

		selectPlayerButton.SetActive(true);
		unlockPlayerButton.SetActive(false);
		// Moves EventSystem focus to the now-visible select button, so keyboard or controller
		// navigation does not stay on the hidden unlock button.
		eventSystem.SetSelectedGameObject(selectPlayerButton);
	}

	public void SelectPlayer(){
		GameData.UserInfo.currentCharacter=currentSelect;
		// The choice is stored before the main menu loads.
		Singleton<GameManager>.Instance.menuUIManager.LoadMainMenu();
	}

	/// <summary>
	/// With rightnow false it waits 1.5 seconds first. It then fades over about one second of frame
	/// time: at timer 0.5, alpha is 0.5 and maxParticles is 15. Finally it disables the effect and
	/// restores the saved alphas and 30 particles.
	/// </summary>
	IEnumerator WaitForDisableEffect(bool rightnow){
		if(!rightnow){
			yield return new WaitForSeconds(1.5f);
		}
		float timer=0;
		while(timer<1){
			foreach(ParticleSystem ps in selectPs){
				ps.startColor=new Color(ps.startColor.r,ps.startColor.g,ps.startColor.b,Mathf.Lerp(1,0,timer));
				ps.maxParticles=(int)Mathf.Lerp(30,0,timer);
			}
			timer+=Time.deltaTime;
			yield return 0;
		}

		selectEffect.SetActive(false);
		for(int i=0;i<selectPs.Length;i++){
			selectPs[i].startColor=new Color(selectPs[i].startColor.r,selectPs[i].startColor.g,selectPs[i].startColor.b,startEffectAlpha[i]);
			selectPs[i].maxParticles=30;
		}
	}

	private int GetLeftIndex(int index){
		// Wraps 0 to 5; GetRightIndex wraps 5 to 0.
		if(index==0)return 5;
		return index-1;
	}

	private int GetRightIndex(int index){
		if (index==5)return 0;
		return index+1;
	}
}

[System.Serializable]
public class UserInfo{
	public int currentCharacter;
	public string getCharacter="1";
	public int getStar;
	public int maxStep;
	public void SetBoughtCharacter(int index){
		// Pads with '0' until the index fits: "1" with index 3 becomes "1000", then "1001".
		while(getCharacter.Length<=index){
			getCharacter+="0";
		}
		char[] str=getCharacter.ToCharArray();
		str[index]='1';
		getCharacter=new string(str);
	}

	public bool GetBoufhtCharacter(int index){
		int result=0;
		char[] str=getCharacter.ToCharArray();
		// Indices past the end of the string count as not bought, and so does any character that
		// TryParse cannot read, since result stays 0.
		if(index>str.Length-1)return false;
		int.TryParse(str[index].ToString(),out result);
		return result==1;
	}
}
}
