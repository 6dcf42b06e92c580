// Stand-in for the Unity player (the host that runs a built game): it runs the frames and takes
// typed commands, one a line: wait S, click PATH, drag PATH DX, show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>
        /// Empties the scene and sets game time back to 0, as loading a scene does.
        /// </summary>
        public static void Reset()
        {
            GameObject.roots.Clear();
            MonoBehaviour.all.Clear();
            MonoBehaviour.coroutines.Clear();
            DG.Tweening.Tween.all.Clear();
            Time.time = 0;
            Time.frameCount = 0;
        }

        /// <summary>
        /// A script's exception is printed and the game goes on, as in Unity.
        /// </summary>
        internal static void Report(Exception e)
        {
            Console.WriteLine("exception: " + e);
        }

        /// <summary>
        /// One frame: Updates, then coroutines, then tweens.
        /// </summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour behaviour in MonoBehaviour.all.ToArray())
            {
                behaviour.Frame();
            }
            MonoBehaviour.all.RemoveAll(b => b.gameObject.destroyed);
            MonoBehaviour.RunCoroutines();
            DG.Tweening.Tween.UpdateAll(Time.deltaTime);
            Input.down = false;
            Input.up = false;
        }

        public static void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Step();
        }

        /// <summary>
        /// The object at a slash path from a root, such as Canvas/Main/start (the first of a name); null
        /// where none is.
        /// </summary>
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            GameObject go = GameObject.roots.Find(r => r.name == names[0]);
            for (int i = 1; i < names.Length && go != null; i++)
            {
                Transform t = go.transform;
                go = null;
                for (int j = t.childCount - 1; j >= 0; j--)
                {
                    if (t.GetChild(j).gameObject.name == names[i]) go = t.GetChild(j).gameObject;
                }
            }
            return go;
        }

        /// <summary>
        /// Presses the Button at path; one that isn't shown is refused.
        /// </summary>
        public static bool Click(string path)
        {
            GameObject go = Find(path);
            Button button;
            if (go == null || !go.TryGetComponent(out button))
            {
                Console.WriteLine("no button at " + path);
                return false;
            }
            if (!go.activeInHierarchy)
            {
                Console.WriteLine(path + " is not active");
                return false;
            }
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Report(e);
            }
            return true;
        }

        /// <summary>
        /// A finger drag of dx pixels on the ScrollRect at path: button down, the view moves, button
        /// up dx further.
        /// </summary>
        public static void Drag(string path, float dx)
        {
            GameObject go = Find(path);
            ScrollRect scroll;
            if (go == null || !go.activeInHierarchy || !go.TryGetComponent(out scroll))
            {
                Console.WriteLine("no scroll view at " + path);
                return;
            }
            Input.mousePosition = new Vector3(375, 600, 0);
            Input.down = true;
            Step();
            for (int i = 1; i <= 4; i++)
            {
                Input.mousePosition.x += dx / 4;
                scroll.horizontalNormalizedPosition -= dx / 4 / 7500f;
                Step();
            }
            Input.up = true;
            Step();
        }

        /// <summary>
        /// A line for each shown object with a Button or a non-empty Text: PATH [button] = text.
        /// </summary>
        public static List<string> Show()
        {
            List<string> lines = new List<string>();
            foreach (GameObject root in GameObject.roots.ToArray())
            {
                Show(root, root.name, lines);
            }
            return lines;
        }

        private static void Show(GameObject go, string path, List<string> lines)
        {
            if (!go.activeSelf) return;
            Button button;
            Text text;
            string line = path;
            if (go.TryGetComponent(out button)) line += " [button]";
            if (go.TryGetComponent(out text) && !string.IsNullOrEmpty(text.text)) line += " = " + text.text;
            if (line != path) lines.Add(line);
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                Show(child, path + "/" + child.name, lines);
            }
        }

        /// <summary>
        /// Runs the typed commands until input ends.
        /// </summary>
        public static void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                if (words[0] == "wait" && words.Length == 2) Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                else if (words[0] == "click" && words.Length == 2) Click(words[1]);
                else if (words[0] == "drag" && words.Length == 3) Drag(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                else if (words[0] == "show") Show().ForEach(Console.WriteLine);
                else Console.WriteLine("commands: wait S, click PATH, drag PATH DX, show");
            }
        }
    }
}
