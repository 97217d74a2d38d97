/*
 * Checks CoreDebug's error, message and dialog posting against what Host records in Host.Logged
 * and in the scene. In play mode a once-only text is logged one time but outside play mode it is
 * logged every time, and dialog keys share that once-only set. Dialogs are cloned under the
 * CoreDebug canvas, each stacked with an offset, and ModalDialogActive stays on until every dialog
 * has been closed.
 */
using brivatia;
using UnityEngine;
using Xunit;

public class CoreDebugTests : SceneTest {
    [Fact]
    public void PlayModeLogsOnceOnlyTextsOnceAndMessagesAreLogged() {
        CoreDebug.PostError("log: once", true);
        CoreDebug.PostError("log: once", true);
        CoreDebug.PostError("log: each");
        CoreDebug.PostError("log: each");
        CoreDebug.PostMessage("log: message");

        // Only the first of the two once-only posts reaches the log; the plain posts repeat, and
        // PostMessage comes out as LogType.Log, all in call order.
        Assert.Equal(new[] { (LogType.Error, "log: once"), (LogType.Error, "log: each"), (LogType.Error, "log: each"), (LogType.Log, "log: message") }, Host.Logged);
    }

    [Fact]
    public void OutsidePlayModePostErrorLogsAnErrorEveryTime() {
        Host.SetPlaying(false);
        CoreDebug.PostError("edit: once", true);
        CoreDebug.PostError("edit: once", true);

        // Outside play mode the once-only flag has no effect, so both posts are logged.
        Assert.Equal(new[] { (LogType.Error, "edit: once"), (LogType.Error, "edit: once") }, Host.Logged);
    }

    [Fact]
    public void OnceOnlyTextsAreSharedWithDialogKeys() {
        // The dialog's key is its title and body joined, so "shared " plus "dialog" matches the
        // later error text exactly.
        var dialog = CoreDebug.PostErrorDialog("shared ", "dialog", "OK");
        CoreDebug.PostError("shared dialog", true);
        CoreDebug.PostError("shared error", true);

        Assert.DoesNotContain((LogType.Error, "shared dialog"), Host.Logged);
        // The once-only error "shared error" in turn blocks a dialog whose joined title and body
        // give the same text.
        Assert.Null(CoreDebug.PostErrorDialog("shared ", "error", "OK"));
        dialog.OnUserClickedOK();
    }

    [Fact]
    public void DialogsAreClonedUnderTheCanvasOffsetAndModalUntilOK() {
        var first = CoreDebug.PostErrorDialog("Dialog title", "Dialog body", "Fine");
        var second = CoreDebug.PostErrorDialog("Second title", "Second body", null);
        var canvas = GameObject.Find("== CoreDebug ==").GetComponent<CoreDebugPrefab>().dialogParent;

        // Posting the same title and body again while the first dialog is open gives null.
        Assert.Null(CoreDebug.PostErrorDialog("Dialog title", "Dialog body", "Fine"));
        Assert.Equal(new[] { "Dialog title", "Dialog body", "Fine" }, new[] { first.titleTextUI.text, first.bodyTextUI.text, first.okButtonTextUI.text });
        // A null button text falls back to "OK".
        Assert.Equal("OK", second.okButtonTextUI.text);
        Assert.Same(canvas, first.transform.parent);
        // The second dialog sits 16 right, 16 down and 1 further along z than the first.
        Near(first.transform.position + new Vector3(16, -16, 1), second.transform.position);
        Assert.True(CoreDebug.ModalDialogActive);

        var firstRoot = first.parent;
        first.OnUserClickedOK();
        // Assert.True with == is used because Assert.Null tests the reference, which stays set
        // after Destroy, while == also counts a destroyed object as null.
        Assert.True(firstRoot == null);
        // The modal flag stays on while the second dialog is still open.
        Assert.True(CoreDebug.ModalDialogActive);
        second.OnUserClickedOK();
        Assert.False(CoreDebug.ModalDialogActive);
    }
}
