using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace Editor.SectFile
{
	#region class SectFile
	/// <summary>
	/// "[Name]" lines open a section, and other lines go to the current section's ParseLine. No
	/// comment markers are set until AddOneLineCommentSymbol is called.
	/// </summary>
	public class SectFile : ISectFile
	{
		#region constructors
		public SectFile()
		{
			SetFactory( FactoryDefault );
		}
		
		public SectFile( ISectFileFactory factory )
		{
			SetFactory( factory );
		}

		/// <summary>
		/// A load failure is not reported here; FileName stays null in that case.
		/// </summary>
		public SectFile( string fileName )
		{
			SetFactory( FactoryDefault );
			LoadFromFile( fileName );
		}

		public SectFile( string fileName, ISectFileFactory factory )
		{
			SetFactory(factory);
			LoadFromFile(fileName);
		}
		#endregion

		#region public methods
		/// <summary>
		/// Replaces the section table with an empty one, so any loaded data is dropped.
		/// </summary>
		public void SetFactory( ISectFileFactory factory )
		{
			m_factory = factory;
			m_data = factory.CreateSectionTable();
		}
		#endregion

		#region properties
		public string FileName
		{
			get { return m_fileName; }
		}

		public bool NeedPrepareString
		{
			get { return m_bPrepareString; }
			set { m_bPrepareString = value; }
		}

		public bool WriteNewLineAfterSection
		{
			get { return m_bWriteNewLineAfterSection; }
			set { m_bWriteNewLineAfterSection = value; }
		}

		public ISectionTable Data
		{
			get { return m_data; }
		}
		#endregion

		#region ISectFile implement
		/// <summary>
		/// On .NET Framework, Encoding.Default is the system ANSI code page.
		/// </summary>
		public virtual bool LoadFromFile( string fileName )
		{
			// by default the system ANSI code page is used.
			return LoadFromFile( fileName, Encoding.Default );
		}

		public virtual bool LoadFromFile( string fileName, Encoding encoding )
		{
			StreamReader reader = null;
			try
			{
				reader = new SFS.SFSReader( fileName, encoding );
			}
			catch( System.Exception e )
			{
				System.Diagnostics.Trace.WriteLine( e, "Error" );
				return false; // cannot open file for reading
			}

			// Set only once the file has opened, so a failed load keeps the previous name.
			m_fileName = fileName;

			string line = null;
			// define temporary variables for spead convenience
			ISection currentSection = null;
			bool bIsCurrentSectionToRead = false;
			// define a string for some short lived usage
			string szTempSectionName;

			while( (line = reader.ReadLine()) != null )
			{
				// With this off, blank and comment lines reach ParseLine, and a section header
				// must have no surrounding spaces.
				if( NeedPrepareString )
				{
					PrepareString( ref line );
					if( line.Length == 0 || IsComment( line ) )
						continue;
				}

				if( IsSection( line ) )
				{
					szTempSectionName = ParseSectionName( line );
					// Lines of a rejected section are skipped until the next accepted header.
					bIsCurrentSectionToRead = SectionCheck( szTempSectionName );
					if( bIsCurrentSectionToRead )
					{
						currentSection = m_data.AddSection( szTempSectionName, m_factory.CreateSection( this, szTempSectionName ) );
					}
				}
				else
				{
					// Lines before any header go to a section named with the empty string. That
					// section is created on the first such line.
					if( currentSection == null ) // if there are no any sections
					{
						currentSection = m_factory.CreateSection( this, string.Empty );
						m_data.AddSection( string.Empty, currentSection );
						bIsCurrentSectionToRead = true;
					}
					if( bIsCurrentSectionToRead )
					{
						currentSection.ParseLine( line );
					}
				}
			} // while

			reader.Close();
			return true;
		}

		/// <summary>
		/// Вычисляет строку на то, является ли она комментарием или нет.
		/// Комментарием считается строка, начинающаяся с символов из OneLineCommentSymbols.
		/// </summary>
		public virtual bool IsComment( string line )
		{
			for(int i = 0; i < m_oneLineComment.Count; ++i )
			{
				if( line.StartsWith( m_oneLineComment[i] ) )
					return true;
			}
			return false;
		}

		/// <summary>
		/// Вычисляет строку на то, является ли она строкой секции.
		/// Секцией считается строка, начинающаяся с [ и заканчивающаяся на ].
		/// </summary>
		public virtual bool IsSection( string line )
		{
			// The length must be over 2, so "[]" is not a header and is read as content.
			return line.Length > 2 && line[0] == '[' && line[line.Length - 1] == ']';
		}

		/// <summary>
		/// Добавляет секцию с именем sectionName в список секций, которые необходимо будет читать.
		/// 
		/// Аргументы, которые не соответствуют именам секций из unitType.xml состаиляют проблему при отображении отсутствующих данных.
		/// Так что все они приводятся к верхнему регистру.
		/// </summary>
		public void AcceptSection( string sectionName )
		{
			m_sectionsToRead.Add( sectionName.ToUpper() );
		}

		/// <summary>
		/// Вызывается, когда в методе LoadFromFile считано значение секции
		/// </summary>
		protected virtual string ParseSectionName( string line )
		{
			// Example: "[Main]" gives "Main".
			return line.Substring( 1, line.Length - 2 );
		}

		/// <summary>
		/// Вызывается для выхватывания из строки всех комментариев
		/// </summary>
		protected virtual void TrimCommentsAtEnd( ref string line )
		{
			// Markers are tried in the order they were added, and the first one found past
			// position 0 cuts the line. A marker at position 0 is left for IsComment. Example with
			// ";": "key=1 ;note" becomes "key=1 ".
			int k = -1;
			for( int i = 0; i < m_oneLineComment.Count; i++ ) {
				k = line.IndexOf( m_oneLineComment[i] );
				if( k > 0 ) {
					line = line.Substring( 0, k );
					return;
				}
			}
		}

		/// <summary>
		/// Функция вычисляет необходимость читать текущую секцию/
		/// Делает эту проверку на основании добавленных с помощью AcceptSection ( см. ) секций и их содержимого.
		/// Если в активных секциях не было результата, добавленного с помощью AcceptSection (  ), то проверка для любой другой секции всегда проходит успешно.
		/// </summary>
		protected virtual bool SectionCheck( string SectionName )
		{
			// An empty accept list reads every section. Both sides are upper-cased, so names match
			// regardless of case.
			return m_sectionsToRead.Count == 0 || m_sectionsToRead.Contains( SectionName.ToUpper() );
		}

		/// <summary>
		/// Вызывается при графематическом разборе строки.
		/// </summary>
		protected virtual void PrepareString( ref string line ) 
		{
			TrimCommentsAtEnd( ref line );
			line = line.Trim();
		}

		/// <summary>
		/// Добавляет секцию с указанным именем
		/// </summary>
		public ISection AddSection( string sectName )
		{
			return Data.AddSection( sectName, m_factory.CreateSection( this, sectName ) );
		}

		/// <summary>
		/// Записывает данные в поток writer
		/// </summary>
		public bool Write( TextWriter writer )
		{
			foreach( Editor.SectFile.ISection section in Data.GetSections() )
			{
				// The unnamed section is written without a header line.
				if( section.Name != null && section.Name.Length > 0 )
					writer.WriteLine( "[{0}]", section.Name );
				section.Write( writer );
				if( m_bWriteNewLineAfterSection )
					writer.Write( Environment.NewLine );
			}
			return true;
		}

		/// <summary>
		/// Записывает данные в файл fileName
		/// </summary>
		public bool Write( string fileName )
		{
			// by default the system ANSI code page is used.
			return Write( fileName, Encoding.Default );
		}

		public bool Write( string fileName, Encoding encoding )
		{
			StreamWriter writer = null;
			try
			{
                // A read-only flag on the target is cleared first so that the file can be
                // overwritten.
                if( File.Exists( fileName ) )
                {
                    // надо разрешить записывать (и всегда пытаться записывать !)
                    var attrs = File.GetAttributes( fileName );
                    if( ( attrs & FileAttributes.ReadOnly ) != 0 )
                    {
                        attrs &= ~FileAttributes.ReadOnly;
                        File.SetAttributes( fileName, attrs );
                    }
                }
                writer = new StreamWriter( fileName, false, encoding );
            }
            catch( System.Exception e )
            {
                System.Diagnostics.Trace.TraceError( "" + e );
                return false; // cann not open file for writing
            }

			// Only errors while opening give false. Exceptions during writing propagate, and using
			// still closes the file.
			using( writer )
			{
				Write( writer );
			}
			return true;
		}
		#endregion

		#region public methods
		/// <summary>
		/// Добавляет еще один символ, которым начинается комментарий в тексте файла *.sct.
		/// Каждая строка, начинающаяся с одного из добавленных символов считается комментарием.
		/// </summary>
		public void AddOneLineCommentSymbol( string symbol )
		{
			m_oneLineComment.Add( symbol );
		}
		#endregion

		#region private vars
		protected ISectFileFactory m_factory;
		private string m_fileName;
		private ISectionTable m_data;
		private StringCollection m_sectionsToRead  = new StringCollection();
		private StringCollection m_oneLineComment = new StringCollection();
		private bool m_bPrepareString = true;
		private bool m_bWriteNewLineAfterSection = true;

		/// <summary>
		/// The constructors read this when they run, so changing it affects only instances created
		/// later.
		/// </summary>
		public static ISectFileFactory FactoryDefault = Editor.SectFile.Factory.SectFileFactory_Linear.Instance;
		#endregion
	}
	#endregion
}
