/*
 * Exercises the small helper components one at a time. Each test builds bare GameObjects through
 * Add, wires fields and listeners by hand, then either calls the component's methods directly or
 * advances the game with Scenes.Run or Run before asserting. Player, Hand, Find and Make come from
 * the GameTest base, and several checks read state that those objects expose, such as the player's
 * AudioSource or item buttons. Any check that follows a Destroy first advances at least one frame,
 * because Unity removes destroyed objects only at the end of a frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class HelperTests : GameTest
{
    /// <summary>
    /// Creates a fresh GameObject with the given name and attaches T, so every call yields a
    /// separate object that no other test shares.
    /// </summary>
    private static T Add<T>(string name = "Helper") where T : Component => new GameObject(name).AddComponent<T>();
    /// <summary>
    /// Resolved on each access, so it always reads the current Player's collider.
    /// </summary>
    private static Collider PlayerCollider => Player.GetComponent<Collider>();

    [Fact]
    public void FleeIfGoneCallsOnceWhenAllAreGone()
    {
        // emptyCalls counts a second FleeIfGone that never gets checkers, to show that an unset
        // list does not count as all gone.
        int calls = 0, emptyCalls = 0;
        var flee = Add<FleeIfGone>();
        flee.checkers = new[] { new GameObject("A"), new GameObject("B") };
        flee.callback.AddListener(() => calls++);
        Add<FleeIfGone>().callback.AddListener(() => emptyCalls++);
        // Only the first checker goes here. The two frames that follow must still show no call,
        // because one checker survives.
        Object.Destroy(flee.checkers[0]);
        Scenes.Run(2);
        Assert.Equal(0, calls);
        Object.Destroy(flee.checkers[1]);
        // Three frames pass after the last checker goes, yet calls must be exactly 1, so the
        // callback fires once rather than on every frame the checkers stay gone.
        Scenes.Run(3);
        Assert.Equal((1, 0), (calls, emptyCalls));
    }

    [Fact]
    public void GiversSpawnersAndTriggers()
    {
        var giver = Add<GiveItemHelper>();
        giver.item = Make("hat");
        giver.GiveItem();
        // The hand receives a different instance from giver.item, so the helper's own item stays
        // untouched for later gives.
        Assert.NotSame(giver.item, Hand.GetItem());
        giver.itemTemplate = "potion";
        // With itemTemplate set, this give yields a potion instead of another hat. The hand
        // already holds the hat, so the potion lands in the first slot, as the next assert
        // expects.
        giver.GiveItem();
        Assert.Equal(("pointy hat", "red potion"), (Hand.GetItem().name, Player.itemButtons[0].GetItem().name));

        var spawner = Add<SpawnHelper>();
        spawner.template = new GameObject("Frog");
        spawner.targetLocation = new GameObject("Pond").transform;
        spawner.targetLocation.position = new Vector3(1, 2, 3);
        spawner.Spawn();
        spawner.SpawnThing(new GameObject("Newt"));
        spawner.SpawnAt(Player.transform);
        // The filter on clone names leaves out the Frog and Newt templates, which also exist in
        // the scene. The expected array also depends on FindObjectsOfType returning the clones in
        // the order they were made.
        var spawned = Object.FindObjectsOfType<Transform>().Where(t => t.name is "Frog(Clone)" or "Newt(Clone)").Select(t => t.name + t.position);
        // Spawn and SpawnThing both place at the Pond's (1, 2, 3). SpawnAt uses the given
        // transform instead, and here that is the player at (2, 0, -4).
        Assert.Equal(new[] { "Frog(Clone)(1.00, 2.00, 3.00)", "Newt(Clone)(1.00, 2.00, 3.00)", "Frog(Clone)(2.00, 0.00, -4.00)" }, spawned);

        var eventer = Add<TriggerEventer>("Trap");
        string seen = "";
        eventer.enterEvent.AddListener(() => seen += "enter ");
        eventer.stayEvent.AddListener(() => seen += "stay ");
        eventer.exitEvent.AddListener(() => seen += "exit");
        var proxy = Add<TriggerProxy>();
        proxy.target = eventer.gameObject;
        foreach (var message in new[] { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" })
        {
            // The enemy's collider goes in before the player's on each message, yet seen collects
            // each word only once, so only the player's collider may reach the eventer through the
            // proxy.
            proxy.SendMessage(message, Find<Enemy>().GetComponent<Collider>());
            proxy.SendMessage(message, PlayerCollider);
        }
        Assert.Equal("enter stay exit", seen);
    }

    [Fact]
    public void UnityEventHelperActsOnItsObject()
    {
        var helper = Add<UnityEventHelper>();
        var light = helper.gameObject.AddComponent<Light>();
        var sprite = helper.gameObject.AddComponent<SpriteRenderer>();
        // The type is picked by its name string. Both components start enabled, so one toggle
        // leaves each disabled.
        helper.ToggleEnabled("Light");
        helper.ToggleEnabled("SpriteRenderer");
        Assert.Equal((false, false), (light.enabled, sprite.enabled));
        helper.FlipX();
        Assert.True(sprite.flipX);
        var clip = new AudioClip();
        helper.PlaySound(clip);
        // The clip is looked for on the player's AudioSource, not on the helper's object.
        Assert.Contains(clip, Player.GetComponent<AudioSource>().played);

        var kept = Scenes.Child(helper.gameObject, "Kept", Vector3.zero);
        var rock = new GameObject("Rock");
        Scenes.Child(kept, "Leaf", Vector3.zero);
        Scenes.Child(kept, "Twig", Vector3.zero);
        // Only kept's children, Leaf and Twig, should go. The next assert checks that kept itself
        // survives.
        kept.AddComponent<UnityEventHelper>().DestroyAllChildren();
        helper.Destroy(rock);
        Scenes.Run(1);
        // rock == null and kept != null rely on Unity's overloaded equality, which treats a
        // destroyed object as null.
        Assert.Equal((0, true, true), (kept.transform.childCount, rock == null, kept != null));
        helper.DestroyMe();
        Scenes.Run(1);
        // kept is a child of the helper's object, so destroying the helper's object takes kept
        // with it.
        Assert.True(helper == null && kept == null);
    }

    [Fact]
    public void PeriodicEventsAndRandomSounds()
    {
        // The fixed seed makes the random parts of this test repeat the same way on every run.
        Random.InitState(7);
        var periodic = Add<PeriodicEvent>();
        // A flat curve at 1 scaled by 2 makes every interval 2. Only the first firing is allowed
        // to come early, anywhere up to about 2.11.
        periodic.timerCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        periodic.timerScale = 2;
        var fired = new System.Collections.Generic.List<float>();
        var started = Time.time;
        periodic.unityEvent.AddListener(() => fired.Add(Time.time - started));
        Run(7);
        Assert.InRange(fired[0], 0, 2.11f);
        // After Skip(1), index i points at the previous firing. For example, with fired = [0.5,
        // 2.5, 4.5], the gaps are 2.5 - 0.5 and 4.5 - 2.5, which both round to 2.
        Assert.Equal(new[] { 2f, 2f }, fired.Skip(1).Select((t, i) => (float)System.Math.Round(t - fired[i])).Take(2));

        var source = Add<RandomAudioSource>("Frogs");
        source.playOnWake = true;
        source.sounds = new[] { AudioClip.Create("croak", 44100, 1, 44100, false), AudioClip.Create("ribbit", 44100, 1, 44100, false) };
        var audio = source.GetComponent<AudioSource>();
        // playOnWake needs one frame before the source reports playing with one of its own clips.
        Scenes.Run(1);
        Assert.True(audio.isPlaying);
        Assert.Contains(audio.clip, source.sounds);
        source.Play();
        Assert.Single(audio.played);
        // The played count moves from one to two only after overlapSounds is turned on.
        source.overlapSounds = true;
        source.Play();
        Assert.Equal(2, audio.played.Count);

        var pitch = audio.gameObject.AddComponent<PitchRandomizer>();
        pitch.pitchCurve = new AnimationCurve(new Keyframe(0, 2), new Keyframe(1, 3));
        pitch.RandomizePitch();
        // The curve runs from 2 to 3, so any sampled pitch must fall inside that range.
        Assert.InRange(audio.pitch, 2, 3);
    }

    [Fact]
    public void SpritesSpinnersSlidersLightsAndTags()
    {
        var renderer = Add<SpriteRenderer>("Wight");
        var neutral = new Sprite();
        var swapper = renderer.gameObject.AddComponent<SuperSpriteSwapper>();
        swapper.sprites = new[] { neutral };
        // With only one sprite to choose from, the swap must land on it.
        swapper.SwapSprite();
        Assert.Same(neutral, renderer.sprite);
        var faces = renderer.gameObject.AddComponent<SpriteEnemyHelper>();
        (faces.spriteRenderer, faces.neutralSprite, faces.attackSprite, faces.hurtSprite) = (renderer, neutral, new Sprite(), new Sprite());
        faces.ShowAttackSprite();
        Assert.Same(faces.attackSprite, renderer.sprite);
        faces.ShowHurtSprite();
        Assert.Same(faces.hurtSprite, renderer.sprite);
        // The combat view is expected to show the neutral sprite again.
        faces.ShowCombatSprite();
        Assert.Same(neutral, renderer.sprite);
        faces.ShowNeutralSprite();
        // Flipping turns the transform to a yaw of 180 rather than mirroring the sprite.
        faces.FlipSprite();
        Assert.Equal(180, renderer.transform.localEulerAngles.y, 2);

        var spinner = renderer.gameObject.AddComponent<Spinner>();
        (spinner.target, spinner.delta) = (renderer.transform, new Vector3(0, 10, 0));
        var slider = renderer.gameObject.AddComponent<UVSlideotron>();
        (slider.targetMaterial, slider.delta) = (new Material(), new Vector2(1, -2));
        var mover = renderer.gameObject.AddComponent<LightMover>();
        (mover.camera, mover.targetTransform, mover.distance) = (Find<Screen>().textureCamera, new GameObject("Glow").transform, 4);
        // The mouse position must be set before the frames run, because the expected Glow position
        // depends on it.
        Input.mousePosition = new Vector3(320, 240, 0);
        Scenes.Run(3);
        // 180 plus 10 degrees on each of three frames gives 210. The slider's (0.30, -0.60) is
        // three tenths of its (1, -2) delta.
        Assert.Equal(210, renderer.transform.localEulerAngles.y, 2);
        Assert.Equal("(0.30, -0.60)", slider.targetMaterial.mainTextureOffset.ToString());
        Assert.Equal(new Vector3(2, 1.5f, 0), mover.targetTransform.position);

        var tags = renderer.gameObject.AddComponent<Tags>();
        tags.tags = "wet,green";
        // The string is split on commas, in order.
        Assert.Equal(new[] { "wet", "green" }, tags.AsArray());
    }

    [Fact]
    public void UtilsFadeMoveFaceAndStand()
    {
        var group = Player.fadeOutGroup;
        Player.StartCoroutine(Utils.FadeCanvasGroup(group, 1, false));
        Run(0.5f);
        // A fade out over 1 second is expected to sit roughly halfway at 0.5 seconds and reach
        // exactly 0 once the full duration has passed.
        Assert.InRange(group.alpha, 0.3f, 0.7f);
        Run(0.6f);
        Assert.Equal(0, group.alpha);
        Player.StartCoroutine(Utils.FadeCanvasGroup(group, 1, true));
        Run(1.1f);
        Assert.Equal(1, group.alpha);

        var log = new GameObject("Log").transform;
        Player.StartCoroutine(Utils.MoveTo(log, new Vector3(3, 5, 4), 2, new Vector3(1, 0, 1)));
        Run(1);
        // Halfway through the 2-second move, 1.32 of 3 and 1.76 of 4 are both 0.44 of the way, so
        // progress is not linear. y stays 0 even though the target's y is 5, in line with the 0 in
        // the last argument.
        Assert.Equal(new Vector3(1.32f, 0, 1.76f), log.position);
        Run(2);
        Assert.Equal(new Vector3(3, 0, 4), log.position);

        var body = log.gameObject.AddComponent<Rigidbody>();
        Utils.PhysicsFaceTowards(body, new Vector3(4, 0, 4), 1);
        // The log faces +z, and the target lies toward +x, so turning to face it needs a positive
        // spin about y and none about x.
        Assert.True(body.angularVelocity.y > 0);
        Assert.Equal(0, body.angularVelocity.x, 3);

        var floor = new Collision { contacts = new[] { new ContactPoint { normal = new Vector3(1, 0, 0) }, new ContactPoint { normal = Vector3.up } } };
        // One upward normal among the contacts is enough. A set holding only the sideways normal
        // is not.
        Assert.True(Utils.IsStandingOn(floor));
        Assert.False(Utils.IsStandingOn(new Collision { contacts = new[] { floor.contacts[0] } }));
    }
}
