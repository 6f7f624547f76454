// Stands in for Unity's engine: fonts, 3D text meshes, canvases and canvas groups, keeping their values; nothing is drawn.
namespace UnityEngine
{
	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	public sealed class Font : Object
	{
	}

	public sealed class TextMesh : Component
	{
		[SerializeField] string _text = "";

		public string text { get { return _text; } set { _text = value; } }
	}

	public sealed class Canvas : Behaviour
	{
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] bool _interactable = true;

		public bool interactable { get { return _interactable; } set { _interactable = value; } }
	}
}
