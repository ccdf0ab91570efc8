/*
 * Draws the grid as immediate-mode GL lines from OnRenderObject, in the editor and also during
 * play when ShowInGame is set. It lazily caches this anchor's handle and one static line material
 * shared by all instances. It then emits cell boundary lines and, optionally, an anchor marker of
 * two rings and two crossing lines.
 */
using System;
using UnityEngine;

namespace WorldGrids
{
	[RequireComponent(typeof(WorldGridAnchor))]
	public class WorldGridVisual : MonoBehaviour
	{
		public bool ShowInGame = false;
		
		/// <summary>
		/// (1, 2, 3) marks an unset color: Awake replaces a color still equal to it, alpha
		/// included, with a random hue at DebugAlpha.
		/// </summary>
		public Color DebugColor = new Color(1f, 2f, 3f);
		private float DebugAlpha = 0.8f;
		public bool ShowAnchorMarker = true;
		private bool ShowGridCoordinates = true;
		public float AnchorMarkerScale = 0.3f;
		public float AnchorMarkerCenterScale = 0.4f;
		
		private static Material lineMaterial;
		private WorldGridHandle grid;

		private void Awake()
		{
			// Initialize the color to Random.ColorHSV to take debug color input rather than the default
			//  struct constructor value of (0,0,0,0)
			if (DebugColor.Equals(new Color(1f, 2f, 3f)))
				DebugColor = UnityEngine.Random.ColorHSV(0f, 1f, 0.4f, 0.6f, 1f, 1f, DebugAlpha, DebugAlpha);
		}
		
		private void StoreGrid()
		{
			// Once cached the handle is kept; while the anchor returns null, the lookup repeats on
			// the next render.
			if (grid != null)
				return; // already been setup
			
			WorldGridAnchor anchor = GetComponent<WorldGridAnchor>();
			if (anchor == null)
				return;
			grid = anchor.Handle;
		}
		
		private static void CreateLineMaterial()
		{
			// Being static, the material is built once for every instance; HideAndDontSave keeps
			// it out of the hierarchy and saved scenes.
			if (lineMaterial != null)
				return;
			
			Shader shader = Shader.Find("Hidden/Internal-Colored");
			lineMaterial = new Material(shader);
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			// Turn on alpha blending
			lineMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
			lineMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
			// Turn backface culling off
			lineMaterial.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
			// Turn off depth writes
			lineMaterial.SetInt("_ZWrite", 0);
			lineMaterial.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Always);
		}
		
		public void OnEnable()
		{
			
		}
		
		public void OnRenderObject()
		{
			if (!enabled)
				return;
			
			// Hide when playing
			if (Application.isPlaying && !ShowInGame)
				return;

			// Refresh grid
			StoreGrid();

			CreateLineMaterial();
			if (grid == null)
				return;

			// SetPass must come before GL.Begin so the lines use this blending and depth setup. In
			// LINES mode each vertex pair forms one segment, so every helper below emits vertices
			// in pairs.
			lineMaterial.SetPass(0);

			GL.PushMatrix();
			GL.Begin(GL.LINES);

			DrawGridLines(DebugColor);

			if (ShowGridCoordinates)
				DrawGridCoordinates(DebugColor);
			if (ShowAnchorMarker)
				DrawAnchorMarker(DebugColor);

			GL.End();
			GL.PopMatrix();
		}

		private static void DrawLine(Vector3 start, Vector3 end)
		{
			GL.Vertex3(start.x, start.y, start.z);
			GL.Vertex3(end.x, end.y, end.z);
		}

		private void DrawGridLines(Color color)
		{
			GL.Color(color);

			// Draw vertical lines
			Vector3 gridOffset = grid.GridCellOffset;
			// Width + 1 vertical and Height + 1 horizontal lines bound the cells. Adding
			// GridCellOffset cancels the one GridToWorld subtracts, so for an uncentred 2-wide
			// grid the lines fall at grid x -0.5, 0.5 and 1.5, around cells 0 and 1.
			for (int i = 0; i <= grid.Width; ++i)
			{
				Vector3 start, end;
				start = new Vector3(i, 0, 0) + gridOffset;
				end = new Vector3(i, grid.Height, 0) + gridOffset;
				start = grid.GridToWorld(start);
				end = grid.GridToWorld(end);

				DrawLine(start, end);
			}
			
			// Draw horizontal lines
			for (int j = 0; j <= grid.Height; ++j)
			{
				Vector3 start, end;
				start = new Vector3(0, j, 0) + gridOffset;
				end = new Vector3(grid.Width, j, 0) + gridOffset;
				start = grid.GridToWorld(start);
				end = grid.GridToWorld(end);
				
				DrawLine(start, end);
			}
		}

		private void DrawGridCoordinates(Color color)
		{
			Vector3 gridOffset = grid.GridCellOffset;
			for (int j = 0; j < grid.Height; ++j)
			{
				for (int i = 0; i < grid.Width; ++i)
				{
					UNUSED(gridOffset);
				}
			}
		}
		
		private void DrawAnchorMarker(Color color)
		{
			int accuracy = 25;

			Vector3 anchorPos = grid.AnchorPos;
			Quaternion anchorRot = grid.AnchorRot;
			// The smaller of the anchor's x and y world scale sets the size: scale (2, 1) with the
			// default 0.3 gives radius 0.3.
			float radius = AnchorMarkerScale * Mathf.Min(grid.AnchorScale.x, grid.AnchorScale.y);
			
			// draw ring (helps work with transparency)
			GL.Color(color);
			DrawCircle(anchorPos, radius, accuracy, anchorRot);
			
			// draw outline (helps separate color)
			GL.Color(new Color(1f, 1f, 1f, color.a));
			DrawCircle(anchorPos, radius * 1.12f, accuracy, anchorRot);
			
			// draw center (rotated diamond)
			Vector3 diamondOffset = Vector3.Normalize(new Vector3(1f, 1f, 0f)) * radius * AnchorMarkerCenterScale;
			DrawLine(anchorPos + (anchorRot * diamondOffset), anchorPos - (anchorRot * diamondOffset));
			// Swapping to (y, -x) turns the offset 90 degrees, so the second line crosses the
			// first at the anchor.
			diamondOffset = new Vector3(diamondOffset.y, -diamondOffset.x, 0f);
			DrawLine(anchorPos + (anchorRot * diamondOffset), anchorPos - (anchorRot * diamondOffset));
		}
		
		private static void DrawCircle(Vector3 center, float radius, float count, Quaternion rotate)
		{
			Vector3 start = new Vector3(), end = new Vector3();
			// count segments need count + 1 points; the point at i == count returns to angle 2π
			// and closes the ring.
			for (int i = 0; i <= count; ++i)
			{
				float angle = (i / count) * Mathf.PI * 2f;
				Vector3 offset = new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0f);
				
				end = (rotate * offset) + center;
				if (i != 0)
				{
					GL.Vertex3(end.x, end.y, end.z);
					GL.Vertex3(start.x, start.y, start.z);
				}
				start = end;
			}
		}

		private static void UNUSED<T>(T thing) { }
	}
}
