/*
 * Holds one parsed piece of a statement: which position it fills (bracket, trigger name, comma or
 * instance name), whether it is a delimiter or a string, and optionally its text. All three values
 * are set only by the constructors and read back through read-only properties.
 */
using System;

namespace MissionEditor.TriggerEditor.Parser {
    public class StatementParam {
        /// <summary>
        /// Parameter name
        /// </summary>
        public enum StName {
            OpenBracket, TriggerName, Comma, InstanceName, CloseBracket
        }
        /// <summary>
        /// Parameter type
        /// </summary>
        public enum StType {
            DelimiterType, StringType
        }

        StName _name;
        StType _type;
        string _text;

        /// <summary>
        /// This overload leaves Text null.
        /// </summary>
        public StatementParam(StName name, StType type) {
            _name = name;
            _type = type;
        }

        public StatementParam(StName name, StType type, string text)
            : this(name, type) {
            _text = text;
        }

        public StName Name {
            get { return _name; }
        }

        public StType Type {
            get { return _type; }
        }

        public string Text {
            get { return _text; }
        }
    }
}
