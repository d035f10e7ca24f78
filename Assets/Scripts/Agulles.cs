/*
 * Clickable lever that registers itself with its junction's Railway_2x2_bifurc at start and asks
 * that junction to change state on each mouse release.
 */
using UnityEngine;

[System.Serializable]
public class Agulles : MonoBehaviour {

    public GameObject bifurcacion;

    public void Start() {
        Railway_2x2_bifurc r2x2 = bifurcacion.GetComponentInChildren<Railway_2x2_bifurc>();
        r2x2.setPalanca( this.transform.gameObject );
    }

    public void Update () {

    }
    
    public void OnMouseUp() {
        Railway_2x2_bifurc r2x2 = bifurcacion.GetComponentInChildren<Railway_2x2_bifurc>();
        r2x2.changeState();
    }
}
