// Stand-in for the window, keyboard, mouse and gamepad of a Unity player: runs frames and reads typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;

public static class HostDriver
{
    public static void Run(TextReader input, TextWriter output)
    {
        string line;
        while (!Application.quitRequested && (line = input.ReadLine()) != null)
        {
            if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase)) break;
            Execute(line, output);
            output.Flush();
        }
    }

    public static void Execute(string line, TextWriter output)
    {
        var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#")) return;
        string command = parts[0].ToLowerInvariant();
        switch (command)
        {
            case "frames":
                if (parts.Length == 2 && int.TryParse(parts[1], out int n) && n >= 0) Frames(n);
                else output.WriteLine("usage: frames N");
                break;
            case "key":
            case "down":
            case "up":
                if (parts.Length != 2) { output.WriteLine("usage: " + command + " KEYCODE"); break; }
                if (!TryKey(parts[1], out var key)) { output.WriteLine("unknown key: " + parts[1]); break; }
                if (command == "key") Tap(key);
                else if (command == "down") HostInput.Press(key);
                else HostInput.Release(key);
                break;
            case "click": Tap(KeyCode.Mouse0); break;
            case "rclick": Tap(KeyCode.Mouse1); break;
            case "scroll":
                if (parts.Length == 2 && Number(parts[1], out float delta)) { HostInput.Scroll(delta); Frames(1); }
                else output.WriteLine("usage: scroll D");
                break;
            case "mouse":
                if (parts.Length == 3 && Number(parts[1], out float x) && Number(parts[2], out float y)) HostInput.SetMousePosition(x, y);
                else output.WriteLine("usage: mouse X Y");
                break;
            case "gamepad":
                if (parts.Length == 2 && parts[1].ToLowerInvariant() == "connect") HostInput.ConnectGamepad();
                else if (parts.Length == 2 && parts[1].ToLowerInvariant() == "disconnect") HostInput.DisconnectGamepad();
                else output.WriteLine("usage: gamepad connect|disconnect");
                break;
            case "button":
            case "buttondown":
            case "buttonup":
                if (parts.Length != 2) { output.WriteLine("usage: " + command + " BUTTON"); break; }
                if (Gamepad.current == null) { output.WriteLine("no gamepad connected"); break; }
                try
                {
                    if (command != "buttonup") HostInput.PressGamepad(parts[1]);
                    if (command == "button") EngineLoop.RunFrame();
                    if (command != "buttondown") HostInput.ReleaseGamepad(parts[1]);
                }
                catch (KeyNotFoundException) { output.WriteLine("unknown button: " + parts[1]); }
                break;
            case "stick":
                if (parts.Length == 4 && Number(parts[2], out float sx) && Number(parts[3], out float sy))
                {
                    if (Gamepad.current == null) { output.WriteLine("no gamepad connected"); break; }
                    try { HostInput.SetGamepadStick(parts[1], sx, sy); }
                    catch (KeyNotFoundException) { output.WriteLine("unknown stick: " + parts[1]); }
                }
                else output.WriteLine("usage: stick left|right X Y");
                break;
            case "texts": Texts(output); break;
            case "quit": break;
            default: output.WriteLine("unknown command: " + parts[0]); break;
        }
    }

    static bool Number(string text, out float value) => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    static bool TryKey(string name, out KeyCode key) =>
        Enum.TryParse(name, true, out key) && !char.IsDigit(name[0]) && name[0] != '-' && Enum.IsDefined(key);

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Application.quitRequested; i++) EngineLoop.RunFrame();
    }

    static void Tap(KeyCode key)
    {
        HostInput.Press(key);
        EngineLoop.RunFrame();
        HostInput.Release(key);
    }

    static void Texts(TextWriter output)
    {
        Camera camera = Camera.main;
        foreach (var g in EngineLoop.ActiveComponents<UnityEngine.UI.Graphic>())
        {
            // a text moved out of the camera's 384x216 view is hidden from the screen
            if (camera != null && (Mathf.Abs(g.transform.position.x - camera.transform.position.x) > Camera.HalfViewWidth || Mathf.Abs(g.transform.position.y - camera.transform.position.y) > Camera.HalfViewHeight)) continue;
            string text = g is TMPro.TMP_Text tmp ? tmp.text : g is UnityEngine.UI.Text ui ? ui.text : null;
            if (string.IsNullOrWhiteSpace(text)) continue;
            output.WriteLine(g.gameObject.name + ": " + text.Replace("\r\n", " / ").Replace("\n", " / ").Replace("\r", " / "));
        }
    }
}
