// Stands in for the uCPf colour picker asset (uCPf.ColorPicker): a UI control that keeps a colour and draws nothing.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace uCPf
{
	public class ColorPicker : MonoBehaviour
	{
		[Serializable]
		public class ColorEvent : UnityEvent<Color> { }

		/// <summary>Raised when the colour changes; the scene wires the handler to it.</summary>
		public ColorEvent onValueChanged = new ColorEvent();

		[SerializeField]
		private Color _color = Color.white;

		public Color color
		{
			get { return _color; }
			set
			{
				if (_color == value) return;
				_color = value;
				onValueChanged.Invoke(value);
			}
		}

		public void Show(Color color)
		{
			this.color = color;
			gameObject.SetActive(true);
		}

		public void UpdateUI()
		{
		}
	}
}
