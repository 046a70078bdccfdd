using System;
using System.Reflection;
using BraroZa;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
    /// <summary>What the scene builders share: making objects, UI pieces and prefabs as a scene holds them.</summary>
    public static class Build
    {
        public static GameObject Object(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return Object(name, parent, active).AddComponent<T>();
        }

        public static RectTransform UI(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return (RectTransform)go.transform;
        }

        public static T UI<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return UI(name, parent, active).gameObject.AddComponent<T>();
        }

        public static Text Text(string name, Transform parent, string text, bool active = true)
        {
            var t = UI<Text>(name, parent, active);
            t.text = text;
            return t;
        }

        /// <summary>A button with a child label, its onClick wired in the inspector to target.method
        /// ("Method" or "Method:argument").</summary>
        public static Button Button(string name, Transform parent, string label, UnityEngine.Object target, string method, bool active = true)
        {
            var b = UI<Button>(name, parent, active);
            b.gameObject.AddComponent<Image>();
            Text(name + "Text", b.transform, label);
            if (target != null) b.onClick.AddPersistentListener(target, method);
            return b;
        }

        /// <summary>Adds to groups a UI group named key that shows and hides objects.</summary>
        public static void Group(UIGroupManager groups, string key, params GameObject[] objects)
        {
            groups.myUIGroupsList.Add(new UIGroupManager.UIGroup { key = key, objects = objects });
        }

        public static T Asset<T>(string name) where T : UnityEngine.Object, new()
        {
            return new T { name = name };
        }

        /// <summary>Four blank sprites, name1 to name4.</summary>
        public static Sprite[] Sprites(string name)
        {
            return new[] { Asset<Sprite>(name + 1), Asset<Sprite>(name + 2), Asset<Sprite>(name + 3), Asset<Sprite>(name + 4) };
        }

        /// <summary>Gives every AudioClip field of a sound component a blank clip named after the field.</summary>
        public static T Clips<T>(T component) where T : Component
        {
            foreach (var f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.FieldType == typeof(AudioClip)) f.SetValue(component, Asset<AudioClip>(f.Name));
            return component;
        }

        /// <summary>Turns a built object into a prefab, outside the scene.</summary>
        public static GameObject Prefab(GameObject go)
        {
            return Engine.MakeAsset(go);
        }
    }
}
