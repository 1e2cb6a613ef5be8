/*
 * Turns mouse, keyboard and gamepad input into one set of logical game buttons and stick axes, and
 * tracks which kind of device the player last used. Mouse and keyboard hits in the query methods
 * switch userInputDeviceType to MouseAndKeyboard, while Update watches every connected pad for
 * face, d-pad, shoulder, trigger, start and select presses and switches the type to a PlayStation
 * or Xbox gamepad value. Each real change of that type raises onInputDeviceChanged. Button queries
 * check the mouse first, then keyboard keys, then the controls of Gamepad.current, and the first
 * source that matches decides the result. The object survives scene loads, and a removed pad or an
 * opened Steam overlay calls RG.gm.PauseGame.
 */
using UnityEngine;
using System;
using UnityEngine.Serialization;
using UnityEngine.InputSystem;
using Steamworks;
using UnityEngine.InputSystem.DualShock;

public class RgInputManager : MonoBehaviour {
    /// <summary>
    /// Raised by GetButtonDown when a non-direction key or a gamepad button goes down, and by
    /// GetAxis whenever a stick value is not exactly zero, so it can fire several times in one
    /// frame.
    /// </summary>
    public Action IsAnyKeyPressedAction;
    /// <summary>
    /// Receives the logical button on the same keyboard and gamepad presses that raise
    /// IsAnyKeyPressedAction in GetButtonDown; mouse and direction-key presses do not raise it.
    /// </summary>
    public Action<GameButtonType> CheckKeyCodesForDebugEvent;
    /// <summary>
    /// Raised only from the userInputDeviceType setter, after the stored value actually changes;
    /// assigning the same type again stays silent.
    /// </summary>
    public Action onInputDeviceChanged;
    /// <summary>
    /// Reset to false in every LateUpdate, so a true value lasts only until the end of the frame in
    /// which it was set; this class never sets it to true itself.
    /// </summary>
    public bool isMenuButtonClickedThisFrame = false;

    /// <summary>
    /// Logical buttons; GetKeyCodeByButtonType, GetAltKeyCodeByButtonType and the three gamepad
    /// helpers map each value to physical keys and controls.
    /// </summary>
    public enum GameButtonType {
        Action, Back, X, Y, L, R, Left, Right, Up, Down, Menu, CookbookButton, SkipTurn, ToolWheel
    }

    /// <summary>
    /// Selects the stick and component in GetAxis: Horizontal and Vertical read the left stick, the
    /// two Right values read the right stick.
    /// </summary>
    public enum AxesType {
        Horizontal,
        Vertical,
        HorizontalRight,
        VerticalRight,
    }
    /// <summary>
    /// Holds the Steam overlay callback created in Start; it is only created when SteamManager
    /// reports itself initialized, so it stays null otherwise.
    /// </summary>
    protected Steamworks.Callback<GameOverlayActivated_t> m_GameOverlayActivated;

    private UserInputDeviceType _userInputDeviceType;
    public UserInputDeviceType userInputDeviceType {
        get => _userInputDeviceType;
        // Console builds ignore any switch to MouseAndKeyboard, so on a PlayStation or Xbox
        // console the type keeps the gamepad value Awake gave it, even after OnDeviceChange tries
        // to reset it.
        private set {
            if (value == UserInputDeviceType.MouseAndKeyboard) {
                if (RG.isXboxConsole || RG.isPsConsole) {
                    return;
                }
            }
            // Comparing before storing keeps onInputDeviceChanged from firing on every frame that
            // GetButton sees a held key.
            if (_userInputDeviceType != value) {
                _userInputDeviceType = value;
                onInputDeviceChanged?.Invoke();
            }
        }
    }
    /// <summary>
    /// The zero value is MouseAndKeyboard, which is also what _userInputDeviceType holds before
    /// Awake assigns it. IsGamepadMode treats every other value as a gamepad, and IsGamepadPS only
    /// the two Ps values.
    /// </summary>
    public enum UserInputDeviceType {
        MouseAndKeyboard,
        SteamDeck,
        GamepadXboxPc,
        GamepadXboxConsole,
        GamepadPsPcBluetouth,
        GamepadPsConsole,
    }
    /// <summary>
    /// The pad that last pressed a watched control in Update, cleared when that pad is removed; the
    /// button and axis queries read Gamepad.current instead.
    /// </summary>
    private Gamepad currentGamepad; // current active gamepad
    /// <summary>
    /// Stick value from the previous call of the matching ...InputForButtons method, used for edge
    /// detection so a held stick yields one step rather than one per call.
    /// </summary>
    private float previousVertical;
    private float previousHorizontal;
    /// <summary>
    /// Raw legacy Input Manager axes copied in each Update on Xbox console only; they are public,
    /// so they show in the Inspector.
    /// </summary>
    public float testAxis1, testAxis2, testAxis3, testAxis4, testAxis5, testAxis6, testAxis7, testAxis8;

    /// <summary>
    /// Picks the starting device type from the console flags; on PC it starts as MouseAndKeyboard
    /// until Update sees a gamepad press. DontDestroyOnLoad keeps the manager alive across scene
    /// loads.
    /// </summary>
    private void Awake() {
        if (!isCreated) {
            if (RG.isPsConsole) {
                userInputDeviceType = UserInputDeviceType.GamepadPsConsole;
            } else if (RG.isXboxConsole) {
                userInputDeviceType = UserInputDeviceType.GamepadXboxConsole;
            } else {
                userInputDeviceType = UserInputDeviceType.MouseAndKeyboard;
            }
            isCreated = true;
            DontDestroyOnLoad(this.gameObject);

            moveAction = new InputAction("TestPhysW", type: InputActionType.Button, binding: "<Keyboard>/#w");
            moveAction.Enable();
        }
    }
    /// <summary>
    /// Subscribes to Input System device changes, undone in OnDestroy, and registers the overlay
    /// callback only when Steam is initialized.
    /// </summary>
    private void Start() {
        InputSystem.onDeviceChange += OnDeviceChange;
        if (SteamManager.Initialized) {
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
        }
    }

    private bool _isAnyKeyPressed;
    private bool isCreated;
    /// <summary>
    /// Pad detection runs only when IsGamepadCanBeChanged allows it, that is on PC while the type
    /// is MouseAndKeyboard or a PC gamepad value.
    /// </summary>
    private void Update() {
        if (IsGamepadCanBeChanged()) {
            // Checks every connected pad, not just Gamepad.current, for a fresh press; stick
            // motion and stick clicks are not in the list, so moving a stick alone never switches
            // the device type.
            for (int i = 0; i < Gamepad.all.Count; i++) {
                if (Gamepad.all[i].buttonSouth.wasPressedThisFrame || Gamepad.all[i].buttonNorth.wasPressedThisFrame ||
                    Gamepad.all[i].buttonWest.wasPressedThisFrame || Gamepad.all[i].buttonEast.wasPressedThisFrame ||
                    Gamepad.all[i].startButton.wasPressedThisFrame || Gamepad.all[i].selectButton.wasPressedThisFrame ||
                    Gamepad.all[i].dpad.left.wasPressedThisFrame || Gamepad.all[i].dpad.right.wasPressedThisFrame ||
                    Gamepad.all[i].dpad.up.wasPressedThisFrame || Gamepad.all[i].dpad.down.wasPressedThisFrame ||
                    Gamepad.all[i].leftShoulder.wasPressedThisFrame || Gamepad.all[i].rightShoulder.wasPressedThisFrame ||
                    Gamepad.all[i].leftTrigger.wasPressedThisFrame || Gamepad.all[i].rightTrigger.wasPressedThisFrame) {
                    // A press from a different pad makes it current and picks the type from its
                    // class: a DualShockGamepad maps to GamepadPsPcBluetouth and anything else to
                    // GamepadXboxPc. The logs only report the choice.
                    if (currentGamepad != Gamepad.all[i]) {
                        currentGamepad = Gamepad.all[i];
                        if (currentGamepad is DualShockGamepad) {
                            Debug.Log("isPsGamepad = true! found by XInputController. name (see wireless): " + currentGamepad.displayName);
                            userInputDeviceType = UserInputDeviceType.GamepadPsPcBluetouth;
                        } else {
                            userInputDeviceType = UserInputDeviceType.GamepadXboxPc;
                            Debug.Log("xbox gamepad (or not). " + (Gamepad.current is UnityEngine.InputSystem.XInput.XInputController ? "found by XInputController" : "") + " has xbox name: " + currentGamepad.displayName.ToLower().Contains("xbox"));
                        }
                    } else {
                        // Same pad as before: the gamepad type is only restored if a mouse or
                        // keyboard query switched to MouseAndKeyboard in between, for example when
                        // the player typed and then pressed A again on that pad.
                        if (userInputDeviceType == UserInputDeviceType.MouseAndKeyboard) {
                            userInputDeviceType = (currentGamepad is DualShockGamepad) ? UserInputDeviceType.GamepadPsPcBluetouth : UserInputDeviceType.GamepadXboxPc;
                        }
                    }                    
                }
            }
        }


        // On Xbox console the d-pad is read through legacy axes 6 and 7 and counts as pressed only
        // beyond ±0.95; a value of 0.97 on Axis 7 sets isDpadUpPressed, while -0.5 sets neither up
        // nor down.
        if (RG.isXboxConsole) {
            isDpadUpPressed = Input.GetAxis("Axis 7") >= 0.95f;
            isDpadDownPressed = Input.GetAxis("Axis 7") <= -0.95f;
            isDpadLeftPressed = Input.GetAxis("Axis 6") <= -0.95f;
            isDpadRightPressed = Input.GetAxis("Axis 6") >= 0.95f;

            //чекать нажатия
            testAxis1 = Input.GetAxis("X Axis");
            testAxis2 = Input.GetAxis("Y Axis");
            testAxis3 = Input.GetAxis("Axis 3");
            testAxis4 = Input.GetAxis("Axis 4");
            testAxis5 = Input.GetAxis("Axis 5");
            testAxis6 = Input.GetAxis("Axis 6");
            testAxis7 = Input.GetAxis("Axis 7");
            testAxis8 = Input.GetAxis("Axis 8");
        }
    }
    /// <summary>
    /// Current-frame d-pad state written by Update on Xbox console; serialized so it shows in the
    /// Inspector.
    /// </summary>
    [SerializeField]
    private bool isDpadUpPressed, isDpadDownPressed, isDpadLeftPressed, isDpadRightPressed;
    /// <summary>
    /// Copied from the current flags in LateUpdate, after every Update has run, so during the next
    /// frame the two sets differ exactly on the frame a d-pad direction changes.
    /// </summary>
    [SerializeField]
    private bool isDpadUpPressedPreviousFrame, isDpadDownPressedPreviousFrame, isDpadLeftPressedPreviousFrame, isDpadRightPressedPreviousFrame;

    /// <summary>
    /// Runs after all Update calls, so scripts reading isMenuButtonClickedThisFrame or the d-pad
    /// flags during Update see this frame's values before they are reset or shifted.
    /// </summary>
    private void LateUpdate() {
        isMenuButtonClickedThisFrame = false;

        if (RG.isXboxConsole) {
            isDpadUpPressedPreviousFrame = isDpadUpPressed;
            isDpadDownPressedPreviousFrame = isDpadDownPressed;
            isDpadLeftPressedPreviousFrame = isDpadLeftPressed;
            isDpadRightPressedPreviousFrame = isDpadRightPressed;
        }
    }
    /// <summary>
    /// Since the object survives scene loads, this runs when it is destroyed explicitly or the
    /// application shuts down; it invokes RgBoot.OnExit and removes the handler added in Start.
    /// </summary>
    private void OnDestroy() {
        RgBoot.OnExit?.Invoke();
        InputSystem.onDeviceChange -= OnDeviceChange;
    }
    /// <summary>
    /// Only the removal of the pad held in currentGamepad counts; connecting a pad or removing any
    /// other one does nothing. The fallback to MouseAndKeyboard is ignored by the setter on
    /// consoles.
    /// </summary>
    private void OnDeviceChange(InputDevice device, InputDeviceChange change) {
        // Проверяем: устройство отключено? Это наш геймпад?
        if (change == InputDeviceChange.Removed && device is Gamepad && device == currentGamepad) {

            Debug.Log("Active Gamepad Disconnected! Pausing game...");
            RG.gm.PauseGame();
            currentGamepad = null;
            userInputDeviceType = UserInputDeviceType.MouseAndKeyboard;
        }
    }
    /// <summary>
    /// Steam reports a nonzero m_bActive when the overlay opens; closing it reports zero, and
    /// nothing here resumes the game.
    /// </summary>
    private void OnGameOverlayActivated(GameOverlayActivated_t pCallback) {
        if (pCallback.m_bActive != 0) {
            Debug.Log("Steam Overlay Opened! Pausing game...");
            RG.gm.PauseGame(); // Jesli used overlay
        }
    }
    /// <summary>
    /// True for the four directions, which get arrow-key and Input System W/A/S/D checks instead of
    /// the single primary-key lookup used for the other buttons.
    /// </summary>
    private bool IsWasd(GameButtonType gameButton) {
        return gameButton == GameButtonType.Right ||
            gameButton == GameButtonType.Left ||
            gameButton == GameButtonType.Up ||
            gameButton == GameButtonType.Down;
    }
    /// <summary>
    /// Held-state query. The mouse and keyboard paths switch the device type to MouseAndKeyboard
    /// before returning, while the gamepad path leaves the type unchanged and relies on Update for
    /// that.
    /// </summary>
    public bool GetButton(GameButtonType gameButton) {
        // && binds tighter than ||, so this reads as (Action with the left mouse button) or (Back
        // with the right mouse button).
        if (gameButton == GameButtonType.Action && Input.GetMouseButton(0) || gameButton == GameButtonType.Back && Input.GetMouseButton(1)) {
            userInputDeviceType = UserInputDeviceType.MouseAndKeyboard;
            return true;
        }
        if (IsWasd(gameButton)) {
            // Arrow keys come from the legacy Input class and W/A/S/D from the Input System
            // Keyboard.current, which may be null when no keyboard exists, hence the check below.
            if (Input.GetKey(GetAltKeyCodeByButtonType(gameButton))) {
                userInputDeviceType = UserInputDeviceType.MouseAndKeyboard;
                return true;
            }
            if (Keyboard.current != null && (gameButton == GameButtonType.Up && Keyboard.current.wKey.isPressed ||
            gameButton == GameButtonType.Down && Keyboard.current.sKey.isPressed ||
            gameButton == GameButtonType.Left && Keyboard.current.aKey.isPressed ||
            gameButton == GameButtonType.Right && Keyboard.current.dKey.isPressed)) {
                userInputDeviceType = UserInputDeviceType.MouseAndKeyboard;
                return true;
            }
        } else {
            // For non-direction buttons the alternate lookup yields KeyCode.None, so the primary
            // key from GetKeyCodeByButtonType is the meaningful check here.
            if (Input.GetKey(GetKeyCodeByButtonType(gameButton)) || Input.GetKey(GetAltKeyCodeByButtonType(gameButton))) {
                userInputDeviceType = UserInputDeviceType.MouseAndKeyboard;
                return true;
            }
        }

        if (IsGamepadKeyIsPressed(gameButton)) {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Query for the frame an input went down. doIgnoreMouse skips only the mouse check, so keys
    /// and gamepad still count. Non-direction key presses and gamepad presses also raise
    /// CheckKeyCodesForDebugEvent and IsAnyKeyPressedAction; direction-key and mouse presses do
    /// not.
    /// </summary>
    public bool GetButtonDown(GameButtonType gameButton, bool doIgnoreMouse = false) {
        if (!doIgnoreMouse) {
            if (gameButton == GameButtonType.Action && Input.GetMouseButtonDown(0) || gameButton == GameButtonType.Back && Input.GetMouseButtonDown(1)) {
                userInputDeviceType = UserInputDeviceType.MouseAndKeyboard;
                return true;
            }
        }

        if (IsWasd(gameButton)) {
            if (Input.GetKeyDown(GetAltKeyCodeByButtonType(gameButton))) {
                userInputDeviceType = UserInputDeviceType.MouseAndKeyboard;
                return true;
            }
            if (Keyboard.current != null && (gameButton == GameButtonType.Up && Keyboard.current.wKey.wasPressedThisFrame ||
            gameButton == GameButtonType.Down && Keyboard.current.sKey.wasPressedThisFrame ||
            gameButton == GameButtonType.Left && Keyboard.current.aKey.wasPressedThisFrame ||
            gameButton == GameButtonType.Right && Keyboard.current.dKey.wasPressedThisFrame)) {
                userInputDeviceType = UserInputDeviceType.MouseAndKeyboard;
                return true;
            }
        } else {
            if (Input.GetKeyDown(GetKeyCodeByButtonType(gameButton)) || Input.GetKeyDown(GetAltKeyCodeByButtonType(gameButton))) {
                userInputDeviceType = UserInputDeviceType.MouseAndKeyboard;
                CheckKeyCodesForDebugEvent?.Invoke(gameButton);
                IsAnyKeyPressedAction?.Invoke();
                return true;
            }
        }

        // Reached only when no mouse button or key matched; the gamepad press raises the events
        // but leaves the device type to Update.
        if (IsGamepadKeyWasPressed(gameButton)) {
            CheckKeyCodesForDebugEvent?.Invoke(gameButton);
            IsAnyKeyPressedAction?.Invoke();
            return true;
        }

        return false;
    }
    /// <summary>
    /// Release query. Mouse releases and non-direction key releases return true without touching
    /// the device type; only arrow and W/A/S/D releases set MouseAndKeyboard. No events are raised.
    /// </summary>
    public bool GetButtonUp(GameButtonType gameButton) {
        if (gameButton == GameButtonType.Action && Input.GetMouseButtonUp(0) || gameButton == GameButtonType.Back && Input.GetMouseButtonUp(1)) {
            return true;
        }

        if (IsWasd(gameButton)) {
            if (Input.GetKeyUp(GetAltKeyCodeByButtonType(gameButton))) {
                userInputDeviceType = UserInputDeviceType.MouseAndKeyboard;
                return true;
            }
            if (Keyboard.current != null && (gameButton == GameButtonType.Up && Keyboard.current.wKey.wasReleasedThisFrame ||
            gameButton == GameButtonType.Down && Keyboard.current.sKey.wasReleasedThisFrame ||
            gameButton == GameButtonType.Left && Keyboard.current.aKey.wasReleasedThisFrame ||
            gameButton == GameButtonType.Right && Keyboard.current.dKey.wasReleasedThisFrame)) {
                userInputDeviceType = UserInputDeviceType.MouseAndKeyboard;
                return true;
            }
        }
        // Direction buttons also reach this when no arrow or W/A/S/D release matched, and the
        // primary lookup then checks the same W, A, S or D letter through the legacy Input class.
        if (Input.GetKeyUp(GetKeyCodeByButtonType(gameButton)) || Input.GetKeyUp(GetAltKeyCodeByButtonType(gameButton))) {
            return true;
        }

        if (IsGamepadKeyWasReleased(gameButton)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns one stick component of Gamepad.current, or 0 when no gamepad is current or on Xbox
    /// console; any value not exactly zero raises IsAnyKeyPressedAction.
    /// </summary>
    public float GetAxis(AxesType axesType) {
        float value = 0f;
        if (!RG.isXboxConsole && Gamepad.current != null) {
            switch (axesType) {
                case AxesType.Horizontal:
                    value = Gamepad.current.leftStick.ReadValue().x;
                    break;
                case AxesType.Vertical:
                    value = Gamepad.current.leftStick.ReadValue().y;
                    break;
                case AxesType.HorizontalRight:
                    value = Gamepad.current.rightStick.ReadValue().x;
                    break;
                case AxesType.VerticalRight:
                    value = Gamepad.current.rightStick.ReadValue().y;
                    break;
            }

            if (value != 0) {
                IsAnyKeyPressedAction?.Invoke();
            }
        }

        return value;
    }

    public bool IsGamepadMode() {
        return userInputDeviceType != UserInputDeviceType.MouseAndKeyboard;
    }
    public bool IsGamepadPS() {
        switch (userInputDeviceType) {
            case UserInputDeviceType.GamepadPsConsole:
            case UserInputDeviceType.GamepadPsPcBluetouth:
                return true;
        }
        return false;
    }
    /// <summary>
    /// Turns vertical input into one step of -1, 0 or 1, with Down as +1 and Up as -1, the reverse
    /// of stick y. A Down or Up press wins; otherwise the stick counts only when it leaves the
    /// ±0.75 band: previous 0.2 and now -0.9 gives 1, but previous -0.9 and now -0.95 gives 0.
    /// </summary>
    public float GetVerticalInputForButtons() {
        int inputVertical = 0;
        float axisValue = GetAxis(AxesType.Vertical);

        if (GetButtonDown(GameButtonType.Down, false)) {
            inputVertical = 1;
        }
        else if (GetButtonDown(GameButtonType.Up, false)) {
            inputVertical = -1;
        }
        else {
            if (Mathf.Abs(previousVertical) <= 0.75f) {
                if (axisValue < -0.75f) {
                    inputVertical = 1;
                }
                else if (axisValue > 0.75f) {
                    inputVertical = -1;
                }
            }
        }
        // Stored on every call, including calls a button decided, so the stick must come back
        // inside ±0.75 before it can step again.
        previousVertical = axisValue;
        return inputVertical;
    }
    /// <summary>
    /// Same edge rule as the vertical version, but with Right as +1 and Left as -1, matching stick
    /// x. The stick is evaluated first and both button checks then overwrite it, Left last, so Left
    /// and Right pressed in one frame give -1.
    /// </summary>
    public int GetHorizontalInputForButtons() {
        int inputHorizontal = 0;
        float axisValue = GetAxis(AxesType.Horizontal);

        if (Mathf.Abs(previousHorizontal) <= 0.75f) {
            if (axisValue < -0.75f) {
                inputHorizontal = -1;
            }
            else if (axisValue > 0.75f) {
                inputHorizontal = 1;
            }
        }

        if (GetButtonDown(GameButtonType.Right, false)) {
            inputHorizontal = 1;
        }
        if (GetButtonDown(GameButtonType.Left, false)) {
            inputHorizontal = -1;
        }
        previousHorizontal = axisValue;
        return inputHorizontal;
    }


    #region HELPER FUNCTIONS
    /// <summary>
    /// False on consoles and when the type is SteamDeck, so only PC mouse/keyboard and PC gamepad
    /// states let Update re-detect the pad.
    /// </summary>
    private bool IsGamepadCanBeChanged() {
        return !RG.isPsConsole && !RG.isXboxConsole &&
            (userInputDeviceType == UserInputDeviceType.GamepadXboxPc ||
            userInputDeviceType == UserInputDeviceType.GamepadPsPcBluetouth ||
            userInputDeviceType == UserInputDeviceType.MouseAndKeyboard);
    }
    /// <summary>
    /// Primary keyboard binding for each logical button; every enum value has a case, so
    /// KeyCode.None is returned only for values outside the enum.
    /// </summary>
    private KeyCode GetKeyCodeByButtonType(GameButtonType gameButtonType) {
        switch (gameButtonType) {
            case RgInputManager.GameButtonType.Left: return KeyCode.A;
            case RgInputManager.GameButtonType.Right: return KeyCode.D;
            case RgInputManager.GameButtonType.Down: return KeyCode.S;
            case RgInputManager.GameButtonType.Up: return KeyCode.W;
            case RgInputManager.GameButtonType.L: return KeyCode.LeftShift;
            case RgInputManager.GameButtonType.R: return KeyCode.Greater;
            case RgInputManager.GameButtonType.ToolWheel: return KeyCode.E;
            case RgInputManager.GameButtonType.Action: return KeyCode.Return;
            case RgInputManager.GameButtonType.Back: return KeyCode.Backspace;
            case RgInputManager.GameButtonType.X: return KeyCode.Tab;
            case RgInputManager.GameButtonType.Y: return KeyCode.R;
            case RgInputManager.GameButtonType.Menu: return KeyCode.Escape;
            case RgInputManager.GameButtonType.CookbookButton: return KeyCode.C;
            case RgInputManager.GameButtonType.SkipTurn: return KeyCode.Space;
        }
        return KeyCode.None;
    }
    /// <summary>
    /// A second binding exists only for the four directions, as arrow keys; every other button gets
    /// KeyCode.None.
    /// </summary>
    private KeyCode GetAltKeyCodeByButtonType(GameButtonType gameButtonType) {
        switch (gameButtonType) {
            case RgInputManager.GameButtonType.Left: return KeyCode.LeftArrow;
            case RgInputManager.GameButtonType.Right: return KeyCode.RightArrow;
            case RgInputManager.GameButtonType.Up: return KeyCode.UpArrow;
            case RgInputManager.GameButtonType.Down: return KeyCode.DownArrow;
        }

        return KeyCode.None;
    }

    public InputAction moveAction;

    /// <summary>
    /// Fresh presses on Gamepad.current. Action also accepts the right trigger and Back the left
    /// trigger, while SkipTurn and ToolWheel use the left and right stick clicks.
    /// </summary>
    private bool IsGamepadKeyWasPressed(GameButtonType gameButtonType) {
        var gamepad = Gamepad.current;
        if (gamepad == null) return false;

        switch (gameButtonType) {
            case GameButtonType.Action: //A                  
                return gamepad.buttonSouth.wasPressedThisFrame || gamepad.rightTrigger.wasPressedThisFrame;
            case GameButtonType.Back: //B                    
                return gamepad.buttonEast.wasPressedThisFrame || gamepad.leftTrigger.wasPressedThisFrame;
            case GameButtonType.X: //X
                return gamepad.buttonWest.wasPressedThisFrame;
            case GameButtonType.Y: //Y
                return gamepad.buttonNorth.wasPressedThisFrame;
            case GameButtonType.L: //L1
                return gamepad.leftShoulder.wasPressedThisFrame;
            case GameButtonType.R: //R1
                return gamepad.rightShoulder.wasPressedThisFrame;
            case GameButtonType.Menu: //Start
                return gamepad.startButton.wasPressedThisFrame;
            case GameButtonType.CookbookButton: //Select
                return gamepad.selectButton.wasPressedThisFrame;
            case GameButtonType.SkipTurn: //SKip turn
                return gamepad.leftStickButton.wasPressedThisFrame;

            // DPAD
            case GameButtonType.Left:
                return  gamepad.dpad.left.wasPressedThisFrame;
            case GameButtonType.Right:
                return gamepad.dpad.right.wasPressedThisFrame;
            case GameButtonType.Up:
                return   gamepad.dpad.up.wasPressedThisFrame;
            case GameButtonType.Down:   
                return  gamepad.dpad.down.wasPressedThisFrame;

            case GameButtonType.ToolWheel: //R3
                return gamepad.rightStickButton.wasPressedThisFrame;

        }
        return false;
    }

    /// <summary>
    /// Mirrors IsGamepadKeyWasPressed control for control, reporting the frame each control was let
    /// go.
    /// </summary>
    private bool IsGamepadKeyWasReleased(GameButtonType gameButtonType) {
        var gamepad = Gamepad.current;
        if (gamepad == null) return false;

        switch (gameButtonType) {
            case GameButtonType.Action: //A
                return gamepad.buttonSouth.wasReleasedThisFrame || gamepad.rightTrigger.wasReleasedThisFrame;
            case GameButtonType.Back: //B                     
                return gamepad.buttonEast.wasReleasedThisFrame || gamepad.leftTrigger.wasReleasedThisFrame;
            case GameButtonType.X: //X
                return gamepad.buttonWest.wasReleasedThisFrame;
            case GameButtonType.Y: //Y
                return gamepad.buttonNorth.wasReleasedThisFrame;
            case GameButtonType.L: //L1
                return gamepad.leftShoulder.wasReleasedThisFrame;
            case GameButtonType.R: //R1
                return gamepad.rightShoulder.wasReleasedThisFrame;
            case GameButtonType.Menu: //Start
                return gamepad.startButton.wasReleasedThisFrame;
            case GameButtonType.CookbookButton: //Select
                return gamepad.selectButton.wasReleasedThisFrame;
            case GameButtonType.SkipTurn: //SKip turn
                return gamepad.leftStickButton.wasReleasedThisFrame;
            // DPAD
            case GameButtonType.Left:
                return gamepad.dpad.left.wasReleasedThisFrame;
            case GameButtonType.Right:
                return gamepad.dpad.right.wasReleasedThisFrame;
            case GameButtonType.Up:
                return gamepad.dpad.up.wasReleasedThisFrame;
            case GameButtonType.Down:
                return gamepad.dpad.down.wasReleasedThisFrame;

            case GameButtonType.ToolWheel: //R3
                return gamepad.rightStickButton.wasReleasedThisFrame;

        }
        return false;
    }

    /// <summary>
    /// Whole right-stick vector of Gamepad.current, or zero without one; unlike GetAxis it skips
    /// the Xbox console check and raises no event.
    /// </summary>
    public Vector2 GetRightStickValue() {
        return Gamepad.current != null ? Gamepad.current.rightStick.ReadValue() : Vector2.zero;
    }

    public Vector2 GetLeftStickValue() {
        return Gamepad.current != null ? Gamepad.current.leftStick.ReadValue() : Vector2.zero;
    }

    /// <summary>
    /// Held state of the same controls that IsGamepadKeyWasPressed checks, used by GetButton.
    /// </summary>
    private bool IsGamepadKeyIsPressed(GameButtonType gameButtonType) {
        var gamepad = Gamepad.current;
        if (gamepad == null) return false;

        switch (gameButtonType) {
            case GameButtonType.Action: //A                  
                return gamepad.buttonSouth.isPressed || gamepad.rightTrigger.isPressed;
            case GameButtonType.Back: //B                    
                return gamepad.buttonEast.isPressed || gamepad.leftTrigger.isPressed;
            case GameButtonType.X: //X
                return gamepad.buttonWest.isPressed;
            case GameButtonType.Y: //Y
                return gamepad.buttonNorth.isPressed;
            case GameButtonType.L: //L1
                return gamepad.leftShoulder.isPressed;
            case GameButtonType.R: //R1
                return gamepad.rightShoulder.isPressed;
            case GameButtonType.Menu: //Start
                return gamepad.startButton.isPressed;
            case GameButtonType.CookbookButton: //Select
                return gamepad.selectButton.isPressed;
            case GameButtonType.SkipTurn: //SKip turn
                return gamepad.leftStickButton.isPressed;

            // DPAD
            case GameButtonType.Left:
                return gamepad.dpad.left.isPressed;
            case GameButtonType.Right:
                return gamepad.dpad.right.isPressed;
            case GameButtonType.Up:
                return gamepad.dpad.up.isPressed;
            case GameButtonType.Down:
                return gamepad.dpad.down.isPressed;

            case GameButtonType.ToolWheel: //R3
                return gamepad.rightStickButton.isPressed;

        }

        return false;
    }
    #endregion
}
