// Stand-in for the game's player camera script: keeps the camera behind and above the player.
using UnityEngine;

public class RPG_Camera : MonoBehaviour
{
    public Transform CameraPivot;
    public float Distance = 3;
    public float Height = 1.6f;

    void Update()
    {
        if (CameraPivot != null) transform.position = CameraPivot.position + new Vector3(0, Height, -Distance);
    }
}
