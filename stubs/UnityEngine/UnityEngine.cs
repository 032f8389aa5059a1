// Stand-in for the Unity engine, which does not run here: only the members that ObleRex,
// SoltemexDebug, example/ and the tests call. No renderer runs, so the screen is text:
// GUI.drawn gets each window title, button and label in drawing order, and the first
// button drawn with the text GUI.click returns true, once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
    public class MonoBehaviour {
        /// <summary>
        /// Calls this object's method of that name, as Unity sends Awake, Start and OnGUI
        /// </summary>
        public void SendMessage(string methodName) {
            // Only this object receives the call, unlike Unity, which sends it to every
            // MonoBehaviour on the GameObject.
            for (Type type = this.GetType(); type != null; type = type.BaseType) {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null) {
                    method.Invoke(this, null);
                    return;
                }
            }
            Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    /// <summary>
    /// Writes plain lines to standard output, with a "Warning: " or "Error: " prefix. Unity instead
    /// sends messages to its log and Console window with a level and a stack trace.
    /// </summary>
    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message) {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message) {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Application {
        public static string dataPath {
            // Built from the working directory in this stub. Unity gives the project's Assets
            // folder in the editor.
            get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets"); }
        }

        public static string persistentDataPath {
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Soltemex")).FullName; }
        }
    }

    public static class Screen {
        public static int width = 1280;
        public static int height = 720;
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f); } }
        public static Color yellow { get { return new Color(1f, 0.92f, 0.016f); } }
        public static Color red { get { return new Color(1f, 0f, 0f); } }
    }

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
    }

    public struct Rect {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class RectOffset {
        public RectOffset(int left, int right, int top, int bottom) {
        }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState {
        public Color textColor = Color.white;
    }

    public class GUIStyle {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset margin;
        public TextAnchor alignment;
        public bool wordWrap;
    }

    public class GUISkin {
        public GUIStyle box = new GUIStyle();
    }

    public class GUILayoutOption {
    }

    public static class GUI {
        public delegate void WindowFunction(int id);

        /// <summary>
        /// What was drawn, in order: window titles, button and label texts
        /// </summary>
        public static List<string> drawn = new List<string>();

        /// <summary>
        /// The text of the button to click: the first one drawn with it returns true
        /// </summary>
        public static string click;

        public static Color color = Color.white;
        public static GUISkin skin = new GUISkin();

        public static bool Button(Rect position, string text) {
            drawn.Add(text);
            if (text == click) {
                click = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the window function at once and returns the rect unchanged. Unity calls the
        /// function in its own layout and repaint passes and can return a moved rect.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) {
            drawn.Add(text);
            func(id);
            return clientRect;
        }

        public static void DragWindow() {
        }

        public static void DragWindow(Rect position) {
        }
    }

    public static class GUILayout {
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) {
            return GUI.Window(id, screenRect, func, text);
        }

        public static bool Button(string text, params GUILayoutOption[] options) {
            return GUI.Button(new Rect(), text);
        }

        public static void Label(string text, GUIStyle style) {
            GUI.drawn.Add(text);
        }

        public static void BeginVertical(params GUILayoutOption[] options) {
        }

        public static void EndVertical() {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options) {
        }

        public static void EndHorizontal() {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) {
            return scrollPosition;
        }

        public static void EndScrollView() {
        }

        public static GUILayoutOption MinHeight(float minHeight) {
            return new GUILayoutOption();
        }

        public static GUILayoutOption Width(float width) {
            return new GUILayoutOption();
        }

        public static GUILayoutOption Height(float height) {
            return new GUILayoutOption();
        }
    }
}
