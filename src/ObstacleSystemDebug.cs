/*
 * Every 35 seconds, picks a weather obstacle for the saved CLevel and enables it with probability
 * GlobalLevel.HardnessLevel; the obstacle later disables itself.
 */
using System.Collections;
using UnityEngine;

public class ObstacleSystemDebug : MonoBehaviour
{
    public Obstacle[] Obstacles;
    [HideInInspector]
    public Obstacle CurrentObstacles;

    private int id;

    private CopterMovement playerCopter;


    private void Start()
    {
        StartCoroutine(WheatherSwipe());
    }

    private IEnumerator WheatherSwipe()
    {
        while (true)
        {

            // Random.Range's max is exclusive: level 0 picks indices 0 to 2, level 1 picks 2 to 4,
            // level 2 picks 6 to 8.
            if (PlayerPrefs.GetInt("CLevel") == 0)
            {
                CurrentObstacles = Obstacles[Random.Range(0, 3)];
            }
            if (PlayerPrefs.GetInt("CLevel") == 1)
            {
                CurrentObstacles = Obstacles[Random.Range(2, 5)];
            }
            if (PlayerPrefs.GetInt("CLevel") == 2)
            {
                CurrentObstacles = Obstacles[Random.Range(6, 9)];
            }

            Debug.Log(GlobalLevel.HardnessLevel);
            if (Random.value < GlobalLevel.HardnessLevel )
            {
                CurrentObstacles.gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(35f);
        }
    }
}
