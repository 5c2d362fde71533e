/*
 * Filters a property descriptor collection through a parallel list whose slots match the
 * collection's positions. Removing a property nulls its slot, and adding it back stores the
 * descriptor again. Get and GetPropertyDescriptorCollection return the non-null slots in their
 * original order.
 */
namespace Editor.ComponentModel
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	public class PropertyHelper
	{
		private PropertyDescriptorCollection m_props;
		private ArrayList m_list;
		public PropertyHelper(PropertyDescriptorCollection props)
		{
			m_props = props;
			// Every property starts out included, and slot i stands for m_props[i]; RemoveProperty
			// and AddProperty depend on this through IndexOf.
			m_list = new ArrayList(props);
		}
		public void RemoveAll()
		{
			for(int i = 0; i < m_list.Count; i++)
				m_list[i] = null;
		}
		public void RemoveProperty(string name, bool bIgnoreCase)
		{
			// An unknown name throws an Exception rather than being ignored, and by default the
			// match ignores case.
			PropertyDescriptor p = m_props.Find(name, bIgnoreCase);
			if(p != null)
			{
				int pos = m_props.IndexOf(p);
				m_list[pos] = null;
			}
			else
				throw (new Exception("No such property found: " + name));
		}

		public void RemoveProperty(string name)
		{
			RemoveProperty(name, true);
		}
		public void AddProperty(string name, bool bIgnoreCase)
		{
			PropertyDescriptor p = m_props.Find(name, bIgnoreCase);
			if(p != null)
			{
				int pos = m_props.IndexOf(p);
				m_list[pos] = p;
			}
			else
				throw (new Exception("No such property found: " + name));
		}

		public void AddProperty(string name)
		{
			AddProperty(name, true);
		}
		
		public PropertyDescriptor[] Get()
		{
			ArrayList valid = new ArrayList(m_list.Count);
			for(int i = 0; i < m_list.Count; i++)
			{
				object o = m_list[i];
				if(o != null)
					valid.Add(o);
			}
			// Removed slots are skipped, so after RemoveAll this gives an empty array.
			return (PropertyDescriptor[])valid.ToArray(typeof(PropertyDescriptor));
		}
		public PropertyDescriptorCollection GetPropertyDescriptorCollection()
		{
			PropertyDescriptor[] props = Get();
			return new PropertyDescriptorCollection(props);
		}
	}
}
