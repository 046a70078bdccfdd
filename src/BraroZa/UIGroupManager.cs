/*
 * Turns named sets of GameObjects on and off. myUIGroupsList holds the configured groups, and
 * usingUIGroupList records the ones currently shown. ShowUIGroup and its coroutine form hide every
 * recorded group, show one, record only that group, and send SetCurrentMenu with its key to this
 * object's components. AddUIGroup and HideUIGroup show or hide one group without touching the
 * others.
 */
namespace BraroZa
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class UIGroupManager : MonoBehaviour
    {
        [Serializable]
        public class UIGroup
        {
            public string key;
            public GameObject[] objects;
        }

        public List<UIGroup> myUIGroupsList;

        /// <summary>
        /// Lists only groups shown through this component, so objects activated elsewhere are not
        /// hidden by ShowUIGroup.
        /// </summary>
        private List<UIGroup> usingUIGroupList = new List<UIGroup>();

        public void ShowUIGroup(string key)
        {
            foreach (var uiGroup in usingUIGroupList)
            {
                foreach (var obj in uiGroup.objects)
                {
                    obj.SetActive(false);
                }
            }

            usingUIGroupList.Clear();

            // The first group with a matching key wins; if none matches, Find returns null and the
            // loop below throws a NullReferenceException.
            var group = myUIGroupsList.Find((obj) => { return obj.key == key; });
            foreach (var obj in group.objects)
            {
                obj.SetActive(true);
            }

            if (!usingUIGroupList.Contains(group))
            {
                usingUIGroupList.Add(group);
            }

            // DontRequireReceiver keeps the call silent when no component on this object has
            // SetCurrentMenu.
            SendMessage("SetCurrentMenu", group.key, SendMessageOptions.DontRequireReceiver);
        }

        public IEnumerator ShowUIGroupCoroutine(string key)
        {
            foreach (var uiGroup in usingUIGroupList)
            {
                foreach (var obj in uiGroup.objects)
                {
                    obj.SetActive(false);
                }
            }

            usingUIGroupList.Clear();

            var group = myUIGroupsList.Find((obj) => { return obj.key == key; });
            foreach (var obj in group.objects)
            {
                obj.SetActive(true);
                // Activates one object per frame, so a group of three objects takes three frames;
                // the old groups were already hidden before the first yield.
                yield return null;
            }

            if (!usingUIGroupList.Contains(group))
            {
                usingUIGroupList.Add(group);
            }

            SendMessage("SetCurrentMenu", group.key, SendMessageOptions.DontRequireReceiver);
        }

        public void AddUIGroup(string key)
        {
            var group = myUIGroupsList.Find((obj) => { return obj.key == key; });
            foreach (var obj in group.objects)
            {
                obj.SetActive(true);
            }

            if (!usingUIGroupList.Contains(group))
            {
                usingUIGroupList.Add(group);
            }
        }

        public void HideUIGroup(string key)
        {
            var group = myUIGroupsList.Find((obj) => { return obj.key == key; });
            foreach (var obj in group.objects)
            {
                obj.SetActive(false);
            }

            if (usingUIGroupList.Contains(group))
            {
                usingUIGroupList.Remove(group);
            }
        }

        public void HideAllUIGroup()
        {
            // Walks the configured list rather than the recorded one, so every group is hidden,
            // including groups never shown here.
            foreach (var uiGroup in myUIGroupsList)
            {
                foreach (var obj in uiGroup.objects)
                {
                    obj.SetActive(false);
                }

                if (usingUIGroupList.Contains(uiGroup))
                {
                    usingUIGroupList.Remove(uiGroup);
                }
            }
        }
    }
}
