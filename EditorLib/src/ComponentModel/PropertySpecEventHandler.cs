namespace Editor.ComponentModel { public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e); }
