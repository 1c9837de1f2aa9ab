/*
 * Deactivates this block when a mouse press that began on its collider is released.
 */
using UnityEngine;

public class hexblock : MonoBehaviour {

    public int awwd;

    void OnMouseUp()
    {
        this.gameObject.SetActive(false);
    }
}
