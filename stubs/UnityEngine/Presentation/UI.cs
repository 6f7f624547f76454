// Stands in for Unity's engine: the UI controls and graphics, keeping their values and answering the host's clicks; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color _color = Color.white;

		public virtual Color color { get { return _color; } set { _color = value; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite _sprite;
		[SerializeField] float _fillAmount = 1f;
		[SerializeField] bool _preserveAspect;

		public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
		public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
		public bool preserveAspect { get { return _preserveAspect; } set { _preserveAspect = value; } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string _text = "";
		[SerializeField] int _fontSize = 14;
		[SerializeField] FontStyle _fontStyle;

		public string text { get { return _text; } set { _text = value; } }
		public int fontSize { get { return _fontSize; } set { _fontSize = value; } }
		public FontStyle fontStyle { get { return _fontStyle; } set { _fontStyle = value; } }
		// No font is laid out: each character is taken as half the font size wide.
		public float preferredWidth { get { return (_text ?? "").Length * _fontSize * 0.5f; } }
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
	}

	public class Shadow : BaseMeshEffect
	{
	}

	public class Outline : Shadow
	{
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color disabledColor { get; set; }

		public static ColorBlock defaultColorBlock
		{
			get { return new ColorBlock { normalColor = Color.white, disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f) }; }
		}
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler
	{
		[SerializeField] bool _interactable = true;
		[SerializeField] ColorBlock _colors = ColorBlock.defaultColorBlock;
		[SerializeField] SpriteState _spriteState;
		[SerializeField] Graphic _targetGraphic;

		public bool interactable { get { return _interactable; } set { _interactable = value; } }
		public ColorBlock colors { get { return _colors; } set { _colors = value; } }
		public SpriteState spriteState { get { return _spriteState; } set { _spriteState = value; } }

		// The graphic the control tints; the Image beside it unless one was set.
		public Image image
		{
			get
			{
				var image = _targetGraphic as Image;
				return image != null ? image : GetComponent<Image>();
			}
			set { _targetGraphic = value; }
		}

		// A canvas group above the control that is not interactable makes it not interactable too.
		public virtual bool IsInteractable()
		{
			if (!_interactable) return false;
			// Every ancestor's group is checked here; Unity stops climbing at a group with
			// ignoreParentGroups set, which this stub's CanvasGroup lacks.
			for (var t = transform; t != null; t = t.parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.interactable) return false;
			}
			return true;
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			// No pressed look follows; Unity also moves the control into its pressed colour or
			// sprite state.
			if (eventData.button == PointerEventData.InputButton.Left && IsInteractable() && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] ButtonClickedEvent _onClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) _onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool _isOn;
		[SerializeField] ToggleGroup _group;

		public ToggleGroup group { get { return _group; } set { _group = value; } }

		// Raises onValueChanged when the value changes, from code too, as in Unity; turned on, it turns its group's others off.
		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (_isOn == value) return;
				_isOn = value;
				// Turning a grouped toggle off from code always works here; in Unity, a toggle in
				// an active group whose allowSwitchOff is unset stays on when no other toggle is
				// on.
				if (value && _group != null) _group.NotifyToggleOn(this);
				onValueChanged.Invoke(value);
			}
		}

		// A click on a toggle that is on, in a group, leaves it on: the group keeps one on.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable() && !(_isOn && _group != null && _group.isActiveAndEnabled)) isOn = !isOn;
		}
	}

	// One toggle on at a time among the active toggles of the group.
	public class ToggleGroup : UIBehaviour
	{
		internal void NotifyToggleOn(Toggle toggle)
		{
			if (!isActiveAndEnabled) return;
			foreach (var other in FindObjectsOfType<Toggle>())
				if (other != toggle && other.group == this) other.isOn = false;
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField] float _minValue;
		[SerializeField] float _maxValue = 1f;
		[SerializeField] float _value;
		[SerializeField] SliderEvent _onValueChanged = new SliderEvent();

		public float minValue { get { return _minValue; } set { _minValue = value; } }
		public float maxValue { get { return _maxValue; } set { _maxValue = value; } }
		public SliderEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

		public float value
		{
			get { return _value; }
			set
			{
				float v = Mathf.Clamp(value, _minValue, _maxValue);
				if (v == _value) return;
				_value = v;
				_onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[SerializeField] string _text = "";
		[SerializeField] OnChangeEvent _onValueChanged = new OnChangeEvent();
		[SerializeField] SubmitEvent _onEndEdit = new SubmitEvent();

		public OnChangeEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }
		public SubmitEvent onEndEdit { get { return _onEndEdit; } set { _onEndEdit = value; } }
		// Being edited: the field is the selected object (a click selects it).
		public bool isFocused { get { return EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject; } }

		public string text
		{
			get { return _text; }
			set
			{
				// No character limit is applied here; Unity cuts text set from code to the field's
				// characterLimit.
				value = value ?? "";
				if (_text == value) return;
				_text = value;
				_onValueChanged.Invoke(value);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string _text;

			public OptionData()
			{
			}

			public OptionData(string text)
			{
				_text = text;
			}

			public string text { get { return _text; } set { _text = value; } }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int>
		{
		}

		[SerializeField] List<OptionData> _options = new List<OptionData>();
		[SerializeField] int _value;
		[SerializeField] DropdownEvent _onValueChanged = new DropdownEvent();

		public List<OptionData> options { get { return _options; } set { _options = value; } }
		public DropdownEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

		public int value
		{
			get { return _value; }
			set
			{
				if (value == _value || _options.Count == 0) return;
				_value = Mathf.Clamp(value, 0, _options.Count - 1);
				_onValueChanged.Invoke(_value);
			}
		}

		public void AddOptions(List<string> options)
		{
			foreach (var o in options) _options.Add(new OptionData(o));
		}
	}

	// Dragging moves the content; released, it glides on its velocity, slowing by decelerationRate a second.
	// onValueChanged is raised in LateUpdate whenever the content has moved.
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField] RectTransform _content;
		[SerializeField] ScrollRectEvent _onValueChanged = new ScrollRectEvent();
		public bool horizontal = true;
		public bool vertical = true;
		public bool inertia = true;
		public float decelerationRate = 0.135f;
		[NonSerialized] Vector2 _velocity;
		[NonSerialized] Vector2 _lastPosition;
		[NonSerialized] bool _dragging;

		public RectTransform content { get { return _content; } set { _content = value; } }
		public ScrollRectEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }
		public Vector2 velocity { get { return _velocity; } set { _velocity = value; } }

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			_dragging = true;
			_velocity = Vector2.zero;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (_content != null) Move(eventData.delta);
		}

		public virtual void OnEndDrag(PointerEventData eventData) { _dragging = false; }

		void Move(Vector2 delta)
		{
			// The screen delta is added as is, with no bounds; Unity converts the pointer into the
			// view's local space and by default springs the content back inside the viewport.
			_content.anchoredPosition = _content.anchoredPosition + new Vector2(horizontal ? delta.x : 0f, vertical ? delta.y : 0f);
		}

		protected virtual void LateUpdate()
		{
			if (_content == null) return;
			float dt = Time.unscaledDeltaTime;
			Vector2 position = _content.anchoredPosition;
			if (_dragging && inertia && dt > 0f)
			{
				_velocity = Vector2.Lerp(_velocity, (position - _lastPosition) * (1f / dt), dt * 10f);
			}
			else if (!_dragging && _velocity != Vector2.zero)
			{
				// With inertia off, Unity zeroes the velocity; here a velocity that is set keeps
				// moving the content by the same amount each second.
				if (inertia)
				{
					_velocity = _velocity * (float)Math.Pow(decelerationRate, dt);
					// Unity zeroes each axis on its own once that axis falls below 1. Here the
					// whole vector must fall below 1, so a velocity of (0.5, 5) keeps its 0.5.
					if (_velocity.magnitude < 1f) _velocity = Vector2.zero;
				}
				Move(_velocity * dt);
				position = _content.anchoredPosition;
			}
			if (position != _lastPosition)
			{
				_lastPosition = position;
				_onValueChanged.Invoke(normalizedPosition);
			}
		}

		// Where the content is, 0 to 1 along what can scroll, taking the content as anchored at the top left.
		Vector2 normalizedPosition
		{
			get
			{
				var view = transform as RectTransform;
				float roomX = _content.rect.width - (view != null ? view.rect.width : 0f);
				float roomY = _content.rect.height - (view != null ? view.rect.height : 0f);
				Vector2 p = _content.anchoredPosition;
				return new Vector2(roomX > 0f ? -p.x / roomX : 0f, roomY > 0f ? 1f - p.y / roomY : 1f);
			}
		}
	}
}
