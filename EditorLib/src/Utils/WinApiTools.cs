using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Editor.Utils
{
    /// <summary>
	/// WinApiTools.
	/// </summary>
	public static class WinApiTools
	{
		/// <summary>Включает или выключает перерисовку компонента control.
		/// <b>Внимание:</b> выключить перерисовку необходимо для любых компонентов, которые наследуются от System.Windows.Forms.Control.
		/// Включить перерисовку необходимо только в случае, если компонент visible.
		/// Например, в часности TextBox, RichTextBox, ListBox нуждается в постоянном включении/выключении.
		/// Без этого возникают мерцания/проблемы с отображением.
		/// Т.е., при массовом добавлении/удалении строк необходимо:
		/// 1. выключить перерисовку;
		/// 2. произвести массовое добавление;
		/// 3. включить перерисовку.
		/// <b>Внимание:</b> не забывайте включить перерисовку после массового добавления!
		/// В примере ниже показан порядок действий с обработкой исключений.
		/// 
		/// Рекомендуемый порядок действий.
		/// <code>
		/// try
		/// {
		///		// Отключаем перерисовку
		///		WinApiTools.SetRedraw( listBox, false );
		///
		///		// Одно из следующих действий ...
		///		listBox1.Items.Add( "ProgramMinder" );
		///		listBox1.Items.Clear();
		///		listBox1.SelectedItem = "my value";
		///	}
		///	finally
		///	{
		///		// Обязательно включаем перерисовку
		///		WinApiTools.SetRedraw( listBox, true );
		///	}
		/// </code>
		/// </summary>
		/// <param name="control"></param>
		/// <param name="redraw"></param>
		public static void SetRedraw(Control control, bool redraw)
		{
            AssertValidWndHandler( control );

            // Checked for both values of redraw, so a control must be visible to be frozen as well
            // as to be released.
            if( !control.Visible )
				throw new System.ArgumentException( "Control " + control.Name + " must be visible", "control" );

			const int WM_SETREDRAW = 0x000B;
			// WM_SETREDRAW takes its flag in wParam: 1 resumes drawing and 0 suspends it. Resuming
			// does not by itself invalidate the control.
			if( redraw )
			{
				SendMessage( control.Handle, WM_SETREDRAW, 1, 0 );
			}
			else
			{
				SendMessage( control.Handle, WM_SETREDRAW, 0, 0 );			
			}
		}

        /// <summary>
		/// Установка вертикальной позиции scroll bar в ListBox, TextBox, RichTextBox.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="pos"></param>
        /// <param name="redraw">истина, если необходима перерисовка компонента control</param>
        /// <returns></returns>
        public static int SetVertScrollPos( System.Windows.Forms.Control control, int pos, bool redraw )
		{
            // SB_VERT (1) and SB_HORZ (0) are the Win32 identifiers of the window's own standard
            // scroll bars.
            const int SB_VERT = 1;
		    AssertValidWndHandler( control );
		    // Returns the previous position. SetScrollPos moves only the scroll box; it does not
		    // scroll the content.
		    return SetScrollPos( control.Handle, SB_VERT, pos, redraw ? 1 : 0 );
		}

        /// <summary>
		/// Получение вертикальной позиции scroll bar в ListBox, TextBox, RichTextBox
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static int GetVertScrollPos( System.Windows.Forms.Control control )
		{
            const int SB_VERT = 1;
		    AssertValidWndHandler( control );
		    return GetScrollPos( control.Handle, SB_VERT );
		}

        /// <summary>
		/// Установка горизонтальной позиции scroll bar в ListBox, TextBox, RichTextBox.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="pos"></param>
        /// <param name="redraw">истина, если необходима перерисовка компонента control</param>
        /// <returns></returns>
        public static int SetHorzScrollPos(System.Windows.Forms.Control control, int pos, bool redraw)
		{
            const int SB_HORZ = 0;
            AssertValidWndHandler(control);
            return SetScrollPos(control.Handle, SB_HORZ, pos, redraw ? 1 : 0);
		}

        /// <summary>
		/// Получение горизонтальной позиции scroll bar в ListBox, TextBox, RichTextBox.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public static int GetHorzScrollPos(System.Windows.Forms.Control control)
		{
            const int SB_HORZ = 0;
            AssertValidWndHandler(control);
            return GetScrollPos(control.Handle, SB_HORZ);
		}

        /// <summary>
		/// Выяснить текущую точку прокрутки текста в richTextBox. 
		/// Функция helpful, когда есть необходимость сделать UnDo операцию и сбросить плавающий текст в richTextBox.
		/// </summary>
		public static void GetLineScrollPos(System.Windows.Forms.RichTextBox control, ref POINT result)
		{
            const int WM_USER = 0x0400;
            // Fills result with the scroll offset of the content. The point goes through lParam,
            // which is why the ref overload is used.
            const int EM_GETSCROLLPOS = WM_USER + 221; // EM_GETSCROLLPOS (WM_USER + 221)
            AssertValidWndHandler(control);
            SendMessage(control.Handle, EM_GETSCROLLPOS, 0, ref result);
		}

        /// <summary>
		/// Установить точку прокрутки текста в richTextBox.
		/// </summary>
		public static void SetLineScrollPos(System.Windows.Forms.RichTextBox control, ref POINT point)
		{
            const int WM_USER = 0x0400;
            const int EM_SETSCROLLPOS = WM_USER + 222; // EM_SETSCROLLPOS (WM_USER + 222)
            AssertValidWndHandler(control);
            // Takes a point read earlier by GetLineScrollPos to bring the view back to the same
            // place.
            SendMessage(control.Handle, EM_SETSCROLLPOS, 0, ref point);
		}

        /// <summary>
        /// The field order x then y matches the Win32 POINT layout that SendMessage receives by
        /// reference.
        /// </summary>
        public struct POINT
		{
			public int x;
			public int y;
		}

        [DllImport( "User32.dll", CharSet=CharSet.Auto)]
		static extern uint SendMessage( IntPtr hWnd, Int32 Msg, uint wParam, uint lParam );

        [DllImport( "User32.dll", CharSet=CharSet.Auto)]
		static extern uint SendMessage( IntPtr hWnd, Int32 Msg, uint wParam, ref POINT pt);

        [DllImport( "User32.dll", CharSet=CharSet.Auto)]
		static extern int GetScrollPos( IntPtr hWnd, int nBar );					

        [DllImport( "User32.dll", CharSet=CharSet.Auto)]
		static extern int SetScrollPos( IntPtr hWnd, int nBar, int nPos, int bRedraw );	


        /// <summary>
        /// Reading Handle creates the window handle when it does not exist yet.
        /// </summary>
        static void AssertValidWndHandler( System.Windows.Forms.Control control )
		{
            if( control == null )
				throw new System.ArgumentNullException("control");
			if( IntPtr.Zero == control.Handle )
				throw new System.ArgumentNullException( "control is not initialized (control.Handle = null)" );
		}
	}
}
