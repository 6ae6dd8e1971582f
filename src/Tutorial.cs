/*
 * Moves a floating hint through stages counted by t. It eases toward an offset from the player and
 * advances when the player first moves with keys or the joystick. It advances again five seconds
 * later through T1. Once the copter reports Charge, it shows the last hint and destroys itself 20
 * seconds later. The player comes from DeliveryManager.GlobalPlayer, which must be set before
 * Start.
 */
using System.Collections;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    Transform player;
    CopterMovement copter;
    public VariableJoystick variableJoystick;
    public GameObject wasd;
    public GameObject space;
    public GameObject Gui;
    public TextMesh text;
    int t;
    void Start()
    {
        player = DeliveryManager.GlobalPlayer;
        copter = DeliveryManager.GlobalPlayer.GetComponent<CopterMovement>();
        text.text = LocalizationManager.instance.GetLocalizetedValue("T1");
    }
    void Update()
    {
        // Moving more than 40 units from the origin along x removes the hint at once.
        if (Mathf.Abs(this.transform.position.x) > 40)
        {
            Destroy(this.gameObject);
        }
        if (t == 0)
        {
            // With Time.deltaTime as the factor, each frame closes about that fraction of the gap,
            // so the hint slows as it arrives.
            transform.position = Vector3.Lerp
                (transform.position, new Vector2(player.position.x - 2, player.position.y + 1), Time.deltaTime);
        }
        if (t == 1)
        {
            transform.position = Vector3.Lerp
                (transform.position, new Vector2(player.position.x - 3, player.position.y + 3), Time.deltaTime);
        }
        if (t == 2)
        {
            transform.position = Vector3.Lerp
                (transform.position, new Vector2(player.position.x + 2, player.position.y + 1), Time.deltaTime);
        }
        if (t == 3)
        {
            transform.position = Vector3.Lerp
                (transform.position, new Vector2(-3.5f, 2), Time.deltaTime);
        }
        // Stage 1 checks no input; only the T1 coroutine moves it on to stage 2.
        if (t == 0)
        {
            if (Input.GetAxis("Vertical") != 0 || variableJoystick.Horizontal != 0)
            {
                t++;
                text.text = LocalizationManager.instance.GetLocalizetedValue("T2");
                wasd.SetActive(false);
                Gui.SetActive(true);
                StartCoroutine(nameof(T1));
            }
        }
        if (t == 2 && copter.Charge)
        {
            t++;
            text.text = LocalizationManager.instance.GetLocalizetedValue("T4");
            space.SetActive(true);
            Destroy(this.gameObject, 20);
            Debug.Log("HardnessLevel" + GlobalLevel.HardnessLevel);
        }
    }

    IEnumerator T1()
    {
        yield return new WaitForSeconds(5);
        text.text = LocalizationManager.instance.GetLocalizetedValue("T3");
        t++;
    }
}
