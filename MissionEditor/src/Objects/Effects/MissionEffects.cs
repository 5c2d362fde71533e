/*
 * Keeps the open mission's effects in a single shared instance that is created on first use. The
 * static helpers reach it through getInstance, and the document, tree and menu members work on it
 * directly. LoadFromFile empties the list and rebuilds it from the file's Effect elements, and
 * SaveToFile writes them back out. The menu's add and paste handlers send new effects through the
 * command environment instead of changing the list themselves. Adding or removing marks the
 * collection modified, while clearing, loading and saving reset that flag.
 */
namespace MissionEditor.Objects.Effects
{
    #region using

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Xml;

    using Editor;
    using Editor.Xml;

    using MissionEditor.EditorLogic;
    using MissionEditor.EditorLogic.Commands;

    #endregion

    /// <summary>
    /// The effects of the open mission, kept in effects.xml beside Mission.xml. There is one
    /// instance: the editor holds one mission at a time, and <see cref="Mission.Effects"/> returns
    /// it.
    /// </summary>
    public class MissionEffects: Editor.IDocument,
                                 Editor.IGetTreeNode,
                                 Editor.IContextMenu,
                                 IEnumerable
    {
        private static MissionEffects _instance;

        /// <summary>
        /// Creates the instance on the first call and returns the same object afterwards, so its
        /// effects outlive a mission until Clear or LoadFromFile empties them.
        /// </summary>
        public static MissionEffects getInstance()
        {
            if (_instance == null)
                _instance = new MissionEffects();
            return _instance;
        }

        /// <summary>
        /// With the constructor private, getInstance is the only way to obtain the collection.
        /// </summary>
        private MissionEffects()
        {
        }

        #region Effects

        public static void AddEffect(MissionEffect effect)
        {
            MissionEffects effects = getInstance();
            // An effect the list already contains is not added again, yet the collection is still
            // marked modified.
            if (!effects._effects.Contains(effect))
                effects._effects.Add(effect);
            effects._modified = true;
        }

        public static void RemoveEffect(MissionEffect effect)
        {
            MissionEffects effects = getInstance();
            // Removing an effect that is not in the list changes nothing but still sets the
            // modified flag.
            effects._effects.Remove(effect);
            effects._modified = true;
        }

        /// <summary>
        /// Drops every effect; a new mission starts without the effects of the previous one.
        /// </summary>
        public void Clear()
        {
            _effects.Clear();
            // The flag is reset so that an empty collection does not count as unsaved;
            // LoadFromFile depends on this before it adds the loaded effects.
            _modified = false;
        }

        public static int getEffectsCount()
        {
            return getInstance()._effects.Count;
        }

        /// <summary>
        /// True when no effect has the SID, compared without regard to case.
        /// </summary>
        public static bool isEffectSIDUniqie(string sid)
        {
            foreach (MissionEffect effect in getInstance()._effects)
            {
                // With ignoreCase set to true, a SID of "Fx1" clashes with an existing "fx1".
                if (string.Compare(effect.Sid, sid, true) == 0)
                    return false;
            }
            return true;
        }

        public static void setModifiedStatus(bool modified)
        {
            getInstance()._modified = modified;
        }

        /// <summary>
        /// The aliases already used by the mission's effects, sorted.
        /// </summary>
        public static IList GetVariants_Alias()
        {
            ArrayList aliases = new ArrayList();
            foreach (MissionEffect effect in getInstance()._effects)
            {
                string alias = effect.Alias.Value;
                // Null and empty aliases are skipped, and ArrayList.Contains is case-sensitive, so
                // "Smoke" and "smoke" are both kept.
                if (alias != null && alias.Length > 0 && !aliases.Contains(alias))
                    aliases.Add(alias);
            }
            aliases.Sort();
            return aliases;
        }

        #endregion

        #region IDocument

        /// <summary>
        /// Replaces the effects with those of the file, a "Effects" root of "Effect" elements; a
        /// missing file leaves no effects.
        /// </summary>
        public bool LoadFromFile(string fileName)
        {
            Clear();
            // For a missing file the document stays null, so the list stays empty and the method
            // returns false; a file without an Effects root still returns true.
            XmlDocument doc = System.IO.File.Exists(fileName) ? Xml.ReadXmlDocument(fileName) : null;
            if (doc != null)
            {
                XmlElement root = Xml.GetXmlElement(doc, "Effects");
                if (root != null)
                {
                    foreach (XmlElement node in Xml.GetChildElementsByName(root, "Effect"))
                    {
                        MissionEffect effect = new MissionEffect();
                        // Loaded effects go straight into the list rather than through AddEffect,
                        // so there is no duplicate check and the flag is not raised.
                        effect.LoadFromXml(node);
                        _effects.Add(effect);
                    }
                }
            }
            // The list now matches the file, so it counts as unmodified.
            _modified = false;
            return doc != null;
        }

        public void SaveToFile(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            // Each effect is written into its own Effect child of an Effects root, which is the
            // shape LoadFromFile reads back.
            XmlElement root = Xml.CreateNode(doc, "Effects");
            foreach (MissionEffect effect in _effects)
            {
                XmlElement node = Xml.CreateNode(root, "Effect");
                effect.SaveToXml(node);
            }
            Xml.WriteXmlDocument(doc, fileName);
            _modified = false;
        }

        [Browsable(false)]
        public bool Modified
        {
            get { return _modified; }
            set { _modified = value; }
        }

        #endregion

        #region IGetTreeNode

        public TreeNode GetTreeNode()
        {
            TreeNode node = new TreeNode("Effects");
            node.Tag = this;
            node.Checked = true;
            foreach (MissionEffect effect in _effects)
                node.Nodes.Add(effect.GetTreeNode());
            return node;
        }

        #endregion

        #region IContextMenu

        public ContextMenu GetContextMenu()
        {
            ContextMenu menu = new ContextMenu();

            MenuItem item = new MenuItem("Add Effect");
            item.Click += new EventHandler(this.OnAddEffect);
            item.Shortcut = Shortcut.Ins;
            menu.MenuItems.Add(item);

            item = new MenuItem("Paste Effect");
            item.Click += new EventHandler(this.OnPasteEffect);
            item.Shortcut = Shortcut.CtrlV;
            // Paste is enabled only when the clipboard holds something that reads back as a
            // MissionEffect.
            item.Enabled = ClipboardHelper.GetData(typeof(MissionEffect)) is MissionEffect;
            menu.MenuItems.Add(item);

            return menu;
        }

        private void OnAddEffect(object sender, EventArgs e)
        {
            MissionEffect effect = new MissionEffect();
            // The new effect is placed at the current world position of the mouse.
            effect.Position.X = Selection.Instance.CurWorldMousePos.X;
            effect.Position.Y = Selection.Instance.CurWorldMousePos.Y;
            // The effect is added through the command environment with Command_AddEffect, not by
            // calling AddEffect directly.
            Root.Instance.CmdEnv.Do(new Command_AddEffect(effect), true);
        }

        private void OnPasteEffect(object sender, EventArgs e)
        {
            MissionEffect effect = ClipboardHelper.GetData(typeof(MissionEffect)) as MissionEffect;
            if (effect != null)
            {
                // A clone gets a SID of its own.
                MissionEffect copy = effect.Clone();
                // The copy is moved to the mouse position, so repeated pastes do not stack on the
                // original.
                copy.SetWorldPoint(Selection.Instance.CurWorldMousePos);
                Root.Instance.CmdEnv.Do(new Command_AddEffect(copy), true);
            }
        }

        #endregion

        public IEnumerator GetEnumerator()
        {
            // This is the list's own enumerator, so adding or removing an effect while enumerating
            // throws InvalidOperationException.
            return _effects.GetEnumerator();
        }

        #region Data members

        /// <summary>
        /// The list is readonly, so Clear and LoadFromFile refill this same list object instead of
        /// replacing it.
        /// </summary>
        private readonly List<MissionEffect> _effects = new List<MissionEffect>();
        private bool _modified;

        #endregion
    }
}
