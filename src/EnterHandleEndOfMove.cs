/*
 * Command wrapper that runs the injected end-of-move helper, which decides between win, loss and
 * next move.
 */
using Entitas;
using Alsanor.Hex4;
using strange.extensions.command.impl;
using UnityEngine;

public class EnterHandleEndOfMove : Command
{
	public EnterHandleEndOfMove()
	{
	}

	[Inject]
	public HandleEndOfMoveHelper handleEnd { get; set;}

	public override void Execute()
	{
		handleEnd.Execute();
	}
}
