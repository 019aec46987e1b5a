/*
 * Tests the player's view and movement. Dialog pauses walking, the input axes move the player
 * relative to its heading, and Talker looks up choices by option text. It also covers
 * AdvancedBillboard turning to face the camera. Each test sets input or positions and then runs
 * frames with Scenes.Run.
 */
using UnityEngine;
using Xunit;

public class PlayerViewTests : GameTest
{
    [Fact]
    public void DialogShowsTheBoxAndPausesWalking()
    {
        Input.axes["Vertical"] = 1;
        Player.SetDialogActive(true);
        var start = Player.transform.position;
        Scenes.Run(5);
        Assert.True(Player.dialogUI.gameObject.activeSelf);
        Assert.Equal(start, Player.transform.position);

        Player.SetDialogActive(false);
        Scenes.Run(5);
        Assert.False(Player.dialogUI.gameObject.activeSelf);
        // After the dialog closes, five frames at full Vertical move 3 units along +z, 0.6 per
        // frame. The movement test below uses the same rate.
        Assert.Equal(start + new Vector3(0, 0, 3), Player.transform.position);

        var talker = new GameObject("Hermit").AddComponent<Talker>();
        talker.choices = new[] { new Talker.DialogChoice { option = "hello" }, new Talker.DialogChoice { option = "bye" } };
        Assert.Same(talker.choices[1], talker.GetChoice("bye"));
        Assert.Null(talker.GetChoice("huh"));
    }

    [Fact]
    public void TheAxesWalkThePlayerTheWayItFaces()
    {
        Player.transform.eulerAngles = new Vector3(0, 90, 0);
        var start = Player.transform.position;
        Input.axes["Vertical"] = 1;
        Input.axes["Horizontal"] = -0.5f;
        Scenes.Run(10);
        // At a yaw of 90, forward is +x and left is +z. Ten frames at 0.6 give 6 along +x from
        // Vertical 1 and 3 along +z from Horizontal -0.5.
        Assert.Equal(start + new Vector3(6, 0, 3), Player.transform.position);
    }

    [Fact]
    public void BillboardsTurnToFaceTheCamera()
    {
        Assert.Same(Find<EveryonesFavoriteCamera>().GetComponent<Camera>(), AdvancedBillboard.camera);
        var reed = new GameObject("Reed").AddComponent<AdvancedBillboard>();
        reed.transform.position = Player.transform.position + new Vector3(3, 0, 3);
        Scenes.Run(1);
        // A yaw of 225 is the heading of (-3, 0, -3), from the reed back toward the player. With
        // the player moved 5 along +z, the heading becomes 0.
        Assert.Equal(225, reed.transform.eulerAngles.y, 2);

        Player.transform.position = reed.transform.position + new Vector3(0, 0, 5);
        Scenes.Run(1);
        Assert.Equal(0, reed.transform.eulerAngles.y, 2);
    }
}
