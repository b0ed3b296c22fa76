/*
 * Locks and hides the cursor each time the application regains focus.
 */
using Assets.Scripts;
using UnityEngine;

public class MouseLock : MonoBehaviour
{
    void OnApplicationFocus(bool status)
    {
        if (status == true)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }
}
