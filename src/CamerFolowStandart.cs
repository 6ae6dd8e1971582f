/*
 * Keeps the camera at Folow plus Offset; with no target it drifts right 0.01 units a frame.
 */
using UnityEngine;

public class CamerFolowStandart : MonoBehaviour
{
    public Vector3 Offset;
    public Transform Folow;

    void Update()
    {
        if (Folow == null)
        {
            transform.position += Vector3.right / 100;
        }
        else transform.position = Folow.position + Offset;
    }
}
