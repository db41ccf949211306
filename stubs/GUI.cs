// Stand-in for UnityEngine's immediate-mode GUI and GL (Unity can't run here; nothing is drawn):
// each box, label, button or texture that a frame shows and the last one did not, and each GL
// shape, is written to the trace. A button is pressed in the frame Fire1 went down inside it.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static HashSet<string> shown = new HashSet<string>(), shownBefore = new HashSet<string>();

		static void show(string what, string text)
		{
			if (!string.IsNullOrEmpty(text) && shown.Add(what + text) && !shownBefore.Contains(what + text))
				Engine.trace(what + text);
		}

		internal static void endFrame()
		{
			shownBefore = shown;
			shown = new HashSet<string>();
			matrix = Matrix4x4.identity;
		}

		public static void DrawTexture(Rect position, Texture2D image)
		{
			if (image)
				show("texture ", image.name);
		}

		public static void Box(Rect position, string text) { show("box: ", text); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, text); }
		public static void Label(Rect position, string text) { show("label: ", text); }

		/// <summary>
		/// GUI rectangles run down from the top left, so the pointer's y is flipped.
		/// </summary>
		public static bool Button(Rect position, string text)
		{
			show("button: ", text);
			return Input.fire1WentDown && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	/// <summary>
	/// Styles are not drawn, so a style name gives a plain style.
	/// </summary>
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();

		public static implicit operator GUIStyle(string styleName) { return new GUIStyle(); }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			float c = Mathf.Cos(angle * Mathf.Deg2Rad), s = Mathf.Sin(angle * Mathf.Deg2Rad);
			Matrix4x4 turn = Matrix4x4.identity;
			turn.m00 = c;
			turn.m01 = -s;
			turn.m10 = s;
			turn.m11 = c;
			turn.m03 = pivot.x - c * pivot.x + s * pivot.y;
			turn.m13 = pivot.y - s * pivot.x - c * pivot.y;
			GUI.matrix = turn * GUI.matrix;
		}
	}

	/// <summary>
	/// Counts the vertices between Begin and End and writes the shape; an End with nothing begun
	/// draws nothing.
	/// </summary>
	public static class GL
	{
		public const int LINES = 1, QUADS = 7;
		static int mode = -1, vertices;

		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadPixelMatrix() { }
		public static void Color(Color c) { }

		public static void Begin(int shape)
		{
			mode = shape;
			vertices = 0;
		}

		public static void Vertex3(float x, float y, float z) { vertices++; }

		public static void End()
		{
			if (mode < 0)
				return;
			Engine.trace("GL " + (mode == LINES ? "LINES" : "QUADS") + " drawn: " + vertices + " vertices");
			mode = -1;
		}
	}
}
