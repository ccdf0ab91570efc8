/*
 * Renders one cell of a player's grid from an integer State between -2 and 1, which picks the
 * cell's color, sprite, sorting layer, border and an overlay shown only at -1. Start must run
 * before any state change is drawn, since it loads the palette and sprites, and every setter
 * stores State and then redraws through SetSprite.
 */
using UnityEngine;
using System.Collections;
using Brasaza;

public class GridUnit : MonoBehaviour 
{
	[HideInInspector]
	public int PlayerIndex;

	[HideInInspector] public Int2 Index = new Int2(0, 0);
	[HideInInspector] public int State;
	SpriteRenderer Renderer;
	[HideInInspector] public PlayerGrid Grid;
	PlayerManager.PlayerData.Palette Palette;
    Sprite[] TileSprites;
	Sprite BrokenTile;
	/// <summary>
	/// Max and Min bound State; SetSprite indexes the palette and sprite arrays by state - Min, so
	/// states -2 through 1 map to indices 0 through 3.
	/// </summary>
	int Max = 1;
	int Min = -2;
	int DefaultSpriteLayer, RaisedSpriteLayer;
	SpriteRenderer IsolatedSprite, Border;

	void Start() 
	{
		// The first child must carry the border renderer and the second the overlay renderer shown
		// at state -1.
		Border = transform.GetChild(0).GetComponent<SpriteRenderer>();
		IsolatedSprite = transform.GetChild(1).GetComponent<SpriteRenderer>();
		Grid = transform.parent.GetComponent<PlayerGrid>();
        PlayerIndex = Grid.PlayerIndex;
		Renderer = GetComponent<SpriteRenderer>();
		DefaultSpriteLayer = Renderer.sortingOrder;
		RaisedSpriteLayer = DefaultSpriteLayer + 1;
		Palette = PlayerManager.Instance.GetPlayerData(PlayerIndex).Colors;
        TileSprites = PlayerManager.Instance.GetPlayerData(PlayerIndex).Textures.GridUnitState;
		SetSprite(State);
		IsolatedSprite.sprite = TextureManager.Instance.DamagedTexture;
		// The overlay is tinted with the opponent's palette entry 3, not this player's.
		IsolatedSprite.color = PlayerManager.Instance.GetOpponentData(PlayerIndex).Colors.GridUnitState[3];
	}

	public void SetForwardLayer()
	{
		// Lasts only until the next SetSprite, which puts the layer back to default unless the
		// state is Max.
		Renderer.sortingOrder = RaisedSpriteLayer;
	}

	public void SetTo(int state)
	{
		State = state;
		SetSprite(State);
	}

	public void SetInert()
	{
		State = Min;
		SetSprite(State);
	}

	public void Fill()
	{
		State = Max;
		SetSprite(State);
	}

	public IEnumerator ClearAnimation()
	{
		// Runs for twice dur, 0.52 s in all: the first half blends the current color toward
		// GridUnitCleared, the second from there to the state-0 color, and SetSprite then restores
		// the color of whatever State holds at the end.
		float dur = 0.26f;
		Color start = Renderer.color;
		Color end = Palette.GridUnitState[2];
		Color mid = Palette.GridUnitCleared;
		var time = new Timer(dur * 2, true);
		while(time.Update(Time.deltaTime) > dur)
		{
			// With TimeLeft at 0.52, t becomes 1 - 1 = 0, and at 0.26 it reaches 1.
			float t = (time.TimeLeft() - dur) / dur;
			t = 1.0f - t;
			Renderer.color = start + (mid - start) * t;
			yield return null;
		}
		while(time.Update(Time.deltaTime) > 0.0f)
		{
			float t = (dur - time.TimeLeft()) / dur;
			Renderer.color = mid + (end - mid) * t;
			yield return null;
		}
		SetSprite(State);
	}

	public void Clear()
	{
		SetTo(0);
	}

	public bool MaxState()
	{
		if( State == Max )
			return true;
		return false;
	}

	public bool MinState()
	{
		if( State == Min )
			return true;
		return false;
	}

	public void Raise()
	{
		ChangeState(1);
	}

	public bool Inert()
	{
		if( State == Min )
			return true;
		return false;
	}

	public bool Open()
	{
		// Only states -1 and 0 count as open while State stays within Min and Max.
		if( Inert() )
			return false;
		if( State == Max )
			return false;
		return true;
	}
	
	public void Lower()
	{
		ChangeState(-1);
	}

	void ChangeState(int value)
	{
		State += value;
		SetSprite(State);
	}

	void SetSprite(int state)
	{
		Renderer.color = Palette.GridUnitState[state - Min];
		if( state == -1 )
		{
			IsolatedSprite.enabled = true;
		}
		else
		{
			IsolatedSprite.enabled = false;
		}
		
		Renderer.sprite = TileSprites[state - Min];
		
		if( state == Max )
		{
			Renderer.sortingOrder = RaisedSpriteLayer;
		}
		else
		{
			Renderer.sortingOrder = DefaultSpriteLayer;
		}
		if( state == Min )
		{
			Border.enabled = false;
		}
		else
		{
			Border.enabled = true;
		}		
	}
}
