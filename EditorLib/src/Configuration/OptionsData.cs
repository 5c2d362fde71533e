/*
 * Gives a dotted-name view onto one category of a shared options store: each instance joins its
 * parent's category name and its own prefix, and every option getter looks up the key formed by
 * that category name, a dot and the requested name. The static store is read once from Root, so
 * all instances read and save the same data.
 */
using System.Drawing;
using Editor.Xml;


namespace Editor.Configuration
{
	#region class OptionsData
	public class OptionsData : IPropertyGridView
	{
        #region ctor.
        public OptionsData( OptionsData parent, string prefix )
		{
			m_parent = parent;
			m_prefix = prefix;
		}
        #endregion

        #region properties
        /// <summary>
        /// Built recursively up the parent chain, e.g. root prefix "Editor" with child prefix
        /// "Fonts" gives "Editor.Fonts".
        /// </summary>
        public string CategoryName
        {
			get
			{
				string result = null;
				if( m_parent != null )
					result = m_parent.CategoryName + "." + m_prefix;
				else
					result = m_prefix;
				return result;
			}
		}

        public string CategoryNameWithDot
        {
            get { return CategoryName + "."; }
        }

        #endregion

        #region get options

        /// <summary>
        /// For category "Editor.Fonts" and dottedName "Face" the key looked up is
        /// "Editor.Fonts.Face".
        /// </summary>
        public StringOption GetStringOption( string dottedName, string defaultValue )
		{
			var result = m_opt.GetStringOption( CategoryNameWithDot + dottedName, defaultValue );
			return result;
		}

        public BoolOption GetBoolOption( string dottedName, bool defaultValue )
        {
            var result = m_opt.GetBoolOption( CategoryNameWithDot + dottedName, defaultValue );
			return result;
		}

        public ColorOption GetColorOption( string dottedName, Color defaultValue )
        {
            var result = m_opt.GetColorOption( CategoryNameWithDot + dottedName, defaultValue );
			return result;
		}

        public DoubleOption GetDoubleOption( string dottedName, double defaultValue )
        {
            var result = m_opt.GetDoubleOption( CategoryNameWithDot + dottedName, defaultValue );
			return result;
		}

        public IntOption GetIntOption( string dottedName, int defaultValue )
        {
            var result = m_opt.GetIntOption( CategoryNameWithDot + dottedName, defaultValue );
			return result;
		}

        #endregion

        public IOptions GetOptions()
        {
			return m_opt.GetCategoryDotted( CategoryName, true );
		}

        public static object CreateOptionsObject( OptionsData options )
		{
			return Options.CreateOptionsObject( options.GetOptions(), options.CategoryName );
		}

        /// <summary>
        /// Saves the whole shared store, not only this category, and only when it reports a change.
        /// </summary>
        public void SaveIfModified()
		{
			if( m_opt.Modified )
				m_opt.Save();
		}

        #region IPropertyGridView Members

        public object GetPropertyGridView()
		{
			return CreateOptionsObject( this );
		}

        #endregion

        #region private vars
        private OptionsData m_parent;
		private string m_prefix;

        //from Root
        protected static Options m_opt = Root.Instance.Options;
		#endregion
	}
	#endregion
}
