/*
 * Captures one frame from a camera into a readable texture kept in static fields until the next
 * capture, and builds materials that display it.
 */
using UnityEngine;

public static class SnapshotManager
{
	
	public static RenderTexture LastSnapshopRender;
	public static Texture2D LastSnapshopTexture;

	public static void StoreSnapshot( Camera cam )
	{
		RenderTexture previousRT = RenderTexture.active;
		// The previous snapshot's textures are released before new ones replace them.
		Object.Destroy( LastSnapshopRender );
		Object.Destroy( LastSnapshopTexture );
		RenderTexture camrt = new RenderTexture( cam.pixelWidth, cam.pixelHeight, 32 );

		// ReadPixels copies from RenderTexture.active, so the new target is made active first and
		// the caller's active texture is restored at the end.
		RenderTexture.active = camrt;

		LastSnapshopTexture = new Texture2D( camrt.width, camrt.height, TextureFormat.RGB24, false );
		camrt.Create();

		cam.targetTexture = camrt;
		cam.Render();
		LastSnapshopRender = camrt;

		LastSnapshopTexture.ReadPixels( new Rect( 0, 0, LastSnapshopTexture.width, LastSnapshopTexture.height ), 0, 0 );
		LastSnapshopTexture.Apply();
		// Setting the target back to null lets the camera render to the screen again.
		cam.targetTexture = null;

		RenderTexture.active = previousRT;
	}

	public static Material GetLastSnapshotMaterial()
	{
		if ( LastSnapshopTexture == null )
		{
			return null;
		}

		// Each call makes a new Material, while the texture it shows is shared.
		Material mat = new Material( Shader.Find( "Unlit/TransparentWithColor" ) );
		mat.SetTexture( "_MainTex", LastSnapshopTexture );
		return mat;
	}
}
