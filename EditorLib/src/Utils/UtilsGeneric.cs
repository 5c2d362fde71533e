namespace Editor.Utils
{
	/// <summary>
	/// Helpers for collections of named objects of type T.
	/// </summary>
	public static class UtilsGeneric<T> where T : class
	{
		/// <summary>
		/// Finds the object of the collection that has the given name, or null.
		/// </summary>
		public delegate T GetObjectByName( string name );

		/// <summary>
		/// Returns name itself when no object has it, otherwise the first name made by makeNewName
		/// (applied again and again) that no object has.
		/// </summary>
		public static string GetOriginalName( string name, GetObjectByName getObjectByName, MakeNewName makeNewName )
		{
			while( getObjectByName( name ) != null )
				name = makeNewName( name );
			return name;
		}
	}
}
