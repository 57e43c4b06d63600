/*
 * Drives the game from a list of text steps with no real touchscreen. Step splits each "verb:arg"
 * and passes it to a handler, which finds active UI objects by GameObject name and either calls
 * their handlers or sets their values directly. Step then reports any change of screen or visible
 * dialog. Wait runs frames through Host and checks the screen after each one. All state is static
 * and shared across steps: the last printed screen and panels, the simulated finger used for
 * steering, the paused flag and the error count. Every failure goes through Fail, which raises
 * Errors, so the caller reads Errors after the run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DalraVo.GDPRService;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Player
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// Private field read by reflection; if it is renamed, GetField yields null and WatchScreen
    /// throws on its first call with a live controller.
    /// </summary>
    static readonly FieldInfo OpenedScreen = typeof(UIScreenController).GetField("openedScreen", BindingFlags.Instance | BindingFlags.NonPublic);
    /// <summary>
    /// Every private instance field of GDPRService whose type is BaseDialog or derives from it,
    /// found once and read again on each WatchPanels call.
    /// </summary>
    static readonly FieldInfo[] DialogFields = typeof(GDPRService).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => typeof(BaseDialog).IsAssignableFrom(f.FieldType)).ToArray();
    /// <summary>
    /// Each dialog object printed last time, mapped to its title then, so WatchPanels prints only
    /// panels that are new or retitled.
    /// </summary>
    static readonly Dictionary<GameObject, string> shownPanels = new Dictionary<GameObject, string>();
    static UIScreenController lastController;
    /// <summary>
    /// Nullable so that "nothing seen yet" is told apart from every real screen type.
    /// </summary>
    static UIScreenType? lastType;
    static GameObject lastScreen;
    /// <summary>
    /// The one simulated touch kept across steer steps so that later drags continue it; null while
    /// no touch is down.
    /// </summary>
    static PointerEventData finger;
    static bool paused;
    /// <summary>
    /// The analog field the current touch was started on; a different field starts a new touch.
    /// </summary>
    static AnalogField fingerField;
    /// <summary>
    /// Every touch starts here, and each steer offset is measured from this point rather than from
    /// the last position.
    /// </summary>
    static Vector2 fingerStart = new Vector2(540f, 400f);

    public static int Errors { get; private set; }

    // Forgets what was seen and touched, for a new scene.
    public static void Reset()
    {
        Forget();
        paused = false;
        Errors = 0;
    }

    /// <summary>
    /// Drops every remembered object so nothing from the previous controller's scene is compared or
    /// reused; Errors and the paused flag are kept.
    /// </summary>
    static void Forget()
    {
        lastController = null;
        lastType = null;
        lastScreen = null;
        shownPanels.Clear();
        finger = null;
        fingerField = null;
    }

    // Runs one step ("tap:PlayButton", "wait:2", ...); false when it could not be done.
    public static bool Step(string step)
    {
        Console.WriteLine("> " + step);
        // Splits at the first colon only, so "type:Name=a:b" keeps "Name=a:b" as arg; with no
        // colon the whole step is the verb and arg is empty.
        int colon = step.IndexOf(':');
        string verb = colon < 0 ? step : step.Substring(0, colon);
        string arg = colon < 0 ? "" : step.Substring(colon + 1);
        bool done;
        // Any exception from a handler, such as float.Parse on "wait:abc" or a steer offset with
        // no comma, becomes one counted error and the script goes on.
        try
        {
            switch (verb)
            {
                case "tap": done = Tap(arg); break;
                case "type": done = Type(arg); break;
                // "steer:off" lifts the finger; any other argument is read as an "X,Y" offset.
                case "steer": done = arg == "off" ? SteerOff() : Steer(arg); break;
                case "boost": done = Boost(arg); break;
                case "wait": done = Wait(float.Parse(arg, Inv)); break;
                case "pause": done = Pause(true); break;
                case "resume": done = Pause(false); break;
                default: done = Fail("unknown step: " + step); break;
            }
        }
        catch (Exception e)
        {
            done = Fail(step + " threw " + e);
        }
        // Runs even after a failed step, so a screen opened by this step is printed before the
        // next step starts.
        WatchScreen();
        return done;
    }

    // The app goes to the background (no frames run until it comes back) or returns.
    static bool Pause(bool pause)
    {
        // Pausing twice, or resuming while running, is an error and changes nothing.
        if (paused == pause)
        {
            return Fail(pause ? "already paused" : "not paused");
        }
        paused = pause;
        Host.Pause(pause);
        return true;
    }

    // Runs frames for that much game time, printing each screen change; none while the app is paused.
    public static bool Wait(float seconds)
    {
        if (paused)
        {
            Console.WriteLine("[Play] the app is paused: no frames run");
            return true;
        }
        // Rounds to whole frames and runs at least one: with a frame step of 0.02 s, "wait:1" runs
        // 50 frames, and "wait:0" or a negative time runs 1.
        int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Host.FrameStep));
        for (int i = 0; i < frames; i++)
        {
            Host.Frame();
            // Checked on every frame, so a screen that opens and closes within one wait is still
            // printed.
            WatchScreen();
        }
        return true;
    }

    public static void WatchScreen()
    {
        UIScreenController ui = UIScreenController.Instance;
        // A different controller instance means a new scene, so every remembered object, including
        // the finger, is dropped before comparing.
        if (!ReferenceEquals(ui, lastController))
        {
            Forget();
            lastController = ui;
        }
        var opened = ui == null ? null : (GameObject)OpenedScreen.GetValue(ui);
        // Prints when a screen is open now or was open before, and either its type or the opened
        // object changed. When Instance is null, the changed reference has already made Forget
        // clear lastType, so the test stops before reading ui.
        if ((opened != null || lastType != null) && (lastType != ui.CurrentScreenType || !ReferenceEquals(lastScreen, opened)))
        {
            lastType = ui.CurrentScreenType;
            lastScreen = opened;
            Console.WriteLine("[Screen] " + ui.CurrentScreenType);
            if (ui.CurrentScreenType == UIScreenType.Dead || ui.CurrentScreenType == UIScreenType.Revive)
            {
                // Dead and Revive screens also print the death message, with line breaks turned
                // into spaces to keep one output line.
                Console.WriteLine("[Die] " + GameManager.Instance.DieMessageLabel.text.Replace("\n", " "));
            }
        }
        WatchPanels();
    }

    // Prints each GDPR dialog and the rate popup as it comes up (or comes up with a new title).
    static void WatchPanels()
    {
        // Rebuilt from scratch on every call from what is visible right now.
        var shown = new Dictionary<GameObject, string>();
        GDPRService gdpr = GDPRService.GetInstance();
        // Unassigned fields and dialogs not active in the hierarchy are skipped; with no
        // GDPRService instance the list is empty.
        var dialogs = gdpr == null ? new BaseDialog[0] : DialogFields.Select(f => f.GetValue(gdpr) as BaseDialog).Where(d => d != null && d.gameObject.activeInHierarchy);
        foreach (BaseDialog dialog in dialogs)
        {
            // The title is the TextMeshPro child named after the dialog plus "Title", so a dialog
            // named Consent reads ConsentTitle; without such a child the title is empty and no
            // colon is printed.
            TextMeshProUGUI title = dialog.GetComponentsInChildren<TextMeshProUGUI>().FirstOrDefault(t => t.gameObject.name == dialog.name + "Title");
            shown[dialog.gameObject] = title != null ? title.text : "";
        }
        if (RatePopup.instance != null && RatePopup.instance.popup.activeInHierarchy)
        {
            // The rate popup carries no title, so it is printed by name only.
            shown[RatePopup.instance.popup] = "";
        }
        foreach (KeyValuePair<GameObject, string> panel in shown)
        {
            // A panel is printed when it was not visible on the last call or its title has
            // changed.
            if (!shownPanels.TryGetValue(panel.Key, out string before) || before != panel.Value)
            {
                Console.WriteLine("[Panel] " + panel.Key.name + (panel.Value != "" ? ": " + panel.Value : ""));
            }
        }
        // Replacing the whole map instead of merging drops closed panels, so a panel that closes
        // and opens again is printed again.
        shownPanels.Clear();
        foreach (KeyValuePair<GameObject, string> panel in shown)
        {
            shownPanels[panel.Key] = panel.Value;
        }
    }

    public static bool Tap(string name)
    {
        // FindObjectsOfType returns only active objects; when several share the name, the first
        // one found wins.
        Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name);
        Toggle toggle = Object.FindObjectsOfType<Toggle>().FirstOrDefault(b => b.gameObject.name == name);
        // A toggle is used only when no active button has the name, and setting isOn to the
        // opposite value raises its onValueChanged. A toggle that is not interactable or is
        // blocked falls through to the failure below.
        if (button == null && toggle != null && toggle.interactable && !Blocked(toggle.transform))
        {
            toggle.isOn = !toggle.isOn;
            return true;
        }
        if (button == null)
        {
            // The failure lists every active button name, to show what could have been tapped.
            return Fail("no active button " + name + " (active: " + string.Join(", ", Object.FindObjectsOfType<Button>().Select(b => b.gameObject.name)) + ")");
        }
        // A button that is present but disabled, non-interactable or blocked by a group fails
        // instead of clicking.
        if (!button.interactable || !button.enabled || Blocked(button.transform))
        {
            return Fail(name + " is not interactable now");
        }
        // Calls the click listeners directly; no pointer events are sent, so only onClick
        // listeners run.
        button.onClick.Invoke();
        return true;
    }

    // A canvas group above that is not interactable blocks the touch.
    static bool Blocked(Transform t)
    {
        // Walks from the object itself up through every parent to the root; any non-interactable
        // group on the way blocks.
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && !group.interactable)
            {
                return true;
            }
        }
        return false;
    }

    static bool Type(string arg)
    {
        // Splits at the first '=', so the text may itself contain '='; "type:Name" with no '='
        // empties the field.
        int eq = arg.IndexOf('=');
        string name = eq < 0 ? arg : arg.Substring(0, eq);
        string text = eq < 0 ? "" : arg.Substring(eq + 1);
        // The legacy InputField is tried before TMP_InputField, and the first active one with that
        // name is used.
        InputField field = Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.gameObject.name == name);
        if (field != null)
        {
            field.text = text;
            return true;
        }
        TMP_InputField tmpField = Object.FindObjectsOfType<TMP_InputField>().FirstOrDefault(f => f.gameObject.name == name);
        if (tmpField != null)
        {
            tmpField.text = text;
            return true;
        }
        return Fail("no active input field " + name);
    }

    // Finger down on the active analog field, then dragged by (X,Y)*100 pixels.
    static bool Steer(string arg)
    {
        // Offsets use the invariant culture, so "steer:0.5,-1" is read the same on every machine
        // and moves the finger to (590, 300).
        string[] xy = arg.Split(',');
        var dir = new Vector2(float.Parse(xy[0], Inv), float.Parse(xy[1], Inv));
        AnalogField field = Object.FindObjectOfType<AnalogField>();
        if (field == null)
        {
            return Fail("no active analog field");
        }
        // A new touch starts when none is down, when the field has changed, or when the stick
        // reports itself inactive after a release or a disable.
        if (finger == null || fingerField != field || !field.analogController.analogData.isActive)
        {
            fingerField = field;
            // eligibleForClick is set because AnalogController.OnPointerEnter starts a stick only
            // for a pointer that has it and is not dragging.
            finger = new PointerEventData(null) { position = fingerStart, pressPosition = fingerStart, eligibleForClick = true };
            Input.SetMouse(true, fingerStart);
            field.OnPointerEnter(finger);
        }
        // The target is absolute from fingerStart, not added to the last spot: "steer:1,0" twice
        // leaves the finger at (640, 400), and the second drag has zero delta.
        Vector2 to = fingerStart + dir * 100f;
        finger.delta = to - finger.position;
        finger.position = to;
        Input.SetMouse(true, to);
        // The drag goes to whichever object took the drag, or to the field itself when none has.
        GameObject target = finger.pointerDrag != null ? finger.pointerDrag : field.gameObject;
        Send<IDragHandler>(target, h => h.OnDrag(finger));
        // pointerDrag is read again after the first send, so an object that claimed the drag
        // during that send also gets this drag.
        if (finger.pointerDrag != null && finger.pointerDrag != target)
        {
            Send<IDragHandler>(finger.pointerDrag, h => h.OnDrag(finger));
        }
        return true;
    }

    static bool SteerOff()
    {
        // Lifting with no touch down is an error.
        if (finger == null)
        {
            return Fail("not steering");
        }
        Input.SetMouse(false, finger.position);
        // Released on the dragged object, or else on the entered one; if neither is set, only the
        // mouse state is released.
        GameObject target = finger.pointerDrag != null ? finger.pointerDrag : finger.pointerEnter;
        if (target != null)
        {
            // Pointer up, end drag and exit are sent in that order, each to every matching
            // component on the target.
            Send<IPointerUpHandler>(target, h => h.OnPointerUp(finger));
            Send<IEndDragHandler>(target, h => h.OnEndDrag(finger));
            Send<IPointerExitHandler>(target, h => h.OnPointerExit(finger));
        }
        // Clearing finger makes the next steer start a new touch; fingerField is kept but no
        // longer matters then.
        finger = null;
        return true;
    }

    static bool Boost(string arg)
    {
        // Uses the first active BoostButton; each call builds new pointer data at a fixed spot.
        BoostButton button = Object.FindObjectOfType<BoostButton>();
        if (button == null)
        {
            return Fail("no active boost button");
        }
        var data = new PointerEventData(null) { position = new Vector2(900f, 300f) };
        // Only "on" presses; any other argument, including an empty one, releases.
        if (arg == "on")
        {
            button.OnPointerEnter(data);
        }
        else
        {
            button.OnPointerExit(data);
        }
        return true;
    }

    /// <summary>
    /// Calls every component of type T on that one object; its children and parents receive
    /// nothing.
    /// </summary>
    static void Send<T>(GameObject target, Action<T> call)
    {
        foreach (T handler in target.GetComponents<T>())
        {
            call(handler);
        }
    }

    /// <summary>
    /// Returns false so a handler can end with "return Fail(...)" and Step still gets its result.
    /// </summary>
    static bool Fail(string message)
    {
        Errors++;
        Console.WriteLine("[Play] error: " + message);
        return false;
    }

    /// <summary>
    /// Prints the current round from the player's unit, then the last finished round and the best
    /// round kept by ScoreManager; GameManager.Instance and its PlayerUnit must exist.
    /// </summary>
    public static void Summary()
    {
        Unit unit = GameManager.Instance.PlayerUnit;
        Console.WriteLine("[Summary] this round: level {0}, score {1}, kills {2}{3}", unit.Level, unit.Point, unit.KillCount, unit.IsAlive ? " (alive)" : "");
        Console.WriteLine("[Summary] last finished round: level {0}, score {1}, kills {2}, survived {3:F1} s", ScoreManager.LastLevel, ScoreManager.LastScore, ScoreManager.LastKill, ScoreManager.LastSurviveTime);
        Console.WriteLine("[Summary] best: level {0}, score {1}, kills {2}", ScoreManager.BestLevel, ScoreManager.BestScore, ScoreManager.BestKill);
    }
}
