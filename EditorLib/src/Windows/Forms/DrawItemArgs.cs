namespace Editor.Windows.Forms
{
    using System;
    using System.Drawing;

    /// <summary>
    /// What BaseGrid.DrawItem needs to paint one cell; one instance is reused for every cell.
    /// </summary>
    public class DrawItemArgs
    {
        [Flags]
        public enum State
        {
            Normal = 0,
            SelectedItem = 1,
            SelectedSubItem = 2
        }

        public Graphics graphics;
        public StringFormat format;
        public State state;
        public int iItem;
        public int iSubItem;
        public Rectangle rect;
    }
}
