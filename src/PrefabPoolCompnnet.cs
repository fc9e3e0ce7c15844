/*
 * Moves a given GameObject under the transform of the object holding this component.
 */
using UnityEngine;

public class PrefabPoolCompnnet : MonoBehaviour {
    public void ChangeParentToPrefabPoolComponent(GameObject prefab) {
        prefab.transform.SetParent(transform);
    }
}
