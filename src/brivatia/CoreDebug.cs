//  CoreDebug.cs
//  Singleton that logs debug messages and posts error dialogs on-screen.
//  The instance is created the first time it is needed.

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; //for text
using UnityEngine.SceneManagement;

namespace brivatia
{
    /// <summary>
    /// Holds one lazily created instance with three pieces of state: the runtime copy of the
    /// prefab, the list of open dialogs and the texts already posted.
    /// </summary>
    public class CoreDebug
    {
        private CoreDebugPrefab coreDebugRuntime;
        /// <summary>
        /// Recomputed by OnDialogAddRemove after every add or remove; it is true while any open
        /// dialog has IsModalDialog set.
        /// </summary>
        private bool _ModalDialogActive { get; set; }
        /// <summary>
        /// Returns false before the first EnsureAlive, so callers can query it without creating the
        /// instance.
        /// </summary>
        public static bool ModalDialogActive
        {
            get
            {
                return (CoreDebug.instance != null && CoreDebug.instance._ModalDialogActive);
            }
        }

        //----------------------

        private static CoreDebug instance = null;

        /// <summary>
        /// The first call creates the instance, loads "CoreDebugPrefab" from Resources,
        /// instantiates it and marks it DontDestroyOnLoad so open dialogs survive scene changes. If
        /// the prefab can't be loaded, the instance still exists but coreDebugRuntime stays null.
        /// Later calls do nothing.
        /// </summary>
        private static void EnsureAlive()
        {
            if(instance == null)
            {
                instance = new CoreDebug();

                var prefab = Resources.Load<CoreDebugPrefab>("CoreDebugPrefab");

                if(prefab)
                {
                    instance.coreDebugRuntime = UnityEngine.Object.Instantiate<CoreDebugPrefab>(prefab);
                    if(instance.coreDebugRuntime)
                    {
                        UnityEngine.Object.DontDestroyOnLoad(instance.coreDebugRuntime.gameObject);
                        instance.coreDebugRuntime.gameObject.name = "== CoreDebug ==";
                    }
                }
            }
        }

        /// <summary>
        /// Full scan rather than an incremental update, so removals are handled too; for example,
        /// dialogs [non-modal, modal] give true, and an empty list gives false.
        /// </summary>
        private void OnDialogAddRemove()
        {
            bool isModal = false;
            for(int idx = 0; idx < currentDialogs.Count; idx++)
            {
                if(currentDialogs[idx].IsModalDialog)
                {
                    isModal = true;
                }
            }
            _ModalDialogActive = isModal;
        }

        public void AddDialog(CoreDebugMessageDialog dialog)
        {
            currentDialogs.Add(dialog);
            OnDialogAddRemove();
        }

        /// <summary>
        /// Static so a dialog can dismiss itself without holding a CoreDebug reference.
        /// Dialog.parent is destroyed even when no instance exists, and a dialog missing from the
        /// list only triggers a recompute.
        /// </summary>
        public static void RemoveDialog(CoreDebugMessageDialog dialog)
        {
            if(instance != null)
            {
                if (instance.currentDialogs.Contains(dialog))
                {
                    instance.currentDialogs.Remove(dialog);
                }
                instance.OnDialogAddRemove();
            }
            UnityEngine.Object.Destroy(dialog.parent);
        }

        //--------------------------------
        // PostErrorDialog
        // Display the message in a GameObject prefab dialog box.
        //--------------------------------
        public static CoreDebugMessageDialog PostErrorDialog(string title, string body, string ok, bool showFirstTimeOnly = true)
        {
            // Must run first, because the next line dereferences instance and its runtime prefab.
            EnsureAlive();
            // Returns null when showFirstTimeOnly suppresses a repeat.
            return instance.PostDebugMessageDialog(instance.coreDebugRuntime.debugMessageDialog, title, body, ok, showFirstTimeOnly);
        }

        //--------------------------------
        // PostError
        // Log the specified message as an error.
        //--------------------------------

        public static void PostError(string text, bool onlyShowFirstTime = false)
        {
            // Outside play mode the text is logged directly, without creating the instance or
            // instantiating the prefab.
            if(!Application.isPlaying)
            {
                Debug.LogError(text);
                return;
            }
            EnsureAlive();
            // Exact-text match against errorLog; a second call with identical text returns without
            // logging.
            if (onlyShowFirstTime)
            {
                if (instance.errorLog.Contains(text))
                {
                    return;
                }
                instance.errorLog.Add(text);
            }
            Debug.LogError(text);
        }

        //--------------------------------
        // PostMessage
        // Log the specified message.
        //--------------------------------

        public static void PostMessage(string text)
        {
            Debug.Log(text);
        }

        //--------------------------------
        // PostDebugMessageDialog
        // Display the specified message in a popup dialog and object.
        //--------------------------------
        public CoreDebugMessageDialog PostDebugMessageDialog(CoreDebugMessageDialog prefab, String title, string body, string ok, bool showFirstTimeOnly = true)
        {
            // Key is title and body concatenated, e.g. "Error" + "Disk full" gives "ErrorDisk
            // full"; errorLog is shared with PostError, so an equal PostError text also counts as
            // already seen.
            if (showFirstTimeOnly)
            {
                string text = title + body;

                // Logged on every call, even when the dialog itself is then suppressed.
                Debug.Log(text);

                if (instance.errorLog.Contains(text))
                {
                    return null;
                }
                instance.errorLog.Add(text);
            }

            // Read before AddDialog, so the first dialog gets a zero offset and the third (count
            // 2) is shifted by (32, -32, 2).
            int currentCount = instance.currentDialogs.Count;

            // offset each dialog from the ones already shown
            Vector3 offset = new Vector3(16 * currentCount, -16 * currentCount, 1 * currentCount);

            // Create dialog box.
            var msg = UnityEngine.Object.Instantiate(prefab);

            // Initialize the dialog and set its parent.
            msg.Initialise(title, body, ok);

            // worldPositionStays false keeps the prefab's local layout relative to the dialog
            // canvas.
            msg.transform.SetParent(coreDebugRuntime.dialogParent, false);

            // Applied after parenting so the stagger is added to the position the dialog takes
            // under the canvas.
            msg.transform.position += offset;
            // Every dialog posted here is flagged modal, so ModalDialogActive stays true until all
            // of them are removed.
            msg.IsModalDialog = true;
            // Called after the flag is set so the recompute in OnDialogAddRemove sees this dialog
            // as modal.
            AddDialog(msg);

            return msg;

        }

        public CoreDebug() { }

        /// <summary>
        /// Nothing in this class removes entries, so a suppressed text stays suppressed for the
        /// rest of the instance's lifetime.
        /// </summary>
        private List<String> errorLog = new List<String>();  //To keep track of errors already posted for the same reason
        /// <summary>
        /// Order matters only for the stagger count; modal state is derived from the whole list.
        /// </summary>
        List<CoreDebugMessageDialog> currentDialogs = new List<CoreDebugMessageDialog>();

    }

}
