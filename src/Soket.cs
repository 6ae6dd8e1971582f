/*
 * A charging socket. When a Player collider enters, it records that copter's rigidbody, passes
 * this socket's rigidbody to its PropController, spawns the connect effect and sets Charge. Each
 * physics step, any recorded copter more than 2 units away is disconnected.
 */
using UnityEngine;
using System.Collections.Generic;

public class Soket : TriggerObject
{
    public GameObject OnSoketConnectFx;

    protected override void EnterEvent(Collider2D other)
    {
        if (other.tag != "Player")
        {
            return;
        }

        copters.Add(other.GetComponent<Rigidbody2D>());

        other.GetComponent<PropController>().GetSocket(GetComponent<Rigidbody2D>());
        Instantiate(OnSoketConnectFx, transform.position, Quaternion.identity);

        other.GetComponent<CopterMovement>().Charge = true;

        Debug.Log("Connect");
    }



    private void BrokeConnection(CopterMovement copter)
    {
        Debug.Log("Disconnect");
        copter.GetComponent<PropController>().GetSocket(null);
        copter.Charge = false;
    }

    private void FixedUpdate()
    {
        for (int i = 0; i < copters.Count; i++)
        {
            if (((Vector2)transform.position - copters[i].position).magnitude > 2)
            {
                BrokeConnection(copters[i].GetComponent<CopterMovement>());
                copters.Remove(copters[i]);
                // Stepping i back after a removal keeps the loop from skipping the element that
                // shifted into this slot.
                i--;
            }
        }
    }

    List<Rigidbody2D> copters = new List<Rigidbody2D>(2);

}
