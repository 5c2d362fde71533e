using System;

using WMath = System.Math;

using Editor.Utils.StructPacker;
using Editor.SectFile;
using Editor.JavaClasses.ScriptEngine;
using Editor.JavaClasses.DListAPI;
using Editor.JavaClasses.OBJ3DCommon;

namespace Editor.JavaClasses {
}
