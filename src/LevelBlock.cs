/*
 * Asset holding an obstacle, a display name and the ordered levels chosen by saved progress.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelBlock", menuName = "ScriptableObjects/LevelBlock", order = 1)]
public class LevelBlock : ScriptableObject
{
    public Obstacle LevelObstacle;
    public string BlockName;
    public Level[] Levels;
}
