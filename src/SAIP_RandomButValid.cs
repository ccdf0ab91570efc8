/*
 * Plays random placements. Each Step either attacks a random cell when meter power exceeds the
 * threshold, or guesses piece, turn and cell until one fits the board, then queues select, rotate
 * and place commands.
 */
using System;
using UnityEngine;

public class SAIP_RandomButValid : ShapeAIPlayer
{
	public bool doesAttack = true;

	public override bool Step(bool skipSelection = false)
	{
		BoardRep board = MyBoard;
		
		if(doesAttack && PlayerManager.Instance.GetPlayerData(InputInterface.PlayerIndex).Meter.Power > Settings.AttackThreshold)
		{
			int x = rng.Range(0, board.width);
			int y = rng.Range(0, board.height);
			CommandQueue.Add(SAIMsg.Create(SAIOPT.Attack(x,y)));
			return true;
		}
		
		bool valid = false;
		int item=0,rotations=0,location_x=0,location_y=0;
		RotDir dir=0;
		int iterations = 0;
		
		var pk = PieceKind._INVALID_UNASSIGNED;
		
		while(!valid)
		{
			iterations++;
			// Gives up for this call after GuessesPerUpdate guesses and returns false.
			if(iterations > GuessesPerUpdate)
			{
				return false;
			}
		
			SelectionItem chosen = null;
			if(!skipSelection)
			{
				var selectedItems = SelectionGridLogic.Instance.PeekAll();
				item = rng.Range(0, selectedItems.Length);
				
				if(SelectionGridLogic.Instance.HasItem(item))
				{
					chosen = SelectionGridLogic.Instance.GetItem(item);
					pk = chosen.GetShape();
				}
			}
			rotations = rng.Range(0, 3);
			int clock = rng.Range(0, 5);
			
			if(clock >= (3))//Change this to get it to rotate counterclockwise more often.
				dir = RotDir.Clockwise;
			else
				dir = RotDir.Counterwise;
			
			location_x = rng.Range(0, board.width);
			location_y = rng.Range(0, board.height);
			
			RegionData piece;
			if(!skipSelection && chosen != null)
			{
				piece = chosen.CopyObject();
			}
			else
			{
				piece = LastItem;
			}
			// A guess without a chosen piece is discarded but still counts toward the limit.
			if(chosen == null)
				continue;
			
			// The piece and spot are recorded before the fit check, so they reflect the last guess
			// even when it fails.
			LastItem = piece.Copy();
			LastxAt = location_x;
			LastyAt = location_y;
			
			if(piece != null)
			{
				piece.Rotate(rotations, dir);
				valid = board.CheckPlace<RegionData>(piece, location_x, location_y, false);
			}
		}
		
		// Select is left out when skipSelection is set.
		if(!skipSelection)
			CommandQueue.Add(SAIMsg.Create(SAIOPT.Select(item, pk)));
		CommandQueue.Add(SAIMsg.Create(SAIOPT.Rotate(rotations, dir)));
		CommandQueue.Add(SAIMsg.Create(SAIOPT.Place(location_x, location_y)));
		
		return true;
	}
}
