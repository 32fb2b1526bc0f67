// Stand-in for the PSM SDK (Sce.PlayStation.HighLevel.UI), written from the game's calls (the debug console dialog).
// Plain objects whose properties keep what is set on them (positions, sizes and fonts are not kept); nothing is drawn. Button.Press() raises ButtonAction.
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core.Imaging;

namespace Sce.PlayStation.HighLevel.UI
{
	/// <summary>
	/// Enums, value types and widgets whose only behaviour is holding what is assigned and
	/// appending children to a list, so code that builds the debug console dialog can run and be
	/// inspected without drawing.
	/// </summary>
	public enum LayoutOrientation { Horizontal, Vertical }
	[Flags]
	public enum Anchors { None = 0 }
	public enum ButtonStyle { Default }
	public enum DialogBackgroundStyle { Default }

	public struct UIColor
	{
		public float R, G, B, A;

		public UIColor(float r, float g, float b, float a) { R = r; G = g; B = b; A = a; }
	}

	public class UIFont
	{
		public UIFont(FontAlias alias, int size, FontStyle style) { }
	}

	public struct NinePatchMargin
	{
		public int Left, Top, Right, Bottom;

		public NinePatchMargin(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
	}

	public abstract class Effect
	{
		public float Time { get; set; }
	}

	public class FadeInEffect : Effect { }

	public class FadeOutEffect : Effect { }

	public class TouchEventArgs : EventArgs { }

	public class Widget
	{
		public string Name { get; set; }
		public bool Visible { get; set; } = true;
		public Anchors Anchors { get; set; }
		public List<Widget> Children { get; } = new List<Widget>();

		public void SetPosition(float x, float y) { }
		public void SetSize(float width, float height) { }
		public void AddChildLast(Widget child) { Children.Add(child); }
	}

	public class Button : Widget
	{
		public event EventHandler<TouchEventArgs> ButtonAction;
		public string Text { get; set; }
		public UIFont TextFont { get; set; }
		public UIColor TextColor { get; set; }
		public ButtonStyle Style { get; set; }

		public void Press()
		{
			ButtonAction?.Invoke(this, new TouchEventArgs());
		}
	}

	public class Dialog : Widget
	{
		public Effect ShowEffect { get; set; }
		public Effect HideEffect { get; set; }
		public DialogBackgroundStyle BackgroundStyle { get; set; }
		public NinePatchMargin CustomBackgroundNinePatchMargin { get; set; }
		public UIColor CustomBackgroundColor { get; set; }

		public Dialog() { Visible = false; }

		public void Show() { Visible = true; }
		public void Hide() { Visible = false; }
	}
}

namespace Sce.PlayStation.HighLevel.UI.BorderDrawers
{
	internal static class Placeholder { }
}
