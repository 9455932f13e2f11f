// The start: builds the scene, then reads typed commands, runs frames and prints what a player
// would see. Unity's part of the work is done by the stand-in in stubs/UnityEngine.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Reads text commands and turns them into axis values, frames, pointer events and button clicks,
/// printing results to the given TextWriter; Scene.build and Scene.start must have run before any
/// command.
/// </summary>
public static class Program
{
    /// <summary>
    /// Fixed step for every frame, so "run 60" advances the game by one second of game time.
    /// </summary>
    const float FrameTime = 1f / 60f;
    const string Usage = "usage: NAME=VALUE | run N | hover NAME | click NAME | drag ITEM SLOT | show NAME | quit";
    /// <summary>
    /// Object named by the last "hover", kept so the next hover can send it a pointer exit first;
    /// nothing ever resets it.
    /// </summary>
    static GameObject hovered;

    public static void Main()
    {
        Scene.build();
        Scene.start(FrameTime);
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!execute(line, Console.Out)) return;
        // Input that ends without a quit still runs a quit command, so the game shuts down the
        // same way as when quit is typed.
        execute("quit", Console.Out);
    }

    /// <summary>
    /// Carries out one typed command; false once the game has quit.
    /// </summary>
    public static bool execute(string line, TextWriter output)
    {
        // Words are split on single spaces, so "run  5" with two spaces makes an empty word, fails
        // the length check and prints the usage line.
        string[] words = line.Trim().Split(' ');
        int eq = line.IndexOf('=');
        float value;
        int frames;
        // Target named by everything after the first word and one space, so names with spaces
        // work: "show Main Camera" looks up "Main Camera". It is worked out before the command is
        // known, so for "drag Item1 Slot2" it looks up "Item1 Slot2" and goes unused.
        GameObject a = words.Length > 1 ? GameObject.Find(line.Trim().Substring(words[0].Length + 1)) : null;
        // Assignment is tried first and needs an '=' after the first character with a number
        // behind it, read in invariant culture: "Horizontal=0.5" stores 0.5 under "Horizontal". A
        // value that doesn't parse is tried as the other commands instead.
        if (eq > 0 && float.TryParse(line.Substring(eq + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            Host.axes[line.Substring(0, eq).Trim()] = value;
        else if (words[0] == "run" && words.Length == 2 && int.TryParse(words[1], out frames))
        {
            // Stops early once the game has stopped, and prints the status once after the last
            // frame rather than after each one.
            for (int i = 0; i < frames && !Host.stopped; i++) Host.frame(FrameTime);
            output.WriteLine(status());
        }
        else if (words[0] == "hover" && a != null)
        {
            // Exit goes to the previous object before enter goes to the new one, so hovering the
            // same object twice sends it an exit and then an enter.
            if (hovered != null) foreach (IPointerExitHandler h in hovered.GetComponents<IPointerExitHandler>()) h.OnPointerExit(new PointerEventData());
            hovered = a;
            foreach (IPointerEnterHandler h in a.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(new PointerEventData());
        }
        else if (words[0] == "click" && a != null && a.GetComponent<Button>() != null)
            a.GetComponent<Button>().onClick.Invoke();
        else if (words[0] == "drag" && words.Length == 3 && GameObject.Find(words[1]) != null && GameObject.Find(words[2]) != null)
            drag(GameObject.Find(words[1]), GameObject.Find(words[2]));
        else if (words[0] == "show" && a != null)
            output.WriteLine(show(a));
        else if (line.Trim() == "quit")
            Application.Quit();
        else
            output.WriteLine(Usage);
        // Checked after every command, not only quit, so anything that stops the game also ends
        // the read loop in Main through the false return.
        if (Host.stopped) output.WriteLine("quit: world saved");
        return !Host.stopped;
    }

    /// <summary>
    /// A drag as the event system sends it: begin and drag on the item, enter and drop on the slot,
    /// end on the item.
    /// </summary>
    static void drag(GameObject item, GameObject slot)
    {
        // One event object is shared by all five calls, and OnEndDrag comes last, after the slot
        // has handled OnDrop.
        PointerEventData e = new PointerEventData();
        foreach (IBeginDragHandler h in item.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(e);
        // The pointer moves onto the slot's world position between begin and drag, so OnDrag and
        // the slot's handlers see it over the slot.
        Host.mousePosition = slot.transform.position;
        foreach (IDragHandler h in item.GetComponents<IDragHandler>()) h.OnDrag(e);
        foreach (IPointerEnterHandler h in slot.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(e);
        foreach (IDropHandler h in slot.GetComponents<IDropHandler>()) h.OnDrop(e);
        foreach (IEndDragHandler h in item.GetComponents<IEndDragHandler>()) h.OnEndDrag(e);
    }

    /// <summary>
    /// Builds one line about an object: name, active flag, world position and parent always, then a
    /// part for each component it has.
    /// </summary>
    static string show(GameObject o)
    {
        StringBuilder s = new StringBuilder();
        s.Append(o.name + ": active " + o.activeSelf + ", position " + o.transform.position);
        s.Append(", parent " + (o.transform.parent == null ? "none" : o.transform.parent.name));
        if (o.transform is RectTransform) s.Append(", anchored " + ((RectTransform)o.transform).anchoredPosition);
        foreach (Graphic g in o.GetComponents<Graphic>()) s.Append(", " + g.GetType().Name + " colour " + g.color);
        if (o.GetComponent<Image>() != null && o.GetComponent<Image>().sprite != null) s.Append(", sprite " + o.GetComponent<Image>().sprite.name);
        // Newlines in the text are written as \n so the report stays on one line.
        if (o.GetComponent<Text>() != null) s.Append(", text \"" + o.GetComponent<Text>().text.Replace("\n", "\\n") + "\"");
        if (o.GetComponent<CanvasGroup>() != null) s.Append(", alpha " + o.GetComponent<CanvasGroup>().alpha.ToString("0.00", CultureInfo.InvariantCulture));
        if (o.GetComponent<Animation>() != null) s.Append(", clip " + o.GetComponent<Animation>().playing);
        if (o.GetComponent<MeshFilter>() != null) s.Append(", mesh vertices " + o.GetComponent<MeshFilter>().mesh.vertexCount);
        return s.ToString();
    }

    static string status()
    {
        int vertices = 0;
        // Only the first activeChunkTop entries of activeChunks are counted.
        for (int i = 0; i < WorldMap.activeChunkTop; i++) vertices += WorldMap.activeChunks[i].mesh.vertexCount;
        StringBuilder s = new StringBuilder();
        s.AppendLine("frame " + Time.frameCount + ": player at " + Scene.player.transform.position + (World.player.grounded ? ", grounded" : ", in the air"));
        s.AppendLine("camera angles " + Scene.mainCamera.transform.localEulerAngles);
        s.AppendLine("target " + (Scene.targetBox.activeSelf ? "block at " + Scene.targetBox.transform.position : "none"));
        // The chosen block sits in a non-public instance field of MouseLook and is read by
        // reflection; if that field is renamed, GetField returns null and this line throws.
        Block chosen = (Block)typeof(MouseLook).GetField("previewBlock", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Scene.mainCamera.GetComponent<MouseLook>());
        s.AppendLine("chosen block " + chosen.id + " " + chosen.getDefinition().name + ", preview vertices " + Scene.previewBox.GetComponent<MeshFilter>().mesh.vertexCount);
        s.AppendLine("chunks " + WorldMap.activeChunkTop + ", mesh vertices " + vertices);
        s.AppendLine("terrain colour " + Scene.terrain.color + ", _Frame " + Scene.terrain.GetFloat("_Frame"));
        // An empty target name is printed as "none".
        s.AppendLine("panel " + (UIPanelSubscribe.getCurrentTarget() == "" ? "none" : UIPanelSubscribe.getCurrentTarget()) + ", cursor " + Cursor.lockState);
        s.AppendLine("goblin at " + Scene.goblin.transform.position + " " + Scene.goblin.GetComponent<Animation>().playing);
        s.AppendLine("skellie at " + Scene.skellie.transform.position + " " + Scene.skellie.GetComponent<Animation>().playing);
        // Without a debugger text object the debug section stays empty.
        s.Append("debug:\n" + (STextDebugger.text == null ? "" : STextDebugger.text.text));
        return s.ToString();
    }
}
