using UnityEngine;

public class Random_Tiles : MonoBehaviour
{
    public int tile;
    private SpriteRenderer SR;

    void Start()
    {
        BuildInfo i = BuildingManager.BM.Build[tile];
            
            SR = GetComponent<SpriteRenderer>();
        // With probability i.random the tile takes a variant sprite, otherwise a standard one.
        if (Random.value < i.random)
        {
            SR.sprite = i.sprite[Random.Range(0, i.sprite.Length)];
        }
        else
        {
            SR.sprite = i.standart[Random.Range(0, i.standart.Length)];
        }
        if(i.flip){
                        SR.flipX = Random.value < 0.5;
        }

        // Removes only this component; the chosen sprite stays on the renderer.
        Destroy(this);
    }

}
