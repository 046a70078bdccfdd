/*
 * Activates a random subset of its areas and remembers which ones in countList; FireAreas and
 * FireSuccess then act only on those.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Snaker
{
    public class SurvivalGroup : MonoBehaviour
    {
        public int randomAreaCount;
        public SurvivalArea[] areas;

        List<int> countList = new List<int>();

        public void SpawnAreas()
        {
            foreach (var area in areas)
            {
                area.gameObject.SetActive(false);
            }
            countList = new List<int>();
            for (int i = 0; i < areas.Length; i++)
            {
                countList.Add(i);
            }
            // With 5 areas and randomAreaCount 2, three random indices are removed and two stay
            // active; if randomAreaCount is at least the area count, all remain.
            for (int i = 0; i < areas.Length - randomAreaCount; i++)
            {
                countList.RemoveAt(UnityEngine.Random.Range(0, countList.Count));
            }
            for (int i = 0; i < countList.Count; i ++)
            {
                areas[countList[i]].gameObject.SetActive(true);
            }
        }

        public void FireAreas()
        {
            for (int i = 0; i < countList.Count; i++)
            {
                areas[countList[i]].SetFire();
            }
        }

        public bool FireSuccess(Vector2 itemPos)
        {
            // Before SpawnAreas has run, the list is empty, so this returns false.
            for (int i = 0; i < countList.Count; i++)
            {
                if (areas[countList[i]].boundary.Contains(itemPos))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
