// Stand-ins for the asset-store parts the scripts use: GlitchEffect, a camera image effect that here
// only holds its intensities; CableComponent, a rope renderer that holds its end point and draws
// nothing; VariableJoystick, an on-screen touch joystick whose axes stay 0 unless the host sets them.
using UnityEngine;

public class GlitchEffect : MonoBehaviour
{
    public float intensity, flipIntensity, colorIntensity;
}

public class CableComponent : MonoBehaviour
{
    public Transform endPoint;
    public void Start() { }
}

public class VariableJoystick : MonoBehaviour
{
    public float Horizontal { get; set; }
    public float Vertical { get; set; }
}
