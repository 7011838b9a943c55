// A plain stand-in of the Reporter log-viewer component for running the game's scripts on .NET; not the real
// plug-in. It keeps the messages logged through Debug; with no screen, OnGUIDraw records the newest of them.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public int shown = 10;
    public List<string> Messages = new List<string>();
    public string Drawn { get; private set; } = "";

    void Awake() => Application.RegisterLogCallback(OnLog);

    void OnLog(string condition, string stackTrace, LogType type) => Messages.Add(type + ": " + condition);

    public void OnGUIDraw() => Drawn = string.Join("\n", Messages.GetRange(System.Math.Max(0, Messages.Count - shown), System.Math.Min(shown, Messages.Count)));
}
