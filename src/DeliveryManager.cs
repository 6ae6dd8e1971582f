/*
 * Single-player version: tracks one task in slot 0 of the inherited CurrentTask and steers one
 * sign toward its target every frame. When the player comes within one unit, it adds the reward to
 * PlayerEffector.MoneyCount, raises delivery counters, including the one in GlobalLevel that
 * drives level progress, and destroys the box. Setting GlobalPlayer swaps the tracked player and
 * raises PlayerChangeEvent with its CopterMovement. Awake registers the static instance, uses
 * PlayerEffector.GetEffector when no effector is set, and starts ShowMoney, which refreshes the
 * reward label every second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class DeliveryManager : DeliveryHandler
{
    [Header("System Staff")]
    public Camera ManagerCamera;
    public Transform Sign;
    public TextMesh TextSign;
    public Transform Player;
    public Transform[] Postboxs;
    public PlayerEffector Effector;

    public static OnPlayerChange PlayerChangeEvent = new OnPlayerChange();
    public class OnPlayerChange : UnityEvent<CopterMovement>
    {
    }

    public static BoxScript RandomDeliveryPrefab
    {
        get
        {
            return Handler.Deliveries[Random.Range(0, Handler.Deliveries.Length)];
        }
    }
    public static Transform GetPostbox
    {
        get
        {
            return instance.Postboxs[Random.Range(0, instance.Postboxs.Length)];
        }
    }
    public static Transform GlobalPlayer
    {
        get
        {
            return instance.Player;
        }
        set
        {
            instance.Player = value;
            // Listeners get the new transform's CopterMovement, which is null if the transform has
            // none.
            PlayerChangeEvent.Invoke(GlobalPlayer.GetComponent<CopterMovement>());
        }
    }
    
    private static DeliveryManager instance;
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

    public static void SetActiveSign(bool active)
    {
        instance.Sign.gameObject.SetActive(active);
    }

    public override DeliveryTask GetDeliveryTask()
    {
        DeliveryTask deliveryTask = new DeliveryTask();
        deliveryTask.Target = DeliveryPosts[Random.Range(0, DeliveryPosts.Count)].transform.position;
        // Priced from the tracked player at creation. For example, a gap of 15.6 in x rounds to
        // 16, so the reward is 32.
        deliveryTask.Money = Mathf.RoundToInt(Mathf.Abs(deliveryTask.Target.x - instance.Player.position.x)) * 2;
        return deliveryTask;
    }

    /// <summary>
    /// Tells the box it is destroyed and then empties slot 0; slot 0 must hold a task with a box.
    /// </summary>
    public static void DropTask()
    {
        instance.CurrentTask[0].TaskDelivery.BoxDestroed();
        instance.CurrentTask[0] = null;
    }

    public IEnumerator ShowMoney()
    {
        yield return new WaitForSeconds(0.1f);
        while (true)
        {
            // Every slot writes the same label, so the last slot decides what is shown. The reward
            // is not counted down here.
            foreach (DeliveryTask task in CurrentTask)
            {
                if (task != null && task.TaskDelivery != null)
                {
                    this.Effector.MoneyTimerText.text = task.Money.ToString();
                }
                else
                {
                    this.Effector.MoneyTimerText.text = string.Empty;
                }
            }
            yield return new WaitForSeconds(1f);
        }
    }
    public override void DeliveryGet(BoxScript delivery, Transform player)
    {
        this.OnCurrentTasksChange(delivery.Task);
    }
    private void Awake()
    {
        instance = this;
        DeliveryHandler.Handler = this;
        if (Effector == null)
        {
            Effector = PlayerEffector.GetEffector;
        }
        if (this.HalfHardness)
        {
            GlobalLevel.HardnessLevel = .5f;
        }
        StartCoroutine(this.ShowMoney());
    }

    /// <summary>
    /// A new pickup replaces whatever was in slot 0 and shows the sign.
    /// </summary>
    private void OnCurrentTasksChange(DeliveryTask task)
    {
        this.Sign.gameObject.SetActive(true);
        this.CurrentTask[0] = task;
    }

    // Update is called once per frame
    public void Update()
    {
        // Only slot 0 is tracked while multiTask is false.
        if (multiTask == false)
        {
            if (CurrentTask[0] != null)
            {
                if (CurrentTask[0].TaskDelivery != null)
                {
                    Vector3 targetPos = ManagerCamera.WorldToViewportPoint(this.CurrentTask[0].Target);
                    targetPos.z = 0;
                    targetPos.x = Mathf.Clamp(targetPos.x, 0.05f, 0.95f);
                    targetPos.y = Mathf.Clamp(targetPos.y, 0.1f, 0.75f);
                    float dist = (this.CurrentTask[0].Target - this.Player.position).magnitude;
                    TextSign.text = (Mathf.RoundToInt(dist)).ToString();
                    Sign.transform.position = ManagerCamera.ViewportToWorldPoint(targetPos) + Vector3.forward * 10;

                    if (dist < 1)
                    {
                        Sign.gameObject.SetActive(false);
                        PlayerEffector.MoneyCount += CurrentTask[0].Money;
                        SteamStatsAndAchievements.s_DeliveredPacks++;
                        SteamStatsAndAchievements.s_EarnedMoney += CurrentTask[0].Money;
                        GameObject.Instantiate(PlayerEffector.instance.MoneyEffector).transform.position = Player.position;
                        PlayerEffector.instance.Sounder.PlayOneShot(PlayerEffector.instance.GetMoney);
                        // The count is raised only when a GlobalLevel exists, since the
                        // DeliveredPackegesCount property reads its Instance.
                        if (GlobalLevel.Instance != null)
                        {
                            // Reads the count, adds one and writes it back, which runs
                            // OnDeliveriCountChange.
                            GlobalLevel.DeliveredPackegesCount++;
                        }
                        this.CurrentTask[0].From.Disable = false;
                        GameObject.Destroy(CurrentTask[0].TaskDelivery.gameObject);
                        CurrentTask[0] = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Left empty because pricing happens in GetDeliveryTask.
    /// </summary>
    public override void SetPlayer(DeliveryTask task, Transform player)
    {
    }

    /// <summary>
    /// The player argument is ignored; slot 0 is always cleared.
    /// </summary>
    public override void DropDeliveryInstance(Transform player)
    {
        this.Sign.gameObject.SetActive(false);
        this.CurrentTask[0] = null;
    }
}
