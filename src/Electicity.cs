/*
 * While the player stays inside this trigger, the copter's battery is held at 100. The main
 * camera's glitch effect runs at full intensity from entry and is switched off on exit. Both
 * references are cached in Start, so DeliveryManager.GlobalPlayer must already exist by then.
 */
using UnityEngine;

public class Electicity : MonoBehaviour
{
    GlitchEffect GlitchEffect;
    CopterMovement copterMovement;

    void Start()
    {
        GlitchEffect = Camera.main.GetComponent<GlitchEffect>();
        copterMovement = DeliveryManager.GlobalPlayer.GetComponent<CopterMovement>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {

        if (collision.gameObject.tag == "Player")
        {
            GlitchEffect.intensity = 1f;
            GlitchEffect.colorIntensity = 1f;
            GlitchEffect.flipIntensity = 1f;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            copterMovement.Battery = 100;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {

        if (collision.gameObject.tag == "Player")
        {
            GlitchEffect.intensity = 0f;
            GlitchEffect.colorIntensity = 0f;
            GlitchEffect.flipIntensity = 0f;
        }
    }
}
