/*
 * Animates the top surface of a child mesh with Perlin noise and traces that surface with a line
 * renderer. Setup must run first: it picks the vertex indices and sizes the line. Each Generate
 * call then offsets those vertices and copies them to the line points in the same order.
 */
using UnityEngine;
using System.Collections.Generic;

public class FluidInflowWaves : MonoBehaviour {
	LineRenderer line;
	Mesh mesh;
	Vector3[] vertices;
	MeshFilter wave;

	public int rowCount = 2;

	public float offsetY = 1f;
	[Space(10)]
	public float heightScale = 0.5f;
	public float detailScale = 3f;
	public float damping = 1f;

	internal float Height {
		get {
			return 1f;
		}
	}

	List<int> indices = new List<int>();

	public void Setup() {
		wave = GetComponentInChildren<MeshFilter> ();
		line = GetComponent<LineRenderer>();

		for (int i = 0; i < wave.mesh.vertices.Length; i++) {
			// Selects vertices whose local z exceeds the object's world y plus the bounds' z
			// half-extent.
			if (wave.mesh.vertices [i].z > wave.transform.position.y + wave.mesh.bounds.extents.z) {
				indices.Add (i);
			}
		}
		line.positionCount = indices.Count;
	}

	public void Generate () {
		vertices = wave.mesh.vertices;

		for(int i = 0; i < indices.Count; i++) {
			int index = indices [i];
			// Larger damping slows the noise scrolling over time; larger detailScale stretches the
			// pattern.
			float xOffset = (Time.time / damping) + (vertices[index].x + wave.transform.position.x) / detailScale;
			float yOffset = (Time.time / damping) + (vertices[index].y + wave.transform.position.y) / detailScale;
			vertices[index].z = Mathf.PerlinNoise(xOffset, yOffset) * heightScale;
			vertices [index].z += offsetY;
			line.SetPosition (i, wave.transform.TransformPoint(vertices [index]));
		}

		wave.mesh.vertices = vertices;
		wave.mesh.RecalculateBounds();
		wave.mesh.RecalculateNormals();
	}
}
