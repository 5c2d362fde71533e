using System.Collections;

namespace Editor.ComponentModel.Property
{
	/// <summary>
	/// IVariant that holds a fixed list of variants.
	/// </summary>
	public class Variant_IList : IVariant
	{
        IList variants;
		public Variant_IList(IList variants)
		{
            // The list is stored by reference, so later changes to it show up in Variants.
            this.variants = variants;
		}

		#region IVariant Members

		public IList Variants()
		{
            return variants;
		}

		#endregion
	}
}
