/*
 * Extends PropertyGrid with a static registry of live grids, so static helpers can find or refresh
 * the grids showing a given object. It also keeps a list of attached tree views. The constructor
 * registers each grid and Dispose(true) removes it. On a value change, each selected object and
 * the changed item's parent value that implement IPropertyChangeListener are notified, and may ask
 * for a refresh, before the base event is raised.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Editor.Utils;
using System.ComponentModel;

namespace Editor.Windows.Forms
{
	/// <summary>
	/// PropertyGrid with description box
	/// </summary>
   public class PropertyGridEx : PropertyGrid
	{
        /// <summary>
        /// A grid is added by its constructor and removed only by Dispose(true); one that is never
        /// disposed stays listed.
        /// </summary>
        private static ArrayList  m_gridList = new ArrayList();
        private ArrayList treeViews;

        /// <summary>
        /// Дерево параметров
        /// </summary>
        [CategoryAttribute("Data")]
        public TreeView TreeView
        {
            get
            {
                // The getter returns the first attached tree, not the last one set. The setter
                // appends rather than replaces, ignoring null and trees already present.
                if (treeViews == null || treeViews.Count <= 0)
                {
                    return null;
                }
                 return treeViews[0] as TreeView;
            }
            set
            {
                AddTreeView(value);
            }
        }
        
        /// <summary>
        /// Добавляет дерево параметров
        /// Для локализации прототипов
        /// </summary>
        public void AddTreeView(TreeView treeView)
        {
            if (treeViews == null)
            {
                treeViews = new ArrayList();
            }

            if (treeView != null && !treeViews.Contains(treeView))
            {
                treeViews.Add(treeView);
            }
        }

        public void RemoveTreeView(TreeView treeView)
        {
            if (treeViews != null && treeView != null)
            {
                treeViews.Remove(treeView);
            }
    }

        public void ClearTreeViewCollection()
        {
            if (treeViews != null)
            {
                treeViews.Clear();
            }
        }


        public PropertyGridEx()
        {
            m_gridList.Add(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_gridList.Remove(this);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Вызов делегата PropertyChanged свойства объекта
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
        {
            foreach (object selObj in SelectedObjects)
            {
                object obj = selObj;
                // The listener is notified once for the selected object, then again for the parent
                // value of the changed item.
                IPropertyChangeListener listener = obj as IPropertyChangeListener;

                if (listener != null)
                {
                    listener.OnPropertyChanged(e);

                    if (listener.NeedReloadAfterChange() == true)
                    {
                        this.Refresh();
                    }
                }

                // If the parent value is null, the selected object's listener is kept and gets a
                // second call. If reading the parent throws, that is only logged and the same
                // second call happens.
                try
                {
                    if (e.ChangedItem.Parent.Value != null)
                    {
                        obj = e.ChangedItem.Parent.Value;
                        listener = obj as IPropertyChangeListener;
                    }
                }
                catch
                {
                    Log.WriteLog("wedkdamsfsmfcmszdc", "error");   
                }

                if (listener != null)
                {
                    listener.OnPropertyChanged(e);

                    if (listener.NeedReloadAfterChange() == true)
                    {
                        this.Refresh();
                    }
                }
            }

            // The base call, which raises the PropertyValueChanged event, runs after all listeners
            // have been notified.
            base.OnPropertyValueChanged(e);
        }

        /// <summary>
        /// Находим грид, в котором отображается данный объект
        /// </summary>
        /// <param name="SelectedObject">Объект</param>
        /// <returns>Грид или null</returns>
        public static PropertyGridEx GetPropertyGrid(object SelectedObject)
        {
            for (int i = 0; i < m_gridList.Count; i++)
            {
                PropertyGridEx grid = (PropertyGridEx)m_gridList[i];
                // Compares by reference against SelectedObject only, so a grid that shows the
                // object among several selected objects is not found. The first registered match
                // wins.
                if (object.ReferenceEquals(grid.SelectedObject, SelectedObject))
                {
                    return grid;
                }
            }
            return null;
        }

        /// <summary>
        /// Обновляет все гриды для объекта
        /// </summary>
        /// <param name="obj">Объект</param>
        public static void RefreshIfSelected(object obj)
        {
            for (int i = 0; i < m_gridList.Count; i++)
            {
                PropertyGridEx grid = (PropertyGridEx)m_gridList[i];
                if (object.ReferenceEquals(grid.SelectedObject, obj))
                {
                    grid.Refresh();
                }
            }
        }

        /// <summary>
        /// Обновляем все контролы
        /// </summary>
        static public void RefreshControls()
        {
            for (int i = 0; i < m_gridList.Count; i++)
            {
                PropertyGridEx grid = (PropertyGridEx)m_gridList[i];
                grid.Refresh();
            }
        }
	}
}
