/*
 * A level progress bar driven through static methods. Start registers the instance, draws an empty
 * bar and resets the delivered-package count. UpdateProgressBar scales the bar and refreshes both
 * level labels. Calls made before Start are ignored, except GoNewLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    public int MaxPoint;
    public Text Clevel, Nlevel;
    public GameObject NewLevel;

    [SerializeField]
    private Transform MainBar;
    [SerializeField]
    private static ProgressBar instance;

    void Start()
    {
        instance = this;
        UpdateProgressBar(0);
        GlobalLevel.DeliveredPackegesCount = 0;
    }

    public static void UpdateProgressBar(int value)
    {
        if (instance == null)
        {
            return;
        }

        // The X scale is value divided by MaxPoint, and Y and Z stay 1. For example, value 3 with
        // MaxPoint 10 gives (0.3, 1, 1).
        instance.MainBar.localScale = Vector3.right * value / instance.MaxPoint + Vector3.up + Vector3.forward;
        // The labels show HardnessLevel × 10 − 1 and HardnessLevel × 10, rounded. For example, 0.3
        // shows 2 and 3.
        instance.Clevel.text = Mathf.RoundToInt(GlobalLevel.HardnessLevel * 10 - 1).ToString();
        instance.Nlevel.text = Mathf.RoundToInt(GlobalLevel.HardnessLevel * 10).ToString();
    }

    public static void SetMaxValue(int value)
    {
        if (instance != null)
            instance.MaxPoint = value;

    }
    public static void GoNewLevel()
    {
        instance.NewLevel.SetActive(true);
    }
}
