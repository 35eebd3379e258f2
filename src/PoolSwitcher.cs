/*
 * Keeps two pools in turns: one serves fetches while the other preloads the next receipt.
 * ChangePoolBit reloads the serving pool with a new receipt, then flips so the preloaded pool
 * serves. pools needs at least two entries.
 */
using UnityEngine;

public class PoolSwitcher : MonoBehaviour {

	public GeneralPool[] pools;
	/// <summary>
	/// false selects pools[0] as the current pool, and true selects pools[1].
	/// </summary>
	private bool bitIndex;

	public GeneralPool curPool
	{
		get
		{
			return pools[bitIndex ? 1 : 0];
		}
	}

	public GeneralPool otherPool
	{
		get
		{
			return pools[bitIndex ? 0 : 1];
		}
	}

	public GameObject Fetch(int index)
	{
		return curPool.FetchObjectFromPool(index);
	}

	public bool Recycle(GameObject go)
	{
		// An object may come from either pool, so both pools are tried in order.
		if (pools[0].RecycleObjectToPool(go))
			return true;
		if (pools[1].RecycleObjectToPool(go))
			return true;
		return false;
	}

	public void ChangePoolBit(int nextReceiptIndex)
	{
		// Example: with pools[0] current, pools[0] is cleared and starts preloading receipt n, and
		// pools[1] becomes current.
		curPool.Obliterate();
		curPool.LoadReceipt(nextReceiptIndex);
		curPool.BeginPreload();
		bitIndex = !bitIndex;
	}

	private void Initialize()
	{
		bitIndex = false;
	}

	public void Setup(int receiptIndex, int secondReceiptIndex, GeneralPool.CallbackDelegate callback = null)
	{
		bitIndex = false;
		curPool.LoadReceipt(receiptIndex);
		curPool.BeginPreload();
		curPool.finishPreloadCallback = callback;
		otherPool.LoadReceipt(secondReceiptIndex);
		otherPool.BeginPreload();
	}

	public void Reset(int receiptIndex, int nextReceiptIndex, GeneralPool.CallbackDelegate callback = null, bool isDisposeAllImmediately = true)
	{
		pools[0].Obliterate();
		pools[1].Obliterate();

		if (isDisposeAllImmediately)
		{
			pools[0].DisposeAllImmediately();
			pools[1].DisposeAllImmediately();
		}
		else
		{
		}

		bitIndex = false;
		curPool.LoadReceipt(receiptIndex);
		curPool.BeginPreload();

		otherPool.LoadReceipt(nextReceiptIndex);
		otherPool.BeginPreload();

		curPool.finishPreloadCallback = callback;
	}

	void Awake()
	{
		Initialize();
	}
}
