/*
 * Supplies variants by calling a delegate on each request, so the list can change over time. Clone
 * rebinds that delegate to a different instance.
 */
using System;
using System.Collections;

namespace Editor.ComponentModel.Property
{
	/// <summary>
	/// IVariant that obtains its variants from a delegate.
	/// </summary>
	public class Variant_GetVariants : IVariant
	{
        GetVariantsHandler GetVariants;
		public Variant_GetVariants(GetVariantsHandler GetVariants)
		{
            this.GetVariants = GetVariants;
        }

        #region IVariant Members

        public IList Variants()
        {
            // With no delegate there are no variants, and null is returned.
            if(GetVariants == null)
                return null;
            return GetVariants();
        }

        #endregion

        public Variant_GetVariants Clone(object target)
        {
            // A static method has no instance to rebind, so the same object is shared.
            if(GetVariants.Method.IsStatic)
                return this;

            // Binds the method of the same name on target; target must have a matching instance
            // method that has that name.
            GetVariantsHandler variants = (GetVariantsHandler)
                Delegate.CreateDelegate(typeof(GetVariantsHandler), target, GetVariants.Method.Name
                );
            Variant_GetVariants r = new Variant_GetVariants(variants);
            return r;
            
        }
    }
}
