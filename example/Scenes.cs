/*
 * The engine's part that the scene files would play: it registers the Dropped Item prefab and,
 * when ui_container or swamp loads, builds its objects wired as the scenes join the game's scripts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Three places must hold this same id: the player's starting zone point, the swamp's
    /// ZoneEntryPoint and the zone line's arrival point.
    /// </summary>
    public const string EntryPoint = "start";

    // A clean world that builds the game's scenes when they load.
    public static void Install()
    {
        // Reset empties the engine's object list, coroutines and registered assets. It must run
        // before the prefab below is registered, or that template would be thrown away.
        Engine.Reset();
        var dropped = new GameObject("Dropped Item");
        // The box runs from the object's origin up to 3 units (centre 1.5, height 3). A dropped
        // item therefore rises from the ground it is placed on, and a ray from the eye at 1.5 can
        // reach it.
        AddBox(dropped, new Vector3(0, 1.5f, 0), new Vector3(1, 3, 1));
        // The item is shown half a unit above the drop's origin.
        dropped.AddComponent<DroppedItem>().itemPosition = Child(dropped, "Item Position", new Vector3(0, 0.5f, 0)).transform;
        // Hand and BuildSwamp pass this same path to Resources.Load, so they get this object
        // rather than a file from the Resources folder. Registering also takes the object out of
        // any scene.
        Engine.RegisterAsset("Dropped Item", dropped);

        // The handler picks a builder by scene name. A scene with any other name loads with
        // nothing built for it. A scene loaded again runs its builder again and adds a second set
        // of objects.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "ui_container") BuildUiContainer();
            if (scene.name == "swamp") BuildSwamp();
        };
    }

    // Starts the game as the engine would, and runs its first frames.
    public static void Start()
    {
        new GameObject("Game").AddComponent<StartGame>();
        // Engine.Step carries out scene loads only at the end of a frame. Three frames are run so
        // that what StartGame sets off early, loads included, is done before Start returns.
        Run(3);
    }

    public static void Run(int frames, float deltaTime = 0.1f)
    {
        // Each Step adds deltaTime to Time.time, so Run(10) with the default 0.1 moves the clock
        // on by one second.
        for (int i = 0; i < frames; i++) Engine.Step(deltaTime);
    }

    // The player rig: the player with its eye camera, and far above the world the screen that shows
    // what the eye sees, the hand, the slots, the head and the UI texts.
    private static void BuildUiContainer()
    {
        var player = new GameObject("Player");
        player.AddComponent<AudioSource>();
        var interacter = player.AddComponent<Interacter>();
        interacter.drifter = player.AddComponent<FirstPersonDrifter>();
        interacter.initialZonePoint = EntryPoint;
        // The eye is 1.5 units above the player's feet. The weapon and hat hang from it so that
        // they follow where the player looks.
        var eye = Child(player, "Eye", new Vector3(0, 1.5f, 0));
        eye.AddComponent<EveryonesFavoriteCamera>();
        interacter.headTransform = eye.transform;
        interacter.weaponParent = Child(eye, "Weapon", Vector3.zero).transform;
        interacter.hatParent = Child(eye, "Hat", Vector3.zero).transform;

        var ui = new GameObject("UI");
        // The UI rig sits 1000 units up, far from the swamp's objects near y = 0, so the screen's
        // box stays clear of anything in the world.
        ui.transform.position = new Vector3(0, 1000, 0);
        var mainCamera = Part<Camera>(ui, "Main Camera");
        var screen = Child(ui, "Screen", new Vector3(0, 0, 1.01f));
        // This is the height of the camera's view at a distance of 1. For a 60° field of view it
        // is 2 × tan 30° ≈ 1.155, and the width then follows the pixel aspect, about 2.05 for
        // 16:9. Placed at 1.01 rather than 1, the box fills slightly less than the whole view, and
        // its centre lies straight ahead of the camera.
        float height = 2 * (float)System.Math.Tan(mainCamera.fieldOfView * Mathf.Deg2Rad / 2);
        AddBox(screen, Vector3.zero, new Vector3(height * mainCamera.pixelWidth / mainCamera.pixelHeight, height, 0.02f));

        interacter.fadeOutGroup = Part<CanvasGroup>(ui, "Fade");
        interacter.labelText = Part<Text>(ui, "Label");
        interacter.notificationText = Part<Text>(ui, "Notification");
        interacter.currentHealthText = Part<Text>(ui, "Health");
        interacter.maxHealthText = Part<Text>(ui, "Max Health");
        interacter.damageSplorchText = Part<Text>(ui, "Damage Splorch");
        interacter.notificationAnimator = Part<Animator>(ui, "Notification Box");
        interacter.heartAnimator = Part<Animator>(ui, "Heart");
        interacter.uiAnimator = Part<Animator>(ui, "UI Animator");
        interacter.weaponContainer = Part<UnityEventHelper>(ui, "Weapon Container").gameObject;
        interacter.handWeaponPrefab = Child(ui, "Fist", Vector3.zero);
        interacter.dialogUI = Part<DialogUI>(ui, "Dialog");
        // The dialog starts hidden; DialogUI.SetActive shows it again.
        interacter.dialogUI.gameObject.SetActive(false);

        var head = Part<PlayerInteractable>(ui, "Head");
        // One Animator on the head serves the head, the hand and every slot, so a parameter set by
        // any of them is seen by all.
        head.headAnimator = interacter.headAnimator = head.gameObject.AddComponent<Animator>();
        head.interacter = interacter;

        var hand = interacter.hand = Part<Hand>(ui, "Hand");
        hand.interacter = interacter;
        hand.itemPosition = Child(hand.gameObject, "Item Position", Vector3.zero).transform;
        // This gets the Dropped Item template registered in Install, so Install must run first;
        // otherwise Resources.Load searches the Resources folder.
        hand.droppedItemPrefab = Resources.Load<GameObject>("Dropped Item");
        hand.hoverText = Part<Text>(ui, "Hover Text");
        hand.hoverTextAnimator = hand.hoverText.gameObject.AddComponent<Animator>();
        hand.skullAnimator = Part<Animator>(ui, "Skull");
        hand.headAnimator = interacter.headAnimator;
        hand.durabilityGroup = Part<CanvasGroup>(hand.gameObject, "Durability");
        hand.durabilityText = hand.durabilityGroup.gameObject.AddComponent<Text>();

        // There are three slots, named Slot 0 to Slot 2, each wired like the hand. A slot's place
        // in the array matches the number in its name.
        interacter.itemButtons = new ItemButton[3];
        for (int i = 0; i < interacter.itemButtons.Length; i++)
        {
            var slot = interacter.itemButtons[i] = Part<ItemButton>(ui, "Slot " + i);
            slot.interacter = interacter;
            slot.headAnimator = interacter.headAnimator;
            slot.spotlight = slot.gameObject.AddComponent<Light>();
            slot.itemPosition = Child(slot.gameObject, "Item Position", Vector3.zero).transform;
            slot.durabilityGroup = Part<CanvasGroup>(slot.gameObject, "Durability");
            slot.durabilityText = slot.durabilityGroup.gameObject.AddComponent<Text>();
        }

        // Program finds this component by type and points the mouse at the centre of mainCamera's
        // view, which falls on this box. textureCamera is the eye's camera.
        var view = screen.AddComponent<Screen>();
        view.interacter = interacter;
        view.hand = hand;
        view.mainCamera = mainCamera;
        view.textureCamera = eye.GetComponent<Camera>();
        view.interactDistance = 20;
        view.interactLayerMask = Physics.DefaultRaycastLayers;
    }

    // The first zone: a floor, the entry point, a sword lying ahead of it, an enemy and a zone line.
    private static void BuildSwamp()
    {
        // The floor's top face is at y = 0 (centre -0.5, height 1), the height at which the entry
        // point, the sword and the enemy stand.
        AddBox(new GameObject("Floor"), new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
        // The template is cloned and placed at (2, 0, 0), 4 units along +z from the entry point at
        // (2, 0, -4). itemTemplate is set on the clone, not on the template.
        Object.Instantiate(Resources.Load<GameObject>("Dropped Item"), new Vector3(2, 0, 0), Quaternion.identity)
            .GetComponent<DroppedItem>().itemTemplate = "sword";
        var entry = new GameObject("Entry").AddComponent<ZoneEntryPoint>();
        entry.id = EntryPoint;
        entry.transform.position = new Vector3(2, 0, -4);

        var bogWight = new GameObject("Bog Wight");
        bogWight.transform.position = new Vector3(8, 0, 10);
        // The enemy's 1 × 2 × 1 box rises from its feet at (8, 0, 10).
        AddBox(bogWight, new Vector3(0, 1, 0), new Vector3(1, 2, 1));
        var enemy = bogWight.AddComponent<Enemy>();
        bogWight.AddComponent<CharacterController>();
        enemy.name = "bog wight";
        enemy.enemyAnimator = bogWight.AddComponent<Animator>();
        enemy.health = 3;
        enemy.damage = 1;
        enemy.speed = 1;
        enemy.wanderRadius = 2;
        enemy.minWaitTime = 1;
        enemy.maxWaitTime = 2;
        enemy.fleeTag = "fire";
        enemy.lootTable = new[] { new Enemy.Loot { dropTag = "", item = ItemDatabase.MakeItem("potion") } };

        var edge = new GameObject("Zone Line");
        edge.transform.position = new Vector3(-8, 0, 10);
        AddBox(edge, new Vector3(0, 1, 0), new Vector3(2, 2, 2));
        var zoneLine = edge.AddComponent<ZoneLineInteractable>();
        zoneLine.name = "the swamp's edge";
        // The zone line leads into swamp itself, arriving at the same entry point it shares with
        // the player's start.
        zoneLine.targetZone = "swamp";
        zoneLine.zoneInPoint = EntryPoint;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name);
        // SetParent comes before localPosition, so the position is taken relative to the parent.
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = localPosition;
        return child;
    }

    /// <summary>
    /// Each part gets its own child at the parent's origin. Components added later, such as the
    /// head's Animator, go onto part.gameObject.
    /// </summary>
    public static T Part<T>(GameObject parent, string name) where T : Component =>
        Child(parent, name, Vector3.zero).AddComponent<T>();

    public static BoxCollider AddBox(GameObject target, Vector3 center, Vector3 size)
    {
        // center is in the target's local space, so a box centred at half its height rests on the
        // object's origin.
        var box = target.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        return box;
    }
}
