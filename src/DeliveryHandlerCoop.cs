/*
 * Runs deliveries for two players in one scene. Each player has a camera, a pointer sign, distance
 * text, an effector and a current task. A task becomes current when DeliveryGet passes in the task
 * of a box that was picked up. On each physics step, Player1Update and Player2Update place that
 * player's sign at the target's viewport position, clamped to the screen, and pay out once the
 * player is within one unit. Two MoneyProcess coroutines started in Awake take one off each
 * carried task's reward every second, and DropDeliveryInstance clears a player's task and hides
 * its sign.
 */
using System.Collections;
using UnityEngine;

public class DeliveryHandlerCoop : DeliveryHandler
{
    #region System Staff

    [Header("System Staff")]
    public Camera Camera1;
    public Camera Camera2;
    public Transform Sign1;
    public Transform Sign2;
    public TextMesh TextSign1;
    public TextMesh TextSign2;
    public Transform Player1;
    public Transform Player2;
    public PlayerEffector Effector1;
    public PlayerEffector Effector2;

    public DeliveryTask CurrentTask1;
    public DeliveryTask CurrentTask2;
    /// <summary>
    /// Chooses which player's fields MoneyProcess uses; any value other than Player1 is handled as
    /// Player2.
    /// </summary>
    public enum PlayerType
    {
        Player1,
        Player2
    }
    #endregion
    #region System UI
    public static BoxScript RandomDeliveryPrefab
    {
        get
        {
            // The int overload of Random.Range excludes its upper bound, so every prefab in
            // Deliveries can be picked.
            return instance.Deliveries[Random.Range(0, instance.Deliveries.Length)];
        }
    }
    public static Transform GetPostbox
    {
        get
        {
            return instance.Postboxs[Random.Range(0, instance.Postboxs.Length)];
        }
    }
    #endregion
    #region Setup
    public Transform[] Postboxs;

    /// <summary>
    /// Set in Awake. All the static members read through it, so they need Awake to have run first.
    /// </summary>
    private static DeliveryHandlerCoop instance;
    private bool multiTask;
    private Vector3 closetPost;
    private float closetDistance;

    [SerializeField]
    private bool HalfHardness;

    public static int PenaltyPerDropBox
    {
        get
        {
            return 50;
        }
    }

    public static DeliveryTask GetDeliveryTask(Transform player)
    {
        DeliveryTask deliveryTask = new DeliveryTask();
        deliveryTask.Target = DeliveryPosts[Random.Range(0, DeliveryPosts.Count)].transform.position;
        // The reward is twice the rounded horizontal gap. For example, target x 30 and player x
        // 7.4 gives 22.6, which rounds to 23, so the reward is 46. Height is ignored.
        deliveryTask.Money = Mathf.RoundToInt(Mathf.Abs(deliveryTask.Target.x - player.position.x)) * 2;
        // The task is stored for the matching player; for any other transform it is returned but
        // not stored.
        if (player == instance.Player1)
        {
            instance.CurrentTask1 = deliveryTask;
        }
        else if (player == instance.Player2)
        {
            instance.CurrentTask2 = deliveryTask;
        }
        return deliveryTask;
    }

    public IEnumerator MoneyProcess(PlayerType player)
    {
        // Short wait before the first tick, then one tick per second.
        yield return new WaitForSeconds(0.1f);
        while (true)
        {
            if (player == PlayerType.Player1)
            {
                // The countdown and its label run only while the task has a box. Otherwise the
                // timer label is blanked.
                if (this.CurrentTask1 != null && this.CurrentTask1.TaskDelivery != null)
                {
                    this.CurrentTask1.Money--;
                    this.Effector1.MoneyTimerText.text = this.CurrentTask1.Money.ToString();
                }
                else
                {
                    this.Effector1.MoneyTimerText.text = string.Empty;
                }
            }
            else
            {
                if (this.CurrentTask2 != null && this.CurrentTask2.TaskDelivery != null)
                {
                    this.CurrentTask2.Money--;
                    this.Effector2.MoneyTimerText.text = this.CurrentTask2.Money.ToString();
                }
                else
                {
                    this.Effector2.MoneyTimerText.text = string.Empty;
                }
            }
            yield return new WaitForSeconds(1f);
        }
    }

    private void Awake()
    {
        instance = this;
        DeliveryHandler.Handler = this;
        if (this.HalfHardness)
        {
            GlobalLevel.HardnessLevel = .5f;
        }
        StartCoroutine(MoneyProcess(PlayerType.Player1));
        StartCoroutine(MoneyProcess(PlayerType.Player2));
    }

    #endregion
    /// <summary>
    /// Both players are handled on every physics step, each one on its own.
    /// </summary>
    public void FixedUpdate()
    {
        Player1Update();
        Player2Update();
    }

    private void Player1Update()
    {
        if (CurrentTask1 == null || CurrentTask1.TaskDelivery == null)
        {
            return;
        }
        // Viewport coordinates run from 0 to 1. Clamping keeps the sign 5% from the sides, 10%
        // from the bottom and 25% from the top. z is zeroed and the sign is then moved 10 units
        // along world z.
        Vector3 targetPos = Camera1.WorldToViewportPoint(this.CurrentTask1.Target);
        targetPos.z = 0;
        targetPos.x = Mathf.Clamp(targetPos.x, 0.05f, 0.95f);
        targetPos.y = Mathf.Clamp(targetPos.y, 0.1f, 0.75f);
        float dist = (this.CurrentTask1.Target - this.Player1.position).magnitude;
        // Shows whole units left to the target.
        TextSign1.text = (Mathf.Round(dist)).ToString();
        Sign1.transform.position = Camera1.ViewportToWorldPoint(targetPos) + Vector3.forward * 10;
        // Arrival means within one unit of the target. The reward goes into both the label and the
        // effector's money field.
        if (dist < 1)
        {
            Sign1.gameObject.SetActive(false);
            // The label is parsed as an int, so it must always hold a whole number.
            this.Effector1.Money.text = (CurrentTask1.Money + int.Parse(Effector1.Money.text)).ToString();
            this.Effector1.money += CurrentTask1.Money;
            GameObject.Instantiate(Effector1.MoneyEffector).transform.position = this.Player1.position;
            this.Effector1.Sounder.PlayOneShot(Effector1.GetMoney);
            this.CurrentTask1.From.Disable = false;
            // Destroying the box and nulling the task ends this per-step work and the MoneyProcess
            // countdown for this player.
            GameObject.Destroy(this.CurrentTask1.TaskDelivery.gameObject);
            this.CurrentTask1 = null;
        }
    }

    /// <summary>
    /// Same steps as Player1Update, using the second player's camera, sign, effector and task.
    /// </summary>
    private void Player2Update()
    {
        if (CurrentTask2 == null || CurrentTask2.TaskDelivery == null)
        {
            return;
        }
        Vector3 targetPos = Camera2.WorldToViewportPoint(this.CurrentTask2.Target);
        targetPos.z = 0;
        targetPos.x = Mathf.Clamp(targetPos.x, 0.05f, 0.95f);
        targetPos.y = Mathf.Clamp(targetPos.y, 0.1f, 0.75f);
        float dist = (this.CurrentTask2.Target - this.Player2.position).magnitude;
        TextSign2.text = (Mathf.Round(dist)).ToString();
        Sign2.transform.position = Camera2.ViewportToWorldPoint(targetPos) + Vector3.forward * 10;
        if (dist < 1)
        {
            Sign2.gameObject.SetActive(false);
            this.Effector2.Money.text = (CurrentTask2.Money + int.Parse(Effector2.Money.text)).ToString();
            this.Effector2.money += CurrentTask2.Money;
            GameObject.Instantiate(Effector2.MoneyEffector).transform.position = this.Player2.position;
            this.Effector2.Sounder.PlayOneShot(Effector2.GetMoney);
            this.CurrentTask2.From.Disable = false;
            GameObject.Destroy(this.CurrentTask2.TaskDelivery.gameObject);
            this.CurrentTask2 = null;
        }
    }

    public override void DeliveryGet(BoxScript delivery, Transform player)
    {
        // Matches the transform by reference. A transform that is neither player is ignored and no
        // sign is shown.
        if (player == instance.Player1)
        {
            instance.CurrentTask1 = delivery.Task;
            instance.Sign1.gameObject.SetActive(true);
        }
        else if (player == instance.Player2)
        {
            instance.CurrentTask2 = delivery.Task;
            instance.Sign2.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fills in only the target. Money stays 0 until SetPlayer prices it for the player who comes
    /// for it, and again for the one who carries it.
    /// </summary>
    public override DeliveryTask GetDeliveryTask()
    {
        return new DeliveryTask()
        {
            Target = DeliveryHandler.DeliveryPosts[Random.Range(0, DeliveryPosts.Count)].transform.position,
        };
    }

    public override void SetPlayer(DeliveryTask task, Transform player)
    {
        // Prices the task from the given player's position and is called again for the carrier.
        // For example, target x 10 and carrier x 4 gives a reward of 12.
        task.Money = Mathf.RoundToInt(Mathf.Abs(task.Target.x - player.position.x)) * 2;
        task.Player = player;
    }

    public override void DropDeliveryInstance(Transform player)
    {
        // Hides the sign together with clearing the task, so no pointer is left aiming at a target
        // that was dropped.
        if (Player1.Equals(player))
        {
            Sign1.gameObject.SetActive(false);
            this.CurrentTask1 = null;
        }
        else if (Player2.Equals(player))
        {
            Sign2.gameObject.SetActive(false);
            this.CurrentTask2 = null;
        }
    }
}
