/*
 * Reshapes a mesh horizontally each frame to fit the screen's aspect ratio. Each frame starts from
 * the vertices captured in Awake, so the changes never compound.
 */
using UnityEngine;

public class MeshScaler : MonoBehaviour
{
	private Mesh _mesh;
	private Vector3[] _vertices;

	private void Awake()
	{
		_mesh = GetComponent<MeshFilter>().mesh;
		_vertices = _mesh.vertices;
		Update();
	}

	private void Update()
	{
		float aspect = (float)Screen.width / Screen.height;
		if (aspect < 1.3334f)
		{
			aspect = 1.3334f;
		}
		// The aspect is clamped, so at 4:3 the offset is 1365 − 768·1.3334 ≈ 341, and each x moves
		// that far toward zero. At 16:9 the offset is about −0.3.
		float offset = 1365 - 768 * aspect;
		Vector3[] vertices = _mesh.vertices;

		for (int i = 0; i < vertices.Length; ++i)
		{
			vertices[i] = new Vector3(Mathf.Sign(_vertices[i].x) * (Mathf.Abs(_vertices[i].x) - offset), _vertices[i].y, _vertices[i].z);
		}
		_mesh.vertices = vertices;
	}
}
