using System.Collections.Generic;
using UnityEngine;

// The grid of the rails and roads of the loaded level: which piece stands at each cell.
// The pieces register themselves in Start; the wheels ask for the cell they are on.
// A destroyed piece (of a previous level) compares equal to null, so its cells count as empty.
public class ViasIndex {

	private static ViasIndex instance = null;

	private Dictionary<string, Railway> vias = new Dictionary<string, Railway>();
	private Dictionary<string, Road> roads = new Dictionary<string, Road>();

	/// <summary>
	/// A single shared instance, created on first use.
	/// </summary>
	public static ViasIndex getInstance() {
		if (instance == null)
			instance = new ViasIndex();
		return instance;
	}

	public void addViaIndex(int x, int y, int z, Railway r) {
		// Keys are "x,y,z". A later piece registered at the same cell replaces the earlier one.
		vias[x + "," + y + "," + z] = r;
	}

	// The piece at the cell (null where none); the piece the wheel leaves and the one it enters are told.
	public Railway checkViaIndex(int x, int y, int z, GameObject wheel, Railway current) {
		Railway via = null;
		vias.TryGetValue(x + "," + y + "," + z, out via);

		if (via != current) {
			if (current != null)
				current.OnTriggerExitNew(wheel);
			if (via != null)
				via.OnTriggerEnterNew(wheel);
		}
		return via;
	}

	public void addRoadIndex(int x, int z, Road r) {
		roads[x + "," + z] = r;
	}

	/// <summary>
	/// Same as checkViaIndex for roads, which have no height.
	/// </summary>
	public Road checkRoadIndex(int x, int z, GameObject wheel, Road current) {
		Road road = null;
		roads.TryGetValue(x + "," + z, out road);

		if (road != current) {
			if (current != null)
				current.OnTriggerExitNew(wheel);
			if (road != null)
				road.OnTriggerEnterNew(wheel);
		}
		return road;
	}

}
