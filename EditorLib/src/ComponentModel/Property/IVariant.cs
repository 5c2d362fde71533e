/*
 * Non-generic form of the variant list interface, returning an untyped IList.
 */
using System.Collections;

namespace Editor.ComponentModel.Property {
public interface IVariant
{
	IList Variants();
}

}
