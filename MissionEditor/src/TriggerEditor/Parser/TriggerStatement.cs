/*
 * Represents one trigger statement as a span (index and length) of the root document's text. It
 * resolves its trigger name to a Trigger through the root owner's trigger document, tells views
 * about selection and deletion through DocumentManager2, and offers a context menu for browsing to
 * the named trigger.
 */
using System;
using System.Windows.Forms;
using Editor;

namespace MissionEditor.TriggerEditor.Parser {
    public class TriggerStatement : SyntaxConstruct, IContextMenu {
        public enum Message {
            Select,                Deleted
        }
        public TriggerStatement(ISyntaxConstruct parent, int index, int length) : base(parent, null, index, length) {}

        /// <summary>
        /// Returns null when there is no trigger name; otherwise the name is looked up in the
        /// trigger document.
        /// </summary>
        public Trigger ParamTrigger {
            get {
                string triggerName = TriggerName;
                if (triggerName != null) {
                    return ((SyntaxConstructRoot)Root).Owner.TriggerDoc.GetTrigger(triggerName);
                }
                return null;
            }
        }

        public string TriggerName {
            get {
                if (ElementTriggerName != null) {
                    return ElementTriggerName.Text;
                }
                return null;                                
            }
         }

        internal void Select() {
            DocumentManager2.Instance.UpdateViews(this, new EventArg<Message>(Message.Select));
        }

        internal void Delete() {
            SyntaxConstructRoot root = (SyntaxConstructRoot)Root;
            // Deleting comments the statement out by inserting "//" at its start rather than
            // removing its text.
            root.Text = Root.Text.Insert(Index, "//");

            // Every element after this one shifts right by the two inserted characters, or their
            // indexes would point two characters early.
            foreach (SyntaxConstruct sc in root.Elements) {
                if (sc != this && sc.Index > Index)
                    sc.Offset(2);
            }

            // Views are notified only after the text and the element offsets are updated.
            DocumentManager2.Instance.UpdateViews(this, new EventArg<Message>(Message.Deleted));
        }

        /// <summary>
        /// Case-insensitive prefix test under the current culture, so "destroy(" matches as well as
        /// "Destroy(".
        /// </summary>
        public bool IsDestroyTrigger() {
            return Text.StartsWith("Destroy", StringComparison.CurrentCultureIgnoreCase);
        }
        
        /// <summary>
        /// With no trigger name the returned menu is empty.
        /// </summary>
        public ContextMenu GetContextMenu() {
            ContextMenu menu = new ContextMenu();
                if(TriggerName != null) {
                    MenuItem miBrowse = new MenuItem("Browse to trigger " + TriggerName);
                    miBrowse.Click += OnBrowse;
                    miBrowse.Shortcut = Shortcut.CtrlB;
                    menu.MenuItems.Add(miBrowse);
                }
            return menu;
        }

        void OnBrowse(object sender, System.EventArgs e) {
            Owner.TriggerDoc.Edit(ParamTrigger);
        }
    }
}
