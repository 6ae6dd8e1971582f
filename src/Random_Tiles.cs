/*
 * Picks this tile's sprite once from the BuildingManager entry at index tile, flips it with even
 * odds if the entry allows, then removes the component.
 */
using UnityEngine;

public class Random_Tiles : MonoBehaviour
{
    public int tile;
    private SpriteRenderer SR;

    void Start()
    {
        BuildInfo info = BuildingManager.BM.Build[tile];
            
            SR = GetComponent<SpriteRenderer>();
        // With probability info.random the tile takes a variant sprite, otherwise a standard one.
        if (Random.value < info.random)
        {
            SR.sprite = info.sprite[Random.Range(0, info.sprite.Length)];
        }
        else
        {
            SR.sprite = info.standart[Random.Range(0, info.standart.Length)];
        }
        if(info.flip){
                        SR.flipX = Random.value < 0.5;
        }

        // Destroy(this) removes only this script; the sprite renderer keeps the chosen sprite.
        Destroy(this);
    }

}
