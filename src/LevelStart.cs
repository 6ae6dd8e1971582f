/*
 * In Awake, the saved CLevel index activates one build manager and picks the camera's
 * post-processing profile, and the saved CDrone index activates one player object and hands its
 * transform to the delivery manager.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class LevelStart : MonoBehaviour
{
    public DeliveryManager manager;

    public GameObject[] BuildManager;
    public GameObject[] Player;

    PostProcessVolume post;
    public PostProcessProfile[] profile; public Camera camera;

    private void Awake()
    {
        BuildManager[PlayerPrefs.GetInt("CLevel")].SetActive(true);
        post = camera.GetComponent<PostProcessVolume>();
        post.profile = profile[PlayerPrefs.GetInt("CLevel")];

        Player[PlayerPrefs.GetInt("CDrone")].SetActive(true);
        manager.Player = Player[PlayerPrefs.GetInt("CDrone")].transform;
    }
}
