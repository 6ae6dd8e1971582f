/*
 * On start, places a random roof prop and/or street prop as children at this position. Each is
 * mirrored horizontally with even odds unless the clone is named Charger(Clone).
 */
using UnityEngine;

public class PropsSpawner : MonoBehaviour
{
    BuildTemplates BuildTemplates;

    public bool roof;
    public bool street;
    void Start()
    {
        BuildTemplates = GameObject.Find("BuildTemplates").GetComponent<BuildTemplates>();
        // Range(0, 6) yields 0 to 5, so only a 0, one chance in six, skips spawning.
        if (Random.Range(0, 6) >= 1)
        {
            if (roof == true)
            {
                GameObject obj = Instantiate(BuildTemplates.RoofProps[Random.Range(0, BuildTemplates.RoofProps.Length)], transform.position, Quaternion.identity);
                obj.transform.parent = transform;
                // Instantiate names clones with a (Clone) suffix, so this matches Charger prefab
                // instances, which keep their scale.
                if (obj.name != "Charger(Clone)")
                {
                    int[] spawnXScale = { -1, 1 };
                    int xScale = spawnXScale[Random.Range(0, spawnXScale.Length)];
                    obj.transform.localScale = new Vector2(xScale, 1);
                }
            }

            if (street == true)
            {
                // Record caps the street pool: below 100 the first 5, from 100 the first 9, 300
                // the first 11, 500 the first 14, 1000 all; later checks override earlier ones.
                int i = BuildTemplates.StreetProps.Length;
                if (PlayerPrefs.GetInt("Record") < 100) i = 5;
                if (PlayerPrefs.GetInt("Record") >= 100) i = 9;
                if (PlayerPrefs.GetInt("Record") >= 300) i = 11;
                if (PlayerPrefs.GetInt("Record") >= 500) i = 14;
                if (PlayerPrefs.GetInt("Record") >= 1000) i = BuildTemplates.StreetProps.Length;

                GameObject obj = Instantiate(BuildTemplates.StreetProps[Random.Range(0, i)], transform.position, Quaternion.identity);
                obj.transform.parent = transform;
                if (obj.name != "Charger(Clone)")
                {
                    int[] spawnXScale = { -1, 1 };
                    int xScale = spawnXScale[Random.Range(0, spawnXScale.Length)];
                    obj.transform.localScale = new Vector2(xScale, 1);
                }
            }
        }
    }


}
