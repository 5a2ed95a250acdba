/*
 * Runs the title scene without a window and drives it from console lines. It resets the host,
 * registers the scenes, loads "Menu" and plays one frame before the prompt so the title scene is
 * running. Each line is then dispatched on its first word. call invokes a UI handler by
 * reflection, set changes a dropdown or slider, key taps a key, wait advances time and show prints
 * what is visible. Most commands that change something then play one 1/60 s frame, so the game's
 * Update and coroutines react before the next line is read. The loop ends at end of input or once
 * the game has called Application.Quit.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The start: plays the Unity player's part for the title scene and reads typed commands, one a
/// line, until the input ends or the game quits.
/// </summary>
public static class Program
{
    /// <summary>
    /// One frame at 60 frames a second. The acting commands each play one such frame, and Host.Run
    /// steps in the same size.
    /// </summary>
    const float Frame = 1f / 60f;

    public static void Main(string[] args)
    {
        // UTF-8 output keeps the Japanese and Chinese texts that show prints readable.
        Console.OutputEncoding = Encoding.UTF8;
        Host.Reset();
        TitleScene.AddScenes();
        SceneManager.Load("Menu");
        Host.Step(Frame);
        Console.WriteLine("Title screen. Commands: call Component.Method, set ObjectName value, key name, wait seconds, show.");

        string line;
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            // Splitting into at most two parts keeps everything after the first space as one
            // argument. "set Screen Mode 2" gives "set" and "Screen Mode 2", and Set then splits
            // that again at its last space.
            string[] words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "":
                    break;
                case "call":
                    Call(argument);
                    break;
                case "set":
                    Set(argument);
                    break;
                // The key is held for exactly one frame. Input.EndFrame clears the
                // pressed-this-frame set after that frame, so GetKeyDown is true for that single
                // frame only, and the key is released afterwards.
                case "key":
                    Input.Press(argument);
                    Host.Step(Frame);
                    Input.Release(argument);
                    break;
                case "wait":
                    // The invariant culture makes "1.5" parse whatever the system locale, and
                    // negative values are refused. Host.Run rounds to whole frames, so "wait
                    // 0.001" plays no frame at all.
                    if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0)
                    {
                        Host.Run(seconds);
                    }
                    else
                    {
                        Console.WriteLine("wait takes seconds, e.g. wait 1.5");
                    }
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        // Tells a quit from the game apart from plain end of input.
        if (Application.quit)
        {
            Console.WriteLine("The game quit.");
        }
    }

    /// <summary>
    /// A UI event: calls the public method on the first active object holding the component.
    /// </summary>
    static void Call(string argument)
    {
        // Exactly one dot is required: "MainMenu.StartButtonOnClick" gives the class "MainMenu"
        // and the method "StartButtonOnClick". "A.B.C" or a name without a dot is refused.
        string[] parts = argument.Split('.');
        if (parts.Length != 2)
        {
            Console.WriteLine("call takes Component.Method, e.g. call MainMenu.StartButtonOnClick");
            return;
        }
        // This gate applies only in the Menu scene and only to handlers listed in
        // TitleScene.controls; any other handler skips it. A listed handler is refused when its
        // control is hidden, or when the control has a Selectable that is not interactable. &&
        // binds tighter than ||, so the two Selectable tests form one alternative.
        if (TitleScene.controls.TryGetValue(argument, out GameObject control) && SceneManager.GetActiveScene().name == "Menu"
            && (!control.activeInHierarchy || control.GetComponent<Selectable>() != null && !control.GetComponent<Selectable>().interactable))
        {
            Console.WriteLine("the control for " + argument + " is not shown or not usable");
            return;
        }
        // Searches objects in creation order for an enabled component whose short class name
        // matches. The target == null test keeps the first match found.
        MonoBehaviour target = null;
        foreach (GameObject g in Host.Objects())
        {
            if (g.activeInHierarchy && target == null)
            {
                target = g.GetComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == parts[0] && c.enabled);
            }
        }
        if (target == null)
        {
            Console.WriteLine("no active object holds " + parts[0]);
            return;
        }
        // Only a public instance method with no parameters is accepted here, although Host.Call
        // itself also reaches non-public methods.
        if (target.GetType().GetMethod(parts[1], BindingFlags.Instance | BindingFlags.Public, Type.EmptyTypes) == null)
        {
            Console.WriteLine(parts[0] + " has no public method " + parts[1]);
            return;
        }
        // Host.Call starts a returned IEnumerator as a coroutine, and the frame after it lets
        // Update and that coroutine run.
        Host.Call(target, parts[1]);
        Host.Step(Frame);
    }

    /// <summary>
    /// Sets a dropdown's or a slider's value, as a user picking it would.
    /// </summary>
    static void Set(string argument)
    {
        // The last space separates name from value, so names may contain spaces: "Screen Mode 2"
        // gives "Screen Mode" and "2". No space, or a space only at index 0, leaves control null
        // and prints the usage line.
        int space = argument.LastIndexOf(' ');
        GameObject control = space > 0 ? GameObject.Find(argument.Substring(0, space)) : null;
        string value = space > 0 ? argument.Substring(space + 1) : "";
        if (control == null)
        {
            Console.WriteLine("set takes the name of a shown dropdown or slider and a value, e.g. set Language 1");
        }
        else if (control.GetComponent<Dropdown>() != null && int.TryParse(value, out int index))
        {
            // The index is assigned unchecked; any range handling is left to the Dropdown.
            control.GetComponent<Dropdown>().value = index;
            Host.Step(Frame);
        }
        else if (control.GetComponent<Slider>() != null && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float number))
        {
            control.GetComponent<Slider>().value = number;
            Host.Step(Frame);
        }
        else
        {
            // Reached when the value does not parse for the control's kind, or the control holds
            // neither a dropdown nor a slider.
            Console.WriteLine(control.name + " takes no value " + value);
        }
    }

    /// <summary>
    /// What the screen shows and the speakers play.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        // Lists the active objects whose names end in "Panel", in creation order.
        Console.WriteLine("panels: " + string.Join(", ", Host.Objects().Where(g => g.activeInHierarchy && g.name.EndsWith("Panel")).Select(g => g.name)));
        foreach (GameObject g in Host.Objects().Where(g => g.activeInHierarchy))
        {
            Text text = g.GetComponent<Text>();
            // Objects named "Label" are skipped because the dropdown line below prints their
            // caption.
            if (text != null && g.name != "Label")
            {
                // White text prints without a colour, so only text in another colour stands out.
                string colour = text.color.r == 1 && text.color.g == 1 && text.color.b == 1 ? "" : " " + text.color;
                // Menu button captions are all named "Text", so the parent's name is prefixed,
                // giving for example "Start Button/Text".
                string owner = g.name == "Text" ? g.transform.parent.gameObject.name + "/" : "";
                Console.WriteLine("  " + owner + g.name + ": " + text.text + colour);
            }
            Dropdown dropdown = g.GetComponent<Dropdown>();
            if (dropdown != null)
            {
                // This depends on the child named "Label" that TitleScene.Dropdown creates.
                // Without it, Find returns nothing and the line throws.
                Console.WriteLine("  " + g.name + " [" + dropdown.value + "]: " + g.transform.Find("Label").GetComponent<Text>().text
                    + " (" + string.Join(" / ", dropdown.options.Select(o => o.text)) + ")");
            }
            Slider slider = g.GetComponent<Slider>();
            if (slider != null)
            {
                Console.WriteLine("  " + g.name + ": " + slider.value);
            }
            Image image = g.GetComponent<Image>();
            if (image != null && image.sprite != null)
            {
                Console.WriteLine("  " + g.name + ": picture " + image.sprite.name);
            }
            Button button = g.GetComponent<Button>();
            // Only the gallery's "CG n" buttons report whether they are usable or locked.
            if (button != null && g.name.StartsWith("CG "))
            {
                Console.WriteLine("  " + g.name + ": " + (button.interactable ? "usable" : "locked"));
            }
            VideoPlayer video = g.GetComponent<VideoPlayer>();
            if (video != null)
            {
                Console.WriteLine("  " + g.name + ": " + (video.clip == null ? "no clip" : video.clip.name));
            }
        }
        Console.WriteLine("settings: language " + SettingData.language + ", screen mode " + SettingData.screenMode + ", resolution " + SettingData.resolution
            + ", difficulty " + SettingData.difficulty + ", camera speed " + SettingData.cameraSpeed + ", master " + SettingData.masterVolume
            + ", bgm " + SettingData.bgmVolume + ", sfx " + SettingData.sfxVolume);
        // Unlocked levels are written as digits, so levels 1 and 3 print "13". The cg flags print
        // as one 0 or 1 per entry.
        Console.WriteLine("progress: " + GameData.levelStatus + ", levels " + (GameData.level1 ? "1" : "") + (GameData.level2 ? "2" : "")
            + (GameData.level3 ? "3" : "") + (GameData.level4 ? "4" : "") + (GameData.level5 ? "5" : "")
            + ", cg " + string.Concat(GameData.cg.Select(c => c ? "1" : "0")));
        Console.WriteLine("screen: " + Screen.width + "x" + Screen.height + " " + Screen.fullScreenMode + ", time scale " + Time.timeScale
            + ", cursor " + (Cursor.visible ? "visible" : "hidden"));
        foreach (GameObject g in Host.Objects().Where(g => g.GetComponent<ColorScreenController>() != null))
        {
            // Shows the last animation name the colour screen's Animator played. If nothing has
            // played yet, it prints empty.
            Console.WriteLine("colour screen: " + g.GetComponent<Animator>().played.LastOrDefault());
        }
        foreach (GameObject g in Host.Objects().Where(g => g.GetComponent<BGMController>() != null))
        {
            AudioSource music = g.GetComponent<AudioSource>();
            // Volumes print with at most two decimals, and the clip name appears only while the
            // music plays.
            Console.WriteLine("music: " + (music.isPlaying ? music.clip.name + " at volume " + music.volume.ToString("0.##", CultureInfo.InvariantCulture) : "stopped")
                + ", sound volume " + AudioListener.volume.ToString("0.##", CultureInfo.InvariantCulture));
        }
    }
}
