using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Plays the player's part: one step per call, as a finger and the phone would.
public static class Player
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly FieldInfo OpenedScreen = typeof(UIScreenController).GetField("openedScreen", BindingFlags.Instance | BindingFlags.NonPublic);
    static readonly HashSet<GameObject> shownPanels = new HashSet<GameObject>();
    static UIScreenType? lastType;
    static GameObject lastScreen;
    static PointerEventData finger;
    static Vector2 fingerStart = new Vector2(540f, 400f);

    public static int Errors { get; private set; }

    public static void Reset()
    {
        lastType = null;
        lastScreen = null;
        shownPanels.Clear();
        finger = null;
        Errors = 0;
    }

    // Runs one step ("tap:PlayButton", "wait:2", ...); false when it could not be done.
    public static bool Step(string step)
    {
        Console.WriteLine("> " + step);
        int colon = step.IndexOf(':');
        string verb = colon < 0 ? step : step.Substring(0, colon);
        string arg = colon < 0 ? "" : step.Substring(colon + 1);
        bool done;
        try
        {
            switch (verb)
            {
                case "tap": done = Tap(arg); break;
                case "type": done = Type(arg); break;
                case "steer": done = arg == "off" ? SteerOff() : Steer(arg); break;
                case "boost": done = Boost(arg); break;
                case "wait": done = Wait(float.Parse(arg, Inv)); break;
                case "pause": Host.Pause(true); done = true; break;
                case "resume": Host.Pause(false); done = true; break;
                default: done = Fail("unknown step: " + step); break;
            }
        }
        catch (Exception e)
        {
            done = Fail(step + " threw " + e);
        }
        WatchScreen();
        return done;
    }

    // Runs frames for that much game time, printing each screen change.
    public static bool Wait(float seconds)
    {
        int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Host.FrameStep));
        for (int i = 0; i < frames; i++)
        {
            Host.Frame();
            WatchScreen();
            if (Environment.GetEnvironmentVariable("PLAY_TRACE") != null && Time.frameCount % 30 == 0 && GameManager.Instance.PlayerUnit.IsAlive)
            {
                Unit u = GameManager.Instance.PlayerUnit;
                var cs = Object.FindObjectsOfType<Collectible>();
                Console.WriteLine("[Trace] collectibles {0} alive {1} inArea {2} near {3}", cs.Length, cs.Count(c => c.IsAlive), cs.Count(c => Mathf.Abs(c.Position.x) < 30 && Mathf.Abs(c.Position.y) < 30), cs.Count(c => (c.Position - u.Position).magnitude < 3));
                Console.WriteLine("[Trace] t={0:F1} pos={1} dir={2} mass={3} lvl={4} boost={5} {6:F2}", Time.time, u.Position, u.MoveDirection, u.Mass, u.Level, u.BoostEnabled, u.BoostTime);
            }
        }
        return true;
    }

    public static void WatchScreen()
    {
        WatchPanels();
        UIScreenController ui = UIScreenController.Instance;
        if (ui == null)
        {
            return;
        }
        var opened = (GameObject)OpenedScreen.GetValue(ui);
        if (opened == null && lastType == null)
        {
            return;
        }
        if (lastType != ui.CurrentScreenType || !ReferenceEquals(lastScreen, opened))
        {
            lastType = ui.CurrentScreenType;
            lastScreen = opened;
            Console.WriteLine("[Screen] " + ui.CurrentScreenType);
            if (ui.CurrentScreenType == UIScreenType.Dead || ui.CurrentScreenType == UIScreenType.Revive)
            {
                Console.WriteLine("[Die] " + GameManager.Instance.DieMessageLabel.text.Replace("\n", " "));
            }
        }
    }

    // Prints each GDPR dialog and the rate popup as it comes up.
    static void WatchPanels()
    {
        var shown = new HashSet<GameObject>(Object.FindObjectsOfType<DalraVo.GDPRService.BaseDialog>().Select(d => d.gameObject));
        if (RatePopup.instance != null && RatePopup.instance.popup.activeInHierarchy)
        {
            shown.Add(RatePopup.instance.popup);
        }
        foreach (GameObject panel in shown.Where(p => !shownPanels.Contains(p)))
        {
            TextMeshProUGUI title = panel.GetComponentsInChildren<TextMeshProUGUI>().FirstOrDefault(t => t.gameObject.name == panel.name + "Title");
            Console.WriteLine("[Panel] " + panel.name + (title != null ? ": " + title.text : ""));
        }
        shownPanels.Clear();
        shownPanels.UnionWith(shown);
    }

    public static bool Tap(string name)
    {
        Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name);
        Toggle toggle = Object.FindObjectsOfType<Toggle>().FirstOrDefault(b => b.gameObject.name == name);
        if (button == null && toggle != null && toggle.interactable && !Blocked(toggle.transform))
        {
            toggle.isOn = !toggle.isOn;
            return true;
        }
        if (button == null)
        {
            return Fail("no active button " + name + " (active: " + string.Join(", ", Object.FindObjectsOfType<Button>().Select(b => b.gameObject.name)) + ")");
        }
        if (!button.interactable || !button.enabled || Blocked(button.transform))
        {
            return Fail(name + " is not interactable now");
        }
        button.onClick.Invoke();
        return true;
    }

    // A canvas group above that is not interactable blocks the touch.
    static bool Blocked(Transform t)
    {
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
        int eq = arg.IndexOf('=');
        string name = eq < 0 ? arg : arg.Substring(0, eq);
        string text = eq < 0 ? "" : arg.Substring(eq + 1);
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
        string[] xy = arg.Split(',');
        var dir = new Vector2(float.Parse(xy[0], Inv), float.Parse(xy[1], Inv));
        AnalogField field = Object.FindObjectOfType<AnalogField>();
        if (field == null)
        {
            return Fail("no active analog field");
        }
        if (finger == null)
        {
            finger = new PointerEventData(null) { position = fingerStart, pressPosition = fingerStart };
            Input.SetMouse(true, fingerStart);
            field.OnPointerEnter(finger);
        }
        Vector2 to = fingerStart + dir * 100f;
        finger.delta = to - finger.position;
        finger.position = to;
        Input.SetMouse(true, to);
        GameObject target = finger.pointerDrag != null ? finger.pointerDrag : field.gameObject;
        Send<IDragHandler>(target, h => h.OnDrag(finger));
        if (finger.pointerDrag != null && finger.pointerDrag != target)
        {
            Send<IDragHandler>(finger.pointerDrag, h => h.OnDrag(finger));
        }
        return true;
    }

    static bool SteerOff()
    {
        if (finger == null)
        {
            return Fail("not steering");
        }
        Input.SetMouse(false, finger.position);
        GameObject target = finger.pointerDrag != null ? finger.pointerDrag : finger.pointerEnter;
        if (target != null)
        {
            Send<IPointerUpHandler>(target, h => h.OnPointerUp(finger));
            Send<IEndDragHandler>(target, h => h.OnEndDrag(finger));
            Send<IPointerExitHandler>(target, h => h.OnPointerExit(finger));
        }
        finger = null;
        return true;
    }

    static bool Boost(string arg)
    {
        BoostButton button = Object.FindObjectOfType<BoostButton>();
        if (button == null)
        {
            return Fail("no active boost button");
        }
        var data = new PointerEventData(null) { position = new Vector2(900f, 300f) };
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

    static void Send<T>(GameObject target, Action<T> call)
    {
        foreach (T handler in target.GetComponents<T>())
        {
            call(handler);
        }
    }

    static bool Fail(string message)
    {
        Errors++;
        Console.WriteLine("[Play] error: " + message);
        return false;
    }

    public static void Summary()
    {
        Unit unit = GameManager.Instance.PlayerUnit;
        Console.WriteLine("[Summary] this round: level {0}, score {1}, kills {2}{3}", unit.Level, unit.Point, unit.KillCount, unit.IsAlive ? " (alive)" : "");
        Console.WriteLine("[Summary] last finished round: level {0}, score {1}, kills {2}, survived {3:F1} s", ScoreManager.LastLevel, ScoreManager.LastScore, ScoreManager.LastKill, ScoreManager.LastSurviveTime);
        Console.WriteLine("[Summary] best: level {0}, score {1}, kills {2}", ScoreManager.BestLevel, ScoreManager.BestScore, ScoreManager.BestKill);
    }
}
