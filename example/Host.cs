using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: runs the frames, hands in the player's input and prints the screen.
/// </summary>
public static class Host
{
    public const float FrameTime = 1f / 30f;
    public const float SettleTime = 2f;

    /// <summary>
    /// Builds the scene on a save folder and runs the first frames, as the app's launch does.
    /// </summary>
    public static void Start(Language language, string saveFolder)
    {
        EngineLoop.Reset();
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        GameScene.Build(language);
        EngineLoop.Run(SettleTime, FrameTime);
    }

    /// <summary>
    /// Runs one command and the frames that settle it; false on quit or an unknown command.
    /// </summary>
    public static bool Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0] + (words.Length > 1 ? " " : ""))
        {
            case "click ":
                if (!Click(words[1]))
                {
                    Console.WriteLine("no visible button " + words[1]);
                }
                break;
            case "swipe ":
                Swipe(words[1]);
                break;
            case "key ":
                Input.SetKeyDown(KeyCode.Space);
                EngineLoop.Frame(FrameTime);
                break;
            case "wait ":
                float seconds = float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
                // Long waits take one-second frames; the game's timers count whole seconds.
                EngineLoop.Run(seconds, seconds > 60 ? 1f : FrameTime);
                break;
            case "background":
                EngineLoop.SendApplicationPause(true);
                break;
            case "foreground":
                EngineLoop.SendApplicationPause(false);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("commands: click NAME, swipe up|down|left|right, key space, wait SECONDS, background, foreground, quit");
                return true;
        }
        EngineLoop.Run(SettleTime, FrameTime);
        return true;
    }

    /// <summary>
    /// Presses and releases a visible button: its EventTrigger sees the pointer, then onClick runs if
    /// the button is interactable.
    /// </summary>
    public static bool Click(string name)
    {
        List<Button> buttons;
        if (!GameScene.Buttons.TryGetValue(name, out buttons))
        {
            return false;
        }
        foreach (Button button in buttons)
        {
            if (!button.gameObject.activeInHierarchy)
            {
                continue;
            }
            var trigger = button.GetComponent<EventTrigger>();
            var data = new PointerEventData();
            trigger.OnPointerDown(data);
            EngineLoop.Frame(FrameTime);
            trigger.OnPointerUp(data);
            trigger.OnPointerClick(data);
            trigger.OnPointerExit(data);
            if (button.interactable)
            {
                button.onClick.Invoke();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Pointer down at the screen's middle in one frame, up 300 pixels away in the next.
    /// </summary>
    public static void Swipe(string direction)
    {
        var from = new Vector3(540, 960, 0);
        var delta = direction == "up" ? new Vector3(0, 300, 0) : direction == "down" ? new Vector3(0, -300, 0)
            : direction == "left" ? new Vector3(-300, 0, 0) : new Vector3(300, 0, 0);
        Input.SetMouse(from, true, false);
        EngineLoop.Frame(FrameTime);
        Input.SetMouse(from + delta, false, true);
        EngineLoop.Frame(FrameTime);
    }

    /// <summary>
    /// The visible texts, the visible buttons ((off) when not interactable) and, once a level is on,
    /// the board: # block, o item, $ coin, P player, . floor.
    /// </summary>
    public static string Screen()
    {
        var sb = new StringBuilder("texts:");
        foreach (var text in GameScene.Texts)
        {
            if (text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text))
            {
                sb.Append(" [" + text.text + "]");
            }
        }
        sb.Append("\nbuttons:");
        foreach (var pair in GameScene.Buttons)
        {
            foreach (Button button in pair.Value)
            {
                if (button.gameObject.activeInHierarchy)
                {
                    sb.Append(" " + pair.Key + (button.interactable ? "" : "(off)"));
                }
            }
        }
        sb.Append("\n");
        var grids = GridManager.Instance.gridList;
        if (GridManager.Instance.activeGridList.Count == 0)
        {
            return sb.ToString();
        }
        var player = Player.Instance;
        bool playerShown = player && player.transform.Find("mesh").gameObject.activeSelf;
        foreach (var row in grids)
        {
            foreach (Grid g in row)
            {
                char c = ' ';
                if (playerShown && player.row == g.Row && player.col == g.Col) c = 'P';
                else if (g.coin.gameObject.activeSelf) c = '$';
                else if (g.item.gameObject.activeSelf) c = 'o';
                else if (g.block.gameObject.activeSelf) c = '#';
                else if (g.transform.Find("mesh").gameObject.activeSelf) c = '.';
                sb.Append(c);
            }
            sb.Append('\n');
        }
        return sb.ToString();
    }
}
