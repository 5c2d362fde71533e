/*
 * Plain description of one trigger statement: its name, keyword and an ordered parameter list. The
 * list is created once and is filled in place through Params.
 */
namespace MissionEditor.TriggerEditor.Parser
{
    using System.Collections.Generic;

    class StatementGrammar
    {
        private readonly IList<StatementParam> m_params = new List<StatementParam>();

        private string m_name;

        private string m_keyword;

        public string Name
        {
            get { return this.m_name; }
            set { this.m_name = value; }
        }

        public string Keyword
        {
            get { return this.m_keyword; }
            set { this.m_keyword = value; }
        }

        public IList<StatementParam> Params
        {
            get { return this.m_params; }
        }
    }
}
