/*
 * Declares verify, which takes a StringBuilder meant to collect error text.
 */
using System.Text;

namespace Editor.CommonInterfaces
{
	public interface IVerifiable
	{
		void verify( StringBuilder errorsReport );
	}
}
