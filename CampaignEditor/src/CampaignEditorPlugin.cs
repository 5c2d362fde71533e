using System.Windows.Forms;

using Editor;
using Editor.Configuration;

namespace CampaignEditor
{
	/// <summary>
	/// Главный класс плагина для редактора кампаний. Загружает плагин, запускает его
	/// </summary>
	public class CampaignEditorPlugin : Plugin
	{
		#region Members

		/// <summary>
		/// Настройки плагина
		/// </summary>
		static OptionsCampaignEditor options = new OptionsCampaignEditor();
	
		/// <summary>
		/// Элемент управления для работы с кампаниями
		/// </summary>
		private CampaignEditorControl control;
		
		/// <summary>
		/// Представляет модель кампании на сервере
		/// </summary>
		private CampaignManager campaignManager;

		#endregion

		#region Constructor 

		/// <summary>
		/// Конструктор плагина. Регистрирует плагин
		/// </summary>
		public CampaignEditorPlugin()
		{
			info.Name = "CampaignEditor";
			info.Description = "Редактор кампаний";
		}

		/// <summary>
		/// Возвращает ссылку на текущий экземпляр. Вызывается из других мисси (для реализации взаимодействия)
		/// </summary>
		public static new CampaignEditorPlugin Instance
		{
			get
			{
				// Resolved through the plugin manager on every call rather than cached, so other
				// code always gets the registered instance.
				return (CampaignEditorPlugin)Root.Instance.PluginManager.GetPlugin(typeof(CampaignEditorPlugin));
			}
		}

		/// <summary>
		/// Возвращает структуру миссии на сервере
		/// </summary>
		public CampaignManager CampaignManager
		{
			get
			{
				// Created on first access and then kept for the life of this plugin instance.
				if (campaignManager == null)
				{
					campaignManager = new CampaignManager();
				}
				return campaignManager;
			}
		}

		/// <summary>
		/// Создает окно (вызывается из редактора). Сюда можно, например, добавлять свои элементы управления
		/// или просто вернуть окно для работы с представлением.
		/// </summary>
		/// <param name="parent">Контейнер, в котором должно лежать окно</param>
		/// <returns>Окно для работы с представлением</returns>
		public override Control CreatePluginWindow(Control parent)
		{
			// A new control replaces any earlier one on each call; GetMenu and
			// OnActivatePluginWindow use whichever was made last.
			control = new CampaignEditorControl();
			control.Dock = DockStyle.Fill;
			parent.Controls.Add(control);
            parent.Text = "CampaignEditor";
            return control;
        }

		/// <summary>
		/// Возвращает главное миню плагина
		/// </summary>
		/// <returns>Главное мени</returns>
		public override Menu GetMenu()
		{
			// Valid only after CreatePluginWindow has run; before that control is null.
			return control.MenuMain;
		}

		/// <summary>
		/// Вызывается при активации (когда вкладка авктивна) вкладки. В этот момент
		/// плагин передает свои многокнопочные панельки
		/// </summary>
		public override void OnActivatePluginWindow()
		{
			// The base runs first, and then the control supplies its toolbars for the now active
			// tab.
			base.OnActivatePluginWindow ();
			control.OnActivatePluginWindow();
		}
		#endregion

		#region Options

		/// <summary>
		/// Опции
		/// </summary>
		public static OptionsCampaignEditor Options
		{
			get
			{
				return options;
			}
		}
		
		#endregion

		/// <summary>
		/// Представляет собой класс опций плагина
		/// </summary>
		public class OptionsCampaignEditor
		{
			/// <summary>
			/// Корневая опция плагина
			/// </summary>
			public static readonly string OptionsRoot = "CampaignEditor";

			/// <summary>
			/// Локализация, которая выбранна сейчас
			/// </summary>
			[System.ComponentModel.Description("Local")]
			public string Local 
			{
				get
				{
					// Gives null when the stored value is not a string.
					return op_Local.GetValue() as string;
				}
			}
			/// <summary>
			/// The option is looked up once per options object; the options object is a static
			/// field, so this runs when the plugin class is first used.
			/// </summary>
			Option op_Local = Root.Instance.Options.GetOptionDotted(OptionsRoot + ".CurrentLocal", typeof(string), null);
            
		}
	}
}
