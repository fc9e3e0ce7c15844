/*
 * Hides its own GameObject by deactivating it when SmallViewClose is called.
 */
using UnityEngine;

public class SmallViewCloseEvent : MonoBehaviour
{
    public void SmallViewClose() {
        gameObject.SetActive(false);
    }
}
