// Stand-in for the path-following script the game's students walk with: heads straight for the
// target (or the destination) at its speed while it may move.
using System;
using UnityEngine;

public class AIPath : MonoBehaviour
{
    public Transform target;
    public Vector3 destination;
    public float speed = 1;
    public float maxSpeed = 2;
    public bool canMove = true;
    public bool canSearch = true;

    void Start()
    {
        destination = transform.position;
    }

    void Update()
    {
        if (canSearch && target != null) destination = target.position;
        if (!canMove) return;

        Vector3 toGo = destination - transform.position;
        toGo.y = 0;
        float distance = toGo.magnitude;
        if (distance < 0.001f) return;
        float step = Math.Min(speed, maxSpeed) * Time.deltaTime;
        transform.position += step >= distance ? toGo : toGo * (step / distance);
    }
}
