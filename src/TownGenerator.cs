/*
 * Keeps a fixed set of buildings, spaced distance apart, that recycles around the player. The town
 * array acts as a circular buffer whose far-left and far-right slots are tracked by index. When
 * the player comes more than one spacing nearer to one end, the building at the other end is
 * destroyed. A new building is then built beyond the near end in that freed slot. BuildTown must
 * run before FixedUpdate reads left and right.
 */
using UnityEngine;

public class TownGenerator : MonoBehaviour
{
    [SerializeField]
    private BuildTemplates buildings;
    [SerializeField]
    private float distance;
    [SerializeField]
    private Transform[] town;

    private int maxBuilding;

    private int farLeftBuilding;
    private int farRightBuilding;
    private int maxLeft;
    private int maxRight;

    public Transform Player;

    private Transform left => town[farLeftBuilding];
    private Transform right => town[farRightBuilding];

    private Transform GetBuilding => buildings.Building[Random.Range(0, buildings.Building.Length)].transform;

    void Start()
    {
        BuildTown();
        if (Player == null) Player = DeliveryManager.GlobalPlayer;
    }

    private void BuildTown()
    {
        maxBuilding = town.Length;

        for (int i = 0; i < maxBuilding; i++)
        {
            if (town[i] == null)
            {
                // Empty slots are filled around the origin: with 5 slots and distance 10, slot i
                // sits at x = (i - 2) * 10, from -20 to 20.
                town[i] = BuildBuilding(Vector3.right * (i - maxBuilding / 2) * distance);
            }
        }

        farLeftBuilding = 0;
        farRightBuilding = maxBuilding - 1;

    }

    void FixedUpdate()
    {
        float distanceToLeft = Mathf.Abs(left.position.x - Player.position.x);
        float distanceToRight = Mathf.Abs(right.position.x - Player.position.x);

        // Example: left at -20, right at 20, player at -11 gives 31 - 9 = 22 > 10, so the right
        // slot is rebuilt at x = -30 and becomes the new left.
        if (distanceToRight - distanceToLeft > distance)
        {
            Destroy(town[farRightBuilding].gameObject);

            town[farRightBuilding] = BuildBuilding(left.position - Vector3.right * distance);
            farLeftBuilding = farRightBuilding;
            farRightBuilding--;

            if (farRightBuilding < 0) farRightBuilding = maxBuilding - 1;
        }

        if (distanceToLeft - distanceToRight > distance)
        {
            Destroy(town[farLeftBuilding].gameObject);

            town[farLeftBuilding] = BuildBuilding(right.position + Vector3.right * distance);
            farRightBuilding = farLeftBuilding;
            farLeftBuilding++;

            if (farLeftBuilding >= maxBuilding) farLeftBuilding = 0;   
        }
    }

    private Transform BuildBuilding(Vector3 position)
    {
        Transform building = Instantiate(GetBuilding, position, Quaternion.identity, transform);
        building.GetComponent<Building>().OnBuild();

        if (Random.value > 0.5f)
        {
            building.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            building.localScale = new Vector3(-1, 1, 1);
        }

        return building;
    }
}
