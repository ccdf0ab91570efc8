/*
 * Exercises grid, AI message and piece code at startup and logs the results to the console. Start
 * runs a fixed series of GridData edits and a rotation, printing the grid between steps. It then
 * builds six AI command messages and passes each through Handle, which casts it to the generic
 * message type matching its Cmd and logs success. Finally it reuses one PieceRep to print every
 * PieceKind in turn.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

public class ShapeAIUnitTest : MonoBehaviour {

    GridData gd;

	// Use this for initialization
	void Start () {
        Debug.Log("Board rotation nonsense...");

        // SetParams runs first, before any Set, row, column or rotate call.
        gd = this.gameObject.AddComponent<GridData>();
        gd.SetParams(8, 8);
        gd.Print(true);
        gd.Set(7, 7, 1);
        gd.SetColumn(2, 1);
        gd.Print(true);
        gd.SetRow(4, 1);
        gd.Print(true);
        gd.SetRow(4, 0);
        gd.SetColumn(2, 0);
        gd.Print(true);
        gd.Rotate(1, RotDir.Clockwise);
        gd.Print(true);

        SAIMsg<SAI_Select> msg1 = SAIMsg.Create<SAI_Select>(SAIOPT.Select(0, PieceKind._2_Straight));
        SAIMsg<SAI_Rotate> msg2 = SAIMsg.Create<SAI_Rotate>(SAIOPT.Rotate(2, RotDir.Clockwise));
        SAIMsg<SAI_MoveCursor> msg3 = SAIMsg.Create<SAI_MoveCursor>(SAIOPT.Move(4, 4, true));
        SAIMsg<SAI_Place> msg4 = SAIMsg.Create<SAI_Place>(SAIOPT.Place(4, 4));
        SAIMsg<SAI_Rotate> msg5 = SAIMsg.Create<SAI_Rotate>(SAIOPT.Rotate(2, RotDir.Clockwise));
        SAIMsg<SAI_Place> msg6 = SAIMsg.Create<SAI_Place>(SAIOPT.Place(-1, -1));

        List<SAIMsg> cmds = new List<SAIMsg>();
        cmds.Add(msg1);
        cmds.Add(msg2);
        cmds.Add(msg3);
        cmds.Add(msg4);
        cmds.Add(msg5);
        cmds.Add(msg6);

        // Messages are handled in list order, which is the order they were created.
        foreach (var cmd in cmds)
        {
            Handle(cmd);
        }

        PieceRep testRep = this.gameObject.AddComponent<PieceRep>();
        // Walks the enum from _2_Straight up to but not including COUNT, so it relies on the kinds
        // being declared in that order; shape is set before Reset for each kind.
        for (PieceKind kind = PieceKind._2_Straight; kind < PieceKind.COUNT; kind++)
        {
            Debug.Log(kind.ToString());

            testRep.shape = kind;
            testRep.Reset();
            testRep.Print(true);
        }
	}

    /// <summary>
    /// The AI sends us commands...
    /// </summary>
    void Handle(SAIMsg command)
    {
        // Each branch casts to the generic type for its Cmd; a message whose runtime type differs
        // throws InvalidCastException, and unmatched Cmd values are ignored.
        if (command.Cmd == SAICMD.Select)
        {
            SAIMsg<SAI_Select> msg = (SAIMsg<SAI_Select>)command;
            UNUSED.VAR(msg);
            var data = msg.GetCmdData();
            UNUSED.VAR(data);

            Debug.Log("SAI_Select loaded correctly.");
        }
        else if (command.Cmd == SAICMD.Rotate)
        {
            SAIMsg<SAI_Rotate> msg = (SAIMsg<SAI_Rotate>)command;
            UNUSED.VAR(msg);
            Debug.Log("SAI_Rotate loaded correctly.");
        }
        else if (command.Cmd == SAICMD.MoveCursor)
        {
            SAIMsg<SAI_MoveCursor> msg = (SAIMsg<SAI_MoveCursor>)command;
            UNUSED.VAR(msg);
            Debug.Log("SAI_MoveCursor loaded correctly.");
        }
        else if (command.Cmd == SAICMD.Place)
        {
            SAIMsg<SAI_Place> msg = (SAIMsg<SAI_Place>)command;
            UNUSED.VAR(msg);
            Debug.Log("SAI_Place loaded correctly.");
        }
        else if (command.Cmd == SAICMD.Attack)
        {
            SAIMsg<SAI_Attack> msg = (SAIMsg<SAI_Attack>)command;
            UNUSED.VAR(msg);
            Debug.Log("SAI_Attack loaded correctly.");
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
