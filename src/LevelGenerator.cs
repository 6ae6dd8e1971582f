/*
 * A main instance only picks a random background sprite and destroys itself once a Vision collider
 * leaves. A non-main instance acts as a building slot: an overlapping Build collider blocks it,
 * and a Vision collider entering starts Spawn. Spawn places one building there if the slot is
 * still free, drawing from a pool whose size grows with the saved Record.
 */
using System.Collections;
using UnityEngine;

public class LevelGenerator : MonoBehaviour
{
    public bool main;
    public bool spawn = true;
    
    BuildTemplates BuildTemplates;
    public Sprite[] BG;
    public SpriteRenderer SR;
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (main == false && collision.gameObject.tag == "Build")
        {
            spawn = false;
        }

        if (main == false && spawn == true && collision.gameObject.tag == "Vision")
        {
            StartCoroutine("Spawn");
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (main == true && collision.gameObject.tag == "Vision")
        {
            Destroy(gameObject);
        }

        if (main == false && collision.gameObject.tag == "Build")
        {
            spawn = true;
        }
    }

    void Start()
    {
        if (main == false)
        {
            BuildTemplates = GameObject.Find("BuildTemplates").GetComponent<BuildTemplates>();
            spawn = true;
        }
        else
        {
            SR.sprite = BG[Random.Range(0, BG.Length)];
        }
    }


    IEnumerator Spawn()
    {
        // The short wait lets a Build trigger entering at the same moment clear spawn before
        // anything is placed.
        yield return new WaitForSeconds(0.1f);
        if (spawn == true)
        {
            // Record caps the random index: below 100 the first 6 prefabs, from 100 the first 8,
            // from 300 the first 10, from 500 all; each later check overrides earlier ones.
            int i = BuildTemplates.Building.Length;
            if (PlayerPrefs.GetInt("Record") < 100) i = 6;
            if (PlayerPrefs.GetInt("Record")>= 100) i = 8;
            if (PlayerPrefs.GetInt("Record") >= 300) i = 10;
            if (PlayerPrefs.GetInt("Record") >= 500) i = BuildTemplates.Building.Length;

        Instantiate(BuildTemplates.Building[Random.Range(0, i)], transform.position, Quaternion.identity).GetComponent<Building>().OnBuild();
            // Cleared so further Vision entries place nothing here until a Build collider leaves
            // and resets it.
            spawn = false;
        }
    }


}
