/*
 * On start, rounds the object's X and Z position to 5-unit grid cells.
 */
using UnityEngine;

public class ViaChecker : MonoBehaviour {
	
	public void Start(){
		int new_catX = (int) Mathf.Round(this.transform.position.x/5);
		int new_catZ = (int) Mathf.Round(this.transform.position.z/5);
	}
	
	
}
