/*
 * Finds the syntax construct covering a character position by searching a construct tree
 * depth-first. Each child's range counts as inclusive at both ends.
 */
using System;

namespace MissionEditor.TriggerEditor.Parser
{
    public static class SyntaxHelper
    {
        /// <summary>
        /// Get element according to index in source string
        /// </summary>
        /// <param name="element"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static ISyntaxConstruct GetElementByIndex(ISyntaxConstruct element, int index)
        {
            ISyntaxConstruct scriptElement = null;
            if (element != null && element.Elements != null)
            {
                
                foreach (ISyntaxConstruct scriptElem in element.Elements)
                {
                    // A child containing the index is returned at once without descending further.
                    // Only non-matching children are searched recursively. For example, a child at
                    // Index 10 with Length 5 matches any index from 10 to 15.
                    if (index >= scriptElem.Index && index <= scriptElem.Index + scriptElem.Length)
                    {
                        scriptElement = scriptElem;
                        break;
                    }
                    else
                    {
                        scriptElement = GetElementByIndex(scriptElem, index);

                        if (scriptElement != null)
                            break;
                    }
                }

            }

            return scriptElement;
        }
    }
}
