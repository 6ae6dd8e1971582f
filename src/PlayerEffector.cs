/*
 * Runs the HUD and game-over screen for one drone. It mirrors the drone's battery and health
 * events into text fields, counts down a 360-second timer when Timer is set, and scales a glitch
 * effect up as the battery falls below 15. A battery below zero, health at or below zero, or the
 * timer reaching zero all end in DeadAction, which writes the result, stops the drone and
 * deactivates this object. With player2 set, the two effectors compare their money to pick a
 * winner. The static instance, and MoneyCount through it, refer to whichever effector ran Start
 * most recently.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerEffector : MonoBehaviour
{
    /// <summary>
    /// Per-effector score. MoneyCount reaches only the copy in instance, while DeadAction reads
    /// this object's own and player2's.
    /// </summary>
    internal int money;
    public static int MoneyCount
    {
        get { return instance.money; }
        set
        {
            // Totals are clamped at zero: setting -5 shows and stores 0.
            if(value < 0) 
                value = 0;
            instance.Money.text = value.ToString();
            instance.money = value;
        }
    }
    public PlayerEffector player2;
    public int moneytimer;
    public Text Info;
    public Text Timer;
    public int plthis; public int plthat;
    public bool timer;
    public Text Energy;
    public Text Healty;
    public Text GlobalMoney;
    public Text Money;
    public Text MoneyTimerText;
    public GameObject Death;
    public Text DeathText;
    public bool Charge;
    public GameObject MoneyEffector;
    public AudioSource Sounder;
    public AudioClip GetMoney, LoseMoney, NewTask, Lose;
    public GameObject LArrow, RArrow;
    public GlitchEffect GlitchEffect;
    /// <summary>
    /// Lowered by TimerMinus once a second. In two-player games DeadAction reads it to tell whether
    /// time ran out.
    /// </summary>
    int seconds = 360;


    public static PlayerEffector instance;
    public static PlayerEffector GetEffector => instance;

    [SerializeField]
    CopterMovement player;

    void Start()
    {
        // The static instance is assigned here, so MoneyCount throws if it is used before any
        // effector's Start.
        instance = this;
        GlobalMoney.text = PlayerPrefs.GetInt("Money").ToString();
        Sounder = GetComponent<AudioSource>();
        // A drone set in the inspector is kept; otherwise the manager's global player is used.
        if (player == null)
        {
            player = DeliveryManager.GlobalPlayer.GetComponent<CopterMovement>();
        }

        // When the global player changes, this effector follows it, and the battery and health
        // listeners move from the old drone to the new one.
        DeliveryManager.PlayerChangeEvent.AddListener((value) =>
        {
            player.BatteryChangeEvent.RemoveListener(OnBatteryChange);
            player.HeathChangeEvent.RemoveListener(OnHeathChange);
            player = value;
            player.BatteryChangeEvent.AddListener(OnBatteryChange);
            player.HeathChangeEvent.AddListener(OnHeathChange);
        });

        // First subscription. The listener above moves these handlers when the player changes.
        player.BatteryChangeEvent.AddListener(OnBatteryChange);
        player.HeathChangeEvent.AddListener(OnHeathChange);
        //собвтиве на игрока
        Healty.text = player.Health.ToString();

        // The first tick comes one second after Start, then one every second.
        if (Timer != null)
            InvokeRepeating("TimerMinus", 1, 1f);

        InvokeRepeating("GlitchEnergy", 1, 1f);

    }
    public void GlitchEnergy()
    {
        // Glitch strength is 1 − battery/15: battery 6 gives 0.6 and battery 0 gives 1. From 15
        // upward all three strengths are set to 0.
        if (player.Battery < 15)
        {
            GlitchEffect.intensity = 1f - player.Battery / 15f;
            GlitchEffect.colorIntensity = 1f - player.Battery / 15f;
            GlitchEffect.flipIntensity = 1f - player.Battery / 15f;
        }
        else
        {
            GlitchEffect.intensity = 0;
            GlitchEffect.colorIntensity = 0;
            GlitchEffect.flipIntensity = 0;
        }
    }

    public void TimerMinus()
    {
        if (seconds > 0)
        {
            seconds--;
            Timer.text = seconds.ToString();
        }
        else DeadAction();
    }

    public void OnBatteryChange(float value)
    {
        // The battery is read from the drone rather than from the argument. A value of exactly 0
        // is still displayed; only a negative value ends the game.
        if (player.Battery >= 0)
        {
            Energy.text = player.Battery.ToString("0.0");
            return;
        }
        DeadAction();
    }
    public void OnHeathChange(float value)
    {
        // Health at 0, which the drone's setter clamps to, counts as death.
        Healty.text = value.ToString();
        if (value <= 0)
        {
            DeadAction();
        }
    }
    private void DeadAction()
    {
        Death.SetActive(true);
        if(player2 == null)
        {
            // Single player: a battery under 1 is reported as running out, anything else as a
            // crash.
            if (player.Battery < 1)
            {
                DeathText.text = "The Battery is low\nYOUR SCORE: \n$" + money;
            }
            else DeathText.text = "CRUSHED\nYOUR SCORE: \n$" + money;
        }
        else
        {
            // Before time runs out this drone has died, so the other player wins, unless Hands2,
            // active only on a dead drone, shows the other one died first.
            if (seconds > 0)
            {
                if (player2.player.Hands2.activeSelf)
                {
                    DeathText.text = "Player " + plthis + " wins:\n$" + money;
                }
                else
                {
                    DeathText.text = "Player " + plthat + " wins:\n$" + player2.money;
                }
            }
            else
            {
                // A tie goes to the other player, plthat.
                if (money > player2.money)
                    DeathText.text = "Player " + plthis + " wins:\n$" + money;
                else
                    DeathText.text = "Player " + plthat + " wins:\n$" + player2.money;
            }


        }
        // The drone stops responding, tumbles freely under gravity scale 1, and swaps Hands1 for
        // Hands2, which the other effector checks.
        player.canmove = false;
        player.rb.freezeRotation = false;
        player.rb.gravityScale = 1;
        player.Hands1.SetActive(false);
        player.Hands2.SetActive(true);
        Energy.text = "0";
        Healty.text = "0";
        GlitchEffect.intensity = 0;
        GlitchEffect.flipIntensity = 0;
        // The object is deactivated last, after the texts and effects have been set.
        gameObject.SetActive(false);
    }

    public void Ouch()
    {
        // Half-strength glitch with no timed reset; it stays until another call changes it.
        GlitchEffect.enabled = true;
        GlitchEffect.intensity = .5f;
        GlitchEffect.flipIntensity = .5f;
    }

}
