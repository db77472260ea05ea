/*
 * Builds a flat strip mesh of stripesCount quads and puts it on the owner's MeshFilter. The bottom
 * edge is widths.x wide and the top edge widths.y wide, the strip is height tall, centred on the
 * origin and set at z 0.01. U runs 0 to 1 across the strip and V runs 0 to 1 from bottom to top.
 * Each entry rebuilds the mesh and then finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory("SCREEN")]
	public class SCREEN_KrishaControl : FsmStateAction
	{

		public FsmOwnerDefault own;
		public FsmVector2 widths;
		public FsmFloat height;
		public FsmInt stripesCount;

		private Vector3 size;
		private Vector3 center;
		private Mesh _mesh;

		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(own);

			var m_Divisions = stripesCount.Value;
			var m_Width = widths.Value / 2;
			var m_Height = height.Value / 2;

			Mesh m_Mesh = new Mesh();
			m_Mesh.name = "Scripted_New_Mesh";
			// There are two vertices (bottom, top) on each of the stripesCount+1 column edges, so
			// 3 stripes give 8 vertices and 18 indices; with 0 stripes the loops don't run and the
			// mesh has two vertices and no triangles.
			Vector3[] m_VerticesCache = new Vector3[(m_Divisions * 2) + 2];
			Vector2[] UVs = new Vector2[(m_Divisions * 2) + 2];

			m_VerticesCache[0] = new Vector3(-m_Width.x, -m_Height, 0.01f);
			m_VerticesCache[1] = new Vector3(-m_Width.y, m_Height, 0.01f);
			UVs[0] = new Vector2(0, 0);
			UVs[1] = new Vector2(0, 1);

			for (int d = 1; d <= m_Divisions; d++)
			{
				// Column d sits d/stripesCount of the way across: with bottom width 4 and 2
				// stripes, the bottom x values are -2, 0 and 2.
				m_VerticesCache[d * 2] = new Vector3(-m_Width.x + ((m_Width.x * d * 2) / m_Divisions), -m_Height, 0.01f);
				m_VerticesCache[(d * 2) + 1] = new Vector3(-m_Width.y + ((m_Width.y * d * 2) / m_Divisions), m_Height, 0.01f);

				UVs[d * 2] = new Vector2((1f * d) / m_Divisions, 0);
				UVs[(d * 2) + 1] = new Vector2((1f * d) / m_Divisions, 1);
			}
			int[] meshIndicesCache = new int[6 * m_Divisions];
			for (int d = 0; d < m_Divisions; d++)
			{
				// Quad d is drawn as bottom-left, top-left, top-right, then bottom-left,
				// top-right, bottom-right, so both triangles share one winding.
				meshIndicesCache[d * 6] = d * 2;
				meshIndicesCache[(d * 6) + 1] = (d * 2) + 1;
				meshIndicesCache[(d * 6) + 2] = (d * 2) + 3;

				meshIndicesCache[(d * 6) + 3] = (d * 2);
				meshIndicesCache[(d * 6) + 4] = (d * 2) + 3;
				meshIndicesCache[(d * 6) + 5] = (d * 2) + 2;
			}
			m_Mesh.vertices = m_VerticesCache;
			m_Mesh.uv = UVs;
			m_Mesh.triangles = meshIndicesCache;
			m_Mesh.RecalculateNormals();


			var m_Filter = go.GetComponent<MeshFilter>();

			m_Filter.mesh = m_Mesh;
			// The mesh built on an earlier entry is replaced, so it is released.
			if (_mesh != null)
				Object.Destroy(_mesh);
			_mesh = m_Mesh;

			Finish();
		}
	}
}
