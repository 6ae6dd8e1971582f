/*
 * Keeps one persistent instance across scenes and turns the delivered-package count into level
 * progress. Every write to DeliveredPackegesCount runs OnDeliveriCountChange. It reads the
 * hardness and target count from the current block's level at the saved index, updates the
 * progress bar and banks session money whenever the count is a multiple of five. On reaching the
 * target it raises the saved level index, may raise "RLevel", and loads scene 0 after two seconds.
 * SetId picks the block, and each block's level index is saved under "Level-" plus the block
 * asset's name.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalLevel : MonoBehaviour
{
    [SerializeField]
    private bool HalfHardness;

    [SerializeField]
    private int maxDeliveredPackegesCount;
    [SerializeField]
    private int deliveredPackegesCount;


    [SerializeField] public LevelBlock[] levelBlocks;
    private int id = 0;

    public static float HardnessLevel { get; set; }
    public static LevelBlock CurrentLevelBlock
    {
        get
        {
            return Instance.levelBlocks[Instance.id]; 
        }
    }
    /// <summary>
    /// Reading creates the key at 0 when missing. BlockLevel++ therefore reads the saved index and
    /// stores it plus one.
    /// </summary>
    int BlockLevel
    {
        get
        {
            return LoadLevel();
        }
        set
        {
            PlayerPrefs.SetInt("Level-" + levelBlocks[id].name, value);
        }
    }

    public static GlobalLevel Instance { get; private set; }

    public static int DeliveredPackegesCount
    {
        get
        {
            return Instance.deliveredPackegesCount;
        }
        set
        {
            Instance.OnDeliveriCountChange(value);
        }
    }

    public static void SetId(int value)
    {
        Instance.id = value;
    }

    [ContextMenu("Next Level")]
    void AddDeliveriCount()
    {
        GlobalLevel.DeliveredPackegesCount++;
    }

    [ContextMenu("TestInstance")]
    void TestInstance()
    {
        Debug.Log(GlobalLevel.HardnessLevel);
    }
    public void OnDeliveriCountChange(int value)
    {
        Debug.Log("Delivery: " + value);
        HardnessLevel = levelBlocks[id].Levels[BlockLevel].Hardness;
        maxDeliveredPackegesCount = levelBlocks[id].Levels[BlockLevel].MaxDeliveryCount;
        ProgressBar.SetMaxValue(maxDeliveredPackegesCount);
        ProgressBar.UpdateProgressBar(value);
        // Runs on every multiple of five, 0 included. It moves session money into the saved total
        // and resets the session counter and its label.
        if (value % 5 == 0)
        {
            PlayerPrefs.SetInt("Money", PlayerEffector.MoneyCount + PlayerPrefs.GetInt("Money"));
            PlayerEffector.instance.GlobalMoney.text = PlayerPrefs.GetInt("Money").ToString();
            PlayerEffector.MoneyCount = 0;
            PlayerEffector.instance.Money.text = "0";
        }

        if (value >= maxDeliveredPackegesCount)
        {
            BlockLevel++;
            value = 0;
            Debug.Log("CurrentLevel: " + BlockLevel);
            PlayerPrefs.SetInt("Money", PlayerEffector.MoneyCount + PlayerPrefs.GetInt("Money"));


            // Once the level index reaches 5, "RLevel" becomes id + 1 unless it is already higher.
            // For example, id 2 with RLevel 1 stores 3.
            if (BlockLevel >= 5)
            {
                if (id >= PlayerPrefs.GetInt("RLevel"))
                {
                    PlayerPrefs.SetInt("RLevel", 1 + id);
                }
            }
            deliveredPackegesCount = 0;
            PlayerPrefs.SetInt("NewLevel", 1);
            ProgressBar.GoNewLevel();
            StartCoroutine(nameof(LoadMenu));
        }
        deliveredPackegesCount = value;
    }

    IEnumerator LoadMenu()
    {
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene(0);
    }

    int LoadLevel()
    {
        if (!PlayerPrefs.HasKey("Level-" + levelBlocks[id].name))
        {
            PlayerPrefs.SetInt("Level-" + levelBlocks[id].name, 0);
        }
        return PlayerPrefs.GetInt("Level-" + levelBlocks[id].name);
    }

    private void Start()
    {
        // A later copy destroys itself, so the first one remains the instance for the whole game.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
    }
}
