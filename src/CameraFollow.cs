using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    private Vector3 newPos;
    private float dist;
    // Use this for initialization
    void Start()
    {
        // The vertical offset is captured once, so the camera keeps the same gap above or below
        // the target for the whole run.
        dist = transform.position.y - target.position.y;
        newPos = transform.position;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if(target != null)
        {
            newPos.y = target.position.y + dist;
            transform.position = newPos;
        }
    }
}
