using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// Drives the scale, rotation or brightness of every card from its horizontal position.
/// </summary>
public class CycleScrollLerp
{
	[Serializable]
	public class LerpComponent 
	{
		public Type type;
		/// <summary>
		/// min is the value at cycleThreshold × scaleDelta from the centre; max is the value at the
		/// centre.
		/// </summary>
		public float min;
		public float max;
		/// <summary>
		/// Negates min for left-side points, so a rotation can tilt opposite ways on each side.
		/// </summary>
		public bool reverseLeftMin;
		public Action<CycleScroll.Point, float> SetValue;
		public float scaleDelta = 1f;
	}

	private enum Axis { X, Y, Z }
	public enum Type { Size = 1, ImageColor = 2, RotationX = 3, RotationY = 4, RotationZ = 5 }

	private CycleScroll owner;

	public CycleScrollLerp(CycleScroll owner)
	{
		this.owner = owner;
		Components = new List<LerpComponent>();
	}

	/// <summary>
	/// Contains additional Lerp components that can be used to process the Cycle with more settings.
	/// </summary>
	private List<LerpComponent> Components { get; set; }

	/// <summary>
	/// Registers the lerp components and assigns their value setters.
	/// </summary>
	/// <param name="components">Components.</param>
	public void Setup(LerpComponent[] components)
	{
		foreach (LerpComponent lc in components)
		{
			// Type has no 0 member, so a component left at the default type gets a null setter,
			// and SetValues throws on it.
			lc.SetValue = GetValueSetter(lc.type);
			Components.Add(lc);
		}
	} 

	public Action<CycleScroll.Point, float> GetValueSetter(Type type)
	{
		switch (type)
		{
		case Type.Size:
			return LerpSize;
		case Type.RotationX:
			return LerpRotationX;
		case Type.RotationY:
			return LerpRotationY;
		case Type.RotationZ:
			return LerpRotationZ;
		case Type.ImageColor:
			return LerpImageColor;
		default:
			return null;
		}
	}

	/// <summary>
	/// Performs the Cycle lerping process.
	/// </summary>
	public void UpdateComponents()
	{
		// Goes through all the lerping property settings to apply the changes being put into effect.
		Components.ForEach(c => {
			SetValues(c);
		});
	}

	private void SetValues(LerpComponent component)
	{
		// Goes through each Point comprising the CycleScroll
		foreach (CycleScroll.Point point in owner.points)
		{
			// The component has a minimum and maximum value.
			// We have to accomodate complex settings since different Points orientate to the left and right.
			float[] values = new float[] { 
				point.Orientation == Orientation.Left ? 
					(component.reverseLeftMin ? -component.min : component.min) : component.max,

				point.Orientation == Orientation.Left ? 
					component.max : component.min
			};

			// We have to get the scale of the cycle. We debate if it starts from the Left or the Right.
			float[] scale = new float[] { 
				point.Orientation == Orientation.Left ? 
					-owner.cycleThreshold * component.scaleDelta : 0,

				point.Orientation == Orientation.Left ? 
					0 : owner.cycleThreshold * component.scaleDelta
			};

			// Apply the difference of the scale value and value range into the lerp value.
			float value = CyclicHelpers.RemapLerp(point.transform.position.x, scale[0], scale[1], values[0], values[1]);
			// Uses world x and is not clamped, so past the range the value extrapolates. With min
			// 0.8, max 1, threshold 1000 and scaleDelta 1, a right-side point at x 500 gets about
			// 0.9, one at 1500 about 0.7.
			component.SetValue.Invoke(point, value);
		}
	}

	/// <summary>
	/// Performs lerping on the size property of the point.
	/// </summary>
	/// <param name="point">Point.</param>
	/// <param name="newValue">New value.</param>
	public void LerpSize(CycleScroll.Point point, float newValue)
	{
		point.transform.localScale = Vector3.one * newValue;
	}

	/// <summary>
	/// Performs lerping on the rotation x property of the point.
	/// </summary>
	/// <param name="point">Point.</param>
	/// <param name="newValue">New value.</param>
	public void LerpRotationX(CycleScroll.Point point, float newValue)
	{
		// Only the one axis changes; the other world angles are read back and kept.
		Vector3 eulerAngles = point.transform.eulerAngles;
		eulerAngles.x = newValue;
		point.transform.eulerAngles = eulerAngles;
	}

	/// <summary>
	/// Performs lerping on the rotation y property of the point.
	/// </summary>
	/// <param name="point">Point.</param>
	/// <param name="newValue">New value.</param>
	public void LerpRotationY(CycleScroll.Point point, float newValue)
	{
		Vector3 eulerAngles = point.transform.eulerAngles;
		eulerAngles.y = newValue;
		point.transform.eulerAngles = eulerAngles;
	}

	/// <summary>
	/// Performs lerping on the rotation z property of the point.
	/// </summary>
	/// <param name="point">Point.</param>
	/// <param name="newValue">New value.</param>
	public void LerpRotationZ(CycleScroll.Point point, float newValue)
	{
		Vector3 eulerAngles = point.transform.eulerAngles;
		eulerAngles.z = newValue;
		point.transform.eulerAngles = eulerAngles;
	}

	/// <summary>
	/// newValue is used as the HSV value, 0 to 1. Hue and saturation are kept, but HSVToRGB returns
	/// alpha 1, so any transparency is lost. Images named Glow are skipped; texts are not.
	/// </summary>
	public void LerpImageColor(CycleScroll.Point point, float newValue)
	{	
		// GetComponentsInChildren skips inactive children, which keep their colour.
		Image[] images = point.transform.GetComponentsInChildren<Image>();
		TextMeshProUGUI[] texts = point.transform.GetComponentsInChildren<TextMeshProUGUI>();

		foreach(Image image in images)
		{
			// Hijack
			if (image.gameObject.name != "Glow")
			{
				float h, s, v;
				Color.RGBToHSV(image.color, out h, out s, out v);
				image.color = Color.HSVToRGB(h, s, newValue);
			}
		}

		// Hijack
		foreach(TextMeshProUGUI text in texts)
		{
			float th, ts, tv;
			Color.RGBToHSV(text.color, out th, out ts, out tv);
			text.color = Color.HSVToRGB(th, ts, newValue);
		}
	}
}
