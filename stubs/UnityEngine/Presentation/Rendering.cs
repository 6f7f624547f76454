// Stands in for Unity's engine: renderers, materials, meshes and sorting layers, keeping the values set; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool _enabled = true;
		[SerializeField] Material _material;
		[SerializeField] int _sortingOrder;
		[SerializeField] string _sortingLayerName = "Default";
		[NonSerialized] bool _ownMaterial;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public int sortingOrder { get { return _sortingOrder; } set { _sortingOrder = value; } }
		public string sortingLayerName { get { return _sortingLayerName; } set { _sortingLayerName = value; } }
		public int sortingLayerID { get { return SortingLayer.NameToID(_sortingLayerName); } set { _sortingLayerName = SortingLayer.IDToName(value) ?? "Default"; } }

		// As in Unity, the first read gives this renderer its own copy of the material it was given.
		public Material material
		{
			get
			{
				if (!_ownMaterial)
				{
					_material = _material == null ? new Material((Shader)null) : new Material(_material);
					_ownMaterial = true;
				}
				return _material;
			}
			set { _material = value; _ownMaterial = true; }
		}

		// The world box around what the renderer shows.
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds();
				var corners = new Vector3[8];
				for (int i = 0; i < 8; i++)
				{
					Vector3 e = local.extents;
					corners[i] = transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
				}
				return Enclose(corners);
			}
		}

		internal static Bounds Enclose(Vector3[] points)
		{
			if (points.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
			Vector3 lo = points[0], hi = points[0];
			foreach (var p in points)
			{
				lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
				hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
			}
			return new Bounds((lo + hi) / 2f, hi - lo);
		}

		/// <summary>
		/// Renderers that don't override this (line, trail, skinned mesh and particle system
		/// renderers) report a box of zero size at their position in this stub. Unity sizes their
		/// bounds from what they draw.
		/// </summary>
		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite _sprite;
		[SerializeField] Color _color = Color.white;
		[SerializeField] Vector2 _size;

		public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
		public Color color { get { return _color; } set { _color = value; } }
		public Vector2 size { get { return _size; } set { _size = value; } }

		internal override Bounds LocalBounds() { return _sprite == null ? base.LocalBounds() : _sprite.bounds; }
	}

	public sealed class LineRenderer : Renderer
	{
		[SerializeField] Vector3[] _positions = new Vector3[0];
		[SerializeField] float _startWidth = 1f;
		[SerializeField] float _endWidth = 1f;

		public float startWidth { get { return _startWidth; } set { _startWidth = value; } }
		public float endWidth { get { return _endWidth; } set { _endWidth = value; } }
		public int positionCount { get { return _positions.Length; } set { Array.Resize(ref _positions, Math.Max(0, value)); } }

		public Vector3 GetPosition(int index) { return index >= 0 && index < _positions.Length ? _positions[index] : Vector3.zero; }
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < _positions.Length) _positions[index] = position; }
		public void SetPositions(Vector3[] positions) { Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length)); }
	}

	public sealed class TrailRenderer : Renderer
	{
		/// <summary>
		/// Empty in this stub, which keeps no trail points. Unity's Clear removes the points the
		/// trail has laid down.
		/// </summary>
		public void Clear() { }
	}

	public class MeshRenderer : Renderer
	{
		internal override Bounds LocalBounds()
		{
			var filter = GetComponent<MeshFilter>();
			return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : base.LocalBounds();
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh _mesh;
		[NonSerialized] bool _ownMesh;

		internal Mesh sharedMesh { get { return _mesh; } }

		// As in Unity, the first read gives this filter its own copy of the mesh.
		public Mesh mesh
		{
			get
			{
				if (!_ownMesh)
				{
					_mesh = _mesh == null ? new Mesh() : new Mesh(_mesh);
					_ownMesh = true;
				}
				return _mesh;
			}
			set { _mesh = value; _ownMesh = true; }
		}
	}

	public sealed class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];

		public Mesh()
		{
		}

		internal Mesh(Mesh source)
		{
			name = source.name;
			_vertices = (Vector3[])source._vertices.Clone();
			bounds = source.bounds;
		}

		public Bounds bounds { get; set; }
		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }

		public void RecalculateBounds() { bounds = Renderer.Enclose(_vertices); }

		/// <summary>
		/// Empty in this stub, where a mesh has no triangles or normals. Unity computes the normals
		/// from the mesh's triangles and vertices.
		/// </summary>
		public void RecalculateNormals() { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// In this stub, any name gives a new Shader named after it. Unity returns null for a
		/// shader it can't find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> _colors = new Dictionary<string, Color> { { "_Color", Color.white } };
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTextureScale = source.mainTextureScale;
			_colors = new Dictionary<string, Color>(source._colors);
			_floats = new Dictionary<string, float>(source._floats);
			_textures = new Dictionary<string, Texture>(source._textures);
		}

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;

		public Color GetColor(string name) { Color value; _colors.TryGetValue(name, out value); return value; }
		public void SetColor(string name, Color value) { _colors[name] = value; }
		public float GetFloat(string name) { float value; _floats.TryGetValue(name, out value); return value; }
		public void SetFloat(string name, float value) { _floats[name] = value; }
		public Texture GetTexture(string name) { Texture value; _textures.TryGetValue(name, out value); return value; }
		public void SetTexture(string name, Texture value) { _textures[name] = value; }

		// Blends the colours and floats that both materials have.
		public void Lerp(Material start, Material end, float t)
		{
			foreach (var c in start._colors)
				if (end._colors.ContainsKey(c.Key)) _colors[c.Key] = Color.Lerp(c.Value, end._colors[c.Key], t);
			foreach (var f in start._floats)
				if (end._floats.ContainsKey(f.Key)) _floats[f.Key] = Mathf.Lerp(f.Value, end._floats[f.Key], t);
		}
	}

	// The project's sorting layers: the host names them in order (Presentation.SetSortingLayers); a name first used
	// without that is added at the end. "Default" is always there with id 0, and a layer's id is its place in the order.
	public struct SortingLayer
	{
		static readonly List<string> _names = new List<string> { "Default" };

		static SortingLayer()
		{
			StandIn.Engine.Resetting += () => Define();
		}

		public int id { get; private set; }
		public string name { get { return _names[id]; } }

		public static SortingLayer[] layers
		{
			get
			{
				var all = new SortingLayer[_names.Count];
				for (int i = 0; i < all.Length; i++) all[i] = new SortingLayer { id = i };
				return all;
			}
		}

		public static bool IsValid(int id) { return id >= 0 && id < _names.Count; }
		public static string IDToName(int id) { return IsValid(id) ? _names[id] : null; }

		public static int NameToID(string name)
		{
			if (name == null) return 0;
			int id = _names.IndexOf(name);
			if (id >= 0) return id;
			_names.Add(name);
			return _names.Count - 1;
		}

		internal static void Define(params string[] names)
		{
			_names.Clear();
			_names.Add("Default");
			foreach (var n in names) if (!_names.Contains(n)) _names.Add(n);
		}
	}
}
