/*
 * Checks the tween and state helpers by running frames on the host. UAV nodes are built with
 * static factory calls and take a next node that starts when they finish. UAV_Manager runs them
 * and disables itself once none are left. UAV_TransformState moves a transform to the chosen
 * locator. The juicy manager steps a Task through its list of TranState poses. RFC_State calls its
 * callback only when its value changes.
 */
using System.Collections.Generic;
using JuicyMotionManager;
using UnityEngine;
using Xunit;

/// <summary>C1: UAV tween nodes, UAV_TransformState, juicy motion and RFC_State.</summary>
public class TweenTests : EngineTest
{
	[Fact]
	public void C1_NodesRunThroughTheManagerModuleAndChain()
	{
		Transform t = new GameObject("target").transform;
		UIWidget widget = new GameObject("widget").AddComponent<UIWidget>();
		bool finished = false;
		UAV_AlphaNode fade = UAV_AlphaNode.AlphaAction(widget, 1f, 0f, 1f, 0f);
		UAV_EulerNode turn = UAV_EulerNode.RotateAction(t, Vector3.zero, new Vector3(0, 90, 0), 1f, 0f, null, false, fade);
		UAV_ScaleNode grow = UAV_ScaleNode.ScaleAction(t, Vector3.one, Vector3.one * 3f, 1f, 0f, null, false, turn);
		// Each node's next argument chains it, so the move runs first, then grow, turn and fade in
		// turn, and the move's callback sets finished.
		UAV_MovementNode.MoveAction(t, Vector3.zero, new Vector3(10, 0, 0), 1f, 0f, UAV_Manager.MathLinear, true, grow, () => finished = true);

		Assert.NotNull(Resources.Load("UAV_Manager Module"));
		Assert.NotNull(UAV_Manager.Instance);
		Host.Run(0.5f);
		// Halfway through the linear 1-second move, x is about 5 of 10.
		Near(5f, t.localPosition.x, 0.4f);
		Host.Run(0.6f);
		Assert.True(finished);
		Assert.Equal(new Vector3(10, 0, 0), t.localPosition);
		// Each chained node takes 1 second after the one before, so scale is done by 2.2 s,
		// rotation by 3.3 s and fade by 4.4 s.
		Host.Run(1.1f);
		Assert.Equal(Vector3.one * 3f, t.localScale);
		Host.Run(1.1f);
		Near(90f, t.localEulerAngles.y);
		Host.Run(1.1f);
		Near(0f, widget.alpha);
		Host.Run(0.1f);
		// With no nodes left, the manager is disabled.
		Assert.False(UAV_Manager.Instance.enabled);
	}

	[Fact]
	public void C1_DelayWaitAndStop()
	{
		Transform t = new GameObject("target").transform;
		UAV_MovementNode move = UAV_MovementNode.MoveAction(t, Vector3.zero, Vector3.up * 4f, 1f, 0.5f, null, true);
		Host.Run(0.4f);
		// The 0.5-second delay holds the target at zero for the first 0.4 seconds.
		Assert.Equal(Vector3.zero, t.localPosition);
		Host.Run(0.5f);
		Assert.True(t.localPosition.y > 0f && t.localPosition.y < 4f);
		move.Stop();
		// Stop marks the node expired mid-move, and the position then stays where it stopped.
		Assert.True(move.isExpired);
		float stoppedAt = t.localPosition.y;
		Host.Run(1f);
		Assert.Equal(stoppedAt, t.localPosition.y);

		int called = 0;
		UAV_WaitNode.WaitAction(0.5f, null, () => called++);
		Host.Run(0.4f);
		Assert.Equal(0, called);
		Host.Run(0.2f);
		// The wait node fires its callback once after 0.5 seconds: not at 0.4 s, once by 0.6 s.
		Assert.Equal(1, called);
	}

	[Fact]
	public void C1_EasingEndValues()
	{
		foreach (UAV_MovementNode.EquationDelegate ease in new UAV_MovementNode.EquationDelegate[] {
			UAV_Manager.MathLinear, UAV_Manager.MathEaseInQuad, UAV_Manager.MathEaseOutQuad, UAV_Manager.BounceEaseOut,
			UAV_Manager.CubicEaseOut, UAV_Manager.CubicEaseIn, UAV_Manager.CubicEaseInOut, UAV_Manager.ElasticEaseOut, UAV_Manager.QuintEaseOut })
		{
			// Arguments are time, start, change and duration, so t = 0 gives 2 and t = 1 gives 2 +
			// 5 = 7 for every curve.
			Near(2f, ease(0f, 2f, 5f, 1f));
			Near(7f, ease(1f, 2f, 5f, 1f));
		}
		// Cubic ease-out at half time gives 1 - 0.5³ = 0.875, and ease-in-out at a quarter gives 4
		// × 0.25³ = 1/16.
		Near(0.875f, UAV_Manager.CubicEaseOut(0.5f, 0f, 1f, 1f));
		Near(1f / 16f, UAV_Manager.CubicEaseInOut(0.25f, 0f, 1f, 1f));
	}

	[Fact]
	public void C1_TransformStateMovesToTheChosenLocator()
	{
		UAV_TransformState state = null;
		Transform target = null, far = null;
		Host.Build(() =>
		{
			GameObject go = new GameObject("state");
			target = Scenes.Child(go, "target").transform;
			Transform near = Scenes.Child(go, "locator0").transform;
			far = Scenes.Child(go, "locator1", new Vector3(0, 8, 0)).transform;
			far.localScale = Vector3.one * 2f;
			far.localRotation = Quaternion.Euler(0, 0, 90);
			state = go.AddComponent<UAV_TransformState>();
			state.tran = target;
			state.locators = new[] { near, far };
			state.moveEasing = UAV_TransformState.EasingType.Bounce;
		});
		bool arrived = false;
		// SetState(1) blends position, scale and rotation toward locator1 and calls back when it
		// arrives, all within 1.1 seconds.
		state.SetState(1, () => arrived = true);
		Host.Run(1.1f);
		Assert.True(arrived);
		Assert.Equal(1, state.GetState());
		Assert.Equal(far.localPosition, target.localPosition);
		Assert.Equal(far.localScale, target.localScale);
		Assert.True(far.localRotation == target.localRotation);

		Host.ClickGUI("0");
		Host.Run(0.5f);
		// Picking locator 0 and then locator 1 halfway through still ends on locator1.
		Host.ClickGUI("1");
		Host.Run(1.1f);
		Assert.Equal(far.localPosition, target.localPosition);
	}

	[Fact]
	public void C1_JuicyMotionTaskStepsAndReplaces()
	{
		Jalratra_JuicyMotionManager manager = null;
		Transform t = null;
		Host.Build(() =>
		{
			manager = new GameObject("juicy").AddComponent<Jalratra_JuicyMotionManager>();
			t = new GameObject("target").transform;
		});
		Assert.Same(manager, Jalratra_JuicyMotionManager.Instance);
		Task task = new Task(t) { isLinearInterpolate = true, states = new[] {
			new TranState(Vector3.zero, Vector3.one, Vector3.zero),
			new TranState(new Vector3(6, 0, 0), Vector3.one * 2, Vector3.zero, 0.6f) } };
		manager.AddTask(task);
		Host.Step();
		Assert.Equal(Vector3.zero, t.localPosition);
		Host.Run(0.3f);
		// The second pose takes 0.6 seconds with linear blending, so x is about 3 at 0.3 s and
		// exactly 6 by 0.8 s.
		Near(3f, t.localPosition.x, 0.6f);
		Host.Run(0.5f);
		Assert.Equal(new Vector3(6, 0, 0), t.localPosition);
		Assert.Equal(Vector3.one * 2, t.localScale);
		Host.Step();
		// One step after the last task ends, the manager disables itself.
		Assert.False(manager.enabled);

		manager.AddTask(new Task(t) { states = new[] { new TranState(Vector3.zero, Vector3.one, Vector3.zero) } });
		manager.AddTask(new Task(t) { states = new[] { new TranState(Vector3.up, Vector3.one, Vector3.zero) } });
		// A second task for the same transform replaces the first, and only the newer pose is
		// applied.
		Assert.Single(manager.taskList);
		Host.Step();
		Assert.Equal(Vector3.up, t.localPosition);
	}

	[Fact]
	public void C1_StateCallsBackOnlyOnChange()
	{
		List<(int, int)> changes = new List<(int, int)>();
		RFC_State state = new RFC_State((o, n) => changes.Add((o, n)));
		Assert.True(state.stateBool);
		state.state = 2;
		state.state = 2;
		state.stateBool = false;
		// Setting the same value twice calls back once. Setting stateBool false sets the state to
		// 0, and the first change reports -1 as the old value.
		Assert.Equal(new[] { (-1, 2), (2, 0) }, changes);
	}
}
