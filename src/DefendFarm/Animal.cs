/*
 * Models one board piece whose role is set only by the animalType string: a Fox, Eagle or Dino
 * that takes prey, a Chick, Cow or Rabbit that still needs food or water, or a food or water item.
 * Each neighbour test compares local positions against the GameCtrl animal list. Feeding rewrites
 * animalType, so RefreshEatDrinkImage has to follow every change. Animator changes set the
 * "Animal" or "State" integer and then fire the "Switch" trigger.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PublicDefinitions;
using UnityEngine.UI;

namespace DefendFarm {

    public class Animal : GameObjectCacher {
        [System.Serializable]
        public struct EatDrinkInfo {
            public string name;
            public Sprite sprite;
        }
        public SpriteRenderer eatDrinkImg;
        public Animator animalAnimator;
        public RectTransform animalTransform;
        public SpriteRenderer animalSprite;
        public List<EatDrinkInfo> eatDrinkInfo;
        public Material matNormal;
        public Material matGray;
        public Material matHighlight;

        GameCtrl mGameCtrl;
        public string animalType = string.Empty;
        /// <summary>
        /// Holds "Unchecked" or "Checked". SetUncheckedAnimalCheckedAndFindNext only moves it
        /// forward, and AnimalNeedCheck skips animals that are already checked.
        /// </summary>
        public string animalChecked = "Unchecked";
        public GameCtrl gameCtrl { get { if (mGameCtrl == null) { mGameCtrl = Singleton<GameCtrl>.Instance; } return mGameCtrl; } }

        /// <summary>
        /// This is a coroutine, so the caller must start it with StartCoroutine. Parenting and
        /// placement run only after the current frame ends. The animal starts in state 1.
        /// </summary>
        public IEnumerator Init(Transform parent, GameCtrl.AnimalInfo animalInfo, Vector3 pos) {
            yield return new WaitForEndOfFrame();
            transform.SetParent(parent);
            rectTransform.localPosition = pos;
            rectTransform.localRotation = Quaternion.identity;
            rectTransform.localScale = Vector3.one;
            animalAnimator.SetInteger("Animal", animalInfo.index);
            animalAnimator.SetInteger("State", 1);
            animalAnimator.SetTrigger("Switch");
            animalTransform.localPosition = animalInfo.offset;
            RefreshEatDrinkImage();
        }


        /// <summary>
        /// Returns every other animal of exactly this type that lies closer than 200 local units
        /// (40000 is 200 squared). Returns an empty array if there is none.
        /// </summary>
        public Animal[] FindAnimalNearby(string type) {
            return gameCtrl.animalList.FindAll(obj => {
                return (obj != this && (obj.rectTransform.localPosition - this.rectTransform.localPosition).sqrMagnitude < 40000 && obj.animalType == type);
            }).ToArray();
        }

        //change animal's state for gif
        //0-fox1; 1-fox2; 2-sussessed; 3-attack(eated); 4-failed; 
        public void AnimalSwitchState(int state) {
            animalAnimator.SetInteger("State", state);
            animalAnimator.SetTrigger("Switch");
        }

        /// <summary>
        /// Fox takes Rabbit, Eagle takes Chick and Dino takes Cow. Any other type returns false at
        /// once. Only the first prey found is grayed and switched to state 3, but the result is
        /// true whenever any prey is in range.
        /// </summary>
        public bool CheckEatAnimal() {
            bool checkResult = false;
            Animal[] eatAnimals;
            switch (animalType) {
            case "Fox":
                eatAnimals = FindAnimalNearby("Rabbit");
                break;
            case "Eagle":
                eatAnimals = FindAnimalNearby("Chick");
                break;
            case "Dino":
                eatAnimals = FindAnimalNearby("Cow");
                break;
            default:
                return false;
            }
            if (eatAnimals.Length > 0) {
                StartCoroutine(PlayEatAnimation(eatAnimals));
                eatAnimals[0].animalSprite.material = matGray;
                eatAnimals[0].AnimalSwitchState(3);
            }
            return (eatAnimals.Length > 0);
        }
        /// <summary>
        /// Removes the need that was met from the type. CowEatDrink first looks for a CowFood in
        /// range and becomes CowDrink; if there is none, it looks for CowWater and becomes CowEat.
        /// The item found switches to state 2. Other types, or no item in range, change nothing.
        /// </summary>
        public void CheckAnimalHaveDinner() {
            Animal[] eatableAnimals = new Animal[0];
            string feedType = string.Empty;
            switch (animalType) {
            case "ChickEat":
            case "CowEat":
            case "RabbitEat":
                eatableAnimals = FindAnimalNearby(animalType.Replace("Eat", "Food"));
                feedType = "Eat";
                break;
            case "ChickDrink":
            case "CowDrink":
            case "RabbitDrink":
                eatableAnimals = FindAnimalNearby(animalType.Replace("Drink", "Water"));
                feedType = "Drink";
                break;
            case "ChickEatDrink":
            case "CowEatDrink":
            case "RabbitEatDrink":
                eatableAnimals = FindAnimalNearby(animalType.Replace("EatDrink", "Food"));
                if (eatableAnimals.Length == 0) {
                    eatableAnimals = FindAnimalNearby(animalType.Replace("EatDrink", "Water"));
                    feedType = "Drink";
                } else {
                    feedType = "Eat";
                }
                break;
            default:
                break;
            }
            if (eatableAnimals.Length > 0) {
                StartCoroutine(PlayEatAnimation(eatableAnimals));
                animalType = animalType.Replace(feedType, string.Empty);
                RefreshEatDrinkImage();
                eatableAnimals[0].AnimalSwitchState(2);
            }
        }

        /// <summary>
        /// Moves halfway toward the first target in 0.1 s and then back. The last assignment snaps
        /// to the saved start point.
        /// </summary>
        IEnumerator PlayEatAnimation(Animal[] eatAnimals) {
            Vector3 localpos = rectTransform.localPosition;
    
            TweenPos.Tween(gameObject, 0.1f, (rectTransform.localPosition + eatAnimals[0].rectTransform.localPosition) / 2);
            yield return new WaitForSeconds(0.1f);
            TweenPos.Tween(gameObject, 0.1f, localpos);
            yield return new WaitForSeconds(0.12f);
            rectTransform.localPosition = localpos;
        }

        /// <summary>
        /// Returns false once checked, and for predators and food or water items. Returns true for
        /// every other type, including a fully fed animal.
        /// </summary>
        public bool AnimalNeedCheck() {
            if (animalChecked == "Checked") {
                return false;
            }
            switch (animalType) {
            case "Fox":
            case "Eagle":
            case "Dino":
            case "ChickWater":
            case "ChickFood":
            case "CowWater":
            case "CowFood":
            case "RabbitWater":
            case "RabbitFood":
                return false;
            default:
                return true;
            }
        }

        /// <summary>
        /// Needs at least four entries. Names 2 and 3 share sprite 2 and are tested before names 1
        /// and 0, so the first match in that order wins. With no match, the indicator is hidden.
        /// </summary>
        public void RefreshEatDrinkImage() {
            if (animalType.Contains(eatDrinkInfo[2].name) || animalType.Contains(eatDrinkInfo[3].name)) {
                eatDrinkImg.gameObject.SetActive(true);
                eatDrinkImg.sprite = eatDrinkInfo[2].sprite;
            } else if (animalType.Contains(eatDrinkInfo[1].name)) {
                eatDrinkImg.gameObject.SetActive(true);
                eatDrinkImg.sprite = eatDrinkInfo[1].sprite;
            } else if (animalType.Contains(eatDrinkInfo[0].name)) {
                eatDrinkImg.gameObject.SetActive(true);
                eatDrinkImg.sprite = eatDrinkInfo[0].sprite;
            } else {
                eatDrinkImg.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Depth-first flood fill over same-type neighbours within 200 units, so a whole connected
        /// group ends up Checked. The flag is set before recursing so that two neighbours never
        /// revisit each other.
        /// </summary>
        public void SetUncheckedAnimalCheckedAndFindNext() {
            if (animalChecked != "Unchecked") {
                return;
            }
            animalChecked = "Checked";
            var animals = FindAnimalNearby(animalType);
            foreach (Animal a in animals) {
                if (a.animalChecked == "Unchecked") {
                    a.SetUncheckedAnimalCheckedAndFindNext();
                }
            }
        }

    }
}
