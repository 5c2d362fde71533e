/*
 * Wraps one object as a minimal ITypeDescriptorContext that reports it as Instance and returns
 * null for its container, property descriptor and every service. The static GetValue helper reads
 * a value from any context: the described property of the instance, the instance itself, or a
 * default supplied by the caller.
 */
using System;
using System.ComponentModel;

namespace Editor.ComponentModel
{
    public class TypeDescriptorContext : ITypeDescriptorContext
    {
        private object instance;

        public TypeDescriptorContext(object instance)
        {
            this.instance = instance;
        }

        #region ITypeDescriptorContext Members

        public IContainer Container
        {
            get { return null; }
        }

        public void OnComponentChanged()
        {
        }

        public bool OnComponentChanging()
        {
            return false;
        }


        public object Instance
        {
            get { return instance; }
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get { return null; }
        }

        #endregion

        #region IServiceProvider Members

        public object GetService(Type serviceType)
        {
            return null;
        }

        #endregion

        /// <summary>
        /// Example: a null context or a null Instance gives back defaultValue, while a context
        /// built by this class gives back the wrapped object, because its PropertyDescriptor is
        /// null.
        /// </summary>
        public static object GetValue(ITypeDescriptorContext context, object defaultValue)
        {
            object value = null;

            if (context != null && context.Instance != null)
            {
                if (context.PropertyDescriptor != null)
                {
                    value = context.PropertyDescriptor.GetValue(context.Instance);
                }
                else
                {
                    value = context.Instance;
                }
                return value;
            }
            return defaultValue;
        }
    }
}
