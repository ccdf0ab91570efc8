/*
 * Holds a shared side (Left, Center or Right) for each of three controllers, indexed by the
 * SelectionController value cast to int, and moves each one step at a time. A controller can take
 * a side from Center only while no controller holds that side, and it can step back to Center at
 * any time. Each move reports whether it changed anything. The state is static, so it lasts across
 * scenes until changed.
 */
using UnityEngine;

/// <summary>
/// Keeps track of which side each controller has picked. Only one controller may hold each side.
/// </summary>
public static class SelectionSystem
{
    public static SelectionPosition[] Positions = new SelectionPosition[] { SelectionPosition.Center, SelectionPosition.Center, SelectionPosition.Center };

    public static bool MoveLeft(SelectionController controller)
    {
        // Example: keyboard on Left and controller 1 on Center. MoveLeft(controller 1) finds Left
        // taken and returns false, while MoveRight succeeds if Right is free.
        if (Positions[(int)controller] == SelectionPosition.Center)
        {
            for (int i = 0; i < Positions.Length; i++)
            {
                if (Positions[i] == SelectionPosition.Left)
                {
                    return false;
                }
            }
            Positions[(int)controller] = SelectionPosition.Left;
            return true;
        }

        if (Positions[(int)controller] == SelectionPosition.Right)
        {
            Positions[(int)controller] = SelectionPosition.Center;
            return true;
        }

        // A controller already on Left cannot move further left.
        return false;
    }

    public static bool MoveRight(SelectionController controller)
    {
        if (Positions[(int)controller] == SelectionPosition.Center)
        {
            for (int i = 0; i < Positions.Length; i++)
            {
                if (Positions[i] == SelectionPosition.Right)
                {
                    return false;
                }
            }
            Positions[(int)controller] = SelectionPosition.Right;
            return true;
        }

        if (Positions[(int)controller] == SelectionPosition.Left)
        {
            Positions[(int)controller] = SelectionPosition.Center;
            return true;
        }

        return false;
    }

    public static bool HasLeftAndRight()
    {
        bool hasLeft = false;
        bool hasRight = false;
        for (int i = 0; i < Positions.Length; i++)
        {
            if (Positions[i] == SelectionPosition.Left)
            {
                hasLeft = true;
            }
            else if (Positions[i] == SelectionPosition.Right)
            {
                hasRight = true;
            }
        }
        return hasLeft && hasRight;
    }

    public static SelectionPosition GetPosition(SelectionController controller)
    {
        return Positions[(int)controller];
    }

    /// <summary>
    /// Positions 0, 1 and 2 map to keyboard, controller 1 and controller 2 in the snapshot sent on
    /// the game session. The enum values are copied into the snapshot, so later moves do not change
    /// it.
    /// </summary>
    public static void DispatchInfoOnSession()
    {
        SelectionInformation info = new SelectionInformation();
        info.Keyboard = Positions[0];
        info.Controller1 = Positions[1];
        info.Controller2 = Positions[2];
        EventSystem.DispatchEvent(Game.GameSession, MenuEvents.SelectionInformation, new EventData<SelectionInformation>(info));
    }
}
