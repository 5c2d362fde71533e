using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Editor.ComponentModel.Property;
using MissionEditor.Objects;

namespace MissionEditor.Controls
{
	/// <summary>
	/// Property-grid drop-down that picks the face of a unit's person: the faces of its face
	/// preset, each shown with its picture.
	/// </summary>
	public class HumanFaceEditor : UITypeEditor
	{
		IWindowsFormsEditorService _edSvc;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			PersonInfo person = context != null ? context.Instance as PersonInfo : null;
			StringVariant face = value as StringVariant;
			_edSvc = provider != null ? (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService)) : null;
			if (person == null || face == null || _edSvc == null)
				return value;

			// The n-th picture ("..Big" entry of the preset) belongs to the n-th face.
			IList faces = person.GetVariants_Face();
			IList pictures = person.GetVariants_FaceTexturesTga();
			DxImageList images = new DxImageList();
			images.ImageList.ImageSize = new Size(48, 48);
			images.ImageList.ColorDepth = ColorDepth.Depth32Bit;

			ListView list = new ListView();
			list.View = View.LargeIcon;
			list.MultiSelect = false;
			list.HideSelection = false;
			list.LargeImageList = images.ImageList;
			list.Size = new Size(260, 300);
			for (int i = 0; i < faces.Count; i++)
			{
				int image = i < pictures.Count ? images.AddTexture((string)pictures[i]) : -1;
				ListViewItem item = new ListViewItem(faces[i].ToString(), image);
				item.Selected = face.EqualsEgnoreCase(item.Text);
				list.Items.Add(item);
			}
			list.ItemActivate += OnItemActivate;

			_edSvc.DropDownControl(list);

			if (list.SelectedItems.Count > 0 && !face.EqualsEgnoreCase(list.SelectedItems[0].Text))
			{
				face.Value = list.SelectedItems[0].Text;
				// A new reference lets the grid notice the change.
				return face.Clone();
			}
			return value;
		}

		void OnItemActivate(object sender, EventArgs e)
		{
			_edSvc.CloseDropDown();
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.DropDown;
			return base.GetEditStyle(context);
		}
	}
}
