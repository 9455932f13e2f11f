using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The one started world that the tests of this process share (the game keeps its state in
/// statics): the example's scene in a fresh working directory, started and run for 120 frames.
/// </summary>
public static class Game
{
    static bool started;
    public static Vector3 spawn;

    public static void start()
    {
        if (started) return;
        started = true;
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("game").FullName);
        Scene.build();
        Scene.start(1f / 60f);
        spawn = Scene.player.transform.position;
        Program.execute("run 240", TextWriter.Null);
    }

    /// <summary>
    /// Typed commands, one a line, as the player types them; returns what the game printed.
    /// </summary>
    public static string type(params string[] lines)
    {
        start();
        StringWriter output = new StringWriter();
        foreach (string line in lines) Program.execute(line, output);
        return output.ToString();
    }

    /// <summary>
    /// Stands the player at (x, y, z) with the camera level and turned to yaw degrees, the axes at
    /// rest, and lets it settle for 60 frames.
    /// </summary>
    public static void stand(float x, float y, float z, float yaw)
    {
        start();
        Host.axes.Clear();
        type("Mouse Y=4", "run 1", "Mouse Y=-4", "run 1", "Mouse Y=0");
        World.player.pos = new Vector3(x, y, z);
        World.player.velocity = Vector3.zero;
        Scene.mainCamera.transform.localEulerAngles = new Vector3(0, yaw, 0);
        type("run 60");
    }

    /// <summary>
    /// Runs the built game as its own process in dir with typed input; returns what it printed.
    /// </summary>
    public static string runProcess(string dir, string input)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"");
        info.WorkingDirectory = dir;
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.RedirectStandardError = true;
        using (Process p = Process.Start(info))
        {
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            p.StandardInput.Write(input);
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }
}
