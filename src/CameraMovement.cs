/*
 * Turns this object into a free-fly camera that updates every frame. Update first reads movement
 * speed and mouse sensitivity from two UI input fields, keeping the last parseable value when a
 * field holds bad text. Then, unless movement is locked, it moves the object with WASD and Q/E and
 * turns it with the mouse. Space toggles the lock, and Left Control shows or hides the settings
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraMovement : MonoBehaviour
{
    /// <summary>
    /// Toggled by Space; while true, only the key toggles at the end of Update run, so the camera
    /// neither moves nor turns.
    /// </summary>
    private bool lockMovement;

    [SerializeField] private InputField movementSpeed;
    [SerializeField] private InputField mouseSensibilityInput;
    [SerializeField] private GameObject settingsPanel;

    private float speed = 1f;
    private float lastSpeed = 1f;
    private float mouseSensibility = 1f;
    private float lastMouseSensibility = 1f;

    void Update()
    {
        // TryParse writes 0 to speed on failure, so the fallback below restores the last good
        // value; an empty or half-typed field keeps the previous speed instead of freezing the
        // camera.
        bool parsed = float.TryParse(movementSpeed.text, out speed);

        if (!parsed)
        {
            speed = lastSpeed;
        }
        else
        {
            lastSpeed = speed;
        }

        parsed = float.TryParse(mouseSensibilityInput.text, out mouseSensibility);

        if (!parsed)
        {
            mouseSensibility = lastMouseSensibility;
        }
        else
        {
            lastMouseSensibility = mouseSensibility;
        }

        if (!lockMovement)
        {
            //WASD Movement
            if (Input.GetKey(KeyCode.W))
            {
                // Translate works in local space by default, so W follows the camera's facing,
                // including its pitch, and each held frame moves a full speed unit.
                transform.Translate(Vector3.forward * speed);
            }
            if (Input.GetKey(KeyCode.A))
            {
                transform.Translate(Vector3.left * speed);
            }
            if (Input.GetKey(KeyCode.S))
            {
                transform.Translate(Vector3.back * speed);
            }
            if (Input.GetKey(KeyCode.D))
            {
                transform.Translate(Vector3.right * speed);
            }

            //qe height

            if(Input.GetKey(KeyCode.Q))
            {
                transform.Translate(Vector3.up * speed);
            }

            if (Input.GetKey(KeyCode.E))
            {
                transform.Translate(Vector3.down * speed);
            }

            //Mouse rotation
            transform.Rotate(
                -Input.GetAxis("Mouse Y") * mouseSensibility,
                Input.GetAxis("Mouse X") * mouseSensibility,
                0);

            //lock weird rotation
            var x = transform.eulerAngles.x;
            var y = transform.eulerAngles.y;
            // Applying local pitch and yaw together builds up roll over time; forcing z to 0 keeps
            // the horizon level.
            transform.eulerAngles = new Vector3(x, y, 0);
        }

        if (Input.GetKeyUp(KeyCode.Space))
        {
            // lock movement
            lockMovement = !lockMovement;
        }

        if (Input.GetKeyUp(KeyCode.LeftControl))
        {
            settingsPanel.SetActive(!settingsPanel.activeSelf);
        }

    }
}
