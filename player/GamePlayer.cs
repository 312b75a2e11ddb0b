// The player: does Unity's part for the game scripts. It makes the first scene's root objects, adds the game's
// start class, runs frames with the engine stand-in's player loop, and performs typed commands (click, type,
// frames, screen, quit); `screen` is the stand-in renderer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

public class GamePlayer
{
    // real time slept after each frame, so that the server's answers (async sockets) can arrive
    public int sleepMs = 5;
    public bool quit;
    StringBuilder _out;

    // the folder holding Assets/StreamingAssets: env GAME_ROOT if set, else up from the current directory,
    // else up from the program's folder; the engine stand-in reads it from env GAME_ROOT
    public static string FindRoot()
    {
        string root = Environment.GetEnvironmentVariable("GAME_ROOT");
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (DirectoryInfo d = new DirectoryInfo(start); root == null && d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Assets", "StreamingAssets"))) root = d.FullName;
        if (root == null) Console.Error.WriteLine("no game root (a folder with Assets/StreamingAssets) found; set GAME_ROOT");
        else
        {
            // as in the editor, the game runs in the project folder ("Assets/..." paths are relative to it)
            Environment.SetEnvironmentVariable("GAME_ROOT", root);
            Directory.SetCurrentDirectory(root);
        }
        return root;
    }

    // The first scene: the root objects the scripts find by name at start, then the start class.
    // - UI (UIRoot, UIManager) with UICamera and UI3DEffectCamera: UIManager.Awake finds "UI/UICamera" and
    //   "UI/UI3DEffectCamera", so they exist before it; its uiParent is the UIRoot object, ToolTipManager finds "UI".
    //   Nothing in src/ keeps the UI over a scene load (only GameController and SoundController keep themselves),
    //   yet its windows live on in UIManager: the scene keeps it (DontDestroyOnLoad).
    // - SoundController with its 4 AudioSources (its Awake asserts 4): PreLoading.Awake reads its bgVolum.
    // - GameController with gameLight (DungeonSceneMan and MainMapControl find "GameController/gameLight"), then
    //   GameModeController, the start (UIUtil.getGameMode() finds it on "GameController").
    // - DebugPanel under UI: ChatUI shows its command input (DebugPanel._panel) when the world chat sends "@zhaoxidebug".
    // Left out: "GameCamera", "/changjing", "/pvpPos" (found by scenes' own objects once loaded) and "/guid"
    // (the guide makes it), none of which the start needs.
    public void Start()
    {
        FindRoot();
        GameObject ui = new GameObject("UI");
        ui.AddComponent<UIRoot>();
        GameObject cam = new GameObject("UICamera");
        cam.transform.parent = ui.transform;
        cam.AddComponent<Camera>();
        cam.AddComponent<UICamera>();
        GameObject effect = new GameObject("UI3DEffectCamera");
        effect.transform.parent = ui.transform;
        effect.AddComponent<Camera>();
        // the UIManager's shield prefab, set in the scene
        ui.AddComponent<UIManager>().shield = Resources.Load("shield") as GameObject;
        // the scene's debug panel (DebugPanel, prefab in Resources): hidden until the chat's debug word shows it
        NGUITools.AddChild(ui, Resources.Load("DebugPanel") as GameObject).name = "DebugPanel";
        Object.DontDestroyOnLoad(ui);

        GameObject sound = new GameObject("SoundController");
        for (int i = 0; i < 4; i++) sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundController>();

        GameObject controller = new GameObject("GameController");
        new GameObject("gameLight").transform.parent = controller.transform;
        controller.AddComponent<GameModeController>();
    }

    public void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            try { EngineLoop.RunFrame(); }
            catch (Exception e) { Debug.LogException(e); }
            if (sleepMs > 0) Thread.Sleep(sleepMs);
        }
    }

    // performs one command line; returns what it printed
    public string Run(string line)
    {
        _out = new StringBuilder();
        line = line.Trim();
        string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string cmd = words.Length > 0 ? words[0] : "";
        int n;
        GameObject go;
        if (cmd == "" || cmd.StartsWith("#")) { }
        else if (cmd == "quit") quit = true;
        else if (cmd == "frames" && words.Length == 2 && int.TryParse(words[1], out n)) Frames(n);
        else if (cmd == "screen") Screen();
        else if (cmd == "click" && words.Length >= 2)
        {
            if ((go = Find(line.Substring(6).Trim())) != null)
            {
                // what NGUI does when the user clicks the object
                UICamera.Notify(go, "OnClick", null);
                Frames(5);
            }
        }
        else if (cmd == "press" && words.Length >= 2)
        {
            if ((go = Find(line.Substring(6).Trim())) != null)
            {
                // a touch on the object and its release, as NGUI sends them (a button held for an instant)
                UICamera.Notify(go, "OnPress", true);
                UICamera.Notify(go, "OnPress", false);
                Frames(5);
            }
        }
        else if (cmd == "drag" && words.Length == 3)
        {
            GameObject to;
            if ((go = Find(words[1])) != null && (to = Find(words[2])) != null)
            {
                // a touch that drags the object and lets it go over another, as NGUI sends it: OnDragStart to the
                // object, OnDrop to the one under the touch, OnDragEnd to what is dragged
                UICamera.currentTouch = new UICamera.MouseOrTouch();
                UICamera.Notify(go, "OnDragStart", null);
                GameObject dragged = UICamera.currentTouch.dragged != null ? UICamera.currentTouch.dragged : go;
                UICamera.hoveredObject = to;
                UICamera.Notify(to, "OnDrop", dragged);
                UICamera.Notify(dragged, "OnDragEnd", null);
                UICamera.currentTouch = null;
                UICamera.hoveredObject = null;
                Frames(5);
            }
        }
        else if (cmd == "type" && words.Length >= 2)
        {
            if ((go = Find(words[1])) != null)
            {
                UIInput input = go.GetComponent<UIInput>();
                if (input == null) Print("no UIInput at " + words[1]);
                else input.value = words.Length > 2 ? words[2] : "";
            }
        }
        else Print("unknown command: " + line + " (click PATH, press PATH, drag PATH TO, type PATH TEXT, frames N, screen, quit)");
        string s = _out.ToString();
        Console.Write(s);
        return s;
    }

    void Print(string s) { _out.AppendLine(s); }

    // the active object at PATH: a path from a root, else a path that starts below a root or a name, if unique
    public GameObject Find(string path)
    {
        string[] parts = path.Trim('/').Split('/');
        var found = new List<GameObject>();
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
        {
            if (t.name != parts[0]) continue;
            Transform end = Walk(t, parts);
            if (end == null) continue;
            if (t.parent == null) return end.gameObject;
            found.Add(end.gameObject);
        }
        if (found.Count == 1) return found[0];
        Print(found.Count == 0 ? "no active object at " + path : found.Count + " active objects match " + path + ": give a longer path");
        return null;
    }

    // down the active children named by parts[1..] (never Transform.Find, which fills placeholders);
    // "name#k" is the k-th active child of that name, as screen prints it where names repeat
    static Transform Walk(Transform t, string[] parts)
    {
        for (int i = 1; i < parts.Length && t != null; i++)
        {
            string name = parts[i];
            int k = 1, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k)) name = name.Substring(0, hash);
            Transform next = null;
            foreach (Transform c in t)
                if (c.name == name && c.gameObject.activeSelf && --k == 0) { next = c; break; }
            t = next;
        }
        return t;
    }

    public static string PathOf(Transform t)
    {
        if (t.parent == null) return t.name;
        int k = 0, same = 0;
        foreach (Transform c in t.parent)
            if (c.name == t.name && c.gameObject.activeSelf) { same++; if (c == t) k = same; }
        return PathOf(t.parent) + "/" + t.name + (same > 1 ? "#" + k : "");
    }

    // the stand-in renderer: each active window (active child of the UI root, cameras aside), then its labels,
    // sprites, inputs and clickable items
    void Screen()
    {
        UIRoot root = Object.FindObjectOfType<UIRoot>();
        int windows = 0;
        if (root != null)
            foreach (Transform win in root.transform)
            {
                if (!win.gameObject.activeSelf || win.GetComponents<Camera>().Length > 0) continue;
                Print("[window] " + PathOf(win));
                Draw(win, win);
                windows++;
            }
        if (windows == 0) Print("no active window");
    }

    void Draw(Transform t, Transform win)
    {
        string rel = t == win ? "." : PathOf(t).Substring(PathOf(win).Length + 1);
        foreach (UILabel l in t.GetComponents<UILabel>())
            if (!string.IsNullOrEmpty(l.text)) Print("  label  " + rel + ": " + l.text.Replace("\n", " | "));
        foreach (UISprite s in t.GetComponents<UISprite>())
            if (!string.IsNullOrEmpty(s.spriteName)) Print("  sprite " + rel + ": " + s.spriteName);
        foreach (UIInput i in t.GetComponents<UIInput>())
            Print("  input  " + PathOf(t) + ": " + i.value);
        if (t.GetComponents<UIButton>().Length + t.GetComponents<UIEventListener>().Length > 0)
            Print("  button " + PathOf(t));
        foreach (UIToggle g in t.GetComponents<UIToggle>())
            Print("  toggle " + PathOf(t) + ": " + (g.value ? "on" : "off"));
        foreach (Transform c in t)
            if (c.gameObject.activeSelf) Draw(c, win);
    }
}
