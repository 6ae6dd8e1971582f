/*
 * Drives one drone. Each physics step it reads keyboard axes (player1) or the second axis set plus
 * an on-screen joystick (player2), turns them into forces scaled by the speed stats, and animates
 * the propellers, eye and arms. Battery and health are stored in CurrentCharacteristics without
 * the bonuses in ExtraCharacteristics, and each change is broadcast through a ValueChangeEvent.
 * Start copies the base stats into the current ones and launches GameProcess, which applies saved
 * upgrades and then charges or drains the battery in an endless loop. Hard collisions cost health
 * and trigger a one-second glitch, and the Jump buttons toggle grabbing through PropController.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class CopterMovement : MonoBehaviour
{
    public PlayerEffector playerEffector;
    public bool player1;
    public bool player2;
    public Sprite Icon;
    public GameObject[] vint;
    public VariableJoystick variableJoystick;
    public Rigidbody2D rb;
    public Transform eye;
    public AudioSource AudioSource;
    public AudioClip[] pup;
    public AudioClip[] Ouch;
    public AudioClip Connect;
    public GameObject Hand1;
    public GameObject Hand2;
    public GameObject Hand11;
    public GameObject Hand21;
    public GameObject Hands1;
    public GameObject Hands2;
    public bool hands;
    /// <summary>
    /// Set while a PUP or Fires coroutine is pending, so at most one movement sound starts per 0.15
    /// seconds.
    /// </summary>
    private bool sound;
    public bool inbuilding;
    /// <summary>
    /// Running time accumulated only while moving without fire; it drives the propeller flap phase.
    /// </summary>
    float sin;
    PropController propController;
    public bool fire;
    public ParticleSystem[] Pfire;

    public Characteristics Characteristics; // Машины в первике
    public Characteristics CurrentCharacteristics; // Машина в текущий момент
    public UpgradeContainer Upgrades;
    public ExtraCharacteristics ExtraCharacteristics;

    /// <summary>
    /// A concrete subclass of UnityEvent&lt;float&gt;, so these events can be created and
    /// serialized as fields.
    /// </summary>
    public class ValueChangeEvent : UnityEvent<float> { }
    public bool canmove = true;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only colliders tagged "Build" count. Leaving any one of them clears the flag even if
        // another is still overlapped.
        if(collision.gameObject.tag == "Build") inbuilding = true;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Build") inbuilding = false;
    }
    // CharacteristicChange
    public ValueChangeEvent BatteryChangeEvent = new ValueChangeEvent();
    public ValueChangeEvent HeathChangeEvent = new ValueChangeEvent();

    public float Battery
    {
        // Example: stored battery 50 and ExtraBattery 20 read as 70; assigning 65 stores 45. The
        // event receives the full value including the bonus.
        get => CurrentCharacteristics.Battery + ExtraCharacteristics.ExtraBattery;
        set
        {
            CurrentCharacteristics.Battery = value - ExtraCharacteristics.ExtraBattery;
            BatteryChangeEvent.Invoke(Battery);
        }
    }
    /// <summary>
    /// The maximum is based on the unchanging base stats, not the current ones.
    /// </summary>
    public float MaxBattery => Characteristics.Battery + ExtraCharacteristics.ExtraBattery;
    public float Health
    {
        // Health is stored without the bonus in the same way as Battery.
        get => CurrentCharacteristics.Health + ExtraCharacteristics.ExtraHealth;
        set
        {
            CurrentCharacteristics.Health = value - ExtraCharacteristics.ExtraHealth;
            // A negative result is clamped by assigning 0 through this same setter, which stores
            // -ExtraHealth and fires the event with 0.
            if (Health < 0) Health = 0;
            HeathChangeEvent.Invoke(Health);
        }
    }
    /// <summary>
    /// SpeedY is built from BearingCapacity, not from Speed.
    /// </summary>
    public float SpeedX => Characteristics.Speed + ExtraCharacteristics.SpeedXExtra;
    public float SpeedY => Characteristics.BearingCapacity + ExtraCharacteristics.SpeedYExtra;
    public float PackageSafety { get; set; }
    public float Durability { get; set; }
    public float BearingCapacity { get; set; }
    public bool Charge;

    private void Start()
    {
        // Current stats must be filled from the base ones before GameProcess starts reading the
        // battery.
        CurrentCharacteristics.TakeAllValue(Characteristics);
        rb = GetComponent<Rigidbody2D>();
        propController = GetComponent<PropController>();
        StartCoroutine(GameProcess());
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag.Equals("Box")) return;
        // Impacts with a squared relative speed up to 15 do nothing. Above that, damage is
        // floor(sq/15): a speed of 5 (sq 25) costs 1, and a speed of 8 (sq 64) costs 4. Box
        // collisions never hurt.
        if(collision.relativeVelocity.sqrMagnitude > 15)
        {
            Health -= Mathf.FloorToInt(collision.relativeVelocity.sqrMagnitude / 15);
            StartCoroutine("Glitch");
            AudioSource.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
            AudioSource.PlayOneShot(Ouch[UnityEngine.Random.Range(0, Ouch.Length)]);
        }
    }

    public void FixedUpdate()
    {
        if (canmove)
        {
            bool joystickMoved = false;
            // A constant downward push of 5 each step, applied before any thrust.
            rb.AddForce(Vector2.down * 100 * 0.05f);
            if (player2 && variableJoystick != null)
            {
                // Any nonzero input from either the second axis set or the joystick counts as
                // movement, and the player1 branch below is then skipped for this step.
                if (Input.GetAxis("Vertical2") != 0 || Input.GetAxis("Horizontal2") != 0 || variableJoystick.Horizontal != 0 || variableJoystick.Vertical != 0)
                {
                    joystickMoved = true;
                    // Both sources are added together, with vertical weighted 20 and horizontal
                    // 10.
                    Vector2 moveVector = Vector2.up * 20 * variableJoystick.Vertical + Vector2.right * 10 * variableJoystick.Horizontal + Vector2.up * 20 * Input.GetAxis("Vertical2") + Vector2.right * 10 * Input.GetAxis("Horizontal2");
                    // Full right input with SpeedX 10 gives 10·10·0.01 = 1 unit of force.
                    rb.AddForce(((moveVector.x) * SpeedX * Vector2.right + moveVector.y * SpeedY * Vector2.up) * 0.01f);
                    // Tilt tracks only the joystick, up to 30° opposite the horizontal input,
                    // moving at most 1° per step.
                    rb.rotation = Mathf.MoveTowards(rb.rotation, -variableJoystick.Horizontal * 30, 1);
                    eye.localPosition = Vector2.Lerp(eye.localPosition,new Vector2(variableJoystick.Horizontal, variableJoystick.Vertical)/20,.1f);
                    if (fire)
                    {
                        for (int i = 0; i < Pfire.Length; i++)
                        {
                            Pfire[i].Emit(1);
                        }
                        // The sound flag keeps this from starting a new coroutine until the
                        // pending one clears it.
                        if (sound == false)
                        {
                            sound = true;
                            StartCoroutine("Fires");
                        }
                    }
                    else
                    {
                        // The propellers' x scale oscillates with sin(20·t), which flaps them
                        // while flying without fire.
                        sin += Time.fixedDeltaTime;
                        for (int i = 0; i < vint.Length; i++)
                        {
                            vint[i].transform.localScale = new Vector2(Mathf.Sin(sin * 20),1);
                        }

                        if (sound == false)
                        {
                            sound = true;
                            StartCoroutine("PUP");
                        }
                    }
                }

            }
            // Runs when the player2 branch did not move the drone this step. Forces below are
            // applied even with zero input, in which case they add nothing.
            if (player1 && !joystickMoved)
            {
                if (Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0)
                {
                    if (fire)
                    {
                        for (int i = 0; i < Pfire.Length; i++)
                        {
                            Pfire[i].Emit(1);
                        }
                        if(sound == false)
                        {
                            sound = true;
                            StartCoroutine("Fires");
                        }
                    }
                    else
                    {
                        sin += Time.fixedDeltaTime;
                        for (int i = 0; i < vint.Length; i++)
                        {
                            vint[i].transform.localScale = new Vector2(Mathf.Sin(sin * 20), 1);
                        }

                        if (sound == false)
                        {
                            sound = true;
                            StartCoroutine("PUP");
                        }
                    }
                }
                // Same weighting and scaling as the player2 branch, but from the first axis set
                // only.
                Vector2 moveVector = Vector2.up * 20 * Input.GetAxis("Vertical") + Vector2.right * 10 * Input.GetAxis("Horizontal");
                rb.AddForce(((moveVector.x) * SpeedX * Vector2.right + moveVector.y * SpeedY * Vector2.up) * 0.01f);
                rb.rotation = Mathf.MoveTowards(rb.rotation, -Input.GetAxis("Horizontal") * 30, 1);
                eye.localPosition = Vector2.Lerp(eye.localPosition, new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) / 20, .1f);
                // With no input, the eye drifts toward the velocity direction (a quarter unit out)
                // and the propellers ease back to scale 1.
                if (Input.GetAxis("Vertical") == 0 && Input.GetAxis("Horizontal") == 0)
                {
                    eye.localPosition = Vector2.Lerp(eye.localPosition, rb.velocity.normalized / 4, .1f);
                    for (int i = 0; i < vint.Length; i++)
                    {
                        vint[i].transform.localScale = Vector2.Lerp(vint[i].transform.localScale, Vector2.one, .1f);
                    }
                }
            }

        }
        // The arms animate on every step, even when canmove is false. Each of the four joints
        // eases toward one of two fixed angle sets, chosen by hands.
        if (hands)
        {
            Hand1.transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(Hand1.transform.localEulerAngles.z, -45, 10 * Time.fixedDeltaTime));
            Hand2.transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(Hand2.transform.localEulerAngles.z, 45, 10 * Time.fixedDeltaTime));
            Hand21.transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(Hand21.transform.localEulerAngles.z, -90, 10 * Time.fixedDeltaTime));
            Hand11.transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(Hand11.transform.localEulerAngles.z, -90, 10 * Time.fixedDeltaTime));
        }
        else
        {
            Hand1.transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(Hand1.transform.localEulerAngles.z, 90, 10 * Time.fixedDeltaTime));
            Hand2.transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(Hand2.transform.localEulerAngles.z, -90, 10 * Time.fixedDeltaTime));
            Hand21.transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(Hand21.transform.localEulerAngles.z, 180, 10 * Time.fixedDeltaTime));
            Hand11.transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(Hand11.transform.localEulerAngles.z, 180, 10 * Time.fixedDeltaTime));
        }
    }

    private void Update()
    {
        // Each press flips hands and asks PropController to take or drop. On a successful take the
        // controller's drone reference gets hands = true; if nothing was taken, hands stays true
        // and the next press drops.
        if (Input.GetButtonDown("Jump") && player1)
        {
            hands = !hands;
            propController.TakeDropProp(hands);
        }
        if (Input.GetButtonDown("Jump2") && player2)
        {
            hands = !hands;
            propController.TakeDropProp(hands);
        }
    }
    IEnumerator PUP()
    {
        // The short delay before the clip is what spaces out the movement sounds; clearing sound
        // afterward allows the next one.
        yield return new WaitForSeconds(.15f);
        AudioSource.pitch = UnityEngine.Random.Range(.8f, 1.5f);
        AudioSource.PlayOneShot(pup[UnityEngine.Random.Range(0, pup.Length)]);
        sound = false;
    }
    IEnumerator Fires()
    {
        yield return new WaitForSeconds(.15f);
        AudioSource.pitch = UnityEngine.Random.Range(.8f, 1f);
        // The fire sound always plays the first pup clip, at a lower pitch range.
        AudioSource.PlayOneShot(pup[0]);
        sound = false;
    }

    private IEnumerator Glitch()
    {
        // Full glitch for one second, then it is reset to 0 whatever its level was before.
        GlitchEffect GlitchEffect = playerEffector.GlitchEffect;
        GlitchEffect.intensity = 1;
        GlitchEffect.colorIntensity = 1;
        GlitchEffect.flipIntensity = 1;
        yield return new WaitForSeconds(1);
        GlitchEffect.intensity = 0;
        GlitchEffect.colorIntensity = 0;
        GlitchEffect.flipIntensity = 0;
    }

    private IEnumerator GameProcess()
    {
        // Upgrades come from PlayerPrefs unless one was assigned. SetUpgradeStats adds to
        // ExtraCharacteristics, so it runs once here, before the loop.
        if(Upgrades == null)
        {
            Upgrades = UpgradeContainer.Load(this);
        }
        Upgrades.SetUpgradeStats(this);
        var mainWaiter = new WaitForSeconds(1);
        while (true)
        {
            // While charging below the maximum, each physics step adds SpeedOfCharge and drains
            // nothing. With 0.1 per step and 50 steps a second, that is about 5 a second. The last
            // step can overshoot the maximum by less than one increment.
            if (Charge && Battery < MaxBattery)
            {
                Battery += Characteristics.SpeedOfCharge;
                yield return new WaitForFixedUpdate();
                continue;
            }
            // Otherwise, including while charging at full, the battery loses 1 each second.
            Battery -= 1;
            yield return mainWaiter;
        }

    }
}
