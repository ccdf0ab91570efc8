/*
 * At Start, gives every WorldGridTileLazy under this object its own Snap, Scale and Angle
 * percentages. Each value is drawn at random around OverridePercent, with the spread set by the
 * matching DeviancePercent factor.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WorldGrids;

public class RandomizeLazyTiles : MonoBehaviour
{
	public WorldGridTileLazy.LazyPercentages OverridePercent = new WorldGridTileLazy.LazyPercentages(3f, 3f, 3f);
	public WorldGridTileLazy.LazyPercentages DeviancePercent = new WorldGridTileLazy.LazyPercentages(1.5f, 1.5f, 1.5f);
	
	// Use this for initialization
	void Start()
	{
		WorldGridTileLazy[] lazyPops = gameObject.GetComponentsInChildren<WorldGridTileLazy>();
		foreach (WorldGridTileLazy lazy in lazyPops)
		{
			lazy.Percentages = DeviateLazyPercentages(OverridePercent, DeviancePercent);
		}
	}
	
	private WorldGridTileLazy.LazyPercentages DeviateLazyPercentages(WorldGridTileLazy.LazyPercentages val, WorldGridTileLazy.LazyPercentages deviance)
	{
		WorldGridTileLazy.LazyPercentages results = new WorldGridTileLazy.LazyPercentages();
		results.Snap = DeviateFloat(val.Snap, deviance.Snap);
		results.Scale = DeviateFloat(val.Scale, deviance.Scale);
		results.Angle = DeviateFloat(val.Angle, deviance.Angle);
		return results;
	}
	
	/// <summary>
	/// Draws uniformly between val divided by deviance and val multiplied by it; with the defaults
	/// 3 and 1.5 that is 2 to 4.5. A negative deviance is first raised to 0.
	/// </summary>
	private float DeviateFloat(float val, float deviance)
	{
		deviance = Mathf.Max(0f, deviance);
		float valMin = val * (1f / deviance);
		float valMax = val * (1f * deviance);
		
		return UnityEngine.Random.Range(valMin, valMax);
	}
}
