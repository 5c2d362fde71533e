/*
 * A named, culture-aware options node that extends IDocument; it holds child categories,
 * themselves IOptions, and Option entries, and links upward through Parent.
 */
using System.Collections;
using System.Globalization;

namespace Editor.Configuration
{
	public interface IOptions : IDocument
	{
		string Name { get; set; }
		CultureInfo Culture { get; set; }
		IOptions Parent { get; set; }

		ICollection Categories { get; }
		ICollection Options { get; }
		void AddCategory( IOptions category );
		void RemoveCategory( IOptions category );
		void AddOption( Option option );
		void RemoveOption( Option option );
		IOptions GetCategory( string name );
		Option GetOption( string name );
	}
}
