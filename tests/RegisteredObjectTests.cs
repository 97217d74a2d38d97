/*
 * Checks how ItemTag components enter and leave an ItemTagManager's ActiveItems list. A tag made
 * after the manager has had a Host.Frame is listed at once. A tag made before that is listed on
 * the next Host.FixedStep. Destroying a tag removes it, and so does deactivating one whose
 * lifetime is IgnoreInactiveObjects.
 */
using brivatia;
using UnityEngine;
using Xunit;

public class RegisteredObjectTests : SceneTest {
    // A tag that is registered only while active.
    class ActiveOnlyTag : ItemTag {
        public override eObjectLifetime ObjectLifetime => eObjectLifetime.IgnoreInactiveObjects;
    }

    /// <summary>
    /// Runs one Host.Frame after adding the manager, so that tags made afterwards register at once.
    /// </summary>
    ItemTagManager StartedManager() {
        var manager = Make("Items").AddComponent<ItemTagManager>();
        Host.Frame();
        return manager;
    }

    [Fact]
    public void TagsRegisterOnceWithTheStartedManagerAndLeaveWhenDestroyed() {
        var manager = StartedManager();
        var tag = Make("Tag").AddComponent<ItemTag>();
        Assert.Equal(new[] { tag }, manager.ActiveItems);

        // A further frame and fixed step must not add the tag twice: the list still holds exactly
        // one entry.
        Host.Frame();
        Host.FixedStep();
        Assert.Equal(new[] { tag }, manager.ActiveItems);

        Object.Destroy(tag.gameObject);
        Assert.Empty(manager.ActiveItems);
    }

    [Fact]
    public void TagsMadeBeforeTheManagerStartsRegisterOnTheirNextStep() {
        var manager = Make("Items").AddComponent<ItemTagManager>();
        var tag = Make("Tag").AddComponent<ItemTag>();
        // The manager has had no frame yet, so the tag is not listed until the fixed step.
        Assert.Empty(manager.ActiveItems);

        Host.FixedStep();
        Assert.Equal(new[] { tag }, manager.ActiveItems);
    }

    [Fact]
    public void DisablingRemovesIgnoreInactiveTagsOnly() {
        var manager = StartedManager();
        var stays = Make("Stays").AddComponent<ItemTag>();
        var leaves = Make("Leaves").AddComponent<ActiveOnlyTag>();
        Host.Frame();
        Assert.Equal(new[] { stays, leaves }, manager.ActiveItems);

        stays.gameObject.SetActive(false);
        leaves.gameObject.SetActive(false);
        // Only the tag that overrides ObjectLifetime drops out; the plain ItemTag stays listed
        // while inactive.
        Assert.Equal(new[] { stays }, manager.ActiveItems);
    }
}
