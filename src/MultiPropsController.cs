/*
 * Lets a drone carry up to MaxProp extra props stowed inside it, kept in a queue, besides the one
 * on the joint. Taking while there is room stows the previously held prop. Dropping first brings
 * out the oldest stowed prop before releasing the held one.
 */
using System.Collections.Generic;
using UnityEngine;
public class MultiPropsController : PropController
{
    [Header("MultiPropsController Setting")]
    public int MaxProp;
    public Queue<Rigidbody2D> PropBodys = new Queue<Rigidbody2D>();
    /// <summary>
    /// The held prop is read before the base call grabs the new one and replaces CurrentProp.
    /// </summary>
    protected override bool TakeProp()
    {
        if (PropBodys.Count < MaxProp)
        {
            var lastProp = CurrentProp;
            var result = base.TakeProp();
            if (result)
            {
                if(lastProp!=null)
                PutPropInto(lastProp);
                return true;
            }
            return false;
        }
        // With the queue full, the base grab replaces the joint's body and the previous prop is
        // not stowed.
        return base.TakeProp();
    }

    public override void DropProp()
    {
        // Drops release the jointed prop only once nothing is stowed. Otherwise the oldest stowed
        // body comes back one unit below the drone and becomes CurrentProp.
        if(PropBodys.Count == 0)
        {
            base.DropProp();
        }
        else TakePropOut();
    }

    private void PutPropInto(Rigidbody2D body)
    {
        // Stowed bodies stop simulating and their colliders become triggers, so they sit at the
        // drone's origin as children without pushing against it.
        body.simulated = false;
        body.GetComponent<Collider2D>().isTrigger = true;
        body.transform.parent = transform;
        body.transform.localPosition = Vector3.zero;
        PropBodys.Enqueue(body);
    }

    private void TakePropOut()
    {
        var body = PropBodys.Dequeue();
        body.transform.parent = null;
        body.MovePosition(transform.position + Vector3.down);
        body.GetComponent<Collider2D>().isTrigger = false;
        body.simulated = true;
        CurrentProp = body;
    }
}
