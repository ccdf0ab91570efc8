/*
 * Chooses a placement for an AI player in the same way as the line-filling player, but spreads the
 * search over many Step calls, one block of the board per call, and always takes the top-scoring
 * move. Step returns false while commands are queued, and with enough meter power it attacks a
 * random cell. The SubStep machine snapshots line statistics and a board copy, runs MainRoutine
 * until its x and y counters cover the board, then queues select, rotate and place commands.
 * Placement restarts the cycle and, on failure, sets reroll so LastItem is retried.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using T = System.Int32;
using UnityEngine;

public class SAIP_FillLinesFirst_Slow : ShapeAIPlayer
{
	public bool doesAttack = false;
    List<SAI_Move> moves = new List<SAI_Move>();

	SAI_Line[] rowDatas;
	SAI_Line[] colDatas;
	enum SubStep {OpenLoop, DataMangling, MainRoutine, Resolution, CloseLoop};
	SubStep step;
	/// <summary>
	/// Counters driving MainRoutine: x runs from 1 to width within one y, then y advances until it
	/// reaches height.
	/// </summary>
	int sectRoutineX;
	int sectRoutineY;
	/// <summary>
	/// Only ever set false, so the search scores against column statistics.
	/// </summary>
	bool sectRows;
	
	bool reroll;
	bool locked;
	RegionData routineCopy;
	
	SAI_Move prevBest;
	void NORLELIO_PLEASE_FIX()
	{
		UNUSED.VAR(prevBest);
	}
	
	/// <summary>
	/// Counts holes and damaged cells the same way as the line-filling player, walking the line
	/// with foreach.
	/// </summary>
	int[] holesDamage(SAI_Line line)
	{
		int holes = 0;
		int dmgd  = 0;
		bool checkHole = false;

		int value = 0;
		foreach(int itr in line)
		{
			value = itr;
			if(value == 1)
			{
				if(checkHole)
				{
					holes++;
				}
			}

			if(value == 0)
			{
				checkHole = true;
			}
			else
			{
				checkHole = false;
			}

			if(value == -1)
			{
				dmgd++;
			}
		}
		
		return new int[2]{holes, dmgd};
	}
		
	public override bool Step(bool skipSelection = false)
	{
		// The enumeration of Tasks per frame.
		if(CommandQueue.Count != 0)
			return false;
		
		BoardRep board = MyBoard;
		
		int x, y;
		// Power of 4 or more queues one attack at a random cell and skips the search for this
		// call.
		if (doesAttack && PlayerManager.Instance.GetPlayerData(InputInterface.PlayerIndex).Meter.Power >= 4)
		{
			x = rng.Range(0, board.width);
			y = rng.Range(0, board.height);
			CommandQueue.Add(SAIMsg.Create(SAIOPT.Attack(x,y)));
			return true;
		}
		
		// Data Mangling Machine
		if(rowDatas == null)
		{
			rowDatas = new SAI_Line[board.height];
			colDatas = new SAI_Line[board.width];
		}
		
		if(step == SubStep.CloseLoop)
		{
			step = SubStep.OpenLoop;
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
		
		// step is not moved past MainRoutine here; that case advances it itself once the counters
		// finish.
		var currentStep = step;
		if(step != SubStep.MainRoutine)
			step++;
		switch(currentStep)
		{
			case SubStep.DataMangling:
				if(!reroll)
				{
					locked = false;
				}
				
				rowDatas = board.GetAllRows();
				colDatas = board.GetAllCols();
			
				int i = 0;
				foreach(SAI_Line sl in rowDatas)
				{
					int[] rez = holesDamage(sl);
					rowDatas[i].holes   = rez[0];
					rowDatas[i].damaged = rez[1];
					i++;
				}

				i = 0;		
				foreach(SAI_Line sl in colDatas)
				{
					int[] rez = holesDamage(sl);
					colDatas[i].holes   = rez[0];
					colDatas[i].damaged = rez[1];
					i++;
				}
				
				moves.Clear();
				
				routineCopy = board.Copy();
				// Resets the block counters and the search mode for a new cycle.
				sectRoutineX = 0;
				sectRoutineY = 0;
					
				sectRows = false;
			break;
			
			case SubStep.MainRoutine:
				// While x is below width, the next block is searched. Once x reaches width it
				// resets to 0 and y advances, and reaching height moves on to Resolution without a
				// search on that call.
				if(sectRoutineX < board.width)
				{
					sectRoutineX++;
					sectRoutine(sectRoutineX, sectRoutineY, sectRows);
				}
				else
				{
					sectRoutineX = 0;
					
					sectRoutineY++;
					if(sectRoutineY >= board.height)
					{
						step ++;
						break;
					}
					
					sectRoutine(sectRoutineX, sectRoutineY, sectRows);
				}
			break;
			
			case SubStep.Resolution:
				SAI_Move found = new SAI_Move();	
	
				int maxfoundscore = int.MinValue;
				bool validNext = false;
				foreach(SAI_Move mv in moves)
				{			
					// Strictly greater keeps the first of equal top scores.
					if(mv.score > maxfoundscore)
					{
						found = mv;
						maxfoundscore = mv.score;
						
						validNext = true;
					}
				}
				
				if(validNext)
				{
					prevBest = found;
					moveAsCommand(found);
					LastItem = found.piece.Copy();
				}
				else if(reroll)
				{
					if(!locked)
						Debug.Log("LOCKING");
					
					locked = true;
				}
				return validNext;
				
			default:
				return false;
		}
		
		return true;
	}
	
	
	public override void	Placement(bool success)
	{
		// Placement has succeeded?
		CommandQueue.Clear();
		step = SubStep.OpenLoop;
		
		if(success)
		{
			LastItem = null;
			reroll = false;
		}
		else
		{
			Debug.Log("FAIL!");
			reroll = true;
		}
	}

	private void moveAsCommand(SAI_Move move)
	{
		// Select is skipped when the piece is already held after a failed placement.
		if(!move.hasPiece)
		{
			CommandQueue.Add(SAIMsg.Create(SAIOPT.Select(move.selectionIndex, move.pk)));
			GGUtils.Log("GRABBING: "+move.pk);
		}
		else
		{
			GGUtils.Log("HAS A PIECE.");
		}
		GGUtils.Log("TRYING: " + move.atX + "," + move.atY);
		CommandQueue.Add(SAIMsg.Create(SAIOPT.Rotate(move.rotations, move.rotdir)));
		GGUtils.Log("Num Rots: " +move.rotations);
		CommandQueue.Add(SAIMsg.Create(SAIOPT.Place(move.atX, move.atY)));
		GGUtils.Log("Score: " + move.score);
	}
	
	public override bool Locked()
	{
		return locked;
	}
	
	/// <summary>
	/// Searches one block of cells chosen by forx and fory, adding a scored move for each fitting
	/// placement of each available piece and rotation.
	/// </summary>
	void sectRoutine(int forx, int fory, bool rows)
	{	
		var board = routineCopy;
		
		int x, xhi;
		int y, yhi;
		SAI_Line[] linedats;
		if(rows)
		{
			 linedats = rowDatas;
		}
		else
		{
			 linedats = colDatas;
		}
			
		//Main routine.
		x = board.width*(forx / 4);
		// Integer division runs before the multiply, so the bounds come in whole multiples of the
		// board size: forx 3 gives x 0 and xhi width, while forx 0 to 2 gives an empty range.
		xhi = board.width*((forx+1) / 4);
		y = board.height*(fory / 4);
		yhi = board.height*((fory+1)/4);
	
		SAI_Line[] newlines = new SAI_Line[linedats.Length];
		for(int i = 0; i < linedats.Length; i++)
			newlines[i] = new SAI_Line();

		 for(T lY = y; lY < yhi; ++lY)
		{		
			for(T lX = x; lX < xhi; ++lX)
			{				
				// With reroll set, chosen jumps past the end, so only LastItem is tried.
				for(int chosen = 0; chosen < SelectionGridLogic.Instance.GetItems().Length; chosen++)
				{
					bool notHasPiece = reroll;
					
					SelectionItem item = null;
					if(notHasPiece)
						chosen = SelectionGridLogic.Instance.GetItems().Length + 1;
					else
					{
						item = SelectionGridLogic.Instance.GetItem(chosen);
						if(item == null)
							continue;
					}
					
					RegionData conditionalRd = null;
					if(!notHasPiece && item != null)
					{
						conditionalRd = item.CopyObject();
					}
					else if(LastItem != null)
					{
						conditionalRd = LastItem.Copy();
					}
					
					if(conditionalRd == null && reroll)
					{
						Debug.Log("AI IRREPARABLY BROKE");
					}
					
					if(conditionalRd == null)
						continue;
					
					// Each pass turns the same copy one more quarter clockwise.
					for(int rot = 0; rot < 4; rot++)
					{
						SAI_Move move = new SAI_Move();
						move.hasPiece = notHasPiece;
						
						if(rot != 0) conditionalRd.Rotate(1, RotDir.Clockwise);

						bool success = board.CheckPlace<RegionData>(conditionalRd, lX, lY, false);
	                    if (!success)
	                    {
	                        continue;
	                    }

	                    RegionData test = board.Copy();

	                    test.Place<RegionData>(conditionalRd, lX, lY, false);
	                    // Fixed weights: 6 per cleared line, 2 per hole removed and 25 per damaged
	                    // cell repaired in each line.
	                    move.score = test.ClearedLines() * 6;
	                    newlines = rows ? test.GetAllRows() : test.GetAllCols();

	                    for (int l = 0; l < linedats.Length; ++l)
	                    {
							int[] rez = holesDamage(newlines[l]);
							newlines[l].holes   = rez[0];
							newlines[l].damaged = rez[1];
	                        move.score += 2    * (linedats[l].holes   - newlines[l].holes);
	                        move.score += 25   * (linedats[l].damaged - newlines[l].damaged);
	                    }

	                    move.atX = lX;
	                    move.atY = lY;
	                    // Three clockwise quarter turns are sent as one counterclockwise turn.
	                    if (rot == 3)
	                    {
	                        move.rotations = 1;
	                        move.rotdir    = RotDir.Counterwise;
	                    }
	                    else
	                    {
	                        move.rotations = rot;
	                        move.rotdir    = RotDir.Clockwise;
	                    }
						
						if(item != null)
						{
							move.selectionIndex = (item.Index.X) + (item.Index.Y)*2;
							move.pk = item.GetShape();
						}
	                    move.adjust = false;
	                    move.hasPiece = reroll;
	                    
	                    // Bigger pieces score higher, and each quarter turn sent costs one point,
	                    // so rot 3 costs 1, the same as rot 1.
	                    move.score += conditionalRd.Filled() - move.rotations;
	                    move.piece = conditionalRd.Copy();
						
						moves.Add(move);
					}
				}
			}

		}
	}
}
