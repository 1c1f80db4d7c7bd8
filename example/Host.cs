// The host's part of the game: it builds the scene that Unity would load, runs the frames and
// turns typed lines into taps. Program.cs runs it in real time; the tests drive it directly.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// One frame lasts 1/32 s, so Wait(1) runs 32 frames, and Program sleeps (int)31.25 = 31 ms
    /// between idle frames.
    /// </summary>
    public const float FrameTime = 1f / 32;
    public GameObject manager;
    public GameManager game;
    /// <summary>
    /// The last screen line printed. It is null at first, so the first ShowScreen always prints;
    /// later calls print only when the list changes.
    /// </summary>
    string screen;

    public Host(string url)
    {
        Runner.Reset();
        // The tag matters: ButtonControl, GuideManager, HttpManager and ImageManager each find
        // this object by the tag GameManager in Start.
        manager = new GameObject("GameManager") { tag = "GameManager" };
        game = manager.AddComponent<GameManager>();
        manager.AddComponent<LevelManager>();
        manager.AddComponent<HttpManager>();
        manager.AddComponent<ButtonControl>();
        manager.AddComponent<ImageManager>();
        manager.AddComponent<SoundManager>();
        manager.AddComponent<RedPaperManager>();
        GuideManager guide = manager.AddComponent<GuideManager>();
        manager.AddComponent<ScoreManager>();
        game.canvas_load.AddComponent<LoadingImg>();
        GameObject grid = new GameObject("grid");
        grid.AddComponent<ReviseText>();
        // Cells are laid out 35 to a row, with x as the column and y as minus the row. For
        // example, cell 37 sits at (2, -1, 0).
        for (int i = 0; i < game.pos.Length; i++)
        {
            game.pos[i].transform.position = new Vector3(i % 35, -(i / 35), 0);
            game.pos[i].transform.parent = grid.transform;
        }
        // The canvases that the code only ever shows start hidden, as in the scene.
        foreach (GameObject hidden in new[] { game.canvas_fcm, game.canvas_aboutus, game.tipsbox,
            guide.canvas_guide_finddifferent, guide.canvas_guide_findthing, game.canvas_rank_thing })
        {
            hidden.SetActive(false);
        }
        // Both rank panels are put under canvas_rank, so their activeInHierarchy, which ShowScreen
        // reads, follows canvas_rank's.
        game.canvas_rank_different.transform.parent = game.canvas_rank.transform;
        game.canvas_rank_thing.transform.parent = game.canvas_rank.transform;
        Runner.StartScene();
        ShowScreen();
        // The Android activity's onCreate sends the login type and the server address.
        Runner.Guard(() => manager.SendMessage("CallBackModifyLoginType", "0," + url));
    }

    public void Frame()
    {
        Runner.Frame(FrameTime);
        ShowScreen();
    }

    public void Wait(float seconds)
    {
        // The frame count is seconds / FrameTime rounded. Wait(0.5) runs 16 frames, and a wait of
        // half a frame (1/64 s) or less runs none.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
        {
            Frame();
        }
    }

    // One typed line: a tap, typed text, or waiting; then one frame.
    public void Command(string line)
    {
        // The line splits at the first space only, so text after the verb keeps its spaces. A
        // one-word line gives a one-element array.
        string[] words = line.Trim().Split(' ', 2);
        // Blank lines and lines starting with # return without running a frame.
        if (words[0] == "" || words[0].StartsWith("#"))
        {
            return;
        }
        if (words[0] == "wait")
        {
            Wait(float.Parse(words[1]));
            return;
        }
        Runner.Guard(() =>
        {
            if (words[0] == "tap")
            {
                Tap(int.Parse(words[1]));
            }
            else if (words[0] == "type")
            {
                // For "type Class.field text", the named field of that component on the
                // GameManager object is read by reflection and must hold an InputField. Its text
                // is set to the rest of the line, or to empty when nothing follows.
                string[] field = words[1].Split(' ', 2);
                string[] name = field[0].Split('.');
                object owner = Component(name[0]);
                ((InputField)owner.GetType().GetField(name[1]).GetValue(owner)).text = field.Length > 1 ? field[1] : "";
            }
            else
            {
                // Any other verb is read as Class.Method and invoked on that component. A
                // parameterless method gets no arguments; otherwise words[1] is converted to the
                // first parameter's type, so "ImageManager.FindThingShow 2" passes the int 2.
                string[] name = words[0].Split('.');
                object component = Component(name[0]);
                var method = component.GetType().GetMethod(name[1]);
                var parameters = method.GetParameters();
                method.Invoke(component, parameters.Length == 0 ? null
                    : new[] { Convert.ChangeType(words[1], parameters[0].ParameterType) });
            }
        });
        // The screen is checked straight after the command, and again by the frame that follows.
        ShowScreen();
        Frame();
    }

    // A target button placed on the cell, else the picture, which counts as a miss.
    void Tap(int cell)
    {
        // Taps act only while one of the two game canvases is visible; on any other screen they do
        // nothing.
        if (!game.canvas_game_finddifferent.activeInHierarchy && !game.canvas_game_findthing.activeInHierarchy)
        {
            return;
        }
        Transform pos = game.pos[cell].transform;
        // ButtonControl.InstanceButton places target buttons as children of a cell. The first
        // active child with a Button is clicked, and its listener calls JudgeButton with that
        // target's number.
        for (int i = 0; i < pos.childCount; i++)
        {
            if (pos.GetChild(i).gameObject.activeInHierarchy && pos.GetChild(i).gameObject.TryGetComponent(out Button button))
            {
                button.onClick.Invoke();
                return;
            }
        }
        // With no button on the cell, JudgeButton gets pos.Length instead of a target number.
        game.JudgeButton(game.pos.Length);
    }

    object Component(string typeName)
    {
        // The type is looked up by name in GameManager's assembly, and the true argument makes a
        // missing name throw. The generic GetComponent<T> is then called on the GameManager
        // object, so only components on that object can be reached.
        Type type = typeof(GameManager).Assembly.GetType(typeName, true);
        return typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(manager, null);
    }

    void ShowScreen()
    {
        // The line lists the active objects named canvas_ whose names contain no dot, with
        // duplicates removed and the names sorted ordinally, for example "screen:
        // canvas_game_findthing, canvas_load".
        string now = string.Join(", ", Runner.Objects.Where(o => o.name.StartsWith("canvas_") && !o.name.Contains('.') && o.activeInHierarchy)
            .Select(o => o.name).Distinct().OrderBy(n => n, StringComparer.Ordinal));
        if (now != screen)
        {
            screen = now;
            Runner.Print("screen: " + now);
        }
    }
}
