/*
 * Builds Unity object trees in code: nodes with a rect size, canvases, images, texts, buttons and
 * scroll views, each with placeholder sprites. Every helper goes through Node, so position and
 * size come from its x, y, w, h arguments. Buttons get their click wired as persistent calls by
 * method name, and Set fills fields by reflection where they are private. Scene and prefab
 * builders elsewhere call these through a static import.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Builds in code what the editor's scenes and prefabs hold. Art is blank placeholders.</summary>
    public static class Kit
    {
        /// <summary>
        /// SetParent with worldPositionStays false keeps x and y local to the parent, and the
        /// active flag is applied last, after position and size.
        /// </summary>
        public static GameObject Node(string name, Transform parent = null, float x = 0, float y = 0, float w = 100, float h = 100, bool active = true)
        {
            var go = new GameObject(name);
            if (parent) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
            go.SetActive(active);
            return go;
        }

        /// <summary>A scene's root canvas, scaled 0.01 so canvas pixels and world units agree.</summary>
        public static GameObject Canvas(string name)
        {
            // For example, the 1920 by 1080 canvas spans 19.2 by 10.8 world units after this
            // scale.
            GameObject go = Node(name, null, 0, 0, 1920, 1080);
            go.transform.localScale = new Vector3(0.01f, 0.01f, 1);
            go.AddComponent<UnityEngine.Canvas>();
            return go;
        }

        public static void MainCamera() => Node("Main Camera").AddComponent<Camera>();

        /// <summary>
        /// With the defaults this is a transparent 4 by 4 sprite that carries the given name, so
        /// placeholder art can still be told apart by name.
        /// </summary>
        public static Sprite Blank(string name, int w = 4, int h = 4) => Filled(name, w, h, Color.clear);

        public static Sprite Filled(string name, int w, int h, Color fill)
        {
            var tex = new Texture2D(w, h) { name = name };
            var pixels = new Color[w * h];
            Array.Fill(pixels, fill);
            tex.SetPixels(pixels);
            // The sprite covers the whole texture and pivots on its centre.
            Sprite s = Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        public static AudioClip Clip(string name) => new AudioClip { name = name };

        public static Image Img(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, Sprite sprite = null, bool active = true)
        {
            Image img = Node(name, parent, x, y, w, h, active).AddComponent<Image>();
            // An image always starts with some sprite; builders that need an empty image set
            // sprite to null afterwards, as the screenshot photo and album photo do.
            img.sprite = sprite ?? Blank(name);
            return img;
        }

        public static Text Txt(string name, Transform parent, string text = "", float x = 0, float y = 0)
        {
            Text t = Node(name, parent, x, y, 300, 60).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>A button whose click calls target.method (with argument), as the editor wires it.</summary>
        public static Button Btn(string name, Transform parent, UnityEngine.Object target, string method, object argument = null, float x = 0, float y = 0, float w = 120, float h = 120)
        {
            Image img = Img(name, parent, x, y, w, h);
            Button b = img.gameObject.AddComponent<Button>();
            // A null target leaves the button with no persistent call, for buttons whose clicks
            // are wired by the scripts themselves, such as the scene thumbnails, pens and digit
            // keys.
            if (target) b.onClick.AddPersistentCall(target, method, argument);
            return b;
        }

        /// <summary>Sets a field the editor would fill, public or [SerializeField] private.</summary>
        public static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .SetValue(target, value);

        /// <summary>Makes a tree built in a scene into a prefab asset: outside the scene, never awoken.</summary>
        public static GameObject Prefab(GameObject go) => Engine.MakeAsset(go);

        /// <summary>A ScrollRect with Viewport/Content; the content lays its children out in a row.</summary>
        public static ScrollRect Scroll(string name, Transform parent, float x, float y, float w, float h, bool horizontal = true)
        {
            GameObject go = Node(name, parent, x, y, w, h);
            ScrollRect scroll = go.AddComponent<ScrollRect>();
            GameObject viewport = Node("Viewport", go.transform, 0, 0, w, h);
            GameObject content = Node("Content", viewport.transform, 0, 0, w, h);
            ((RectTransform)content.transform).pivot = horizontal ? new Vector2(0, 0.5f) : new Vector2(0.5f, 1);
            // Only horizontal lists get automatic layout; vertical lists such as the colour pens
            // place each child by explicit coordinates.
            if (horizontal) content.AddComponent<HorizontalLayoutGroup>();
            scroll.viewport = (RectTransform)viewport.transform;
            scroll.content = (RectTransform)content.transform;
            scroll.horizontal = horizontal;
            scroll.vertical = !horizontal;
            return scroll;
        }
    }
}
