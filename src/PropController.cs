/*
 * Attaches props and power sockets to a drone through two joints. CurrentProp owns the connector
 * joint, and GetSocket drives the socket joint along with the visible cable. TakeDropProp is the
 * entry point: a take searches just below the drone, snaps the found body there, joints it and
 * reports it to DeliveryHandler. A drop unhooks the prop and tells the handler to drop the
 * delivery.
 */
using UnityEngine;

public class PropController : MonoBehaviour
{
    private const float radious = 0.175f;
    private Rigidbody2D prop;
    [SerializeField] protected LayerMask takeMask;
    [SerializeField] protected Joint2D connector;
    [SerializeField] protected Joint2D soketConnector;
    [SerializeField] protected CableComponent cableComponet;
    [SerializeField] protected LineRenderer cableRender;
    [SerializeField] protected CopterMovement player;
    [SerializeField] public bool AutoTake = false;
    [SerializeField] public bool MultiTake = false;
    
    /// <summary>
    /// Assigning a body both connects and enables the joint; assigning null disables it. Subclasses
    /// reassign this to switch the held body.
    /// </summary>
    public virtual Rigidbody2D CurrentProp
    {
        set
        {
            connector.connectedBody = value;
            connector.enabled = value != null;
            prop = value;
        }
        get
        {
            return prop;
        }
    }

    /// <summary>
    /// Returns true only when a prop was actually taken; a drop always returns false.
    /// </summary>
    public bool TakeDropProp(bool take)
    {
        if (take)
            return TakeProp();
        else
        {
            DropProp();
            return false;
        }
    }
    public void GetSocket(Rigidbody2D soket)
    {
        // A null socket disconnects the joint and hides the cable; a non-null one connects it,
        // shows it and plays the connect sound.
        var isSocet = soket != null;
        soketConnector.connectedBody = soket;
        soketConnector.enabled = isSocet;

        cableRender.enabled = isSocet;
        if (isSocet)
        {
            // The end point is set before Start is called again, so the cable is rebuilt toward
            // the new socket.
            cableComponet.endPoint = soket.transform;
            cableComponet.Start();
            var copter = GetComponent<CopterMovement>();
            copter.AudioSource.PlayOneShot(copter.Connect);
        }
        cableComponet.enabled = isSocet;
    }

    protected virtual bool TakeProp()
    {
        // The grab point is half a unit along the drone's local down, searched with radius 0.25 on
        // takeMask layers.
        var prop = Physics2D.OverlapCircle(transform.position - transform.up / 2, 0.25f, takeMask);
        if (prop != null)
        {
            // The body is moved onto the grab point before it is jointed.
            prop.transform.position = transform.position - transform.up / 2;

            CurrentProp = prop.gameObject.GetComponent<Rigidbody2D>();

            // The body must carry a BoxScript. The handler is told of the pickup, then ties that
            // box's Task to this drone.
            DeliveryHandler.SetDelivery(CurrentProp.GetComponent<BoxScript>(),transform);
            DeliveryHandler.Handler.SetPlayer(CurrentProp.GetComponent<BoxScript>().Task, transform);

            player.hands = true;
            return true;
        }
        return false;
    }


    public virtual void DropProp()
    {
        // Clearing CurrentProp disables the joint before the handler is told about the drop.
        CurrentProp = null;
        player.hands = false;
        DeliveryHandler.Handler.DropDeliveryInstance(transform);

    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // The gizmo marks the grab point with radius radious.
        Gizmos.DrawWireSphere(transform.position - transform.up / 2, radious);
    }


}
