/*
 * Runs one MonoBehaviour tool headlessly from command-line arguments and returns 0 when its frames
 * finish, 1 after MaxFrames, or 2 on bad input. Run finds the tool type and splits the name=value
 * pairs. It gives every public widget field a widget built by MakeWidget, assigns the plain
 * fields, and then sends Awake and Start. The other settings become actions that Act replays in
 * order. Frames then run through MonoBehaviour.RunFrame until it returns false or Application.Quit
 * sets s_quitRequested, and PrintLabels writes the text of each label field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does what the Unity player does for one tool's scene, and no more:
///     example &lt;ToolClass&gt; [name=value ...]
/// makes the tool's GameObject and its widgets, sets the plain fields, calls Awake and Start, then
/// types, toggles, picks, clicks and sends in the order given, runs frames until no coroutine is
/// left or Application.Quit is called, and prints the final text of the tool's labels.
/// </summary>
public static class Program
{
    /// <summary>Frames after which a run that is still waiting gives up.</summary>
    public const int MaxFrames = 500000;

    /// <summary>
    /// Field types that Run fills with a fresh widget. A setting that names a field of one of these
    /// types becomes a typed, toggled or picked action instead of a plain value.
    /// </summary>
    static readonly Type[] s_widgetTypes =
    {
        typeof(UILabel), typeof(UIToggle), typeof(UIButton), typeof(UISprite), typeof(InputField), typeof(Text),
        typeof(Toggle), typeof(Dropdown), typeof(Button), typeof(Slider), typeof(ScrollRect),
        typeof(RectTransform), typeof(Transform), typeof(GameObject),
    };

    /// <summary>
    /// Field types that a setting converts directly. Any other named field is either a widget
    /// action or an error.
    /// </summary>
    static readonly Type[] s_plainTypes = { typeof(bool), typeof(int), typeof(float), typeof(string) };

    public static int Main(string[] args)
    {
        // Callers such as Scene use Run's out parameter to inspect the tool, while Main only needs
        // the exit code.
        return Run(args, out _);
    }

    public static int Run(string[] args, out MonoBehaviour tool)
    {
        tool = null;
        // Assembly.GetType looks the type up by its full name, so a class inside a namespace must
        // be given with that namespace.
        Type toolType = args.Length > 0 ? typeof(MainCompiler).Assembly.GetType(args[0]) : null;
        if (toolType == null || !typeof(MonoBehaviour).IsAssignableFrom(toolType))
        {
            Console.Error.WriteLine("usage: example <ToolClass> [field=value | click=<button field> | send=<Method>] ...");
            return 2;
        }
        var settings = new List<KeyValuePair<string, string>>();
        foreach (var arg in args.Skip(1))
        {
            int eq = arg.IndexOf('=');
            // The value -1 rejects an argument with no '=', and 0 rejects an empty name such as
            // "=x". An argument like "a=b=c" splits at the first '=' into the name a and the value
            // b=c.
            if (eq <= 0)
            {
                Console.Error.WriteLine("expected name=value: " + arg);
                return 2;
            }
            settings.Add(new KeyValuePair<string, string>(arg.Substring(0, eq), arg.Substring(eq + 1)));
        }

        MonoBehaviour.ResetPlayer();
        tool = (MonoBehaviour)new GameObject(toolType.Name).AddComponent(toolType);
        FieldInfo[] fields = toolType.GetFields(BindingFlags.Public | BindingFlags.Instance);
        // Each public field of a widget type gets a new widget, so no such field is null when
        // Awake runs.
        foreach (var field in fields.Where(f => s_widgetTypes.Contains(f.FieldType)))
        {
            field.SetValue(tool, MakeWidget(field.Name, field.FieldType));
        }

        // Plain fields hold the values saved in the scene, so they are set before Awake.
        var actions = new List<KeyValuePair<string, string>>();
        foreach (var setting in settings)
        {
            FieldInfo field = toolType.GetField(setting.Key, BindingFlags.Public | BindingFlags.Instance);
            if (field != null && s_plainTypes.Contains(field.FieldType))
            {
                // The invariant culture makes "0.5" parse the same way on every locale. A value
                // that cannot convert, such as count=abc for an int, throws out of Run rather than
                // returning 2.
                field.SetValue(tool, Convert.ChangeType(setting.Value, field.FieldType, CultureInfo.InvariantCulture));
            }
            else if (setting.Key == "click" || setting.Key == "send" || (field != null && s_widgetTypes.Contains(field.FieldType)))
            {
                actions.Add(setting);
            }
            else
            {
                Console.Error.WriteLine(toolType.Name + " has no field " + setting.Key);
                return 2;
            }
        }
        // With no explicit click or send, one click on m_btnComplie is appended after any widget
        // settings, so "Tool m_input=x" types x and then clicks.
        if (!actions.Any(a => a.Key == "click" || a.Key == "send"))
        {
            actions.Add(new KeyValuePair<string, string>("click", "m_btnComplie"));
        }

        MonoBehaviour.SendMessageTo(tool, "Awake");
        // The implicit bool test skips Start when the tool no longer counts as alive after Awake.
        if (tool)
        {
            MonoBehaviour.SendMessageTo(tool, "Start");
        }

        foreach (var action in actions)
        {
            // An action that calls Application.Quit stops the remaining actions, and the frame
            // loop below then does not run.
            if (Application.s_quitRequested)
            {
                break;
            }
            if (!Act(tool, toolType, action.Key, action.Value))
            {
                return 2;
            }
        }

        int frames = 0;
        while (!Application.s_quitRequested && MonoBehaviour.RunFrame())
        {
            // The loop counts only frames that ran. Reaching MaxFrames still prints the labels but
            // returns 1.
            if (++frames >= MaxFrames)
            {
                Console.Error.WriteLine("gave up after " + MaxFrames + " frames: the run is still waiting");
                PrintLabels(tool, fields);
                return 1;
            }
        }
        PrintLabels(tool, fields);
        return 0;
    }

    /// <summary>Makes a widget on its own GameObject under a parent GameObject, as a scene holds it.</summary>
    static object MakeWidget(string a_name, Type a_type)
    {
        var parent = new GameObject(a_name + " Parent");
        // A RectTransform field gets a GameObject created with that component, and every other
        // type starts from a plain GameObject.
        var go = a_type == typeof(RectTransform) ? new GameObject(a_name, typeof(RectTransform)) : new GameObject(a_name);
        go.transform.parent = parent.transform;
        if (a_type == typeof(GameObject))
        {
            return go;
        }
        // This covers both Transform and RectTransform fields, which get the GameObject's
        // transform instead of a new component.
        if (typeof(Transform).IsAssignableFrom(a_type))
        {
            return go.transform;
        }
        Component widget = go.AddComponent(a_type);
        // Dropdown gets a caption Text child and ScrollRect a vertical Scrollbar child, so the
        // tool finds those references already set.
        if (widget is Dropdown dropdown)
        {
            dropdown.captionText = MakeChild(go, "Label").AddComponent<Text>();
        }
        else if (widget is ScrollRect scrollRect)
        {
            scrollRect.verticalScrollbar = MakeChild(go, "Scrollbar Vertical").AddComponent<Scrollbar>();
        }
        return widget;
    }

    static GameObject MakeChild(GameObject a_parent, string a_name)
    {
        var child = new GameObject(a_name);
        child.transform.parent = a_parent.transform;
        return child;
    }

    /// <summary>Does one thing a user does: types into, toggles or picks in a widget, clicks a button
    /// or sends a message to the tool, as a scene button's message does.</summary>
    static bool Act(MonoBehaviour a_tool, Type a_toolType, string a_name, string a_value)
    {
        if (a_name == "send")
        {
            MonoBehaviour.SendMessageTo(a_tool, a_value);
            return true;
        }
        // For a click, the value names the button field, and for any other action the name is the
        // field. An unknown field yields a null widget, which then falls into the error branches.
        FieldInfo field = a_toolType.GetField(a_name == "click" ? a_value : a_name, BindingFlags.Public | BindingFlags.Instance);
        object widget = field?.GetValue(a_tool);
        if (a_name == "click")
        {
            if (widget is UIButton uiButton)
            {
                var onClick = UIEventListener.Get(uiButton.gameObject).onClick;
                // Each handler runs on its own with its exception printed, so one failing handler
                // does not stop the later ones. A button with no handlers still counts as clicked.
                foreach (UIEventListener.VoidDelegate handler in onClick?.GetInvocationList() ?? new Delegate[0])
                {
                    try { handler(uiButton.gameObject); }
                    catch (Exception e) { Console.Error.WriteLine(e); }
                }
                return true;
            }
            if (widget is Button button)
            {
                button.onClick.Invoke();
                return true;
            }
            Console.Error.WriteLine(a_value + " is not a button of " + a_toolType.Name);
            return false;
        }
        // Labels, input fields and Text take the string as given. Both toggle cases use
        // bool.Parse, which accepts only true or false in any case and throws on anything else.
        switch (widget)
        {
            case UILabel label: label.text = a_value; break;
            case InputField input: input.text = a_value; break;
            case Text text: text.text = a_value; break;
            case UIToggle uiToggle: uiToggle.value = bool.Parse(a_value); break;
            case Toggle toggle: toggle.isOn = bool.Parse(a_value); break;
            case Dropdown dropdown:
                // The first case-insensitive match wins: with options A, B and b, the value "b"
                // picks index 1.
                int index = dropdown.options.FindIndex(o => string.Equals(o.text, a_value, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                {
                    Console.Error.WriteLine(a_name + " has no option " + a_value);
                    return false;
                }
                dropdown.value = index;
                break;
            default:
                Console.Error.WriteLine(a_name + " takes no value");
                return false;
        }
        return true;
    }

    /// <summary>Prints the final text of each Text and UILabel field, as the screen shows them.</summary>
    static void PrintLabels(MonoBehaviour a_tool, FieldInfo[] a_fields)
    {
        // Lines follow the order of the fields array, and a field holding null prints nothing.
        foreach (var field in a_fields)
        {
            object widget = field.GetValue(a_tool);
            if (widget is UILabel label)
            {
                Console.WriteLine(field.Name + ": " + label.text);
            }
            else if (widget is Text text)
            {
                Console.WriteLine(field.Name + ": " + text.text);
            }
        }
    }
}
