/*
 * The start: plays the engine's part. It starts the game, then, as the player's mouse would, points
 * through the screen at the middle of the view, where the swamp's sword lies, clicks it, and prints
 * what the UI shows.
 */
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Install();
        Scenes.Start();

        var screen = Object.FindObjectsOfType<Screen>()[0];
        Input.mousePosition = new Vector3(screen.mainCamera.pixelWidth / 2, screen.mainCamera.pixelHeight / 2, 0);
        for (int frame = 0; frame < 10; frame++)
        {
            if (frame == 5) Input.mouseButtonsDown.Add(0);
            screen.SendMessage("OnMouseOver");
            Engine.Step(0.1f);
        }
        Scenes.Run(10);

        var interacter = Interacter.instance;
        System.Console.WriteLine("health: " + interacter.currentHealthText.text);
        System.Console.WriteLine("hover text: " + Hand.instance.hoverText.text);
        System.Console.WriteLine("notification: " + interacter.notificationText.text);
        System.Console.WriteLine("held item: " + Hand.instance.GetItem()?.name);
    }
}
