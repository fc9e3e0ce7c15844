/*
 * Test harness that feeds keyboard input into a behaviour tree. Start loads the tree from a JSON
 * file in the Resources folder under Application.dataPath, Update writes the InputMove and
 * HeroState parameters, and the ITreeProcess classes read those parameters back when the tree runs
 * them. The Load button replaces the tree with the one LoadFromJsonPath returns and prints its
 * children. JumpingProcess never succeeds directly; it schedules a 0.5 s callback that ends the
 * jump through DoneAllProcess.
 */
using UnityEngine;

using calmefen;
using calmefen.Base;

public class TestBehaviourTree : MonoBehaviour 
{
	private BehaviourRootTree _rootTree = new BehaviourRootTree();

	private void Start()
	{
		_rootTree.LoadFromJsonPath(Application.dataPath + "/Resources/TestBehaviourTree.json");
	}

	private void Update()
	{
		// Codes 0 up, 1 down, 2 left and 3 right match the Move*Process checks; with several
		// arrows held, right is set last in the frame.
		if (Input.GetKey(KeyCode.UpArrow)) _rootTree.SetParameter(TestTreeParameters.InputMove, 0);
		if (Input.GetKey(KeyCode.DownArrow)) _rootTree.SetParameter(TestTreeParameters.InputMove, 1);
		if (Input.GetKey(KeyCode.LeftArrow)) _rootTree.SetParameter(TestTreeParameters.InputMove, 2);
		if (Input.GetKey(KeyCode.RightArrow)) _rootTree.SetParameter(TestTreeParameters.InputMove, 3);

		// GetKeyUp is true only in the frame the key is released, so each release stores a new
		// InputJumpParam whose isJumping starts false.
		if (Input.GetKeyUp(KeyCode.Space)) _rootTree.SetParameter(TestTreeParameters.HeroState, new InputJumpParam() { jumpState = "jump end" });
	}

	private void OnGUI()
	{
		var width = 160.0f;
		var height = 30.0f;
		width *= 4;
		height *= 4;
		var style = new GUILayoutOption[] { GUILayout.Width(width), GUILayout.Height(height) };
		if (GUILayout.Button("Load", style))
		{
			_rootTree = _rootTree.LoadFromJsonPath(Application.dataPath + "/Resources/TestBehaviourTree.json");
            _rootTree.PrintAllChildren();
		}
	}
}

public class InputJumpParam
{
	public bool isJumping;
	public string jumpState = string.Empty;
}

public class WaitInputMoveProcess : ITreeProcess
{
	public bool Process(BehaviourTree tree)
	{
		return tree.HasParameter(TestTreeParameters.InputMove);
	}
}

public class MoveUpProcess : ITreeProcess
{
	public bool Process(BehaviourTree tree)
	{
		// The cast expects the int that Update stores, and each Move process succeeds only for its
		// own code.
		var move = (int)tree.GetParameter(TestTreeParameters.InputMove);
		if (0 == move)
		{
			Debug.Log("move up");
			return true;
		}
		return false;
	}
}

public class MoveDownProcess : ITreeProcess
{
	public bool Process(BehaviourTree tree)
	{
		var move = (int)tree.GetParameter(TestTreeParameters.InputMove);
		if (1 == move)
		{
			Debug.Log("move down");
			return true;
		}
		return false;
	}
}

public class MoveLeftProcess : ITreeProcess
{
	public bool Process(BehaviourTree tree)
	{
		var move = (int)tree.GetParameter(TestTreeParameters.InputMove);
		if (2 == move)
		{
			Debug.Log("move left");
			return true;
		}
		return false;
	}
}

public class MoveRightProcess : ITreeProcess
{
	public bool Process(BehaviourTree tree)
	{
		var move = (int)tree.GetParameter(TestTreeParameters.InputMove);
		if (3 == move)
		{
			Debug.Log("move right");
			return true;
		}
		return false;
	}
}

public class WaitInputJumpProcess : ITreeProcess
{
	public bool Process(BehaviourTree tree)
	{
		return tree.HasParameter(TestTreeParameters.HeroState);
	}
}

public class JumpingProcess : ITreeProcess
{
	public bool Process(BehaviourTree tree)
	{
		var info = (InputJumpParam)tree.GetParameter(TestTreeParameters.HeroState);
		Debug.Log("jumping...");
		// The flag stops repeated ticks during the 0.5 s wait from scheduling more callbacks on
		// the same InputJumpParam.
		if (!info.isJumping)
		{
			info.isJumping = true;
			InvokeS.Run(() => { Debug.Log(info.jumpState); info.isJumping = false; tree.DoneAllProcess(); }, 0.5f);
		}
		return false;
	}
}
