/*
 * Splits the attached mesh into a 3-column by 15-row grid and moves a prefab to the centre of a
 * cell. Start takes the first vertex as the bottom-left bound and the last as the top-right, sizes
 * the tiles, precomputes each cell centre keyed by z * 3 + x, and places m_tilePrefab at column 1,
 * row 2.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Track {
	public class TrackGrid : MonoBehaviour {
		public GameObject m_tilePrefab;
		private Dictionary<float, Vector3> m_cellCoordinates = new Dictionary<float, Vector3>();
		private int m_totalColumns = 3;
		private int m_totalRows = 15;
		private float tileWidth;
		private float tileHeight;
		private float farthestLeftVert;
		private float farthestRightVert;
		private float farthestTopVert;
		private float farthestBottomVert;

		void Start() {
			Mesh currentMesh = GetComponent<MeshFilter>().mesh;
			Vector3[] verts = currentMesh.vertices;
			farthestLeftVert = 0.0f;
			farthestRightVert = 0.0f;
			farthestTopVert = 0.0f;
			farthestBottomVert = 0.0f;

			farthestLeftVert = verts[0].x;
			farthestRightVert = verts[verts.Length-1].x;
			farthestBottomVert = verts[0].z;
			farthestTopVert = verts[verts.Length-1].z;

			// Assumes the left bound is at or below 0 and the right at or above; e.g. x from -1.5
			// to 1.5 gives a width of 3 and tiles 1 wide.
			float trackWidth = Mathf.Abs(farthestLeftVert) + farthestRightVert;
			tileWidth = trackWidth / m_totalColumns;
			float trackHeight = Mathf.Abs(farthestBottomVert) + farthestTopVert;
			tileHeight = trackHeight / m_totalRows;
			float cellId = 0;
			for(float i = 0; i < m_totalColumns; i++){
				for(float j = 0; j < m_totalRows; j++){
					// row-major order, start at the top-left going right.
					cellId = GetCellId(i, j);
					this.m_cellCoordinates[cellId] = GetCellCoordinates(i, j);
				}
			}

			PlaceObjectAtGridPosition(1, 2, m_tilePrefab);
		}

		public void PlaceObjectAtGridPosition(float x, float z, GameObject gameObject) {
			float cellId = GetCellId(x, z);
			// Cells outside the precomputed range are computed and cached on first use.
			if(!m_cellCoordinates.ContainsKey(cellId)){
				m_cellCoordinates[cellId] = GetCellCoordinates(x,z);
			}
			Vector3 coords = m_cellCoordinates[cellId];
			gameObject.transform.localPosition = coords;
		}

		private Vector3 GetCellCoordinates(float x, float z) {
			// Rows count down from the top edge; e.g. top 15, tile height 2, row 2 gives 15 - 4 -
			// 1 = 10.
			float newZ = this.farthestTopVert - tileHeight * z - tileHeight / 2;
			float newX = this.farthestLeftVert + tileWidth * x + tileWidth / 2;
			return new Vector3(newX, 0.0f, newZ);
		}

		private float GetCellId(float x, float z) {
			return z * m_totalColumns + x;
		}

		void Update() {
		
		}
	}

}
