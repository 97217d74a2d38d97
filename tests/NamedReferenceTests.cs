/*
 * Tests how a NamedReference asset finds, through NamedReferenceManager, the scene object whose
 * NamedReferenceInstance points at it. Instances register once the manager is awake, and on a
 * shared reference the newest wins. They are removed on destroy, or on disable when
 * keepRegisteredWhenDisabled is off, and ChangeReference moves them. An unknown reference gives a
 * single error, and a NamedReferenceHeader can register a list. References come from
 * ScriptableObject.CreateInstance, and instances are filled in while their object is inactive.
 */
using System.Linq;
using brivatia;
using UnityEngine;
using Xunit;

public class NamedReferenceTests : SceneTest {
    static NamedReference Reference(string name) {
        var reference = ScriptableObject.CreateInstance<NamedReference>();
        reference.name = name;
        return reference;
    }

    // Set up before it wakes, as a scene object is.
    NamedReferenceInstance Instance(NamedReference reference, bool keepRegisteredWhenDisabled = true) {
        var gameObject = Make(reference.name + " object");
        // With the object inactive, AddComponent runs no Awake or OnEnable, so they run only at
        // SetActive(true), after namedReference and the flag are set.
        gameObject.SetActive(false);
        var instance = gameObject.AddComponent<NamedReferenceInstance>();
        instance.namedReference = reference;
        instance.keepRegisteredWhenDisabled = keepRegisteredWhenDisabled;
        gameObject.SetActive(true);
        return instance;
    }

    void MakeManager() => Make("Manager").AddComponent<NamedReferenceManager>();

    [Fact]
    public void ReferenceFindsItsInstanceObjectAndComponents() {
        MakeManager();
        var player = Reference("Player");
        var instance = Instance(player);

        Assert.Same(instance.gameObject, player.GetInstanceObject());
        Assert.Same(instance, player.GetComponentOnInstance<NamedReferenceInstance>());
        Assert.Same(instance.transform, player.GetComponentOnInstance<Transform>());
    }

    [Fact]
    public void InstanceRegistersOnceTheManagerIsAwake() {
        var early = Reference("Early");
        var instance = Instance(early);
        MakeManager();
        // The instance woke before any manager existed, so it is not found right after the manager
        // is made.
        Assert.Null(early.GetInstanceObject(true));

        // After one Host.Frame the early instance is expected to be registered.
        Host.Frame();
        Assert.Same(instance.gameObject, early.GetInstanceObject());
    }

    [Fact]
    public void NewestRegistrationWinsAndTheOlderLeavingKeepsIt() {
        MakeManager();
        var shared = Reference("Shared");
        var older = Instance(shared);
        var newer = Instance(shared);

        Assert.Same(newer.gameObject, shared.GetInstanceObject());
        Object.Destroy(older.gameObject);
        // Destroying the older instance leaves the newer one registered.
        Assert.Same(newer.gameObject, shared.GetInstanceObject());
        Object.Destroy(newer.gameObject);
        // Destroying the newer instance leaves nothing registered.
        Assert.Null(shared.GetInstanceObject(true));
    }

    [Fact]
    public void DisablingRemovesOnlyWhenKeepRegisteredWhenDisabledIsOff() {
        MakeManager();
        var kept = Reference("Kept");
        var dropped = Reference("Dropped");
        Instance(kept).gameObject.SetActive(false);
        Instance(dropped, false).gameObject.SetActive(false);

        Assert.NotNull(kept.GetInstanceObject());
        // Deactivating runs OnDisable; only the instance made with keepRegisteredWhenDisabled
        // false drops its entry.
        Assert.Null(dropped.GetInstanceObject(true));
    }

    [Fact]
    public void ChangeReferenceMovesTheEntry() {
        MakeManager();
        var from = Reference("From");
        var to = Reference("To");
        var instance = Instance(from);

        instance.ChangeReference(to);
        // ChangeReference removes the entry under the old reference and adds it under the new one.
        Assert.Null(from.GetInstanceObject(true));
        Assert.Same(instance.gameObject, to.GetInstanceObject());
    }

    [Fact]
    public void UnknownReferencePostsOnceAndGivesNull() {
        MakeManager();
        var ghost = Reference("Ghost");

        Assert.Null(ghost.GetInstanceObject());
        Assert.Null(ghost.GetComponentOnInstance<Transform>());
        // Two failed lookups log only one error, with the reference's name in the text.
        Assert.Equal(new[] { (LogType.Error, "Cannot find NamedReference Ghost") }, Host.Logged);
    }

    [Fact]
    public void HeaderRegistersItsListOnceTheManagerIsReadyAndTurnsItselfOff() {
        var header = Make("Header").AddComponent<NamedReferenceHeader>();
        var listed = Reference("Listed");
        var instance = Instance(listed);
        // With the instance disabled, registration has to come through the header's list.
        instance.enabled = false;
        header.instances.Add(instance);
        MakeManager();

        Host.Frame();
        Assert.Same(instance.gameObject, listed.GetInstanceObject());
        // Once it has registered its list, the header is expected to disable itself.
        Assert.False(header.enabled);
        // The debug map then holds exactly the listed reference.
        Assert.Equal(new[] { listed }, NamedReferenceManager.GetDebugActiveObjects().Keys.ToArray());
    }
}
