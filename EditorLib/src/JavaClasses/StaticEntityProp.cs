/*
 * Holds the editable description of one static object taken from an ini section: section name,
 * title, preset, live and dead mesh lists and collision names. The name-only constructor derives
 * the title from the part of the section name after "$", and the section constructor builds on it
 * with values read from the section. CopyTo copies contents into another instance, and SaveToSect
 * writes a new section back using the same MeshLive/MeshDead key scheme that loading accepts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Editor.SectFile;
using Editor.SectFile.Section;

namespace Editor.JavaClasses
{
    public class StaticEntityProp : IACArmoredPart
    {
        /// <summary>
        /// The chained name constructor runs first; this body then overrides the title, collision
        /// names and preset with values from the section.
        /// </summary>
        internal StaticEntityProp(ISection iSect) : this(iSect.Name)
        {
            _Title = SectFileParser.GetString(iSect, "Title", "Unnamed");

            // Objects read from a section get the single collision name "Body", while the
            // name-only constructor leaves both arrays empty.
            _collisionNamesStatic = new string[] { "Body" };
            _aimingCollisionNamesStatic = new string[] { "Body" };

            _presetName = SectFileParser.GetString(iSect, "Preset", "_default_");
            _Preset = StaticPresetHelper.GetPreset(_presetName);

            string altKey, val;
            // Keys are matched by prefix, so "MeshLive", "MeshLive1", "MeshLive2" and so on all
            // append in file order; keys matching neither prefix are ignored in this loop.
            foreach (SectFileSection_KeyValueList.SingleLine sl in iSect.Items)
            {
                altKey = sl.Key;
                val = sl.Value;
                // Lines missing a key or value are traced and skipped.
                if (altKey == null || val == null)
                {
                    System.Diagnostics.Trace.TraceError("Static.ini in sect " + _SectionName);
                    continue;
                }
                else
                    if (altKey.StartsWith("MeshLive"))
                        _MeshLive.Add(val);
                    else
                        if (altKey.StartsWith("MeshDead"))
                            _MeshDead.Add(val);
            }
        }

        internal StaticEntityProp(string name)
        {
            _SectionName = name;
            // Names follow "Class$Title": "tree$Oak" gives the title "Oak" while Class returns
            // "tree"; without "$" both equal the whole name.
            int idxDollar = _SectionName.IndexOf( "$" );
            if (idxDollar < 0)
            {
                _Title = _SectionName;
            }
            else
            {
                _Title = _SectionName.Substring(idxDollar + 1, _SectionName.Length - idxDollar - 1);
            }
            _presetName = "_default_";
            _Preset = StaticPresetHelper.GetPreset(_presetName);
            _collisionNamesStatic = new string[0];
            _aimingCollisionNamesStatic = new string[0];
        }

        public void CopyTo(StaticEntityProp to)
        {
            // Collision arrays are copied into new arrays, so edits to one instance's arrays do
            // not reach the other; the preset object is shared by reference, and the section name
            // and title are not copied.
            to._collisionNamesStatic = new string[_collisionNamesStatic.Length];
            Array.Copy(_collisionNamesStatic, 0, to._collisionNamesStatic, 0, _collisionNamesStatic.Length);

            to._aimingCollisionNamesStatic = new string[_aimingCollisionNamesStatic.Length];
            Array.Copy(_aimingCollisionNamesStatic, 0, to._aimingCollisionNamesStatic, 0, _aimingCollisionNamesStatic.Length);

            to._presetName = _presetName;
            to._Preset = _Preset;

            // Target lists are cleared first so the copy replaces their contents instead of
            // appending.
            to._MeshLive.Clear();
            foreach(string dat in _MeshLive)
                to._MeshLive.Add(dat);

            to._MeshDead.Clear();
            foreach (string dat in _MeshDead)
                to._MeshDead.Add(dat);
        }

        public void SaveToSect(ISectFile ini)
        {
            ISection iSect = new SectFileSection_KeyValueList(ini, _SectionName);
            ini.Data.AddSection(iSect);

            iSect.AddValue("Title", Title);

            if (_MeshLive.Count > 0)
            {
                // ii counts only written entries, so skipped null or empty strings leave no
                // numbering gaps: ["a", "", "b"] is written as MeshLive=a, MeshLive1=b.
                int ii = 0;
                for (int i = 0; i < _MeshLive.Count; i++)
                {
                    string dat = (string)_MeshLive[i];
                    if (dat == null || dat.Length <= 0)
                        continue;
                    if (ii == 0)
                        iSect.AddValue("MeshLive", dat);
                    else
                        iSect.AddValue("MeshLive" + ii, dat);
                    ii++;
                }
            }

            if (_MeshDead.Count > 0)
            {
                int ii = 0;
                for (int i = 0; i < _MeshDead.Count; i++)
                {
                    string dat = (string)_MeshDead[i];
                    if (dat == null || dat.Length <= 0)
                        continue;
                    if (ii == 0)
                        iSect.AddValue("MeshDead", dat);
                    else
                        iSect.AddValue("MeshDead" + ii, dat);
                    ii++;
                }
            }

            // The preset is written by the preset object's own SectionName rather than
            // _presetName.
            if (_Preset != null)
                iSect.AddValue("Preset", _Preset.SectionName);
        }

		internal void ChangeSectionName( string newName )
		{
			_SectionName	= newName;
		}

        public IList MeshLive
        {
            get { return _MeshLive; }
        }

        public IList MeshDead
        {
            get { return _MeshDead; }
        }

        public string SectionName
        {
            get { return _SectionName; }
        }

        public string presetName
        {
            get { return _presetName; }
        }

        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        public StaticPreset Preset
        {
            get { return _Preset; }
            set 
            {
                _Preset = value;
                // Keeps _presetName in step with the preset; assigning null clears both.
                _presetName = value == null ? null : value.SectionName;
            }
        }

        public string[] collisionNamesStatic
        {
            get { return _collisionNamesStatic; }
            set { _collisionNamesStatic = value; }
        }

        public string[] aimingCollisionNamesStatic
        {
            get { return _aimingCollisionNamesStatic; }
            set { _aimingCollisionNamesStatic = value; }
        }

        public string Class
        {
            get
            {
                int idxDollar = _SectionName.IndexOf("$");
                return idxDollar < 0 ? _SectionName : _SectionName.Substring(0, idxDollar);
            }
        }

        private short _id;
        private string _SectionName, _Title;
        public string _presetName;
        private IList _MeshLive = new ArrayList(), _MeshDead = new ArrayList();
        public StaticPreset _Preset;

        private bool _initted;
        private string[] _collisionNamesStatic;
        private string[] _aimingCollisionNamesStatic;
        private IList[] _collisionNamesGameHouse;
    }
}
