/*
 * Drives the copter picker in the menu. NextCopter moves idCurrent through Copters and wraps at
 * both ends, and UpdateData sends the chosen copter's stats, icon, price and lock state to the UI,
 * stores the choice under "CDrone" and raises OnCopterChange. SavedDrone holds one owned flag per
 * copter and is copied to PlayerPrefs keys "DroneBuyData0", "DroneBuyData1" and so on. Start loads
 * those keys and then saves them back, which sizes the array to Copters.Length. BuyDrone takes the
 * price from the stored "Money", marks the current copter as owned and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CopterChoose : MonoBehaviour
{
    [Header("Copters")]
    public CopterMovement[] Copters;
    public CopterMovement currentCopter;
    public int idCurrent;
    public int[] DroneCost;
    [SerializeField]
    private bool[] SavedDrone;

    [Header("Bar")]
    [SerializeField]
    private Text Cost;
    [SerializeField]
    private Transform batteryShow;
    [SerializeField]
    private Transform healthShow;
    [SerializeField]
    private Transform speedShow;
    [SerializeField]
    private Transform bearingCapacityShow;

    [Header("Max Params")]
    [SerializeField]
    private float maxBattery;
    [SerializeField]
    private float maxHealth;
    [SerializeField]
    private float maxSpeed;
    [SerializeField]
    private float maxBearingCapacity;

    [Header("Other")]
    [SerializeField]
    private GameObject lockScreen;
    [SerializeField]
    private Button startButton;
    [SerializeField]
    private Image DroneImage;

    public MenuInterface MI;

    private float battery;
    private float health;
    private float speed;
    private float bearingCapacity;

    /// <summary>
    /// Reads the owned flag of the copter on display, so idCurrent must be a valid index into
    /// SavedDrone.
    /// </summary>
    public bool IsDronAvailable
    {
        get
        {
            return this.SavedDrone[this.idCurrent];
        }
    }
    /// <summary>
    /// Static copy of the last copter set by UpdateData, for code that holds no reference to this
    /// picker.
    /// </summary>
    public static CopterMovement CurrentCopter { get; private set; }

    public static UnityEvent OnCopterChange = new UnityEvent();

    public float Battery
    {
        get
        {
            return battery;
        }

        set
        {
            battery = value;
            // The ratio sets the bar's target x scale. For example, battery 50 with maxBattery 100
            // eases the bar to half width.
            StartCoroutine(SetScaleLerp(value / maxBattery, batteryShow));
        }
    }
    public float Health
    {
        get
        {
            return health;
        }

        set
        {
            health = value;
            StartCoroutine(SetScaleLerp(value / maxHealth, healthShow));
        }
    }
    public float Speed
    {
        get
        {
            return speed;
        }

        set
        {
            speed = value;
            StartCoroutine(SetScaleLerp(value / maxSpeed, speedShow));
        }
    }
    public float BearingCapacity
    {
        get
        {
            return bearingCapacity;
        }

        set
        {
            bearingCapacity = value;
            StartCoroutine(SetScaleLerp(value / maxBearingCapacity, bearingCapacityShow));
        }
    }

    private void Start()
    {
        LoadBuyData();
        SaveBuyData();
    }

    public void BuyDrone()
    {
        // The check and the deduction both read "Money" from PlayerPrefs. With cost 300 and money
        // 250 the method does nothing: no charge, no sound, no unlock.
        if (this.DroneCost[this.idCurrent] <= PlayerPrefs.GetInt("Money"))
        {
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - this.DroneCost[this.idCurrent]);
            MI.UpdateMoneyText();
            this.SavedDrone[this.idCurrent] = true;
            SteamStatsAndAchievements.s_DroneUnlocked++;
            // SaveBuyData writes every flag and then refreshes the panel, which hides the lock
            // screen and enables the start button.
            SaveBuyData();
            UpdateData();
            MI.audiosource.PlayOneShot(MI.check);
            this.MI.Play.Select();
        }
    }

    public void LoadBuyData()
    {
        int i = 0;
        List<bool> data = new List<bool>();
        // Reads keys in order from index 0 and stops at the first missing one; whatever count it
        // finds replaces SavedDrone entirely.
        while (PlayerPrefs.HasKey("DroneBuyData" + i))
        {
            data.Add(PlayerPrefs.GetInt("DroneBuyData" + i) == 0 ? false : true);
            i++;
        }
        if (i != 0)
        {
            this.SavedDrone = data.ToArray();
        }
        else
        {
            // When no keys exist yet, the SavedDrone values set in the inspector are written as
            // the first save.
            SaveBuyData();
        }
    }
    public void SaveBuyData()
    {
        // Resize pads new slots with false (not owned) or drops extra flags. For example, 3 saved
        // flags and 5 copters gives two extra unowned slots.
        if (SavedDrone.Length != Copters.Length)
        {
            System.Array.Resize(ref SavedDrone, Copters.Length);
        }
        for (int i = 0; i < SavedDrone.Length; i++)
        {
            PlayerPrefs.SetInt("DroneBuyData" + i, SavedDrone[i] == false ? 0 : 1);
        }
        UpdateData();
    }

    public void UpdateData()
    {
        currentCopter = Copters[idCurrent];
        // Stops the bar easing started for the previous copter, so two coroutines never pull the
        // same bar toward different targets.
        StopAllCoroutines();
        Battery = currentCopter.Characteristics.Battery;
        Health = currentCopter.Characteristics.Health;
        Speed = currentCopter.Characteristics.Speed;
        BearingCapacity = currentCopter.Characteristics.BearingCapacity;
        // The lock screen and the start button both follow the owned flag of the shown copter.
        lockScreen.SetActive(!SavedDrone[idCurrent]);
        startButton.interactable = this.SavedDrone[idCurrent];
        DroneImage.sprite = currentCopter.Icon;
        PlayerPrefs.SetInt("CDrone", idCurrent);
        Cost.text = "$" + DroneCost[idCurrent].ToString();
        CurrentCopter = currentCopter;

        OnCopterChange.Invoke();
    }

    public void NextCopter(int next)
    {
        // next is a step such as -1 or +1. With 4 copters, stepping -1 from index 0 gives 3, and
        // stepping +1 from 3 gives 0.
        idCurrent += next;
        if (idCurrent < 0)
        {
            idCurrent = Copters.Length - 1;
        }
        else if (idCurrent >= Copters.Length)
        {
            idCurrent = 0;
        }
        UpdateData();
        this.MI.audiosource.PlayOneShot(MI.select);
    }

    public IEnumerator SetScaleLerp(float scalevalue, Transform transf)
    {
        // Target scale is (scalevalue, 1, 1), so only the bar's length changes. For example, 0.5
        // gives (0.5, 1, 1).
        Vector3 scale = Vector3.one + Vector3.right * (scalevalue - 1);
        // Each physics step covers 8% of the remaining gap. The loop ends once the squared gap
        // falls under 0.0001, that is, within 0.01.
        while ((transf.localScale - scale).sqrMagnitude > 0.0001f)
        {
            transf.localScale = Vector3.Lerp(transf.localScale, scale, 0.08f);
            yield return new WaitForFixedUpdate();
        }
    }
}
