/*
 * The ambience sound document: an array of sounds that loads from and saves to an XML file with an
 * 'Ambience' root and one 'Sound' element per entry. It also serves the tree, the context menu and
 * the clipboard. Sounds added from the menu or by paste go through Command_AddSound in the command
 * environment. A static set of sound SIDs is shared by all instances; it is cleared when a file
 * loads, kept in step by AddSound, RemoveSound and onSoundSIDUpdate, and backs the uniqueness
 * check and the count.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Editor;
using Editor.Xml;
using MissionEditor.EditorLogic;
using MissionEditor.EditorLogic.Commands;

namespace MissionEditor.Objects.Sounds
{
  public class MissionSounds : IXmlObject, IEnumerable, IDocument, IGetTreeNode, IContextMenu
  {
    /// <summary>
    /// On each add or remove, this is replaced by the array the helper returns.
    /// </summary>
    private MissionSound[] _sounds = new MissionSound[0]; //Массив содержит объекты класса Sound
    private bool _modified;

    [Browsable (false)]
    [Category ("Sounds")]
    public MissionSound[] Sounds
    {
      get => _sounds;
      set
      {
        // Assigning the whole array marks the document modified and refreshes the tree, but leaves
        // the SID set untouched.
        _sounds = value;
        Modified = true;
        DocumentManager.Instance.UpdateViews (this, UpdateViewArgs.UpdateTree);
      }
    }

    public void AddSound(MissionSound sound)
    {
      _sounds = (MissionSound[]) UtilsUnsorted.AddToArray (_sounds, sound);
      Modified = true;

      // Sounds without a SID are kept but not recorded. A repeated SID is recorded once, so
      // removing either sound that has it drops it from the set.
      if (sound.Sid != null && !_sidsDictionary.ContainsKey(sound.Sid))
      {
        _sidsDictionary.Add(sound.Sid, null);
      }
    }

    public void RemoveSound(MissionSound sound)
    {
      if ((sound != null) && (sound.Sid != null) && (_sidsDictionary.ContainsKey(sound.Sid)))
      {
        _sidsDictionary.Remove(sound.Sid);
      }

      // The array is replaced only when the helper returns a MissionSound array; the document is
      // marked modified either way.
      if (UtilsUnsorted.RemoveFromArray(_sounds, sound) is MissionSound[] soundsWithRemove)
        _sounds = soundsWithRemove;

      Modified = true;
    }

    /// <summary>
    /// Static, so the SID set spans every MissionSounds instance rather than a single document.
    /// </summary>
    private static StringDictionary _sidsDictionary = new StringDictionary();

    /// <summary>
    /// StringDictionary keys ignore case, so SIDs that differ only in case count as the same.
    /// </summary>
    public static bool isSoundSIDUniqie(string sid)
    {
      return !_sidsDictionary.ContainsKey(sid);
    }

    /// <summary>
    /// Counts distinct recorded SIDs, not entries in the sound array.
    /// </summary>
    public static int getSoundsCount()
    {
      return _sidsDictionary.Keys.Count;
    }

    public static void onSoundSIDUpdate(string oldSID, string newSID)
    {
      // Renaming 'a' to 'b' removes 'a' and adds 'b'; a null on either side skips that half.
      if(oldSID != null && _sidsDictionary.ContainsKey(oldSID)) _sidsDictionary.Remove(oldSID);

      if(newSID != null && !_sidsDictionary.ContainsKey(newSID)) _sidsDictionary.Add(newSID, null);
    }

    public bool LoadFromXml(string fileName)
    {
      // The SID set is cleared even when the file then fails to read.
      _sidsDictionary.Clear();

      XmlDocument doc = Editor.Xml.Xml.ReadXmlDocument(fileName);
      if (doc != null)
      {
        XmlElement eDocument = Editor.Xml.Xml.GetXmlElement(doc, "Ambience");

        LoadFromXml(eDocument);
        // A fresh load counts as unmodified, overriding the flag that each AddSound set.
        Modified = false;

        return true;
      }

      return false;
    }

    public void SaveToXml(string fileName)
    {
      XmlDocument doc = new XmlDocument();

      XmlElement eDocument = Editor.Xml.Xml.CreateNode(doc, "Ambience");
      SaveToXml(eDocument);

      Editor.Xml.Xml.WriteXmlDocument(doc, fileName);
      Modified = false;
    }

    public void SaveToXml(XmlElement parentNode)
    {
      foreach (MissionSound sound in _sounds)
      {
        XmlElement node = Editor.Xml.Xml.CreateNode(parentNode, "Sound");
        sound.SaveToXml(node);
      }
    }

    public void LoadFromXml(XmlElement node)
    {
      XmlNodeList list = Editor.Xml.Xml.GetChildElementsByName(node, "Sound");
      foreach (XmlElement element in list)
      {
        MissionSound sound = new MissionSound(this);
        sound.LoadFromXml(element);

        AddSound(sound);
      }
    }

    public IEnumerator GetEnumerator()
    {
      return _sounds.GetEnumerator();
    }

    //IDocument interface members
    public bool LoadFromFile(string fileName)
    {
      return LoadFromXml(fileName);
    }

    public void SaveToFile(string fileName)
    {
      SaveToXml(fileName);
    }

    [Browsable (false)]
    public bool Modified
    {
      get => _modified;
      set => _modified = value;
    } 
  
    // IGetTreeNode Members
    public TreeNode GetTreeNode()
    {
      TreeNode node = new TreeNode("Ambience");
      node.Tag = this;
      node.Checked = true;
      foreach (MissionSound sound in _sounds)
      {
        TreeNode subNode = sound.GetTreeNode();
        node.Nodes.Add(subNode);
      }

      return node;
    }

    //IContextMenu Members
    public ContextMenu GetContextMenu()
    {
      ContextMenu menu = new ContextMenu ();

      MenuItem mnu = new MenuItem ("Add Sound");
      mnu.Click += OnAddSound;
      mnu.Shortcut = Shortcut.Ins;
      menu.MenuItems.Add (mnu);

      // Read here only to show the clipboard sound's SID in the paste label; whether the item is
      // enabled comes from IsPasteAvailable.
      MissionSound background = ClipboardHelper.GetData(typeof(MissionSound)) as MissionSound;

      mnu = new MenuItem ("Paste Sound");
      mnu.Click += OnPasteSound;
      mnu.Shortcut = Shortcut.CtrlV;
      if(background != null && background.Sid != null)
        mnu.Text += " [" + background.Sid + "]";
      mnu.Enabled = IsPasteAvailable (Clipboard.GetDataObject ());
      menu.MenuItems.Add (mnu);

      return menu;
    }

    private void OnAddSound(object sender, EventArgs e)
    {
      MissionSound sound = new MissionSound (this);
      // The sound is placed at the current mouse world position before the add command runs.
      sound.Position.X = Selection.Instance.CurWorldMousePos.X;
      sound.Position.Y = Selection.Instance.CurWorldMousePos.Y;

      Root.Instance.CmdEnv.Do (new Command_AddSound (this, sound), execImmediately: true);
    }

    private void OnPasteSound(object sender, EventArgs e)
    {
      PasteData(Clipboard.GetDataObject(), DragDropEffects.Copy, new DnDContext());
    }

    // clipboard support
    public bool IsPasteAvailable(IDataObject dataObject)
    {
      return ClipboardHelper.GetData(dataObject, typeof(MissionSound)) is MissionSound;
    }

    public void PasteData(IDataObject dataObject, DragDropEffects action, DnDContext context)
    {
      if (ClipboardHelper.GetData (dataObject, typeof (MissionSound)) is MissionSound sound)
      {
        // The clipboard sound is copied into a new sound owned by this document, and the copy is
        // what gets added.
        MissionSound newMissionSound = new MissionSound (this);
        sound.Clone (newMissionSound);

        Root.Instance.CmdEnv.Do (new Command_AddSound (this, newMissionSound), execImmediately: true);
      }
    }
  }
}
