using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean world with the game started as the example starts it.
public abstract class GameTest
{
    protected readonly StringWriter log = new StringWriter();

    protected GameTest(bool start = true)
    {
        System.Console.SetOut(log);
        Scenes.Install();
        if (start) Scenes.Start();
    }

    protected static Interacter Player => Interacter.instance;
    protected static Hand Hand => Hand.instance;
    protected static T Find<T>() where T : Object => Object.FindObjectsOfType<T>()[0];

    protected static Item Make(string id) => ItemDatabase.MakeItem(id);

    // The mouse at a point of the view (0 to 1 across and up), sent over the screen as the engine would.
    protected static void Point(float x, float y, bool click = false)
    {
        var screen = Find<Screen>();
        Input.mousePosition = new Vector3(x * screen.mainCamera.pixelWidth, y * screen.mainCamera.pixelHeight, 0);
        if (click) Input.mouseButtonsDown.Add(0);
        screen.SendMessage("OnMouseOver");
    }

    protected static void Run(float seconds) => Scenes.Run((int)System.Math.Ceiling(seconds / 0.1f));
}
