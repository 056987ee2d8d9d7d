/*
 * Reads controller axes and buttons through Unity's Input manager, using named input sets.
 * SetupInputPresets must run first, because it fills a list with six sets in a fixed order. Every
 * getter looks up that list by xPadId, so calling a getter before setup, or with an id outside 0
 * to 5, throws an index exception. Index 0 reads the shared all-joysticks names, 1 to 4 read the
 * names for each pad, and 5 reads the custom keyboard mix.
 */
using System.Collections.Generic;
using UnityEngine;

namespace XboxWindowsInput
{
    /// <summary>
    /// Xbox 360 Controler reading with Windows gaming input
    /// </summary>
    public static class XboxInput
    {
        /// <summary>
        /// The position of each set in this list is the xPadId that callers pass.
        /// </summary>
        private static List<XboxPadInputSet> playerControls = new List<XboxPadInputSet>();

        public static void SetupInputPresets()
        {
            // Cleared first, so repeated setup calls still leave exactly six entries and the
            // indexes stay stable.
            playerControls.Clear();

            // Index 0, the default for every getter, reads all joysticks together.
            playerControls.Add(new XboxPadInputSet(XboxPad.AllJoysticks));
            playerControls.Add(new XboxPadInputSet(XboxPad.Player1Pad));
            playerControls.Add(new XboxPadInputSet(XboxPad.Player2Pad));
            playerControls.Add(new XboxPadInputSet(XboxPad.Player3Pad));
            playerControls.Add(new XboxPadInputSet(XboxPad.Player4Pad));
            // Index 5 is the custom set, which mixes keyboard and pad names.
            playerControls.Add(new XboxPadInputSet(XboxPad.Custom));


        }

        public static Vector2 GetLeftJoystickInput(int xPadId = 0)
        {
            // Input.GetAxis gives a value from -1 to 1 for a name defined in the Input manager. A
            // name the project does not define makes Unity throw.
            float x = Input.GetAxis(playerControls[xPadId].LSXAxis);
            float y = Input.GetAxis(playerControls[xPadId].LSYAxis);

            return new Vector2(x, y);
        }

        public static Vector2 GetRightJoystickInput(int xPadId = 0)
        {
            float x = Input.GetAxis(playerControls[xPadId].RSXAxis);
            float y = Input.GetAxis(playerControls[xPadId].RSYAxis);

            return new Vector2(x, y);
        }

        public static Vector2 GetDPadInput(int xPadId = 0)
        {
            // The D-pad is read as two axes, so one call gives both directions as a Vector2.
            float x = Input.GetAxis(playerControls[xPadId].DPadXAxis);
            float y = Input.GetAxis(playerControls[xPadId].DPadYAxis);

            return new Vector2(x, y);
        }

        public static float GetLeftTriggerInput(int xPadId = 0)
        {
            // Each trigger is a single axis, returned as one float.
            return Input.GetAxis(playerControls[xPadId].LeftTriggerAxis);
        }

        public static float GetRightTriggerInput(int xPadId = 0)
        {
            return Input.GetAxis(playerControls[xPadId].RightTriggerAxis);
        }

        public static bool GetLSButtonDown(int xPadId = 0)
        {
            // GetButtonDown is true only in the frame the button went down, so these getters must
            // be polled every frame to catch a press.
            return Input.GetButtonDown(playerControls[xPadId].LSButton);
        }

        public static bool GetRSButtonDown(int xPadId = 0)
        {
            return Input.GetButtonDown(playerControls[xPadId].RSButton);
        }

        public static bool GetLBButtonDown(int xPadId = 0)
        {
            return Input.GetButtonDown(playerControls[xPadId].LeftBumperButton);
        }

        public static bool GetRBButtonDown(int xPadId = 0)
        {
            return Input.GetButtonDown(playerControls[xPadId].RightBumperButton);
        }

        public static bool GetAButtonDown(int xPadId = 0)
        {
            return Input.GetButtonDown(playerControls[xPadId].ButtonA);
        }

        public static bool GetBButtonDown(int xPadId = 0)
        {
            return Input.GetButtonDown(playerControls[xPadId].ButtonB);
        }

        public static bool GetXButtonDown(int xPadId = 0)
        {
            return Input.GetButtonDown(playerControls[xPadId].ButtonX);
        }

        public static bool GetYButtonDown(int xPadId = 0)
        {
            return Input.GetButtonDown(playerControls[xPadId].ButtonY);
        }

        public static bool GetStartButtonDown(int xPadId = 0)
        {
            return Input.GetButtonDown(playerControls[xPadId].ButtonStart);
        }

        public static bool GetBackButtonDown(int xPadId = 0)
        {
            return Input.GetButtonDown(playerControls[xPadId].ButtonBack);
        }
    }
}
