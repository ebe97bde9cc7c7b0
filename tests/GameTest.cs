using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh game per test on its own save folder, with the printed output captured.
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Output = new StringWriter();
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "slidetest-" + Guid.NewGuid().ToString("N"));
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(Output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }

    // The game's static state outlives a scene: it is cleared as a new app start would find it.
    protected void Launch(Language language = Language.EN, string folder = null)
    {
        const BindingFlags all = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        ((System.Collections.IDictionary)typeof(EventManager).GetField("events", all).GetValue(null)).Clear();
        foreach (FieldInfo f in typeof(MoPubManager).GetFields(all).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
        {
            f.SetValue(null, null);
        }
        typeof(MoPubAds).GetField("instance", all).SetValue(null, null);
        DataManager.forceItem = null;
        Host.Start(language, folder ?? Folder);
    }

    // The save as an earlier session (or a purchase) leaves it.
    protected void Save(int level = 1, int coins = 0, int items = 0)
    {
        Directory.CreateDirectory(Folder);
        Application.persistentDataPath = Folder;
        Saver.SaveLevel(level);
        Saver.SaveCoin(coins);
        if (items > 0)
        {
            Saver.SaveItem(Enumerable.Range(0, items).ToDictionary(i => i, i => "item" + i));
        }
    }

    protected static string Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Execute(command);
        }
        return Host.Screen();
    }

    protected string Printed => Output.ToString();

    protected static int Count(string text, string part) => text.Split(part).Length - 1;

    protected void NoErrors()
    {
        Assert.DoesNotContain("[error]", Printed);
        Assert.DoesNotContain("no visible button", Printed);
    }

    // Swipes that collect every item of the level on, found by the game's own slide rule: from the
    // player's cell, the nearest slide (breadth first over the cells slides stop on) that passes an
    // item still left.
    protected static List<Direction> Plan()
    {
        GridManager grids = GridManager.Instance;
        var left = new HashSet<Grid>(grids.activeGridList.Where(g => !g.IsBlock && !g.IsStartPoint));
        var plan = new List<Direction>();
        (int, int) at = (Player.Instance.row, Player.Instance.col);
        while (left.Count > 0)
        {
            var ways = new Dictionary<(int, int), List<Direction>> { [at] = new List<Direction>() };
            var queue = new Queue<(int, int)>(ways.Keys);
            List<Direction> step = null;
            while (step == null)
            {
                (int, int) cell = queue.Dequeue();
                foreach (Direction d in Enum.GetValues(typeof(Direction)))
                {
                    List<Grid> path = grids.GetMovableGrids(d, cell.Item1, cell.Item2);
                    if (path.Count == 0) continue;
                    var way = new List<Direction>(ways[cell]) { d };
                    (int, int) end = (path[^1].Row, path[^1].Col);
                    if (path.Any(left.Contains)) { step = way; break; }
                    if (ways.TryAdd(end, way)) queue.Enqueue(end);
                }
            }
            foreach (Direction d in step)
            {
                List<Grid> path = grids.GetMovableGrids(d, at.Item1, at.Item2);
                left.ExceptWith(path);
                at = (path[^1].Row, path[^1].Col);
            }
            plan.AddRange(step);
        }
        return plan;
    }

    // Plays the level on by swipes, each followed by frames until the player stands where it stops.
    protected static void Play()
    {
        foreach (Direction d in Plan())
        {
            Grid end = GridManager.Instance.GetMovableGrids(d, Player.Instance.row, Player.Instance.col)[^1];
            Host.Swipe(d.ToString().ToLower());
            for (int frame = 0; frame < 300 && (Player.Instance.row, Player.Instance.col) != (end.Row, end.Col); frame++)
            {
                EngineLoop.Frame(Host.FrameTime);
            }
        }
        EngineLoop.Run(Host.SettleTime, Host.FrameTime);
    }

    // The coin totals one after another while a button's payout runs.
    protected static List<int> CoinSteps(string button, float seconds, Action eachFrame = null)
    {
        Host.Click(button);
        var coins = new List<int> { DataManager.Coin };
        for (float t = 0; t < seconds; t += Host.FrameTime)
        {
            EngineLoop.Frame(Host.FrameTime);
            eachFrame?.Invoke();
            if (coins[^1] != DataManager.Coin) coins.Add(DataManager.Coin);
        }
        return coins;
    }

    protected static string Board() => string.Join("\n", Host.Screen().Split('\n').Skip(2));

    protected static char Cell(int row, int col) => Board().Split('\n')[row][col];

    protected static Transform Shop(string path) => UI.Instance.shopPage.transform.Find(path);

    protected static bool Lit(int slot) => Shop("Mainboard/Container/slot" + slot + "/item").gameObject.activeSelf;
}
