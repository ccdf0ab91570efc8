/*
 * Recolors the first Renderer on this object or its children when a "ChangeColor" event carrying a
 * Color arrives.
 */
using UnityEngine;

public class DEMO_TileChangeColor : MonoBehaviour
{
	private Renderer visual;
	
	private void Start()
	{
		EventSystem.Connect(gameObject, "ChangeColor", this.OnChangeColor);
		visual = GetComponentInChildren<Renderer>();
	}
	
	private void OnChangeColor(EventData evt)
	{
		EventData<Color> realEvtData = evt as EventData<Color>;
		Color color = realEvtData.Value;
		// Other renderers recolor their shared material, which changes every object using it.
		if (visual.GetType() == typeof(SpriteRenderer))
			(visual as SpriteRenderer).color = color;
		else
			(visual as MeshRenderer).sharedMaterial.color = color;
	}
}
