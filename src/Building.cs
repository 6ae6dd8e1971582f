/*
 * On build, places a postbox instance under each post spot transform.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
    public Transform[] PostSpots;

    public void OnBuild()
    {
        for (int i = 0; i < PostSpots.Length; i++)
        {
            Instantiate(DeliveryManager.GetPostbox, PostSpots[i]);
        }
    }



}
