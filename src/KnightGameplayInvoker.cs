/*
 * Runs the pool preloading that gameplay depends on. Invoke takes one ticket each for the stuff
 * switcher, entity pool and mini-boss pool, and PreloadPoolFinish then sets up the view and logic
 * and switches the chapter. Reset reloads only the stuff switcher. ReloadPoolFinish then recycles
 * mini-bosses, resets the view and logic, enters PreIntro and calls the stored callback.
 */
using UnityEngine;

public class KnightGameplayInvoker : MonoBehaviour {
	public delegate void ActionCallback ();

	public KnightGameplayView gameplayView;
	public PoolSwitcher poolStuffSwticher;
	public GeneralPool poolEntity;
	
	public GeneralPool poolMiniBoss;

	public MasterDirector.Chapter finishPreloadChapter = MasterDirector.Chapter.LOBBY;

	private KnightGameplay00 gameplayLogic;

	public KnightGameplayInvoker.ActionCallback reloadCallback;

	private bool isPreloadFinish;

	public void Invoke ()
	{
		gameplayLogic = KnightGameplay00.Instance;

		// Each pool's own completion callback finishes that pool's ticket in a task built with
		// PreloadPoolFinish.
		var groupTask = new PreloadTicketManager.Task (PreloadPoolFinish);

		var stuffTicket = groupTask.AddTicket ();
		poolStuffSwticher.Setup (0, 1, () => {		
			stuffTicket.Finish ();
		});

		var entityTicket = groupTask.AddTicket ();
		// Finish callbacks are assigned before BeginPreload, so a preload that completes at once
		// still reaches its ticket.
		poolEntity.finishPreloadCallback = () => {
			entityTicket.Finish();
		};
		
		var miniBossTicket = groupTask.AddTicket ();
		poolMiniBoss.finishPreloadCallback = () => {
			miniBossTicket.Finish();
		};

		poolEntity.LoadReceipt (0);
		poolEntity.BeginPreload ();
		
		poolMiniBoss.LoadReceipt (0);
		poolMiniBoss.BeginPreload ();
	}

	private void Initialize ()
	{
		isPreloadFinish = false;
	}

	public void Reset (ActionCallback callback=null)
	{
		// Kept in a field because it is only called later from ReloadPoolFinish, and only if
		// non-null.
		reloadCallback = callback;

		var groupTask = new PreloadTicketManager.Task (ReloadPoolFinish);
		
		var stuffTicket = groupTask.AddTicket ();
		poolStuffSwticher.Reset (0, 1, () => {
			stuffTicket.Finish ();
		},true);
	}

	void Awake(){
		Initialize ();
	}

	void PreloadPoolFinish ()
	{
		isPreloadFinish = true;
		
		gameplayView.Setup ();
		gameplayLogic.Setup ();
		
		// Only when the target chapter is GAMEPLAY does the logic also move to PreIntro; the
		// default LOBBY leaves its state alone.
		MasterDirector.Instance.chapter = finishPreloadChapter;
		
		if (finishPreloadChapter == MasterDirector.Chapter.GAMEPLAY) {
			gameplayLogic.gameState = KnightGameplay00.GameState.PreIntro;
		}
	}
	
	void ReloadPoolFinish ()
	{
		poolMiniBoss.RecycleAll ();

		gameplayView.Reset ();
		gameplayLogic.Reset ();

		gameplayLogic.gameState = KnightGameplay00.GameState.PreIntro;

		if (reloadCallback != null)
			reloadCallback ();
	}

	/// <summary>
	/// Shows a Reset button only once preload has finished; pressing it reloads with no callback.
	/// </summary>
	void OOnGUI ()
	{
		if (isPreloadFinish) {
			if (GUILayout.Button ("Reset")) {
				Reset ();
			}
		}
	}
}
