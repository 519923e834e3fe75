// Stand-in for the game's script that holds the renderer of the player's underwear.
using UnityEngine;

public class PantyAttacher : MonoBehaviour
{
    public SkinnedMeshRenderer newRenderer;
}
