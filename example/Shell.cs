/*
 * Turns typed command lines into simulated input for the running scene and prints what comes back.
 * Each command acts through Engine: it advances frames, sends pointer events through
 * ExecuteEvents, posts a message as the Android side would, or prints the object tree or the
 * PlayerPrefs. Lookup turns a slash path into an object, and Tap, Drag and Rub convert that
 * object's position to screen coordinates with the main camera. Gesture gives drags and rubs one
 * shared press, drag and release sequence. Run keeps answering true until a frame sets
 * Engine.ExitRequested.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Reads the typed commands: frames, wait, tap, drag, rub, key, native, tree, prefs.</summary>
    public class Shell
    {
        static TextWriter Out => Engine.Out;

        /// <summary>Runs one command line; false once the program is to end.</summary>
        public bool Run(string line)
        {
            // Everything from the first '#' on is a comment, so "tap a/b # note" runs "tap a/b".
            int hash = line.IndexOf('#');
            if (hash >= 0) line = line.Substring(0, hash);
            // A null separator splits on any whitespace, and RemoveEmptyEntries collapses runs of
            // spaces. A blank or comment-only line gives no words and only reports the exit state.
            string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return !Engine.ExitRequested;
            // A missing argument throws IndexOutOfRangeException, a bad number throws
            // FormatException, and an unknown key name throws ArgumentException. The filter turns
            // these into "bad command" and the session goes on; any other exception leaves Run.
            try
            {
                switch (a[0])
                {
                    case "frames": Frames(int.Parse(a[1])); break;
                    case "wait": Wait(F(a[1])); break;
                    case "tap": Tap(a[1]); break;
                    // drag takes dx and dy in screen pixels and an optional step count, which is 1
                    // when left out.
                    case "drag": Drag(a[1], F(a[2]), F(a[3]), a.Length > 4 ? int.Parse(a[4]) : 1); break;
                    case "rub": Rub(a[1]); break;
                    // One frame runs after the press so that scripts can see it before
                    // Engine.Frame clears the pressed keys.
                    case "key": Input.PressKey(Enum.Parse<KeyCode>(a[1])); Frames(1); break;
                    // Every word after the method name is joined back together with single spaces
                    // into one argument. With no words left, the argument is null.
                    case "native": Native(a[1], a[2], a.Length > 3 ? string.Join(" ", a.Skip(3)) : null); break;
                    case "tree": Tree(a.Length > 1 ? a[1] : null); break;
                    case "prefs": foreach (var kv in PlayerPrefs.All) Out.WriteLine(kv.Key + " = " + kv.Value); break;
                    default: Out.WriteLine("unknown command: " + a[0]); break;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException)
            {
                Out.WriteLine("bad command: " + line.Trim());
            }
            return !Engine.ExitRequested;
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same whatever the machine's locale.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        public void Frames(int n)
        {
            // Stops early once a frame has asked the program to exit.
            for (int i = 0; i < n && !Engine.ExitRequested; i++) Engine.Frame();
        }

        public void Wait(float seconds)
        {
            // The 1e-4 slack absorbs rounding in the summed frame times. For example, "wait 1" at
            // 30 fps might reach 0.99999994 after 30 frames, and without the slack it would run a
            // 31st frame.
            float end = Time.time + seconds - 1e-4f;
            while (Time.time < end && !Engine.ExitRequested) Engine.Frame();
        }

        /// <summary>The object at a path from a root; active only unless asked otherwise.</summary>
        public static GameObject Lookup(string path, bool activeOnly = true)
        {
            // The first segment names a root object, and the rest goes to Transform.Find. When
            // several roots share that name, each is tried in order and the first match wins.
            string[] parts = path.Split('/');
            foreach (GameObject root in Engine.Roots().Where(r => r.name == parts[0]))
            {
                Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                if (t && (!activeOnly || t.gameObject.activeInHierarchy)) return t.gameObject;
            }
            return null;
        }

        GameObject Target(string path)
        {
            GameObject go = Lookup(path);
            if (!go) Out.WriteLine("no active object at " + path);
            return go;
        }

        /// <summary>
        /// With no main camera, every target maps to screen point (0,0).
        /// </summary>
        static Vector2 ScreenOf(Vector3 world) => Camera.main ? (Vector2)Camera.main.WorldToScreenPoint(world) : Vector2.zero;

        public void Tap(string path)
        {
            GameObject go = Target(path);
            if (!go) return;
            // Down, up and click are each sent to the nearest handler up the parent chain. Each
            // event does its own search, so they can reach different objects.
            var e = new PointerEventData { position = ScreenOf(go.transform.position) };
            ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, e, (h, d) => h.OnPointerDown(d));
            ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(go, e, (h, d) => h.OnPointerUp(d));
            ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(go, e, (h, d) => h.OnPointerClick(d));
            Frames(1);
        }

        public void Drag(string path, float dx, float dy, int steps)
        {
            GameObject go = Target(path);
            if (!go) return;
            Vector2 start = ScreenOf(go.transform.position);
            // The points are spaced evenly along (dx, dy). For example, with steps 4 and dx 100, x
            // moves by 25, 50, 75 and 100. A step count below 1 is treated as 1.
            var points = Enumerable.Range(1, Math.Max(1, steps)).Select(i => start + new Vector2(dx, dy) * (i / (float)Math.Max(1, steps)));
            Gesture(go, start, points);
        }

        /// <summary>A finger rubbing the whole of the object's rect, in rows closer than the brush.</summary>
        public void Rub(string path)
        {
            GameObject go = Target(path);
            if (!go) return;
            // The object needs a RectTransform. With a plain Transform the cast throws
            // InvalidCastException, which Run's filter does not catch.
            var rect = (RectTransform)go.transform;
            Rect r = rect.rect;
            var points = new List<Vector2>();
            int row = 0;
            // Rows start 1 unit inside the rect and are 10 apart; columns are 5 apart. For
            // example, a width of 20 gives x offsets 1, 6, 11 and 16, and then 19 is added for the
            // right edge. Odd rows are reversed so that the path zigzags without lifting.
            for (float y = r.y + 1; y < r.y + r.height; y += 10, row++)
            {
                var xs = new List<float>();
                for (float x = r.x + 1; x < r.x + r.width; x += 5) xs.Add(x);
                xs.Add(r.x + r.width - 1);
                if (row % 2 == 1) xs.Reverse();
                // y is held 1 below the top edge. Local rect coordinates go to world space with
                // TransformPoint, then to screen space.
                points.AddRange(xs.Select(x => ScreenOf(go.transform.TransformPoint(new Vector3(x, Math.Min(y, r.y + r.height - 1), 0)))));
            }
            // If the rect is 1 unit tall or less, no row is made and points[0] throws
            // ArgumentOutOfRangeException. Run reports this as a bad command.
            Gesture(go, points[0], points.Skip(1));
        }

        void Gesture(GameObject go, Vector2 start, IEnumerable<Vector2> points)
        {
            // A single event object is reused so that each delta is measured from the previous
            // point. The sequence is press, begin drag, one drag per point, release, end drag,
            // then one frame.
            var e = new PointerEventData { position = start };
            ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, e, (h, d) => h.OnPointerDown(d));
            e.dragging = true;
            ExecuteEvents.ExecuteHierarchy<IBeginDragHandler>(go, e, (h, d) => h.OnBeginDrag(d));
            foreach (Vector2 p in points)
            {
                e.delta = p - e.position;
                e.position = p;
                ExecuteEvents.ExecuteHierarchy<IDragHandler>(go, e, (h, d) => h.OnDrag(d));
            }
            ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(go, e, (h, d) => h.OnPointerUp(d));
            ExecuteEvents.ExecuteHierarchy<IEndDragHandler>(go, e, (h, d) => h.OnEndDrag(d));
            Frames(1);
        }

        /// <summary>What the Android side sends with UnitySendMessage; a completed purchase only billing sends.</summary>
        public void Native(string objectName, string method, string arg)
        {
            // This message is refused before anything is posted.
            if (method == "DeleteEraseAdBtn")
            {
                Out.WriteLine("refused: DeleteEraseAdBtn means a purchase completed, and only the billing service sends it");
                return;
            }
            // The message is queued with Engine.Post and delivered at the start of the next frame.
            // The Frames(1) call then runs that frame. The object is found by name with
            // GameObject.Find when the message runs.
            Engine.Post(() =>
            {
                GameObject go = GameObject.Find(objectName);
                if (go) go.SendMessage(method, arg);
                else Debug.LogError("no object " + objectName);
            });
            Frames(1);
        }

        public void Tree(string path)
        {
            if (path == null)
            {
                foreach (GameObject root in Engine.Roots()) Print(root.transform, 0);
                return;
            }
            // Paths given to tree also reach inactive objects.
            GameObject go = Lookup(path, false);
            if (go) Print(go.transform, 0);
            else Out.WriteLine("no object at " + path);
        }

        static void Print(Transform t, int depth)
        {
            // Each depth level indents by two spaces. "(inactive)" reflects only the object's own
            // flag, not its parents'.
            string line = new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)");
            if (t.GetComponent<Text>() is Text text) line += " \"" + text.text + "\"";
            if (t.GetComponent<Image>() is Image img) line += " [" + (img.sprite ? img.sprite.name : "none") + "]";
            if (t.GetComponent<RawImage>() is RawImage raw && raw.texture is Texture2D tex)
            {
                // A RawImage with a Texture2D shows its size and its centre pixel as RGBA hex.
                Color32 c = tex.GetPixel(tex.width / 2, tex.height / 2);
                line += $" {tex.width}x{tex.height} #{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}";
            }
            Out.WriteLine(line);
            foreach (Transform c in t) Print(c, depth + 1);
        }
    }
}
