/*
 * On start, caches the player's copter and, with even odds, instantiates one copy of the main
 * obstacle.
 */
using UnityEngine;

public class ObstacleSystem : MonoBehaviour
{
    [SerializeField]
    private Obstacle mainObstacle;
    [SerializeField]
    private CopterMovement playerCopter;


    private void Start()
    {
        playerCopter = DeliveryManager.GlobalPlayer.GetComponent<CopterMovement>();
        if (Random.value > 0.5)
        {
            Instantiate(mainObstacle);
        }
    }
}
