/*
 * On Start, copies the sortingLayer name onto the renderer of the particle system on this object.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour {
    public string sortingLayer;

    void Start() {
        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = sortingLayer;
    }
}
