/*
 * Moves the camera smoothly toward the player: x always eases toward the player, y only while the
 * player is below height 10, and z stays at -10. The easing rate comes from the drone's SpeedX,
 * read once in Start.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform Player;
    float Speed;
    public bool ylock;

    void Start()
    {
        if (Player == null)
        {
            FindPlayer();
        }
        Speed = Player.GetComponent<CopterMovement>().SpeedX;
    }

    void FindPlayer()
    {
        Player = DeliveryManager.GlobalPlayer;
    }

    void Update()
    {
        if (Player == null)
        {
            FindPlayer();
        }
        // The blend factor is Speed/10 per second, so with SpeedX 20 the camera covers about
        // 2·deltaTime of the remaining gap each frame.
        float x = Mathf.Lerp(transform.position.x, Player.position.x, (Speed / 10) * Time.deltaTime);
        float y = transform.position.y;
        // At height 10 or above y keeps its last value. Below it, y eases toward a point 2 units
        // above the player; ylock then overrides y with 0.
        if (Player.position.y < 10)
        {
            y = Mathf.Lerp(transform.position.y, Player.position.y + 2, (Speed / 15) * Time.deltaTime);

        }
        if (ylock)
        {
            y = 0;
        }
        transform.position = new Vector3(x, y, -10);
    }
}
