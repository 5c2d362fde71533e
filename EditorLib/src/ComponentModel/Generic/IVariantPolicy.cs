/*
 * Declares two boolean queries, IsExclusive and CreateNewObjectOnSetValue, for variant handling.
 */
namespace Editor.ComponentModel.Generic {
public interface IVariantPolicy
{
	bool IsExclusive();
	bool CreateNewObjectOnSetValue();
}

}
