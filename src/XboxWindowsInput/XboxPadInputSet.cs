/*
 * Maps one controller choice to the Input manager axis and button names used to read it. The
 * constructor fills all eighteen names from the XboxPad value. Each player pad gets names with its
 * own number after XPad. AllJoysticks, and any value without its own case, get the unnumbered XPad
 * names. Custom takes the left stick axes and the four face buttons from keyboard names and keeps
 * the unnumbered pad names for everything else. Each name must match an entry in the project's
 * Input manager, or Unity throws when XboxInput reads it.
 */
namespace XboxWindowsInput
{
    /// <summary>
    /// A struct with private setters, so a set's names are fixed once it is built and cannot be
    /// changed from outside.
    /// </summary>
    public struct XboxPadInputSet
    {
        /// <summary>
        /// Horizontal and vertical axis names for the left stick, which XboxInput pairs into one
        /// Vector2.
        /// </summary>
        public string LSXAxis { get; private set; }
        public string LSYAxis { get; private set; }
        /// <summary>
        /// The stick buttons are read as buttons, while the stick axes are read as axes.
        /// </summary>
        public string LSButton { get; private set; }
        public string RSXAxis { get; private set; }
        public string RSYAxis { get; private set; }
        public string RSButton { get; private set; }
        /// <summary>
        /// Each trigger has its own axis name and is read as one float.
        /// </summary>
        public string LeftTriggerAxis { get; private set; }
        public string RightTriggerAxis { get; private set; }
        /// <summary>
        /// The bumpers are read with GetButtonDown, so only the press frame registers.
        /// </summary>
        public string LeftBumperButton { get; private set; }
        public string RightBumperButton { get; private set; }
        /// <summary>
        /// Face button names, read by XboxInput's GetA, GetB, GetX and GetYButtonDown.
        /// </summary>
        public string ButtonA { get; private set; }
        public string ButtonB { get; private set; }
        public string ButtonX { get; private set; }
        public string ButtonY { get; private set; }
        public string ButtonStart { get; private set; }
        public string ButtonBack { get; private set; }
        /// <summary>
        /// The D-pad is two axis names rather than four button names.
        /// </summary>
        public string DPadXAxis { get; private set; }
        public string DPadYAxis { get; private set; }

        /// <summary>
        /// A struct constructor must assign every property before it returns, and every branch
        /// below, the default one included, sets all eighteen.
        /// </summary>
        public XboxPadInputSet(XboxPad inputSet)
        {
            switch (inputSet)
            {
                // Pad 1 names. Pads 2 to 4 follow the same pattern with their own number after
                // XPad.
                case XboxPad.Player1Pad:
                    LSXAxis = "XPad1_LeftStickX";
                    LSYAxis = "XPad1_LeftStickY";
                    LSButton = "XPad1_LeftStickButton";
                    RSXAxis = "XPad1_RightStickX";
                    RSYAxis = "XPad1_RightStickY";
                    RSButton = "XPad1_RightStickButton";
                    LeftTriggerAxis = "XPad1_LeftTrigger";
                    RightTriggerAxis = "XPad1_RightTrigger";
                    LeftBumperButton = "XPad1_LeftBumper";
                    RightBumperButton = "XPad1_RightBumper";
                    ButtonA = "XPad1_AButton";
                    ButtonB = "XPad1_BButton";
                    ButtonX = "XPad1_XButton";
                    ButtonY = "XPad1_YButton";
                    ButtonStart = "XPad1_StartButton";
                    ButtonBack = "XPad1_BackButton";
                    DPadXAxis = "XPad1_DPadXAxis";
                    DPadYAxis = "XPad1_DPadYAxis";
                    break;
                // Pad 2 names, the same eighteen entries with the number 2.
                case XboxPad.Player2Pad:
                    LSXAxis = "XPad2_LeftStickX";
                    LSYAxis = "XPad2_LeftStickY";
                    LSButton = "XPad2_LeftStickButton";
                    RSXAxis = "XPad2_RightStickX";
                    RSYAxis = "XPad2_RightStickY";
                    RSButton = "XPad2_RightStickButton";
                    LeftTriggerAxis = "XPad2_LeftTrigger";
                    RightTriggerAxis = "XPad2_RightTrigger";
                    LeftBumperButton = "XPad2_LeftBumper";
                    RightBumperButton = "XPad2_RightBumper";
                    ButtonA = "XPad2_AButton";
                    ButtonB = "XPad2_BButton";
                    ButtonX = "XPad2_XButton";
                    ButtonY = "XPad2_YButton";
                    ButtonStart = "XPad2_StartButton";
                    ButtonBack = "XPad2_BackButton";
                    DPadXAxis = "XPad2_DPadXAxis";
                    DPadYAxis = "XPad2_DPadYAxis";
                    break;
                // Pad 3 names, the same eighteen entries with the number 3.
                case XboxPad.Player3Pad:
                    LSXAxis = "XPad3_LeftStickX";
                    LSYAxis = "XPad3_LeftStickY";
                    LSButton = "XPad3_LeftStickButton";
                    RSXAxis = "XPad3_RightStickX";
                    RSYAxis = "XPad3_RightStickY";
                    RSButton = "XPad3_RightStickButton";
                    LeftTriggerAxis = "XPad3_LeftTrigger";
                    RightTriggerAxis = "XPad3_RightTrigger";
                    LeftBumperButton = "XPad3_LeftBumper";
                    RightBumperButton = "XPad3_RightBumper";
                    ButtonA = "XPad3_AButton";
                    ButtonB = "XPad3_BButton";
                    ButtonX = "XPad3_XButton";
                    ButtonY = "XPad3_YButton";
                    ButtonStart = "XPad3_StartButton";
                    ButtonBack = "XPad3_BackButton";
                    DPadXAxis = "XPad3_DPadXAxis";
                    DPadYAxis = "XPad3_DPadYAxis";
                    break;
                // Pad 4 names, the same eighteen entries with the number 4.
                case XboxPad.Player4Pad:
                    LSXAxis = "XPad4_LeftStickX";
                    LSYAxis = "XPad4_LeftStickY";
                    LSButton = "XPad4_LeftStickButton";
                    RSXAxis = "XPad4_RightStickX";
                    RSYAxis = "XPad4_RightStickY";
                    RSButton = "XPad4_RightStickButton";
                    LeftTriggerAxis = "XPad4_LeftTrigger";
                    RightTriggerAxis = "XPad4_RightTrigger";
                    LeftBumperButton = "XPad4_LeftBumper";
                    RightBumperButton = "XPad4_RightBumper";
                    ButtonA = "XPad4_AButton";
                    ButtonB = "XPad4_BButton";
                    ButtonX = "XPad4_XButton";
                    ButtonY = "XPad4_YButton";
                    ButtonStart = "XPad4_StartButton";
                    ButtonBack = "XPad4_BackButton";
                    DPadXAxis = "XPad4_DPadXAxis";
                    DPadYAxis = "XPad4_DPadYAxis";
                    break;
                // AllJoysticks shares this branch with default, so any XboxPad value without its
                // own case reads the unnumbered names. C# matches case labels by value, so default
                // placed before Custom does not stop Custom from reaching its own branch.
                case XboxPad.AllJoysticks:
                default:
                    LSXAxis = "XPad_LeftStickX";
                    LSYAxis = "XPad_LeftStickY";
                    LSButton = "XPad_LeftStickButton";
                    RSXAxis = "XPad_RightStickX";
                    RSYAxis = "XPad_RightStickY";
                    RSButton = "XPad_RightStickButton";
                    LeftTriggerAxis = "XPad_LeftTrigger";
                    RightTriggerAxis = "XPad_RightTrigger";
                    LeftBumperButton = "XPad_LeftBumper";
                    RightBumperButton = "XPad_RightBumper";
                    ButtonA = "XPad_AButton";
                    ButtonB = "XPad_BButton";
                    ButtonX = "XPad_XButton";
                    ButtonY = "XPad_YButton";
                    ButtonStart = "XPad_StartButton";
                    ButtonBack = "XPad_BackButton";
                    DPadXAxis = "XPad_DPadXAxis";
                    DPadYAxis = "XPad_DPadYAxis";
                    break;
                // Custom mixes sources. The left stick axes and the A, B, X and Y buttons come
                // from keyboard names, so movement and the face buttons work from a keyboard,
                // while every other input still reads the unnumbered pad names.
                case XboxPad.Custom:
                    LSXAxis = "Keyboard_Horizontal";
                    LSYAxis = "Keyboard_Vertical";
                    // The left stick button stays on the pad name, even though the left stick axes
                    // come from the keyboard.
                    LSButton = "XPad_LeftStickButton";
                    RSXAxis = "XPad_RightStickX";
                    RSYAxis = "XPad_RightStickY";
                    RSButton = "XPad_RightStickButton";
                    LeftTriggerAxis = "XPad_LeftTrigger";
                    RightTriggerAxis = "XPad_RightTrigger";
                    LeftBumperButton = "XPad_LeftBumper";
                    RightBumperButton = "XPad_RightBumper";
                    // These four keyboard names are what the face button getters read at index 5.
                    ButtonA = "Keyboard_AAction";
                    ButtonB = "Keyboard_BAction";
                    ButtonX = "Keyboard_XAction";
                    ButtonY = "Keyboard_YAction";
                    // Start and Back keep the shared pad names, so the keyboard set still responds
                    // to any pad's Start and Back.
                    ButtonStart = "XPad_StartButton";
                    ButtonBack = "XPad_BackButton";
                    DPadXAxis = "XPad_DPadXAxis";
                    DPadYAxis = "XPad_DPadYAxis";
                    break;
            }
        }
    }
}
