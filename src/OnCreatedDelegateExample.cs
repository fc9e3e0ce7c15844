/*
 * Registers RunMe for the pool named Audio during Awake; RunMe logs the name of the pool it
 * receives.
 */
using PathologicalGames;
using UnityEngine;

public class OnCreatedDelegateExample : MonoBehaviour
{
	void Awake()
	{
		// Setup a OnCreated Event Delegate
		PoolManager.Pools.AddOnCreatedDelegate("Audio", this.RunMe);
	}

	public void RunMe(SpawnPool pool)
	{
		Debug.Log("Delegate ran for pool " + pool.poolName);
	}
}
