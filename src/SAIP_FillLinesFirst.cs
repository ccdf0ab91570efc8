/*
 * Chooses a piece, rotation and board cell for an AI player by scoring each placement on how it
 * changes the holes and damaged cells of rows or columns. Step is called repeatedly and returns
 * false while queued commands remain. When the meter allows, it queues an attack instead of
 * searching. Otherwise it walks the SubStep machine: it snapshots line statistics and a board
 * copy, waits a random number of calls, searches four board halves into the shared moves list,
 * then queues select, rotate and place commands for one move. Placement reports the outcome,
 * restarting the machine and setting reroll so a failed piece is retried as the held LastItem.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using T = System.Int32;
using UnityEngine;

public class SAIP_FillLinesFirst : ShapeAIPlayer
{
	/// <summary>
	/// When true, Step may queue an attack, and the placement search is skipped on that call.
	/// </summary>
	public bool doesAttack = false;
    /// <summary>
    /// Candidates gathered by the four search steps of one cycle; cleared in DataMangling and read
    /// in Resolution.
    /// </summary>
    List<SAI_Move> moves = new List<SAI_Move>();

	/// <summary>
	/// Per-line hole and damage counts of the board taken at DataMangling; each candidate is scored
	/// against these by index.
	/// </summary>
	SAI_Line[] rowDatas;
	SAI_Line[] colDatas;
	/// <summary>
	/// Step advances one member per call, Stall repeats until its delay runs out, and CloseLoop is
	/// turned back into OpenLoop before the switch is reached.
	/// </summary>
	enum SubStep {OpenLoop, DataMangling, Stall, BottomRows, TopRows, LeftColumns, RightColumns, Resolution, CloseLoop};
	SubStep step;
	/// <summary>
	/// Set when the last placement failed; the search then tries only LastItem, and the resulting
	/// moves skip the Select command.
	/// </summary>
	bool reroll;
	/// <summary>
	/// Reported by Locked; set when a search finds no move, and cleared at the next DataMangling
	/// unless reroll is set.
	/// </summary>
	bool locked;

	/// <summary>
	/// Board snapshot searched by sectRoutine, so all four search steps see the same position.
	/// </summary>
	RegionData routineCopy;
	
	/// <summary>
	/// Returns {holes, damaged} for one line: a hole is counted for each 1 cell that directly
	/// follows a 0 cell, and damage for each -1 cell. For 0,1,1,0,1,-1 the 1s at positions 1 and 4
	/// follow a 0, giving {2, 1}.
	/// </summary>
	int[] holesDamage(SAI_Line line)
	{
		int holes = 0;
		int dmgd  = 0;
		// True only while the previous cell was 0.
		bool checkHole = false;

		int value = 0;
		for(int i = 0; i < line.Length(); ++i)
		{
			value = line[i];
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
	
    /// <summary>
    /// Always reports that the step issued a command.
    /// </summary>
    public bool AttackStep()
	{
		return true;
	}
	
	public override bool Step(bool skipSelection = false)
	{
		// The enumeration of Tasks per frame.
		if(CommandQueue.Count != 0)
			return false;
			
		BoardRep board = MyBoard;
		
		if (doesAttack)
		{
			// Meter power, truncated to an int, drives all three attack choices below.
			int val = (int)PlayerManager.Instance.GetPlayerData(InputInterface.PlayerIndex).Meter.Power;
			// Opponent cells found for the values -1 and 2.
			List<int[]> opBubbles = OppBoard.Find(new List<int>(){-1,2});
			if(Settings.ElimnationAttacks && val > 0 && opBubbles.Count > 0)
			{
				bool attackNext = false;
				// Only the first entry is queued; the loop breaks after it.
				foreach(var attack in opBubbles)
				{
					CommandQueue.Add(SAIMsg.Create(SAIOPT.Attack(attack[0],attack[1])));
					attackNext = true;
					break;
				}
				
				if(attackNext)
				{
					return AttackStep();
				}
			}
			
			// With simple attacks on, power of 7 or less falls through to the placement search
			// instead of using the threshold branch.
			if(Settings.SimpleAttacks)
			{
				if(val > 7) // Full. Might as well, why not.
				{
					int ax = 3;
					int ay = 3;
					CommandQueue.Add(SAIMsg.Create(SAIOPT.Attack(ax,ay)));
					return AttackStep();
				}
			}
			else if(val >= temporaryAtkThresh)
			{
				// The attack shape is picked by offsetting the piece kind by the current power.
				PieceKind attackShape = (PieceKind)(27 + (int)PlayerManager.Instance.GetPlayerData(InputInterface.PlayerIndex).Meter.Power);
				PieceRep attackPiece = gameObject.GetComponent<PieceRep>();
				attackPiece.shape = attackShape;
				attackPiece.Reset();
				
				// Margins of a third of the piece size keep the random centre away from the board
				// edges; for a 6 by 3 piece the x range starts at 2 and the y range at 1.
				int marginX = attackPiece.width / 3;
				int marginY = attackPiece.height / 3;
				int atX = rng.Range(marginX, board.width - marginX);
				int atY = rng.Range(marginY, board.height - marginY);
				// Tries at most five more random spots for one that fits the opponent's board with its
				// centre off the dead cells, which the attack cursor cannot reach. If all fail, the
				// last spot is still sent.
				for(int tries = 5; (!OppBoard.CheckPlace<PieceRep>(attackPiece, atX, atY, true) || OppBoard.Get(atX, atY) == -2) && tries > 0; tries--)
				{
					atX = rng.Range(marginX, board.width - marginX);
					atY = rng.Range(marginY, board.height - marginY);
				}
				
				CommandQueue.Add(SAIMsg.Create(SAIOPT.Attack(atX, atY)));
				// Rolls the threshold for the next attack: the configured threshold plus or minus
				// the variance, clamped to 1 through 8.
				temporaryAtkThresh = GGUtils.Clamp<int>(Settings.AttackThreshold + rng.Range(-Settings.AttackVariance, Settings.AttackVariance), 1, 8);
				return AttackStep();
			}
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
			// A full garbage collection runs once per completed cycle, between Resolution and the
			// next OpenLoop.
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
		
		// Post-increment: the case for the current step runs while step already points at the next
		// one. OpenLoop falls to default, so the first call of a cycle only advances to
		// DataMangling and returns false.
		switch(step++)
		{
			case SubStep.DataMangling:
				if(!reroll)
				{
					locked = false;
				}
				
				// Number of calls Stall waits before searching: FramesDelay plus a random offset
				// within FramesVariance.
				currDelay = Settings.FramesDelay + rng.Range(-Settings.FramesVariance, Settings.FramesVariance);
				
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
				
				// Candidates are tested on this copy, not on the live board.
				routineCopy = board.Copy();

			break;
			
			case SubStep.Stall:
				currDelay--;
				if(currDelay > 0)
				{
					// Undoes the post-increment so the next call stays in Stall; with currDelay 3
					// the step moves on after the third call.
					step--;
				}
			break;
			
			// The search is split over four calls: cells with y from 0 to height/2 and then from
			// height/2 to height, scored against row statistics; then the same cells again, split
			// by x, scored against column statistics.
			case SubStep.BottomRows:
				sectRoutine(true, true);	
			break;
			case SubStep.TopRows:
				sectRoutine(false, true);
			break;
			case SubStep.LeftColumns:
				sectRoutine(true, false);
			break;
			case SubStep.RightColumns:
				sectRoutine(false, false);
			break;
			
			case SubStep.Resolution:
				SAI_Move best = new SAI_Move();	
				SAI_Move safe = new SAI_Move();				
	
				// safe tracks the highest-scoring move, and the strict comparison keeps the first
				// of equal scores; validNext is set once any move scores above int.MinValue.
				int maxfoundscore = int.MinValue;
				int minfoundscore = int.MaxValue;
				bool validNext = false;
				foreach(SAI_Move mv in moves)
				{			
					if(mv.score > maxfoundscore)
					{
						maxfoundscore = mv.score;
						safe = mv;
						
						validNext = true;
					}
					if(mv.score < minfoundscore)
					{
						minfoundscore = mv.score;
					}
				}
				

				if(Settings.Perfect)
				{
					if(validNext)
					{
						best = safe;
					}
				}
				else
				{
					try{
					// Ascending by score, so bounds near 1 pick from the higher-scored share; with
					// 20 moves, bounds 0.5 and 1.0 give indices 9 and 19 for rng.Range.
					var sort = moves.OrderBy(mv => mv.score);
					int lowindex = (int)((lowerBound * moves.Count) - 1);
					int highindex = (int)((upperBound * moves.Count) - 1);
					
					if(lowindex < 0)
						lowindex = 0;
					
					int ind = rng.Range(lowindex, highindex);
				
					best = sort.Cast<SAI_Move>().ElementAt(ind);
					}
					catch(ArgumentOutOfRangeException)
					{
						if(validNext)
						{
							best = safe;
						}
					}
				}
				
				if(validNext)
				{
					moveAsCommand(best);
					// Kept, in the orientation it was scored in, so a failed placement can retry
					// the same piece.
					LastItem = best.piece.Copy();
				}
				
				// With no candidate at all, the player locks and queues a drop instead of a
				// placement.
				if(moves.Count == 0)
				{
					locked = true;
					
					SAI_Move move = new SAI_Move();
					move.drop = true;
					
					moveAsCommand(move);
				}
				// False when nothing from the move list was queued, even if a drop was.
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
		// A drop move queues only the drop command.
		if(move.drop)
		{
			CommandQueue.Add(SAIMsg.Create(SAIOPT.Drop()));
			return;
		}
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
	/// Adds a scored move for each fitting placement of each available piece and rotation within
	/// one half of the board. bottomleft picks the first half of the range, and rows picks
	/// horizontal halves with row statistics, or else vertical halves with column statistics.
	/// </summary>
	void sectRoutine(bool bottomleft, bool rows)
	{	
		var board = routineCopy;
        var HP = Settings.HeuristicParams;
		
		int x, xhi;
		int y, yhi;
		SAI_Line[] linedats;
		if(rows)
		{
			 linedats = rowDatas;
			if(bottomleft)
			{
				x = 0;
				xhi = board.width;
				y = 0;
				// For height 9 the halves are rows 0 to 3 and rows 4 to 8.
				yhi = board.height/2;
			}
			else
			{
				x = 0;
				xhi = board.width;
				y = board.height/2;
				yhi = board.height;
			}
		}
		else
		{
			 linedats = colDatas;
			if(bottomleft)
			{
				x = 0;
				xhi = board.width/2;
				y = 0;
				yhi = board.height;
			}
			else
			{
				x = board.width/2;
				xhi = board.width;
				y = 0;
				yhi = board.height;
			}
		}
			
		SAI_Line[] newlines = new SAI_Line[linedats.Length];
		for(int i = 0; i < linedats.Length; i++)
			newlines[i] = new SAI_Line();

		 for(T lY = y; lY < yhi; ++lY)
		{		
			for(T lX = x; lX < xhi; ++lX)
			{				
				for(int chosen = 0; chosen < SelectionGridLogic.Instance.GetItems().Length; chosen++)
				{
					// With reroll set, chosen is pushed past the end, so this loop runs once and
					// tries only LastItem.
					bool notHasPiece = reroll;
					
					SelectionItem item = null;
					if(notHasPiece)
					{
						chosen = SelectionGridLogic.Instance.GetItems().Length + 1;
					}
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
					
					// Each pass turns the same copy one more quarter clockwise, so pass rot is rot
					// quarter turns from the start.
					for(int rot = 0; rot < 4; rot++)
					{
						SAI_Move move = new SAI_Move();
						move.drop = false;
						move.hasPiece = notHasPiece;
						
						if(rot != 0)
							conditionalRd.Rotate(1, RotDir.Clockwise);

						bool success = board.CheckPlace<RegionData>(conditionalRd, lX, lY, false);
	                    if (!success)
	                    {
	                        continue;
	                    }

	                    RegionData test = board.Copy();

	                    test.Place<RegionData>(conditionalRd, lX, lY, false);
	                    // The score starts from cleared lines and adds credit for each hole
	                    // removed and each damaged cell repaired per line, with weights from the
	                    // heuristic settings; a placement that adds holes loses points.
	                    move.score = test.ClearedLines() * HP.LineValue;

	                    newlines = rows ? test.GetAllRows() : test.GetAllCols();
	                    for (int l = 0; l < linedats.Length; ++l)
	                    {
							int[] rez = holesDamage(newlines[l]);
							newlines[l].holes   = rez[0];
							newlines[l].damaged = rez[1];
	                        move.score += HP.HoleValue      * (linedats[l].holes - newlines[l].holes);
	                        move.score += HP.RepairValue * (linedats[l].damaged - newlines[l].damaged);
	                    }

	                    move.atX = lX;
	                    move.atY = lY;
	                    // Three clockwise quarter turns equal one counterclockwise turn, so one
	                    // turn is sent instead of three.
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
							// Selection slots are numbered across a grid two wide: X plus twice Y.
							move.selectionIndex = (item.Index.X) + (item.Index.Y)*2;
							move.pk = item.GetShape();
						}
	                    move.adjust = false;
	                    move.hasPiece = reroll;
	                    
	                    // The bonus grows with the square of the piece's filled cells: 4 cells
	                    // with SizeMatters 0.5 add 8.
	                    move.score += (int)((conditionalRd.Filled() * conditionalRd.Filled()) * HP.SizeMatters);
	                    move.piece = conditionalRd.Copy();
						
						moves.Add(move);
					}
				}
			}

		}
	}
}
