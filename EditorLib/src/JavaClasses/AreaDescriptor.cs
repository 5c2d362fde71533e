/*
 * Holds an area's name, index, alliance, command points, point and side lists, and temporary army
 * and disposition lists; the constructor leaves every field at its default.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using Editor;
using Editor.Utils;

namespace Editor.JavaClasses {
	public class AreaDescriptor {
		//имя района по java
		private string _name;
		//номер района по java
		private int _areaIdx;

		private int _alliance;
		private int _commandPoints;
		private IList _points;
		private IList _sides;

		private IList _tmpArmies;
		private IList _tmpDispositionRects;

		//конструктор
		public AreaDescriptor() {
		}
	}
}
