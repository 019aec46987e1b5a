/*
 * Central player controller: it holds health, the equipped weapon and hat, the enemies currently
 * engaged and the checkpoint, and drives the UI animators and fades for each of them. Screen
 * forwards hovers and clicks to HoverInteractable and ClickInteractable, which build an
 * InteractionContext and then briefly spawn the used item's prefab in weaponContainer. Zone
 * changes load the next scene additively behind a fade, move the player to a named ZoneEntryPoint
 * and unload the old scene; reaching 0 health restores the checkpoint zone and inventory. The
 * static instance is set in Start, so PlaySound and other classes that read it depend on Start
 * having run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class Interacter : MonoBehaviour
{
    /// <summary>
    /// Set in Start; if several Interacters start, the last one wins.
    /// </summary>
    public static Interacter instance;

    private int health;
    private int maxHealth;

    public CanvasGroup fadeOutGroup;
    public Text labelText;

    public Animator notificationAnimator;
    public Text notificationText;

    public Text currentHealthText;
    public Text maxHealthText;

    public Text damageSplorchText;

    public Animator heartAnimator;
    public Animator headAnimator;
    public Animator uiAnimator;

    public Transform headTransform;
    public GameObject weaponContainer;
    public GameObject handWeaponPrefab;

    public DialogUI dialogUI;
    public FirstPersonDrifter drifter;
    private bool dialogActive;

    /// <summary>
    /// True from the moment a new zone is active until two frames after the player is placed at its
    /// entry point; TouchTeleporter ignores triggers while it is set.
    /// </summary>
    public bool isZoning;

    private Action currentAction;
    private float actionTimeRemaining;

    /// <summary>
    /// Plays as a one-shot on the Interacter's AudioSource so it overlaps other sounds; a null clip
    /// is ignored.
    /// </summary>
    public static void PlaySound(AudioClip clip)
    {
        if (clip != null)
        {
            instance.GetComponent<AudioSource>().PlayOneShot(clip);
        }
    }

    public Hand hand;

    private string currentSceneName;

    /// <summary>
    /// Snapshot restored by LoadCheckpoint: scene name, entry point id and one cloned item per
    /// slot, index-aligned with itemButtons.
    /// </summary>
    private string checkpointZone;
    private string checkpointZonePoint;
    private Item[] checkpointItems;
    public ItemButton[] itemButtons;

    void Start()
    {
        instance = this;
        heartAnimator.SetBool("InCombat", true);
        // maxHealth must be set before SetHealth, because SetHealth clamps to it; with maxHealth
        // still 0 every value would clamp to 0 and take the reset branch.
        SetMaxHealth(10);
        SetHealth(maxHealth);

        // Sized before SetCheckpoint below, which writes one entry per item button.
        checkpointItems = new Item[itemButtons.Length];

        Cursor.visible = false;

        // Picks a scene other than the persistent UI scene; if several are loaded, the last one in
        // SceneManager's order wins. ChangeZone later unloads this scene by name.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            var sceneName = SceneManager.GetSceneAt(i).name;
            if (sceneName != "ui_container")
            {
                currentSceneName = sceneName;
            }
        }

        SetCheckpoint(currentSceneName, initialZonePoint);
        GoToZoneEntry(initialZonePoint);
    }

    private Item heldWeapon;
    private Item hat;

    /// <summary>
    /// Replaces the visual under weaponParent and records the item; callers that want the previous
    /// weapon back must read GetWeapon before this call, as PlayerInteractable does.
    /// </summary>
    public void SetWeapon(Item item)
    {
        SetItemContainerItem(item, weaponParent);
        heldWeapon = item;
    }

    public void SetHat(Item item)
    {
        SetItemContainerItem(item, hatParent);
        hat = item;
    }

    public Item GetHat()
    {
        return hat;
    }

    public Transform weaponParent;
    public Transform hatParent;

    /// <summary>
    /// Clears every existing child of parent, then spawns item.prefab under it with local position,
    /// rotation and scale reset so it sits exactly at the mount point. Destroy is deferred to the
    /// end of the frame, so indexing the children while destroying them still visits each one.
    /// </summary>
    public void SetItemContainerItem(Item item, Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
        GameObject instance = Instantiate(item.prefab);
        instance.transform.SetParent(parent);
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;
        instance.transform.localScale = Vector3.one;
    }

    public Item GetWeapon()
    {
        return heldWeapon;
    }

    private List<Enemy> aggroList = new List<Enemy>();

    /// <summary>
    /// Engaging the same enemy twice only re-evaluates combat state; the approach message appears
    /// only when the enemy is new to the list.
    /// </summary>
    public void Engage(Enemy enemy)
    {
        if (!aggroList.Contains(enemy))
        {
            ShowFailMessage(enemy.name + " approacheth!");
            aggroList.Add(enemy);
        }
        UpdateAggroList();
    }

    public void Disengage(Enemy enemy)
    {
        if (aggroList.Contains(enemy))
        {
            aggroList.Remove(enemy);
        }
        UpdateAggroList();
    }

    /// <summary>
    /// The UI stays in combat state while at least one enemy is engaged.
    /// </summary>
    public void UpdateAggroList()
    {
        uiAnimator.SetBool("InCombat", aggroList.Count > 0);
    }

    public void HoverInteractable(Interactable interactable)
    {
        SetHoverText(interactable == null ? string.Empty : interactable.name);
    }

    public void ClearHoverInteractable()
    {
        HoverInteractable(null);
    }

    public void SetHoverText(string text)
    {
        hand.SetHoverText(text);
    }

    /// <summary>
    /// Clamps into 0..maxHealth before storing and displaying. At 0 the player is reset: health is
    /// set to 10 (clamped again), the held item is destroyed and the checkpoint is reloaded.
    /// Example: health 3 and Hurt(5) give -2, which clamps to 0 and then resets to 10.
    /// </summary>
    public void SetHealth(int health)
    {
        health = Mathf.Clamp(health, 0, maxHealth);
        this.health = health;
        currentHealthText.text = string.Empty + this.health;

        if (this.health <= 0)
        {
            SetHealth(10);
            Hand.instance.DestroyHeldItem();
            LoadCheckpoint();
        }
    }

    public void SetMaxHealth(int maxHealth)
    {
        this.maxHealth = maxHealth;
    }

    /// <summary>
    /// The splash shows the requested amount, not the health actually lost after clamping; with 2
    /// health, Hurt(5) still shows -5.
    /// </summary>
    public void Hurt(int amount)
    {
        SetHealth(health - amount);
        damageSplorchText.text = "-" + amount;
        heartAnimator.SetTrigger("Hit");
        headAnimator.SetTrigger("Damage");
        GetComponent<AudioSource>().PlayOneShot(hurtSound);
    }

    public void Heal(int amount)
    {
        SetHealth(health + amount);
        damageSplorchText.text = "+" + amount;
        heartAnimator.SetTrigger("Heal");
        GetComponent<AudioSource>().PlayOneShot(healSound);
    }

    /// <summary>
    /// A null heldItem means a bare-handed attack using handWeaponPrefab. Durability 1 or less
    /// plays the throw animation instead of the swing, e.g. durability 1 throws and 2 swings.
    /// </summary>
    public void Attack(Enemy target, Item heldItem)
    {
        if (heldItem != null && heldItem.durability <= 1)
        {
            uiAnimator.SetTrigger("Throw");
        }
        else
        {
            uiAnimator.SetTrigger("Attack");
            headAnimator.SetTrigger("Attack");
        }
        GameObject instance = Instantiate(heldItem != null ? heldItem.prefab : handWeaponPrefab);
        instance.transform.SetParent(weaponContainer.transform);
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;

        StartCoroutine(ClearWeaponContainer());
    }

    /// <summary>
    /// Only items with a prefab produce an effect; durability 0 or below plays the throw animation
    /// instead of the use animation.
    /// </summary>
    public void UseItem(Item usedItem)
    {
        if (usedItem != null && usedItem.prefab != null)
        {
            GameObject instance = Instantiate(usedItem.prefab);
            instance.transform.SetParent(weaponContainer.transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;

            StartCoroutine(ClearWeaponContainer());

            if (usedItem.durability <= 0) 
                uiAnimator.SetTrigger("Throw");
            else
                uiAnimator.SetTrigger("UseItem");
        }
    }

    public AudioClip punchSound;
    public AudioClip hurtSound;
    public AudioClip healSound;

    /// <summary>
    /// Each Attack or UseItem starts its own one-second timer, so an earlier timer can remove a
    /// prefab that was spawned later.
    /// </summary>
    private IEnumerator ClearWeaponContainer()
    {
        yield return new WaitForSeconds(1f);

        weaponContainer.GetComponent<UnityEventHelper>().DestroyAllChildren();
    }

    /// <summary>
    /// An empty message is ignored; a later message overwrites the text of one still showing.
    /// </summary>
    public void ShowFailMessage(string message)
    {
        if (message != string.Empty)
            StartCoroutine(ShowFailMessageCoro(message, 3f));
    }

    /// <summary>
    /// Types the text in with Utils.TweenText, then waits timer seconds of frame time before
    /// deciding whether to hide the box.
    /// </summary>
    private IEnumerator ShowFailMessageCoro(string notificationText, float timer)
    {
        notificationAnimator.SetBool("Visible", true);
        yield return Utils.TweenText(this.notificationText, notificationText, 50);

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        // If another coroutine has not changed the text, hide the notification box
        if (this.notificationText.text == notificationText)
        {
            notificationAnimator.SetBool("Visible", false);
        }
    }

    /// <summary>
    /// Builds the context from the hand's current item and the world point that was hit and lets
    /// the target act on it; for anything that is not an Enemy, it then plays the held item's use
    /// effect.
    /// </summary>
    public void ClickInteractable(Interactable target, Vector3 position)
    {
        Interactable.InteractionContext context = new Interactable.InteractionContext();
        context.interacter = this;
        context.heldItem = Hand.instance.GetItem();
        context.position = position;

        target.Perform(context);

        if (!(target is Enemy))
        {
            UseItem(context.heldItem);
        }
    }

    public void SetDialogActive(bool inDialog)
    {
        dialogActive = !dialogActive;
        dialogUI.SetActive(inDialog);
        drifter.movementPaused = inDialog;
    }

    public string initialZonePoint;

    /// <summary>
    /// Items are cloned so later durability changes in the inventory do not alter the snapshot.
    /// </summary>
    public void SetCheckpoint(string zoneName, string zoneEntryPoint)
    {
        checkpointZone = zoneName;
        checkpointZonePoint = zoneEntryPoint;
        for (int i = 0; i < itemButtons.Length; i++)
        {
            var item = itemButtons[i].GetItem();
            checkpointItems[i] = item != null ? item.Clone() : null;
        }
    }

    /// <summary>
    /// Starts the asynchronous zone change and restores the items immediately; each slot gets a
    /// fresh clone, so the same checkpoint can be loaded again unchanged.
    /// </summary>
    public void LoadCheckpoint()
    {
        ChangeZone(checkpointZone, checkpointZonePoint);
        for (int i = 0; i < itemButtons.Length; i++)
        {
            var item = checkpointItems[i];
            itemButtons[i].SetItem(item != null ? item.Clone() : null);
        }
    }

    /// <summary>
    /// Copies the position and only the yaw, so the player stays upright even if the target is
    /// tilted.
    /// </summary>
    public void AlignWithTransform(Transform transform)
    {
        this.transform.position = transform.position;
        this.transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
    }

    public void GoToZoneEntry(string entryPointId)
    {
        AlignWithTransform(ZoneEntryPoint.FindByName(entryPointId).transform);
    }

    /// <summary>
    /// Loading starts at once, but activation is held back so the new scene cannot appear until the
    /// fade-out in ChangeZoneCoro finishes.
    /// </summary>
    public void ChangeZone(string sceneName, string entryPointId)
    {
        var operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        operation.allowSceneActivation = false;

        StartCoroutine(ChangeZoneCoro(operation, sceneName, entryPointId));
    }

    /// <summary>
    /// Fades to black over about one second (alpha 0 to 1), lets the scene activate, switches the
    /// active scene, unloads the old one, places the player at the entry point, then fades back in
    /// over about one second.
    /// </summary>
    private IEnumerator ChangeZoneCoro(AsyncOperation operation, string sceneName, string entryPointId)
    {
        float FADE_OUT_SPEED = 1.0f;
        float t = 1f;
        while (t > 0f)
        {
            t -= Time.deltaTime * FADE_OUT_SPEED;
            fadeOutGroup.alpha = 1 - t;
            yield return null;
        }
        // Parks the player at a fixed far-off point while the new scene activates.
        this.transform.position = new Vector3(-500, -500, -500);
        operation.allowSceneActivation = true;
        while(!operation.isDone)
        {
            yield return null;
        }
        // Set before the player is placed at the entry point, so a trigger overlapping that point
        // does not teleport them; HorribleZoneHack clears it.
        isZoning = true;
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
        // currentSceneName still holds the previous scene here and is updated on the next line.
        SceneManager.UnloadScene(currentSceneName);
        currentSceneName = sceneName;
        GoToZoneEntry(entryPointId);
        StartCoroutine(HorribleZoneHack());
        while (t < 1)
        {
            t += Time.deltaTime * FADE_OUT_SPEED;
            fadeOutGroup.alpha = 1 - t;
            yield return null;
        }
    }

    /// <summary>
    /// Clears isZoning after two frames, so trigger checks during the first frames at the entry
    /// point still see it set.
    /// </summary>
    private IEnumerator HorribleZoneHack()
    {
        yield return null;
        yield return null;
        isZoning = false;
    }

    public void TeleportTo(Transform location)
    {
        StartCoroutine(TeleportCoro(location));
    }

    /// <summary>
    /// Fades out at speed 3 (about a third of a second), snaps to the location, then fades in at
    /// the same speed; the second loop writes alpha = t, which falls from 1 to 0. isZoning is not
    /// set here.
    /// </summary>
    private IEnumerator TeleportCoro(Transform location)
    {
        float FADE_OUT_SPEED = 3f;
        float t = 1f;
        while (t > 0f)
        {
            t -= Time.deltaTime * FADE_OUT_SPEED;
            fadeOutGroup.alpha = 1 - t;
            yield return null;
        }

        AlignWithTransform(location);

        t = 1f;
        while (t > 0f)
        {
            t -= Time.deltaTime * FADE_OUT_SPEED;
            fadeOutGroup.alpha = t;
            yield return null;
        }
    }

}
