/*
 * Keeps a tree of named option categories and options, each level in its own case-insensitive
 * dictionary. Adding an entry sets the entry's Parent to this object and sets Modified; removing
 * one sets Modified. Culture is inherited from the parent on first read and cached after that.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Editor.Configuration
{
    /// <summary>
    /// base implemenation of IOptions
    /// it holds IOptions hierarchy of categories and options
    /// </summary>
    public class OptionsImpl : IOptions, IDocument
    {
        protected internal string name;
        protected internal IOptions parent;
        /// <summary>
        /// The true argument makes name lookups case-insensitive, so "Font" and "font" share one
        /// slot.
        /// </summary>
        protected internal IDictionary categories = new HybridDictionary(true);
        protected internal IDictionary options = new HybridDictionary(true);

        #region IOptions Members

        bool bModified;
        private CultureInfo m_culture;

        public bool Modified
        {
            get { return bModified; }
            set { bModified = value; }
        }

        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        public CultureInfo Culture
        {
            get
            {
                // The first read copies the parent's culture, or uses the invariant culture at the
                // root, and caches it. A later change to the parent is not seen once a culture is
                // cached.
                if (m_culture == null)
                {
                    if (parent != null)
                        m_culture = parent.Culture;
                    else
                        m_culture = CultureInfo.InvariantCulture;
                }
                return m_culture;
            }
            set
            {
                m_culture = value;
            }
        }

        public virtual IOptions Parent
        {
            get { return parent; }
            // Every assignment, including one made by AddCategory or AddOption, sets Modified.
            set 
            { 
                parent = value;
                // for different reasons we can set this. like, when change option directly
                Modified = true;
            }
        }

        #region IOptions inteface
        public ICollection Categories
        {
            get
            {
                return categories.Values;
            }
        }

        public ICollection Options
        {
            get
            {
                return options.Values;
            }
        }

        /// <summary>
        /// Adding a category whose name already exists replaces the earlier entry. A null category
        /// is ignored, and a null name throws.
        /// </summary>
        public void AddCategory(IOptions category)
        {
            if (category != null)
            {
                if (category.Name != null)
                {
                    categories[category.Name] = category;
                    category.Parent = this;
                    Modified = true;
                    return;
                }
                throw new NullReferenceException("category.Name == null");
            }
        }

        /// <summary>
        /// Removes by name, so any category with that name is removed; a name that is not present
        /// changes nothing but still sets Modified.
        /// </summary>
        public void RemoveCategory(IOptions category)
        {
            if (category != null)
            {
                categories.Remove(category.Name);
                Modified = true;
            }
        }

        /// <summary>
        /// The same rules as AddCategory: same name replaces, null option is ignored, and null name
        /// throws.
        /// </summary>
        public void AddOption(Option option)
        {
            if (option != null)
            {
                if (option.Name != null)
                {
                    options[option.Name] = option;
                    option.Parent = this;
                    Modified = true;
                    return;
                }
                throw new NullReferenceException("option.Name == null");
            }
        }

        /// <summary>
        /// Detaches the option by setting its Parent to null.
        /// </summary>
        public void RemoveOption(Option option)
        {
            if (option != null)
            {
                if (option.Name != null)
                {
                    options.Remove(option.Name);
                    option.Parent = null;
                    Modified = true;
                    return;
                }
                else
                    throw new NullReferenceException("option.Name == null");
            }
        }

        public IOptions GetCategory(string catName)
        {
            // The dictionary indexer returns null for an unknown name.
            return (IOptions)categories[catName];
        }

        /// <summary>
        /// The parameter is an option name; an unknown name returns null.
        /// </summary>
        public Option GetOption(string catName)
        {
            Option v = (Option)options[catName];
            return v;
        }
        #endregion
        #endregion
    }
}
