namespace Editor.SFS
{
	using System;	
	using System.Text;
	using System.Resources;
	
	public class DLC 
	{

		/// <summary>
		/// Этот метод получает защитный код по данным, полученным из Get_Entity_GUID
		/// </summary>
		[System.Runtime.InteropServices.DllImport(@"..\towme.dll", EntryPoint = "CS_Get_Entity_Code", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		static extern void GetEntityCode([System.Runtime.InteropServices.In]int[] data,[System.Runtime.InteropServices.Out]int[] code);

		[System.Runtime.InteropServices.DllImport(@"..\towme.dll", EntryPoint = "CS_Set_Serial_Number", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		static extern void SetSerialNumber(string serial);

		static object code = new int[128];

		static System.Text.ASCIIEncoding encoding = new ASCIIEncoding();

		/// <summary>
		/// Проверяем разрешение на распаковку графических файлов
		/// </summary>
		public static bool isAllowed(object guid)
		{
			if (guid == null) return false;
			int[] data = (int[])guid;
			int[] code = (int[])DLC.code;
			DLC.GetEntityCode(data, code);
			int result = data.Length;
			if (result < 2)
			{
				return true;
			}
			for (int i = 1; i < result; i++)
			{
				int data_i = code[i] ^ (result - i + 195951310);
				int guid_i = data[i] ^ (i + 16761054);
				code[i] = 0;
				if (data_i != guid_i) return false;
			}
			return true;
		}

		/// <summary>
		/// Возвращает защищенный массив со значениями GUID для текущего DLC
		/// </summary>
		/// <param name="entityPath">Путь к DLC</param>
		public static Object getEntityGUID(string  entityPath )
		{

			// The entity is named by its game file id (JavaPath.Prepare), the form of its folder on disk.
			string fileName = System.IO.Path.Combine(Editor.Configuration.WW2Project.WW2Options.Instance.Path.WW2_DATA, Editor.JavaClasses.JavaPath.Prepare(entityPath) + "/~$__entity_guid.dlc");
			string s_GUID = "";
			if(SFSStream.Exists(fileName)) 
			{
				Editor.SectFile.SectFile sectFile = new Editor.SectFile.SectFile(fileName);
				Editor.SectFile.ISection section = sectFile.Data.GetSection("PrimarySection");
				if (section != null)
				{
					s_GUID = section.GetValue("DLC_GUID", "");
				}
			}

			byte[] data = encoding.GetBytes(s_GUID);

			int[] intdata = new int[data.Length + 1];
			intdata[0] = intdata.Length ^ 195948557;
			for (int i = 0; i < data.Length; i++)
			{
				int a = data[i] ^ (i + 195935983);
				intdata[i + 1] = a;
			}

			return intdata;
		}
	}
}
