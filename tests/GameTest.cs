using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scene from fresh statics, as a new start of the game, in a data
/// folder of its own, and reads the lines that the stand-ins write.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string folder = Directory.CreateTempSubdirectory().FullName;
    protected readonly StringWriter lines = new StringWriter();
    protected Scene scene;

    protected GameTest()
    {
        Console.SetOut(lines);
        scene = Restart();
    }

    public void Dispose() => Directory.Delete(folder, true);

    /// <summary>
    /// A new start of the game on the same data folder: the statics of the scripts and the stand-ins
    /// go back to their defaults and their initializers run again.
    /// </summary>
    protected unsafe Scene Restart()
    {
        var types = new[] { typeof(saver), typeof(PlayerLoop) }.SelectMany(t => t.Assembly.GetTypes()).Where(t => !t.IsGenericTypeDefinition);
        foreach (var type in types)
        {
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
            {
                field.SetValue(null, null);
            }
            if (type.TypeInitializer != null) ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
        }
        return scene = new Scene(folder);
    }

    protected void Until(Func<bool> done, int frames = 2000)
    {
        for (int i = 0; i < frames && !done(); i++) PlayerLoop.Frame();
        Assert.True(done());
    }

    protected Enemy[] Blocks(int pack = 0) =>
        scene.packs[pack].blocks.Concat(scene.packs[pack].extras).Where(b => b.activeSelf).Select(b => b.GetComponent<Enemy>()).ToArray();

    /// <summary>Starts a run and waits until the first pack has landed and its blocks have started.</summary>
    protected Enemy[] FirstPackLanded()
    {
        scene.Command("StartButton");
        Until(() => scene.packs[0].imgFloor.activeSelf);
        scene.Wait(1);
        return Blocks();
    }

    protected void Tap(Enemy block) => scene.Tap(block.transform.position.x, .5f);

    /// <summary>Runs until a block reaches the player.</summary>
    protected void Die() => Until(() => scene.player.died || scene.menu.UpgradeCanvas.activeSelf);

    protected int Count(string line) => lines.ToString().Split('\n').Count(l => l.TrimEnd() == line);
}
