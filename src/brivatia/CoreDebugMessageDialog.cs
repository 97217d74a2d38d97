//  CoreDebugMessageDialog.cs
//  Text dialog object prefab that displays a message. 


using UnityEngine;
using UnityEngine.UI;

namespace brivatia
{
    /// <summary>
    /// Fills its text fields once through Initialise, and on OK hands itself to CoreDebug for
    /// removal.
    /// </summary>
    public class CoreDebugMessageDialog : MonoBehaviour
    {
        /// <summary>
        /// RemoveDialog destroys this object, not this component's own GameObject.
        /// </summary>
        public GameObject parent;
        //---Serialized
        public UnityEngine.UI.Text titleTextUI;
        public UnityEngine.UI.Text bodyTextUI;
        public Text okButtonTextUI;

        public bool IsModalDialog { get; set; }

        /// <summary>
        /// A null argument or an unassigned Text reference leaves that field with whatever text the
        /// prefab already has.
        /// </summary>
        public void Initialise(string title, string body, string okButtonText)
        {
            if(title != null && titleTextUI)
            {
                titleTextUI.text = title;
            }

            if(body != null && bodyTextUI != null)
            {
                bodyTextUI.text = body;
            }

            if(okButtonText != null && okButtonTextUI)
            {
                okButtonTextUI.text = okButtonText;
            }
        }

        /// <summary>
        /// Public entry point that forwards to the virtual hook, so subclasses can change the OK
        /// behaviour.
        /// </summary>
        public void OnUserClickedOK()
        {
            DoOnUserClickedOK();
        }

        /// <summary>
        /// Default removes the dialog from CoreDebug's list, updates the modal flag and destroys
        /// the parent object.
        /// </summary>
        protected virtual void DoOnUserClickedOK()
        {
            // Destroy the dialog
            CoreDebug.RemoveDialog(this);
        }
    }
}
