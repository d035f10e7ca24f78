/*
 * Empty component whose Update does nothing.
 */
using UnityEngine;

[System.Serializable]
public class BarrierClicker : MonoBehaviour {

    public void Update() {
    }
}
