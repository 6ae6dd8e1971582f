/*
 * On Start, sets this object's UI Text, or else its TextMesh, to the localized value for key. The
 * object needs one of the two components.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
    public string key;

    // Start is called before the first frame update
    void Start()
    {
        Text textUI = GetComponent<Text>();
        if (textUI != null)
        {
            textUI.text = LocalizationManager.instance.GetLocalizetedValue(key);
        }
        else
        {
            GetComponent<TextMesh>().text = LocalizationManager.instance.GetLocalizetedValue(key);
        }
    }
}
