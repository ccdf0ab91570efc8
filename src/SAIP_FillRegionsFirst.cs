/*
 * Finds each connected group of empty board cells and places the best-fitting selection piece
 * directly into the board without queueing commands. Step marks empty cells as available, then
 * AddRegion flood-fills from each still-available cell through CheckCell, which clears the flag so
 * each empty cell joins only one region. Each region becomes a RegionData covering its bounding
 * box, and every piece, position and rotation that fits in it is scored.
 */
using System.Collections.Generic;
using UnityEngine;

public class SAIP_FillRegionsFirst : ShapeAIPlayer
{
	/// <summary>
	/// True for empty cells not yet claimed by a region; rebuilt on every Step.
	/// </summary>
	bool[,] available;
	List<RegionData> regions = new List<RegionData>();
	/// <summary>
	/// Returns the bounding box of the region holding x,y, offset to its board position. Every
	/// board cell inside the box is copied, including cells outside the flood-filled group.
	/// </summary>
	public RegionData AddRegion(int x, int y)
	{
		var cells = new List<Vector2>();
		CheckCell(cells, x, y);
		
		int maxY = y, minY = y;
		int maxX = x, minX = x;
		int xx, yy;
		
		Vector2 vec;
		
		for(int i = 0; i < cells.Count; i++)
		{
			vec = cells[i];
			xx = (int)vec.x;
			yy = (int)cells[i].y;
			
			if(yy > maxY) maxY = yy;
			if(yy < minY) minY = yy;
			
			if(xx > maxX) maxX = xx;
			if(xx < minX) minX = xx;
		}
		
		// The bounds are inclusive max values, so width and height are max minus min plus one.
		RegionData reg = new RegionData(maxX - minX + 1, maxY - minY + 1);
		reg.SetOffset(minX, minY);
		
		for(int newX = minX; newX <= maxX; newX++)
		{
			for(int newY = minY; newY <= maxY; newY++)
			{
				reg.Set(newX - minX, newY - minY, MyBoard.Get(newX, newY).Value);
			}
		}
		
		return reg;
	}
	
	/// <summary>
	/// Adds x,y, then recurses into its four neighbours while they are in bounds and still
	/// available.
	/// </summary>
	public void CheckCell(List<Vector2> reg, int x, int y)
	{
		if(x < 0 ||
		   y < 0 ||
		   x >= MyBoard.width ||
		   y >= MyBoard.width)
		{
			return;
		}
		
		if(!available[x,y])
		{
			return;
		}
		
		reg.Add(new Vector2(x,y));
		available[x,y] = false;
		
		CheckCell(reg, x, y+1);
		CheckCell(reg, x, y-1);
		CheckCell(reg, x-1, y);
		CheckCell(reg, x+1, y);
	}
	
	public override bool Step(bool skipSelection = false)
	{
		BoardRep board = MyBoard;
		available = new bool[board.width, board.width];
		for(int i = 0; i < board.width; i++)
		{
			for(int j = 0; j < board.width; j++)
			{
				if(board.Get(i,j).Value == 0)
				{
					available[i,j] = true;
				}
				else
				{
					available[i,j] = false;
				}
			}
		}
		
		regions.Clear();
		for(int i = 0; i < board.width; i++)
		{
			for(int j = 0; j < board.width; j++)
			{
				if(available[i,j])
				{
					regions.Add(AddRegion(i,j));
				}
			}
		}
		
		int bestRegion = -1;
		int bestItem = 0;
		int bestRotation = 0;
		UNUSED.VAR(bestRotation);
		int bestAtX = 0;
		int bestAtY = 0;
		int bestScore = 0;
		RegionData bestPiece = null;
		
		var items = SelectionGridLogic.Instance.GetItems();
		
		int currentRegion = 0;
		foreach(var region in regions)
		{
			int emptyCount = 0;
			for(int x = 0; x < region.width; x++)
			{
				for(int y = 0; y < region.height; y++)
				{
					if(region.Get(x,y).Value == 0)
					{
						emptyCount++;
					}
				}
			}
			
			int currentItem = 0;
			foreach(var item in items)
			{
				if(!item.HasItem())
				{
					continue;
				}
				var rd = item.CopyObject();
				if(rd.height > region.height || rd.width > region.width)
				{
					continue;
				}
				
				int pieceCount = 0;
				for(int x = 0; x < rd.width; x++)
				{
					for(int y = 0; y < rd.height; y++)
					{
						if(rd.Get(x,y).Value == 1)
						{
							pieceCount++;
						}
					}
				}
				
				// Tries every anchor in the region box with all four turns of a fresh copy of the
				// piece.
				for(int atX = 0; atX < region.width; atX++)
				{
					for(int atY = 0; atY < region.height; atY++)
					{
						for(int rot = 0; rot < 4; rot++)
						{
							// rot_rd is a fresh copy of rd, turned rot times.
							RegionData rot_rd = rd.Copy();
							rot_rd.Rotate(rot, RotDir.Clockwise);
							if(region.CheckPlace<RegionData>(rot_rd, atX, atY, false))
							{
								// The score equals pieceCount plus emptyCount and does not depend
								// on position or turn: a 4-cell piece in a region with 10 empty
								// cells scores 8 + 6 = 14. Strictly greater keeps the first fit
								// found.
								int hole = emptyCount - pieceCount;
								int score = pieceCount * 2 + hole;
								if(score > bestScore)
								{
									bestScore = score;
									bestItem = currentItem;
									bestRegion = currentRegion;
									bestRotation = rot;
									bestPiece = rot_rd;
									// Region coordinates are shifted by the region offset back to
									// board coordinates.
									bestAtX = atX + region.GetOffX();
									bestAtY = atY + region.GetOffY();
								}
							}
						}
					}
				}
				
				currentItem++;
			}
			
			currentRegion++;
		}	
		
		if(bestRegion != -1)
		{
			// The piece goes straight onto the live board.
			board.Place<RegionData>(bestPiece, bestAtX, bestAtY, true, false);
		}
		board.Print(true);
		
		return true;
	}
}
