using System;
using System.Collections.Generic;
using System.Collections;

namespace MissionEditor.TriggerEditor.Parser
{
    /// <summary>
    /// класс для хранения корневого элемента синтаксического дерева. олицетворяет триггер. 
    /// </summary>
    public sealed class SyntaxConstructRoot : ISyntaxConstruct
    {
        /// <summary>
        /// мы привязываемся к объекту трегера
        /// </summary>
        private readonly Trigger _owner;
        /// <summary>
        /// Cached copy of the owner's text, taken once in the constructor; later edits made
        /// directly on the trigger are not seen here.
        /// </summary>
        private string m_text;
        /// <summary>
        /// список элементов синтаксического дерева
        /// </summary>
        private readonly List<ISyntaxConstruct> m_elements = new List<ISyntaxConstruct>();

        /// <summary>
        /// Конструктор. по переданному объекту трегера формирует корневой элемент синтаксического дерева
        ///<seealso cref="Trigger"/>
        /// </summary>
        /// <param name="owner">
        /// Трегер по которому мы будем формировать корневой элемент синтаксического дерева
        /// </param>
        public SyntaxConstructRoot(Trigger owner)
        {
            _owner = owner;
            m_text = owner.Text;
        }

        /// <summary>
        /// Возвращает объект триггера
        /// <seealso cref="Trigger"/>
        /// </summary>
        public Trigger Owner
        {
            get
            {
                return _owner;
            }
        }
        /// <summary>
        /// Добавляет к списку элементов синтаксического дерева новый объект
        /// </summary>
        /// <param name="element"></param>
        public void AddElement(ISyntaxConstruct element)
        {
                m_elements.Add(element);
        }
 
        #region ISyntaxConstruct members

        /// <summary>
        /// Возвращает родительский элемент иерархии, в данном случае <value>null</value>
        /// </summary>
        public ISyntaxConstruct Parent
        {
            get { return null; }
        }

        /// <summary>
        /// Возвращает корневой объект синтаксического дерева, в данном случае ссылка на этот объект(возвращает this)
        /// </summary>
        public ISyntaxConstruct Root
        {
            get { return this; }
        }
        /// <summary>
        /// по требованию интерфейса должен возвращать индекс, но для триггера это не принципиально, т.к. число расскриптованных триггеров начинается с 0 и заканчивается числом тригеров
        /// а число скриптов равно числу триггеров
        /// </summary>
        public int Index
        {
            // Always 0: the root stands for one whole trigger, so there is no sibling position to
            // report.
            get { return 0; }
        }
        /// <summary>
        /// переопределяю. возвращает длину триггера в символах
        /// </summary>
        public int Length
        {
            // Length of the cached text, which may differ from the trigger's current text if it
            // was changed elsewhere.
            get { return m_text.Length; }
        }

        public string Text
        {
            get
            {
				return m_text;
            }
            set
            {
				// Written to the trigger first and then to the cache, so both hold the same text
				// after the setter returns.
				Owner.Text = value;
				m_text = value;
            }
        }

        public IEnumerable<ISyntaxConstruct> Elements
        {
            get { return m_elements; }
        }
        #endregion


        /// <summary>
        /// The root never exposes a separate trigger-name element; callers must handle null.
        /// </summary>
        public ISyntaxConstruct ElementTriggerName
        {
            get { return null; }
        }
    }
}
