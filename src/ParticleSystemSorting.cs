/*
 * Each frame, including in the editor, copies the sorting layer name and order set on this
 * component onto the particle system's renderer, writing a value only when it differs.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof (ParticleSystem))]

public class ParticleSystemSorting : MonoBehaviour {
    public string PSLayerName;
    public int PSSortingOrder;

    private ParticleSystem ps;

	// Use this for initialization
	void Start () {
        ps = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
        // Relies on Start having already filled ps.
        if (PSLayerName != ps.GetComponent<Renderer>().sortingLayerName)
        {
            ps.GetComponent<Renderer>().sortingLayerName = PSLayerName;
        }
        if (PSSortingOrder != ps.GetComponent<Renderer>().sortingOrder)
        {
            ps.GetComponent<Renderer>().sortingOrder = PSSortingOrder;
        }
	}
}
