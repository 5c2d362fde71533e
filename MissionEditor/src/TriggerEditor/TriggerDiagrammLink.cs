/*
 * Collects the statements of one trigger that belong to a single diagram link. The constructor's
 * statement is kept as the main Statement and is also the first entry of Statements, and
 * AddStatement appends further ones.
 */
using System.Collections.Generic;
using MissionEditor;
using MissionEditor.Objects;
using MissionEditor.TriggerEditor.Parser;

namespace MissionEditor.TriggerEditor
{
    public class TriggerDiagrammLink
    {
        private readonly Trigger m_trigger;
        private readonly TriggerStatement m_statement;
        private readonly List<TriggerStatement> m_statements = new List<TriggerStatement>();

        public TriggerDiagrammLink(Trigger trigger, TriggerStatement statement)
        {
            m_trigger = trigger;
            m_statement = statement;
            m_statements.Add(statement);
        }

        public Trigger Trigger
        {
            get { return m_trigger; }
        }

        public TriggerStatement Statement
        {
            get { return m_statement; }
        }

        public List<TriggerStatement> Statements
        {
            get { return m_statements; }
        }

        internal void AddStatement(TriggerStatement statement)
        {
            m_statements.Add(statement);
        }

        /// <summary>
        /// Calls Delete on every collected statement, the first one included. The list itself keeps
        /// its entries afterwards.
        /// </summary>
        public void ClearStatements()
        {
            foreach (TriggerStatement statement in m_statements)
            {
                statement.Delete();
            }
        }
    }
}
