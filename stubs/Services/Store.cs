// Stand-in for the app store's purchase script on the menu object. It answers every purchase
// unpaid: nothing is charged and nothing is credited.
using UnityEngine;

public class StoreStandIn : MonoBehaviour
{
	void Unpaid(string product) { EngineHost.Print("[store] " + product + ": not paid, nothing credited"); }

	public void PurchasePearls1() { Unpaid("PurchasePearls1"); }
	public void PurchasePearls2() { Unpaid("PurchasePearls2"); }
	public void PurchasePearls3() { Unpaid("PurchasePearls3"); }
	public void PurchasePearls4() { Unpaid("PurchasePearls4"); }
	public void PurchaseLevelBoost() { Unpaid("PurchaseLevelBoost"); }
	public void PurchaseLives() { Unpaid("PurchaseLives"); }
	public void PurchasePearlsiOS1() { Unpaid("PurchasePearlsiOS1"); }
	public void PurchasePearlsiOS2() { Unpaid("PurchasePearlsiOS2"); }
	public void PurchasePearlsiOS3() { Unpaid("PurchasePearlsiOS3"); }
	public void PurchasePearlsiOS4() { Unpaid("PurchasePearlsiOS4"); }
	public void LevelBoostiOS() { Unpaid("LevelBoostiOS"); }
	public void LivesPurchaseiOS() { Unpaid("LivesPurchaseiOS"); }
}
