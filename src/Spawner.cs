/*
 * For Type Street or Roof, places one object from BuildingManager.BM as a child at this position.
 * It is either a random street or roof object, mirrored with even odds, or otherwise a charger.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public string Type;

    private GameObject obj;

    void Start()
    {
        BuildingManager manager = BuildingManager.BM;

        if (Type == "Street")
        {
            // The object is chosen when Random.value*(HardnessLevel+0.1)*5 reaches 0.4. At
            // hardness 0 that needs a value of 0.8, so chargers appear about 80% of the time. At
            // hardness 0.7 it needs only 0.1, so chargers drop to about one in ten.
            if (Random.value * (GlobalLevel.HardnessLevel + 0.1f) * 5 >= 0.4f)
            {
                obj = Instantiate(manager.StreetObj[Random.Range(0, manager.StreetObj.Length)]);

                if (Random.value > 0.5)
                {
                    obj.transform.localScale = new Vector3(obj.transform.localScale.x * -1, obj.transform.localScale.y, obj.transform.localScale.z);
                }
            }
            else
            {
                obj = Instantiate(manager.Charger);
            }

            obj.transform.position = transform.position;
            obj.transform.parent = transform;
        }

        if (Type == "Roof")
        {
            if (Random.value * (GlobalLevel.HardnessLevel + 0.1f) * 5 >= 0.4f)
            {
                obj = Instantiate(manager.RoofObj[Random.Range(0, manager.RoofObj.Length)]);

                if (Random.value > 0.5)
                {
                    obj.transform.localScale = new Vector3(obj.transform.localScale.x * -1, obj.transform.localScale.y, obj.transform.localScale.z);
                }
            }
            else
            {
                obj = Instantiate(manager.Charger);
            }

            obj.transform.position = transform.position;
            obj.transform.parent = transform;
        }

    }
}
