// Plays the engine's part for the game: registers the scenes, steps frames at a fixed time, feeds keys, reads the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameHost
{
    public const float FrameTime = 1f / 30f;

    static readonly Dictionary<string, string> Buttons = new Dictionary<string, string>
    {
        { "confirm", "JumpConfirm" }, { "cancel", "Cancel" }, { "interact", "Interact" }, { "menu", "Menu" },
        { "rightmonster", "RightMonster" }, { "leftmonster", "LeftMonster" }, { "buffinfo", "BuffInfo" },
    };

    static readonly Dictionary<string, (string Axis, float Value)> Axes = new Dictionary<string, (string, float)>
    {
        { "left", ("Horizontal", -1f) }, { "right", ("Horizontal", 1f) }, { "up", ("Vertical", 1f) }, { "down", ("Vertical", -1f) },
    };

    static readonly Dictionary<string, KeyCode> Keys = new Dictionary<string, KeyCode>
    {
        { "p", KeyCode.P }, { "i", KeyCode.I }, { "o", KeyCode.O }, { "1", KeyCode.Alpha1 }, { "space", KeyCode.Space },
    };

    public bool Quit
    {
        get { return Application.QuitRequested; }
    }

    public void Start(bool debug)
    {
        EngineLoop.Reset();
        // The game's own static left over from an earlier start in this process.
        GameController.CameFromScene = null;
        Debug.isDebugBuild = debug;
        // The engine's runtime gives $HOME as the documents folder on Linux (.NET gives "" without $HOME/Documents).
        Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Environment.GetEnvironmentVariable("HOME"));

        Content.Build();
        Scenes.Register();
        // A developer starting from MainScene skips the main menu.
        SceneManager.LoadScene(debug ? "MainScene" : "MainMenu");
        // Long enough for the main menu to appear (it opens 1.9 s after the scenes are up).
        Wait(75);
    }

    /// <summary>
    /// Holds the key for the given frames (then runs whileHeld, if given), releases it and lets 10 frames pass.
    /// False for an unknown key.
    /// </summary>
    public bool Press(string key, int frames = 1, Action whileHeld = null)
    {
        Action<bool> set;
        if (Buttons.TryGetValue(key, out string button))
        {
            set = down => Rewired.ReInput.players.GetPlayer(0).SetButton(button, down);
        }
        else if (Axes.TryGetValue(key, out var axis))
        {
            set = down => Rewired.ReInput.players.GetPlayer(0).SetAxis(axis.Axis, down ? axis.Value : 0f);
        }
        else if (Keys.TryGetValue(key, out KeyCode code))
        {
            set = down => Input.SetKey(code, down);
        }
        else
        {
            return false;
        }
        set(true);
        Wait(Math.Max(1, frames));
        if (whileHeld != null)
        {
            whileHeld();
        }
        set(false);
        Wait(10);
        return true;
    }

    public void Wait(int frames)
    {
        for (int i = 0; i < frames && !Quit; i++)
        {
            EngineLoop.Step(FrameTime);
        }
    }

    // A screen slid away from the camera's view is not seen.
    static bool InView(GameObject cam, Vector3 position)
    {
        if (cam == null)
        {
            return true;
        }
        tk2dCamera view = cam.GetComponent<tk2dCamera>();
        Rect extents = view.ScreenExtents;
        Vector3 offset = position - cam.transform.position;
        return offset.x >= extents.x / view.ZoomFactor && offset.x <= (extents.x + extents.width) / view.ZoomFactor
            && offset.y >= extents.y / view.ZoomFactor && offset.y <= (extents.y + extents.height) / view.ZoomFactor;
    }

    // A mesh scaled to nothing on x or y (a closed or opening screen) is not drawn.
    static bool Flat(Transform transform)
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            if (Mathf.Abs(t.localScale.x) < 0.01f || Mathf.Abs(t.localScale.y) < 0.01f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The visible texts top to bottom (then left to right), colour codes removed; transparent, flat and empty texts are not seen.
    /// </summary>
    public List<string> Screen()
    {
        GameObject cam = GameObject.FindWithTag("MainCamera");
        return UnityEngine.Object.FindObjectsOfType(typeof(tk2dTextMesh))
            .Cast<tk2dTextMesh>()
            .Where(t => t.gameObject.activeInHierarchy && t.color.a > 0.01f && !string.IsNullOrWhiteSpace(t.text) && !Flat(t.transform) && InView(cam, t.transform.position))
            .OrderByDescending(t => Mathf.Round(t.transform.position.y))
            .ThenBy(t => t.transform.position.x)
            .Select(t => Mark(t, Regex.Replace(t.text, @"\^C[0-9A-Fa-f]{8}|\^c[0-9A-Fa-f]{4}", "")))
            .ToList();
    }

    // What the colours tell a player of a list entry: "> " marks the selected one, " (disabled)" a disabled one.
    static string Mark(tk2dTextMesh mesh, string text)
    {
        for (Transform t = mesh.transform; t != null; t = t.parent)
        {
            MenuListItem item = t.GetComponent<MenuListItem>();
            if (item != null)
            {
                return (item.IsSelected ? "> " : "  ") + text + (item.IsDisabled ? " (disabled)" : "");
            }
        }
        return text;
    }
}
