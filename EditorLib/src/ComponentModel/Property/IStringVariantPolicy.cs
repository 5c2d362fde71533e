/*
 * The same two boolean queries as IVariantPolicy, in the Property namespace.
 */
namespace Editor.ComponentModel.Property {
public interface IStringVariantPolicy
{
	bool IsExclusive();
	bool CreateNewObjectOnSetValue();
}

}
