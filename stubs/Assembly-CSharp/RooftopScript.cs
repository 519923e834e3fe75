// Stand-in for the game's rooftop script: the fence and the railing around the roof.
using UnityEngine;

public class RooftopScript : MonoBehaviour
{
    public GameObject Fence;
    public GameObject Railing;
}
