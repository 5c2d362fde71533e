/*
 * Models one ambient sound placed on the mission map: an identifier used by triggers, a preset
 * chosen from the known sound preset files, a position with height, and a flag for whether it
 * plays at the start. It appears in the mission tree with a checkbox bound to Play, and it can be
 * dragged and selected in the map view, copied to the clipboard as serialized text, or removed
 * through the command environment. Edits to its properties mark the owning MissionSounds
 * collection as modified.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.IO;
using Editor;
using Editor.CommonInterfaces;
using Editor.Xml;
using Editor.Utils;
using PointF = System.Drawing.PointF;
using MissionEditor.EditorLogic;

namespace MissionEditor.Objects.Sounds
{
  [TypeConverter(typeof(Editor.ComponentModel.ExpandableObjectConverterOrdered))]
  public class MissionSound : IXmlObject, IGetTreeNode, ITreeNodeCheck, ITreeNodeTitle, IContextMenu, IDocumentData, MissionEditor.EditorLogic.IViewDraggable, MissionEditor.EditorLogic.ISelectable
  {
    /// <summary>
    /// This is the owning collection; it serves as the document and receives the Modified flag. The
    /// parameterless constructor leaves it null, in which case the Sid and Play setters skip
    /// setting the flag.
    /// </summary>
    private MissionSounds _sounds = null;

    private string _sid = null;
    private Editor.ComponentModel.Property.StringVariant _preset = null;
    private PointWithH _position = null;
    private bool _selected = false;
    private bool _play = true;

    public MissionSound() : this(null)
    {
    }

    public MissionSound(MissionSounds sounds)
    {
      _sounds = sounds;
    }

    /// <summary>
    /// Copies this sound into an existing instance. The clone gets new preset and position objects,
    /// with handlers bound to the clone, and it starts unselected.
    /// </summary>
    public void Clone(MissionSound clone)
    {
      clone._sid = _sid;
      if (_sid != null)
      {
        int limit = MissionSounds.getSoundsCount();
        // Looks for the first free numbered identifier: a sound named wind becomes wind_1, or
        // wind_2 if wind_1 is taken. If no candidate up to the sound count is unique, the clone
        // keeps the same identifier.
        for (int i = 1; i <= limit; i++)
        {
          string newName = _sid + "_" + i;
          bool bIsUniq = MissionSounds.isSoundSIDUniqie(newName);
          if (bIsUniq == true)
          {
            clone._sid = newName;
            break;
          }
        }
      }
      
      clone._preset = new Editor.ComponentModel.Property.StringVariant(null, GetVariants_Preset);
      // The source must already have created its preset and position, for example through the
      // Preset and Position getters or LoadFromXml, because these fields are read directly.
      clone._preset.Value = _preset.Value;
      clone._preset.ValueAfterChange += clone.ValueAfterChange_Preset;
      
      clone._position = _position.Clone();
      clone._position.PointChanged += clone.OnPositionChanged;
      
      clone._play = _play;
      clone._selected = false;
    }

    #region Properties
    [Description("Identifier (name, that is used in triggers AmbientSoundOn(off))."), 
      Editor.ComponentModel.PropertyOrder(1), Category("01. Sound")]
    public string Sid
    {
      get { return _sid; }
      set
      {
        // The shared sound registry is told the old and new identifiers before the field changes.
        MissionSounds.onSoundSIDUpdate(_sid, value);
        _sid = value;
        if (_sounds != null)
        {
          _sounds.Modified = true;
        }
      }
    }

    [Category("01. Sound"), Description("Preset file name (without extension)."), Editor.ComponentModel.PropertyOrder(2)]
    public Editor.ComponentModel.Property.StringVariant Preset
    {
      get
      {
        // The preset is created on first access; its list of choices comes from
        // GetVariants_Preset, and its change handler marks the collection modified.
        if (_preset == null)
        {
          _preset = new Editor.ComponentModel.Property.StringVariant(null, GetVariants_Preset);
          _preset.ValueAfterChange += ValueAfterChange_Preset;
        }
        return _preset;
      }

      // The setter ignores its value, so the preset is edited through the returned StringVariant
      // itself.
      set
      {

      }
    }

    [Description("Source position (x, y, and height under the landscape)."),
     Category("01. Sound"), Editor.ComponentModel.PropertyOrder(3)]
    public PointWithH Position
    {
      get 
      {
        if (_position == null)
        {
          _position = new PointWithH();
          _position.PointChanged += OnPositionChanged;
        }

        return _position;
      }
    }

    [Description("Is the sound initially played (True) or not (False)."), Category("01. Sound"), Editor.ComponentModel.PropertyOrder(4)]
    public bool Play
    {
      get
      {
        return _play;
      }
      set
      {
        _play = value;
        if (_sounds != null)
        {
          _sounds.Modified = true;
        }
      }
    }

    [Category("02. Formation")]
    public MissionEditor.EditorLogic.Formation Formation
    {
      get
      {
        // Shows the selection's formation only while this sound belongs to it; otherwise it
        // returns null.
        if (Selection.Instance.Formation.Contains(this))
        {
          return Selection.Instance.Formation;
        }
        return null;
      }
    }
    #endregion

    #region Events
    private IList GetVariants_Preset()
    {
      ArrayList result = new ArrayList();
      foreach (string fn in Editor.Utils.FilesID.getInstance())
      {
        if (Editor.Utils.FilesID.IsSoundAmbientPreset(fn) == true)
        {
          // Strips the leading presets/sounds/ folder and the extension, so
          // presets/sounds/rain.xml is offered as rain.
          string strValue = fn.Substring(@"presets/sounds/".Length);
          strValue = Path.ChangeExtension(strValue, null);
          result.Add(strValue);
        }
      }//foreach (string fn in Editor.Utils.FilesID.getInstance())
      return result;
    }

    private void ValueAfterChange_Preset(Editor.ComponentModel.Property.StringVariant sender, string newValue)
    {
      _sounds.Modified = true;
    }

    private void OnPositionChanged(object sender, System.EventArgs e)
    {
      _sounds.Modified = true;
    }
    #endregion

    #region IXmlSerializer Members

    public void SaveToXml(System.Xml.XmlElement parentNode)
    {
      Xml.AppendNode(parentNode, "SID", Sid);
      Xml.AppendNode(parentNode, "Preset", Preset.ToString());
      Xml.AppendNode(parentNode, "Position", Position.ToString());
      Xml.AppendNode(parentNode, "Play", Play);
    }

    public void LoadFromXml(System.Xml.XmlElement node)
    {
      Sid = Xml.GetValue(node, "SID", null);
      Preset.SetValue(Xml.GetValue(node, "Preset", null), false);

      string posStr = Xml.GetValue(node, "Position", "0 0 0");
      float[] pos = StringParser.FloatArrayFromString(posStr, new float[] { });
      // The position is applied only when exactly three numbers parse; for example, the text "10
      // 20" leaves it unchanged.
      if (pos.Length == 3)
      {
        Position.setX(pos[0], false);
        Position.setY(pos[1], false);
        Position.setH(pos[2], false);
      }

      Play = Xml.GetValue(node, "Play", true);
    }

    public override string ToString()
    {
      string rvalue = "Sound";
      // The tree title comes from here, and a null or empty Sid shows as Sound.
      if (Sid != null && Sid != string.Empty)
      {
        rvalue = Sid;
      }
      return rvalue;
    }
    #endregion

    #region IGetTreeNode Members
    public TreeNode GetTreeNode()
    {
      var node = new TreeNode(GetTreeNodeTitle());
      node.Tag = this;
      // The checkbox mirrors Play, and SetTreeNodeCheck writes it back, so unticking the node sets
      // Play to false.
      node.Checked = Play;
      return node;
    }
    #endregion

    #region ITreeNodeCheck Members

    public bool GetTreeNodeCheck()
    {
      return Play;
    }

    public void SetTreeNodeCheck(bool bCheck)
    {
      Play = bCheck;
    }

    #endregion

    #region ITreeNodeTitle Members

    public string GetTreeNodeTitle()
    {
      return ToString();
    }

    #endregion

    #region Copy to clipboard

    public void CopyToClipboard()
    {
      Clipboard.SetDataObject(GetDataObject());
    }

    public IDataObject GetDataObject()
    {
      var data = new DataObject();
      data.SetData(DataFormats.Text, true, XmlObjectSerializer.GetSerializeText(this));
      return data;
    }
    #endregion

    #region IContextMenu Members

    public ContextMenu GetContextMenu()
    {
      var menu = new ContextMenu();

      var removeSound = new MenuItem("Remove");
      removeSound.Click += OnRemove;
      removeSound.Shortcut = Shortcut.Del;
      menu.MenuItems.Add(removeSound);

      // Only a null Sid omits the prefix; an empty Sid gives "[] ".
      var pref = Sid == null ? "" : "[" + Sid + "] ";

      var copy = new MenuItem(pref + "Copy");
      copy.Click += OnCopy;
      copy.Shortcut = Shortcut.CtrlC;
      menu.MenuItems.Add(copy);

      return menu;
    }

    void OnRemove(object sender, EventArgs e)
    {
      // Removal is the add-sound command, run inversed through the command environment.
      Editor.Root.Instance.CmdEnv.DoInversed(new EditorLogic.Commands.Command_AddSound(_sounds, this), true);
    }

    void OnCopy(object sender, EventArgs e)
    {
      try
      {
        CopyToClipboard();
      }
      catch (System.InvalidOperationException ex)
      {
        // A copy failure of this exception type is shown in a message box rather than passed on.
        MessageBox.Show("MissionEditor cannot copy selected sound. Reason: " + ex.Message, "Error when copying a sound",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }
    #endregion

    #region IDocumentData
    public IDocument GetDocument()
    {
      return _sounds;
    }
    #endregion

    #region IViewDraggable members
    public RectangleF GetWorldRect()
    {
      // The hit rectangle is 8 by 8 world units centred on the position; at (100, 50) it spans 96
      // to 104 in X and 46 to 54 in Y.
      float size = 4f;
      return new RectangleF(_position.X - size, _position.Y - size, 2f * size, 2f * size);
    }

    public PointF GetWorldPoint()
    {
      return new PointF(_position.X, _position.Y);
    }

    public void SetWorldPoint(PointF pos)
    {
      // Only X and Y move; the height is left unchanged.
      _position.X = pos.X;
      _position.Y = pos.Y;
    }
    #endregion

    #region ISelectable members
    public void Select(bool bSelect)
    {
      _selected = bSelect;
    }

    public bool IsSelected()
    {
      return _selected;
    }
    #endregion
  }
}
