/*
 * Holds the scene's building sprite sets and prop object arrays for other code, reached through
 * the static BM that each Awake points at itself.
 */
using UnityEngine;

public class BuildingManager : MonoBehaviour
{
    [SerializeField]
    public BuildInfo[] Build;
    public GameObject[] RoofObj;
    public GameObject[] StreetObj;
    public GameObject Charger;

    [HideInInspector]
    public static BuildingManager BM;

    void Awake()
    {
        BM = this;
    }
}

[System.Serializable]
public class BuildInfo
{
	public Sprite[] standart; // массив обычных дверей 
	public Sprite[] sprite; // массив уникальных дверей 
	public bool flip;
	public float random = 0.2f; 
}
