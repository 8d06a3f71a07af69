// Stands in for the Unity engine's UI: images, sliders and texts that hold their values.
using System;

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;

		internal override string Describe()
		{
			return enabled ? "image " + sprite?.name : null;
		}
	}

	public class Slider : Behaviour
	{
		public float value, maxValue;

		internal override string Describe()
		{
			return FormattableString.Invariant($"slider {value}/{maxValue}");
		}
	}

	public class Text : Behaviour
	{
		public string text;

		internal override string Describe()
		{
			return "text " + text;
		}
	}
}
