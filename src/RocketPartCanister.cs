/*
 * Holds an amount (first) and a capacity (second) for fuel, nitro or ammo parts.
 */
using UnityEngine;

public class RocketPartCanister : RocketPartBase {
	public TwoValues canister;

	/* Methods */

	public void Reset(float amount) {
		canister = new TwoValues(amount, amount);
	}

	public float GetCurrentAmount() {
		return canister.first;
	}

	public float GetMaxAmount() {
		return canister.second;
	}

	public float GetPercentage() {
		return canister.first / canister.second * 100f;
	}

	public float Fill(float amount) {
		// Returns what doesn't fit: a canister at 7 of 10 filled with 5 ends at 10 and returns 2.
		float overflow = Mathf.Max(0, amount - (canister.second - canister.first));
		canister.first = Mathf.Min(canister.first + amount, canister.second);

		return overflow;
	}

	public void Burn(float amount) {
		canister.first = Mathf.Max(0, canister.first - amount);
	}

	public bool IsEmpty() {
		return canister.first == 0;
	}
}
