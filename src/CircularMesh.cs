/*
 * Builds a flat ring mesh out of quads, one per angular step, and fills an arc of it with color
 * while leaving the rest transparent. Awake creates the mesh and the vertex, triangle and color
 * lists, then writes vertices, triangles and colors in that order. The setters change one field
 * and rewrite only their own buffer. A change to Subdivisions, Angle or AngleOffset takes effect
 * only after Draw runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CircularMesh : MonoBehaviour {
	[SerializeField]
	private MeshFilter m_MeshFilter;
	public MeshFilter MeshFilter => m_MeshFilter;

	private Mesh m_Mesh;
	private List<Vector3> vertexes;
	private List<int> triangles;
	private List<Vector2> uvs;
	private List<Color32> colors;

	[SerializeField]
	private float radius = 10;
	[SerializeField]
	private bool gradient = false;
	[SerializeField]
	private float thickness;
	[SerializeField]
	private int subdivisions = 3;
	[SerializeField]
	private bool dash = false;
	private int baseDivision = 4;

	[SerializeField]
	private float angle;
	[SerializeField]
	private float angleOffset;

	[SerializeField]
	public Color color;
	[SerializeField]
	public Color gradientColor;
	public Color empty;

	/// <summary>
	/// Number of quads: baseDivision raised to subdivisions. The default 4^3 gives 64 quads and 256
	/// vertices.
	/// </summary>
	private float steps;

	private void Awake() {
		m_MeshFilter = GetComponent<MeshFilter>();
		m_MeshFilter.mesh = m_Mesh = new Mesh();
		m_Mesh.name = "Procedural Circular Mesh";

		vertexes = new List<Vector3>();
		triangles = new List<int>();
		colors = new List<Color32>();

		empty = new Color();
		empty.a = 0f;

		steps = (int) Mathf.Pow(baseDivision, subdivisions);

		// Thickness is a fraction of the radius. Radius 10 with thickness 0.2 gives an inner
		// radius of 8.
		float innerRadius = radius - (radius * thickness);
		if (gradient) {
			DrawCircle(innerRadius, radius, color, gradientColor);
		} else {
			DrawCircle(innerRadius, radius, color, color);
		}
	}

	/// <summary>
	/// Only the positions are rewritten here. The vertex count does not change, so the existing
	/// triangles and colors still match.
	/// </summary>
	private void SetSize() {
		float innerRadius = radius - (radius * thickness);
		SetVertexes(innerRadius, radius);
	}

	public float Radius {
		get {
			return radius;
		}
		set {
			radius = value;
			SetSize();
		}
	}

	public float Thickness {
		get {
			return thickness;
		}
		set {
			thickness = value;
			SetSize();
		}
	}

	public int Subdivisions {
		get {
			return subdivisions;
		}
		set {
			subdivisions = value;
			// The mesh is not rebuilt here. Call Draw so the vertices, triangles and colors take
			// the new count.
			steps = (int) Mathf.Pow(baseDivision, subdivisions);
		}
	}

	[SerializeField]
	public bool Gradient {
		get {
			return gradient;
		}
		set {
			gradient = value;
			if (gradient) {
				SetColors(color, GradientColor);
			} else {
				SetColors(color, color);
			}
		}
	}

	public float Angle {
		get {
			return angle;
		}
		set {
			angle = value;
		}
	}

	public float AngleOffset {
		get {
			return angleOffset;
		}
		set {
			angleOffset = value;
		}
	}

	public void Draw() {
		float innerRadius = radius - (radius * thickness);
		SetVertexes(innerRadius, radius);
		SetTriangels();
		if (gradient) {
			SetColors(Color, GradientColor);
		} else {
			SetColors(Color, Color);
		}
	}

	public Color Color {
		get {
			return color;
		}
		set {
			color = value;
			if (gradient) {
				SetColors(color, GradientColor);
			} else {
				SetColors(color, color);
			}
		}
	}

	public Color GradientColor {
		get {
			return gradientColor;
		}
		set {
			gradientColor = value;
			if (gradient) {
				SetColors(color, GradientColor);
			} else {
				SetColors(color, color);
			}
		}
	}

	private void DrawCircle(float innerRadius, float outerRadius, Color innerColor, Color outerColor) {

		SetVertexes(innerRadius, outerRadius);
		SetTriangels();
		SetColors(innerColor, outerColor);

		m_Mesh.RecalculateNormals();
		m_Mesh.MarkDynamic();
	}

	private void SetVertexes(float innerRadius, float outerRadius) {
		// The lists are created in Awake, so any call that comes before Awake does nothing.
		if (vertexes != null) {
			vertexes.Clear();

			float deltaAngle = 360f / steps;
			var center = Vector2.zero;
			// Each quad adds four vertices at local indices 0 to 3: outer and inner at the next
			// angle, then outer and inner at the current angle. SetTriangels and SetColors depend
			// on this order.
			for (int i = 0; i < steps; i++) {
				float currAngle = Mathf.Deg2Rad * (deltaAngle * i + angleOffset);
				float prevAngle = Mathf.Deg2Rad * (deltaAngle * (i + 1) + angleOffset);
				Vector2 vertex = new Vector2();

				vertex.x = center.x + outerRadius * Mathf.Cos(prevAngle);
				vertex.y = center.y + outerRadius * Mathf.Sin(prevAngle);
				vertexes.Add(vertex);

				vertex.x = center.x + innerRadius * Mathf.Cos(prevAngle);
				vertex.y = center.y + innerRadius * Mathf.Sin(prevAngle);
				vertexes.Add(vertex);

				vertex.x = center.x + outerRadius * Mathf.Cos(currAngle);
				vertex.y = center.y + outerRadius * Mathf.Sin(currAngle);
				vertexes.Add(vertex);

				vertex.x = center.x + innerRadius * Mathf.Cos(currAngle);
				vertex.y = center.y + innerRadius * Mathf.Sin(currAngle);
				vertexes.Add(vertex);
			}

			m_Mesh.vertices = vertexes.ToArray();
		}
	}

	private void SetTriangels() {
		if (triangles != null) {

			triangles.Clear();

			int count = vertexes.Count - 1;

			int c = 0;

			// The index i points at the inner-next vertex of each quad. The triangles (1,0,3) and
			// (3,0,2) cover the quad.
			for (int i = 1; i < count; i += 4) {
				c += 1;
				// The counter c starts at 1 for the first quad. Quads 1 to 3 are drawn, quads 4 to
				// 7 are skipped, and after that four are drawn and four skipped in turn.
				if (dash && (c % 8 >= 4)) continue;

				triangles.Add(i);
				triangles.Add(i - 1);
				triangles.Add(i + 2);
				triangles.Add(i + 2);
				triangles.Add(i - 1);
				triangles.Add(i + 1);
			}

			m_Mesh.triangles = triangles.ToArray();
		}
	}

	private void SetColors(Color32 innerColor, Color32 outerColor) {
		if (colors != null) {
			colors.Clear();
			// The sweep gives the number of lit quads. With angle 90 and 64 steps, n is 16, so the
			// first quarter is colored, starting from angleOffset.
			int n = Mathf.FloorToInt(angle / 360f * steps);

			for (int i = 0; i < steps; i++) {
				// Outer vertices take outerColor and inner vertices take innerColor, so a gradient
				// runs across the ring's width. Quads past n get the fully transparent empty
				// color.
				if (n > 0 && n > i) {
					colors.Add(outerColor);
					colors.Add(innerColor);
					colors.Add(outerColor);
					colors.Add(innerColor);
				} else {
					colors.Add(empty);
					colors.Add(empty);
					colors.Add(empty);
					colors.Add(empty);
				}
			}

			m_Mesh.colors32 = colors.ToArray();
		}
	}
}
