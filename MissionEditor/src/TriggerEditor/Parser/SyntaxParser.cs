/*
 * Turns a trigger's text into a syntax tree of trigger statements through one shared SyntaxParser.
 * The private constructor fills an ordered grammar list once. Parse walks the text token by token
 * and tests each token against the grammars in that order. On a keyword hit it builds the
 * statement through CreateStatement, then matches the bracket, name and comma parameters from the
 * position after the keyword. Tokens that match no keyword are skipped and leave nothing in the
 * tree; three static regexes drive token finding, name finding and whitespace skipping.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace MissionEditor.TriggerEditor.Parser
{
    // Singleton class responsible for creation of a trigger script syntax tree
    // and special styling.
    public class SyntaxParser
    {
        /// <summary>
        /// Created on first read and kept in _instance; every later read returns that same object,
        /// so the grammar list is built only once.
        /// </summary>
        public static SyntaxParser Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new SyntaxParser();
                return _instance;
            }
        }

        /// <summary>
        /// Grammars in the order Parse tries them. Each Instance keyword comes before the shorter
        /// keyword it starts with, because the keyword test compares only as many characters as the
        /// keyword has. If RunTrigger were tried first, it would also claim
        /// "RunTriggerInstance(...)" and then look for the wrong parameters. PlainString must stay
        /// last, as it handles a token no keyword matched.
        /// </summary>
        readonly IList<StatementGrammar> m_grammarList = new List<StatementGrammar>();

        private SyntaxParser()
        {
            StatementGrammar gram;

            // The three Instance forms take a trigger name and an instance name in the shape "("
            // name "," name ")".
            gram = new StatementGrammar();
            gram.Name = "RunTriggerInstance";
            gram.Keyword = "RunTriggerInstance";
            gram.Params.Add(new StatementParam(
                StatementParam.StName.OpenBracket, 
                StatementParam.StType.DelimiterType, "("));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.TriggerName, 
                StatementParam.StType.StringType));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.Comma,
                StatementParam.StType.DelimiterType, ","));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.InstanceName,
                StatementParam.StType.StringType));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.CloseBracket,
                StatementParam.StType.DelimiterType, ")"));
            m_grammarList.Add(gram);

            gram = new StatementGrammar();
            gram.Name = "CallTriggerInstance";
            gram.Keyword = "CallTriggerInstance";
            gram.Params.Add(new StatementParam(
                StatementParam.StName.OpenBracket,
                StatementParam.StType.DelimiterType, "("));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.TriggerName,
                StatementParam.StType.StringType));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.Comma,
                StatementParam.StType.DelimiterType, ","));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.InstanceName,
                StatementParam.StType.StringType));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.CloseBracket,
                StatementParam.StType.DelimiterType, ")"));
            m_grammarList.Add(gram);

            gram = new StatementGrammar();
            gram.Name = "DestroyTriggerInstance";
            gram.Keyword = "DestroyTriggerInstance";
            gram.Params.Add(new StatementParam(
                StatementParam.StName.OpenBracket,
                StatementParam.StType.DelimiterType, "("));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.TriggerName,
                StatementParam.StType.StringType));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.Comma,
                StatementParam.StType.DelimiterType, ","));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.InstanceName,
                StatementParam.StType.StringType));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.CloseBracket,
                StatementParam.StType.DelimiterType, ")"));
            m_grammarList.Add(gram);

            // The three plain forms take only a trigger name between brackets.
            gram = new StatementGrammar();
            gram.Name = "RunTrigger";
            gram.Keyword = "RunTrigger";
            gram.Params.Add(new StatementParam(
                StatementParam.StName.OpenBracket,
                StatementParam.StType.DelimiterType, "("));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.TriggerName,
                StatementParam.StType.StringType));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.CloseBracket,
                StatementParam.StType.DelimiterType, ")"));
            m_grammarList.Add(gram);

            gram = new StatementGrammar();
            gram.Name = "CallTrigger";
            gram.Keyword = "CallTrigger";
            gram.Params.Add(new StatementParam(
                StatementParam.StName.OpenBracket,
                StatementParam.StType.DelimiterType, "("));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.TriggerName,
                StatementParam.StType.StringType));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.CloseBracket,
                StatementParam.StType.DelimiterType, ")"));
            m_grammarList.Add(gram);

            gram = new StatementGrammar();
            gram.Name = "DestroyTrigger";
            gram.Keyword = "DestroyTrigger";
            gram.Params.Add(new StatementParam(
                StatementParam.StName.OpenBracket,
                StatementParam.StType.DelimiterType, "("));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.TriggerName,
                StatementParam.StType.StringType));
            gram.Params.Add(new StatementParam(
                StatementParam.StName.CloseBracket,
                StatementParam.StType.DelimiterType, ")"));
            m_grammarList.Add(gram);

            // PlainString has no keyword or parameters; Parse recognises it by its Name alone, so
            // its empty Keyword is never compared.
            gram = new StatementGrammar();
            gram.Name = "PlainString";
            gram.Keyword = "";
            m_grammarList.Add(gram);
        }

        /// <summary>
        /// Builds a fresh root for owner.Text on each call. The tree gets one child per keyword
        /// found at the start of a token, with delimiter, name and error children under it. Text
        /// between statements produces no nodes, and every stored position is a character offset
        /// into owner.Text.
        /// </summary>
        public SyntaxConstructRoot Parse(Trigger owner)
        {
            string text = owner.Text;
            SyntaxConstructRoot tree = new SyntaxConstructRoot(owner);

            int pos = 0;
            Match match = regexNotWs.Match(text, pos);

            while (match.Success)
            {
                // Keywords are compared only at token starts, so a keyword glued to earlier text,
                // as in "xRunTrigger(A)", is never tested and that token is skipped.
                pos = match.Index;

                // Order is important. Only first matched grammar 
                // may be identified as current
                foreach (StatementGrammar grammar in m_grammarList)
                {
                    // Reached only when every keyword before it failed at pos. pos moves past the
                    // whole token and the whitespace after it, and the inner loop then ends
                    // because this grammar is last.
                    if (grammar.Name == "PlainString")
                    {
                        // Keyword didn't match, skip text until no whitespace
                        pos = match.Index + match.Length;
                        Match wsMatch = regexWs.Match(text, pos);
                        if (!wsMatch.Success)
                            break;
                        else
                            pos = wsMatch.Index + wsMatch.Length;
                    }
                    else if (string.Compare(text, pos, grammar.Keyword, 0,
                        grammar.Keyword.Length, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        // Grammar has matched
                        bool paramMatchFailed = false;
                        // The keyword test is case-insensitive and needs no word boundary after
                        // it, so "runtrigger(" and "RunTriggerX" both match. The statement node
                        // spans the keyword only; its parameters become its children.
                        SyntaxConstruct statement = CreateStatement(grammar, tree, pos, grammar.Keyword.Length);
                        pos += grammar.Keyword.Length;

                        // Untill moved 100% sure, that operator is correct, 
                        // whitespaces should be skipped
                        Match wsMatch = regexWs.Match(text, pos);
                        if (wsMatch.Success)
                            pos = wsMatch.Index + wsMatch.Length;
                        else
                            paramMatchFailed = true;

                        // For each parameter we will try to identify syntax elements
                        // in the source string starting from current position
                        if (!paramMatchFailed)
                        {
                            // Example for "RunTrigger ( Alarm )": the keyword is at 0 with length
                            // 10, and the whitespace skip puts pos at 11 for "(". The name search
                            // from there finds "Alarm" at 13 to 17 so pos becomes 18, and the skip
                            // after it gives 19 for ")".
                            foreach (StatementParam param in grammar.Params)
                            {
                                // A delimiter not found at pos is skipped with no error and pos
                                // stays put, so a missing bracket or comma is not reported. A
                                // delimiter that is found gets a node, but pos is not moved past
                                // it; the next name search or the next token scan steps over it.
                                if (param.Type == StatementParam.StType.DelimiterType)
                                {
                                    // Too little text left ends parameter matching, and the
                                    // statement is still added with the children it has. Example:
                                    // in "RunTrigger Alarm" pos is 11 after the keyword, "(" is
                                    // not there and is skipped, the name search finds "Alarm" at
                                    // 11 to 15 so pos becomes 16, and ")" then needs 16 + 1 > 16
                                    // characters, so the loop stops.
                                    if (pos + param.Text.Length > text.Length)
                                        break;

                                    if (param.Name == StatementParam.StName.OpenBracket)
                                    {
                                        if (string.Compare(text, pos, param.Text, 0, param.Text.Length) != 0)
                                            continue;

                                        SyntaxConstruct openBrConst =
                                            new SyntaxConstruct(
                                            statement, param, pos, param.Text.Length);
                                        statement.AddElement(openBrConst);
                                    }
                                    else if (param.Name == StatementParam.StName.CloseBracket)
                                    {
                                        if (string.Compare(text, pos, param.Text, 0, param.Text.Length) != 0)
                                            continue;

                                        SyntaxConstruct closeBrConst =
                                            new SyntaxConstruct(
                                            statement, param, pos, param.Text.Length);
                                        statement.AddElement(closeBrConst);
                                    }
                                    else if (param.Name == StatementParam.StName.Comma)
                                    {
                                        if (string.Compare(text, pos, param.Text, 0, param.Text.Length) != 0)
                                            continue;

                                        SyntaxConstruct commaConst =
                                            new SyntaxConstruct(
                                            statement, param, pos, param.Text.Length);
                                        statement.AddElement(commaConst);
                                    }
                                }
                                else if (param.Type == StatementParam.StType.StringType)
                                {
                                    // The \w+ search is not anchored at pos, so it skips any
                                    // delimiter or other characters up to the next word, which may
                                    // lie far ahead. Example: for "RunTriggerInstance(A, B)" the
                                    // open bracket is recorded at 18 without moving pos. This
                                    // search from 18 then finds "A" at 19, the comma is seen at
                                    // 20, and the next search finds "B" at 22.
                                    Match paramMatch = regexWord.Match(text, pos);
                                    if (paramMatch.Success)
                                    {
                                        pos = paramMatch.Index + paramMatch.Length;
                                        SyntaxConstruct pConst = new SyntaxConstruct(
                                            statement, param,
                                            paramMatch.Index, paramMatch.Length);
                                        statement.AddElement(pConst);
                                    }
                                    else
                                    {
                                        // With no word anywhere after pos, a one-character error
                                        // marks pos and its text names the parameter by its StName
                                        // value, such as "missing TriggerName". The remaining
                                        // parameters are not tried.
                                        SyntaxError expectingError = new SyntaxError(
                                            statement, pos, 1);
                                        expectingError.ErrorText = "missing " + param.Name;
                                        statement.AddElement(expectingError);
                                        break;
                                    }
                                }

                                // pos moves past the whitespace that starts at it, if any.
                                wsMatch = regexWs.Match(text, pos);
                                if (wsMatch.Success)
                                    pos = wsMatch.Index + wsMatch.Length;
                            }
                        }
                        // The statement joins the tree whether or not its parameters matched. The
                        // break ends the grammar loop so no later grammar, PlainString included,
                        // is tried at this token.
                        tree.AddElement(statement);
                        break;
                    }
                }

                // Scanning resumes where parameter matching stopped. A closing bracket left
                // unconsumed there becomes the next token and is skipped as plain text.
                match = regexNotWs.Match(text, pos);
            }

            return tree;
        }

        /// <summary>
        /// Picks the node type from the grammar name, compared case-insensitively. Each of the six
        /// trigger keywords gives a TriggerStatement, and any other name gives a SyntaxConstruct
        /// with a null parameter. index and length set the node's span in the text, which Parse
        /// passes as the keyword itself.
        /// </summary>
        static SyntaxConstruct CreateStatement(
            StatementGrammar grammar, ISyntaxConstruct parent, 
            int index, int length)
        {
            SyntaxConstruct result;

            if (string.Compare(grammar.Name, "RunTrigger", true) == 0)
            {
                result = new TriggerStatement(parent, index, length);
            }
            else if (string.Compare(grammar.Name, "CallTrigger", true) == 0)
            {
                result = new TriggerStatement(parent, index, length);
            }
            else if (string.Compare(grammar.Name, "DestroyTrigger", true) == 0)
            {
                result = new TriggerStatement(parent, index, length);
            }
            else if (string.Compare(grammar.Name, "RunTriggerInstance", true) == 0)
            {
                result = new TriggerStatement(parent, index, length);
            }
            else if (string.Compare(grammar.Name, "CallTriggerInstance", true) == 0)
            {
                result = new TriggerStatement(parent, index, length);
            }
            else if (string.Compare(grammar.Name, "DestroyTriggerInstance", true) == 0)
            {
                result = new TriggerStatement(parent, index, length);
            }
            else
            {
                result = new SyntaxConstruct(parent, null, index, length);
            }

            return result;
        }

        /// <summary>
        /// Backing field for Instance; it stays null until the first read.
        /// </summary>
        static SyntaxParser _instance = null;

        /// <summary>
        /// \S+ finds tokens, \w+ finds parameter names (letters, digits, underscore), and \G\s*
        /// skips the whitespace run that starts right at the given position (none is fine).
        /// </summary>
        static readonly Regex regexNotWs = new Regex("\\S+");
        static readonly Regex regexWord = new Regex("\\w+");
        /// <summary>
        /// Because the match may be empty, a Success test on it holds for any pos from zero to the
        /// text length, and the position after the match is never less than pos.
        /// </summary>
        static readonly Regex regexWs = new Regex("\\G\\s*");        
    }
}
