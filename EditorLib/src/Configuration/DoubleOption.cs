using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Editor.Xml;

namespace Editor.Configuration
{
    /// <summary>
    /// DoubleOption is Option that hold double value
    /// <seealso cref="Option.SetValue"/>    
    /// </summary>
    /// <example>
    /// This example shows how to create DoubleOption instance.
    /// <code>
    /// DoubleOption opt = new DoubleOption("some_name");
    /// </code>
    /// </example>
    /// <example>
    /// This example shows how to access DoubleOption.Value property.
    /// <code>
    /// DoubleOption.Value = (double) 42;
    /// double res = DoubleOption.Value;
    /// </code>
    /// </example>
    /// <example>
    /// This example shows how to access DoubleOption.Value property using 
    /// IOption's SetValue method.
    /// <code>
    /// IOption option = new DoubleOption("some_name");
    /// option.SetValue((double) 42);
    /// double res = DoubleOption.Value;
    /// </code>
    /// </example>
    /// <example>
    /// This example shows how to access DoubleOption.Value from added to IOption
    /// instance.
    /// <code>
    /// IOption option = new DoubleOption("some_name");
    /// option.SetValue((double) 42);
    /// option.Parent.AddOption(option);
    /// double res = (option.Parent.GetOption("some_name") as DoubleOption).Value;
    /// </code>
    /// </example>
    public class DoubleOption : Option
    {
        /// <summary>
        /// Starts at 0.0 until a value is set.
        /// </summary>
        private double m_value;

        /// <summary>
        /// Constructor of DoubleOption
        /// </summary>
        /// <param name="name">name of DoubleOption</param>
        public DoubleOption(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Value stored in this option
        /// </summary>
        [System.ComponentModel.Category("Option")]
        public double Value
        {
            get { return m_value; }
            // Goes through SetValueChecked, so assigning Value may behave differently from
            // SetValue below, which stores the value with no check.
            set { SetValueChecked(value,true); }
        }

        /// <summary>
        /// Gets a DoubleOption value type. 
        /// </summary>
        /// <returns>double</returns>
        public override Type GetValueType()
        {
            return typeof(double);
        }


        /// <summary>
        /// Gets a value that stored this option.
        /// </summary>
        /// <returns>Value stored in option</returns>
        public override object GetValue()
        {
            return m_value;
        }


        /// <summary>
        /// Sets a value that stored in this option.
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(object value)
        {
            m_value = Convert.ToDouble(value);
        }
    }
}
