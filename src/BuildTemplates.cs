/*
 * Holds the prefab pools that generators pick buildings and props from.
 */
using UnityEngine;

public class BuildTemplates : MonoBehaviour
{
    public GameObject[] Building;
    public GameObject[] RoofProps;
    public GameObject[] StreetProps;
}
