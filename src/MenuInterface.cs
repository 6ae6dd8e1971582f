using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu sounds, the start button and the text that shows the saved Money.
/// </summary>
public class MenuInterface : MonoBehaviour
{
    public Text MoneyText;
    public AudioSource audiosource;
    public AudioClip check;
    public AudioClip select;
    public Button Play;

    void Start()
    {
        UpdateMoneyText();
    }

    public void UpdateMoneyText()
    {
        MoneyText.text = PlayerPrefs.GetInt("Money").ToString();
    }
}
