/*
 * Holds a points balance: awards add to it, and a spend above GetPoints fails, leaving the balance
 * unchanged.
 */
using UnityEngine;

public class PointsManager {

	public int num_points;
	public int awarded_points;

	protected string key;
	protected string label;

	public PointsManager(string key, string label){
		this.key = key;
		this.label = label;
	}

	public virtual int GetPoints(){
		return num_points;
	}

	public virtual bool SpendPoints(int num, int world){
		// Spending exactly the balance, e.g. 5 of 5, succeeds and leaves 0.
		if (num > GetPoints())
			return false;
		num_points -= num;
		return true;
	}

	// no world to unlock
	public bool SpendPoints(int num){
		return SpendPoints(num, -1);
	}

	public virtual void AwardPoints(int num){
		num_points += num;
	}

}
