/*
 * Contract with two callbacks: one after items are set up, one per item update.
 */
using UnityEngine;

public interface IInfiniteScrollSetup
{
	void OnPostSetupItems();
	void OnUpdateItem(int itemCount, GameObject obj);
}
