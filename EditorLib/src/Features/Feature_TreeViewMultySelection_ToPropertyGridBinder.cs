/*
 * Shows the tree's current multi-node selection in a PropertyGrid. Each SelectionChanged event
 * rebuilds the grid's SelectedObjects from the selected nodes' tags, and any tag that implements
 * IPropertyGridView is replaced by the object it returns. The constructor registers with
 * FeatureManager against the selection feature, but the handler is only attached between Activate
 * and Deactivate.
 */
using System.Windows.Forms;

namespace Editor.Features {
    public class Feature_TreeViewMultySelection_ToPropertyGridBinder : IFeature {
        public Feature_TreeViewMultySelection_ToPropertyGridBinder(Feature_TreeView_MultySelection treeViewSelection, PropertyGrid propertyGrid) {
            m_treeViewSelection = treeViewSelection;
            m_propertyGrid = propertyGrid;
            FeatureManager.Instance.Register(treeViewSelection, this);
        }

        private Feature_TreeView_MultySelection m_treeViewSelection;
        private PropertyGrid m_propertyGrid;

        public void Activate() {
            m_treeViewSelection.SelectionChanged += new SelectionChangedHandler(OnSelectionChanged);
        }

        public void Deactivate() {
            // Unsubscribing with a new delegate instance works because delegates compare equal by
            // target and method.
            m_treeViewSelection.SelectionChanged -= new SelectionChangedHandler(OnSelectionChanged);
        }

        void OnSelectionChanged(ITreeViewSelection selection, TreeViewSelectionAction action) {
            if (m_propertyGrid != null) {
                // Nodes with a null Tag are skipped, so this array can be shorter than the
                // selection. It is built fresh on each call, so swapping entries below does not
                // touch the selection.
                object[] selectedObjects = selection.SelectedNodesTags;
                for (int i = 0; i < selectedObjects.Length; i++) {
                    object obj = selectedObjects[i];
                    if (obj is IPropertyGridView) {
                        selectedObjects[i] = ((IPropertyGridView)obj).GetPropertyGridView();
                    }
                }
                m_propertyGrid.SelectedObjects = selectedObjects;
            }
        }
    }

}
