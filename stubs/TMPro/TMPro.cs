// Stands in for TextMesh Pro: its UI and world text components and colour gradient asset, keeping the values set; nothing is drawn.
using UnityEngine;

namespace TMPro
{
	public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
	{
		[SerializeField] string _text = "";
		[SerializeField] float _fontSize = 36f;
		[SerializeField] TMP_ColorGradient _colorGradientPreset;
		[SerializeField] int _maxVisibleCharacters = 99999;

		public string text { get { return _text; } set { _text = value; } }
		public float fontSize { get { return _fontSize; } set { _fontSize = value; } }
		public TMP_ColorGradient colorGradientPreset { get { return _colorGradientPreset; } set { _colorGradientPreset = value; } }
		public int maxVisibleCharacters { get { return _maxVisibleCharacters; } set { _maxVisibleCharacters = value; } }
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TextMeshPro : TMP_Text
	{
	}

	public class TMP_ColorGradient : ScriptableObject
	{
	}
}
