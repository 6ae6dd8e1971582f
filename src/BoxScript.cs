/*
 * A delivery box whose task money drops by one each second. It breaks apart when that money
 * reaches zero or when it hits something other than the player at a relative speed above 4. A
 * Player-tagged collider entering its trigger is recorded and, with AutoTake set, asked to take
 * the box. Electric boxes also turn on the main camera's glitch effect and keep the copter battery
 * at 100 while the player overlaps. BoxDestroed drops the box from the player, charges the
 * penalty, frees child pieces as debris and removes the box.
 */
using UnityEngine;
using System.Collections;

public class BoxScript : TriggerObject
{
    /// <summary>
    /// Set only when a Player-tagged collider enters the trigger, so it can still be null when
    /// BoxDestroed runs, which is why the drop call there is null-conditional.
    /// </summary>
    PropController player;
    public GameObject Boom;
    public DeliveryTask Task;
    public bool electricity, heavy, boom;



    private GlitchEffect GlitchEffect;
    private CopterMovement copterMovement;

    protected override void EnterEvent(Collider2D other)
    {
        if (other.tag == "Player")
        {
            player = other.GetComponent<PropController>();

            if (player.AutoTake)
            {
                player.TakeDropProp(true);
            }
        }
    }


    protected virtual void OnCollisionEnter2D(Collision2D coll)
    {
        // Relative speed must exceed 4. A box striking the ground at 5 units per second breaks,
        // while any collision with the player is ignored.
        if (coll.relativeVelocity.magnitude > 4 && coll.gameObject.tag != "Player")
        {
            BoxDestroed();
        }
    }

    void Start()
    {
        StartCoroutine(MoneyProcess());
        // Both references are fetched only for electric boxes, and every trigger handler tests
        // electricity before using them.
        if (electricity)
        {
            GlitchEffect = Camera.main.GetComponent<GlitchEffect>();
            copterMovement = DeliveryManager.GlobalPlayer.GetComponent<CopterMovement>();
        }
    }


    void OnTriggerEnter2D(Collider2D collision)
    {
        EnterEvent(collision);
        if (electricity && collision.gameObject.tag == "Player")
        {
            GlitchEffect.intensity = 1;
            GlitchEffect.colorIntensity = 1;
            GlitchEffect.flipIntensity = 1;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (electricity && collision.gameObject.tag == "Player")
        {
            // Runs on every physics step of the overlap, so the battery stays pinned at 100 until
            // the player leaves.
            copterMovement.Battery = 100;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (electricity && collision.gameObject.tag == "Player")
        {
            GlitchEffect.intensity = 0;
            GlitchEffect.colorIntensity = 0;
            GlitchEffect.flipIntensity = 0;
        }
    }

    public IEnumerator MoneyProcess()
    {
        // With Money 3 it drops to 2 at 0.1 s, 1 at 1.1 s and 0 at 2.1 s, when the box is
        // destroyed.
        yield return new WaitForSeconds(0.1f);
        while (true)
        {
            Task.Money--;
            if (Task.Money <= 0)
            {
                BoxDestroed();
            }
            yield return new WaitForSeconds(1);
        }
    }

    public virtual void BoxDestroed()
    {
        player?.DropProp();
        SteamStatsAndAchievements.s_CrushedPacks++;

        if(Task.From != null) Task.From.Disable = false;
        // Deducted from the global money count on every destruction, whatever the cause.
        PlayerEffector.MoneyCount -= DeliveryManager.PenaltyPerDropBox;
        DeliveryManager.SetActiveSign(false);

        // Children with a Collider2D become live debris, and the rest are destroyed. Without boom
        // each piece turns dynamic and gets a force of (r, 1) × 50, with r in [-1, 1]. For
        // example, r = 0.5 gives (25, 50).
        for(int i = transform.childCount - 1; i >= 0; i--)
        {
            if (transform.GetChild(i).GetComponent<Collider2D>())
            {
                transform.GetChild(i).GetComponent<Collider2D>().enabled = true;
                if (!boom)
                {
                    Rigidbody2D RB = transform.GetChild(i).GetComponent<Rigidbody2D>();
                    RB.bodyType = RigidbodyType2D.Dynamic;
                    RB.AddForce((Random.Range(-1f, 1f) * Vector2.right + Vector2.up) * 50);
                }
            }
            else Destroy(transform.GetChild(i).gameObject);
        }

        // Children are detached so the debris is not destroyed together with this object on the
        // next line.
        transform.DetachChildren();
        if (boom)
        {
            Boom.SetActive(true);
        }
        Destroy(gameObject);
    }
}
