/*
 * Logs gamepad input through the Input System. Start prints the name of each connected gamepad,
 * and each frame prints a message while the left stick of the first or second gamepad is pushed
 * left or right.
 */
using UnityEngine;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem;

public class PS4_Controller : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        for(int i = 0; i < Gamepad.all.Count; i++)
        {
            print(Gamepad.all[i].name);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(Gamepad.all.Count > 0)
        {
            if (Gamepad.all[0].leftStick.left.isPressed)
            {
                print("btn izq 0");
            }

            if (Gamepad.all[0].leftStick.right.isPressed)
            {
                print("btn der 0");
            }

            // The second pad is read only when at least two are connected, so Gamepad.all[1] is
            // never indexed out of range.
            if (Gamepad.all.Count > 1)
            {
                if (Gamepad.all[1].leftStick.left.isPressed)
                {
                    print("btn izq 1");
                }

                if (Gamepad.all[1].leftStick.right.isPressed)
                {
                    print("btn der 1");
                }
            }
        }
    }
}
