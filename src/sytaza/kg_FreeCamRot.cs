using UnityEngine;

namespace sytaza
{
    /// <summary>
    /// The free camera's own script: the mouse axes turn it, and the movement axes move it along
    /// its facing, as Noclip moves the player.
    /// </summary>
    public class kg_FreeCamRot : MonoBehaviour
    {
        public void Update()
        {
            transform.eulerAngles += new Vector3(-Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X"), 0);
            transform.position += transform.TransformDirection(
                new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"))) / 3;
        }
    }
}
