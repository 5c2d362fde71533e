using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Diagnostics;
using Microsoft.DirectX.Direct3D;
using MissionEditor.Utils;
using Editor;
using Editor.SFS;

namespace MissionEditor.Utils
{

  //--------------------------------------------------------------------------
  // Singleton Resources
  //--------------------------------------------------------------------------

  /// Мы загружаем текстуры 8 раз на дню, поэтому неплохо бы их загружать только по разу
  /// и поэтому имеет смысл использовать этот класс
  public class Resources : IDisposable
  {
	/// <summary>
	/// Texture shared by name together with the number of holders that still need it.
	/// </summary>
	private class ResourceItem
	{
	  public Texture _tex;
	  public long _lockCount;
	}

	public static readonly Resources Instance = new Resources();
	public static Device Device;

	/// <summary>
	/// The two maps are kept in step. Names are case-insensitive, so "A.dds" and "a.dds" share one
	/// entry.
	/// </summary>
	private readonly IDictionary<string /*fileName*/, ResourceItem> _texToResource;
	private readonly IDictionary<Texture, string /*fileName*/> _resToTex;

	private Resources()
	{
	  _texToResource = new Dictionary<string /*fileName*/, ResourceItem>(100, StringComparer.InvariantCultureIgnoreCase);
	  _resToTex = new Dictionary<Texture, string /*fileName*/>(100);
	}

	~Resources()
	{
	  Dispose(false);
	}

	public void Dispose()
	{
	  Dispose(true);
	}

	private void Dispose(bool suppressFinalize)
	{

	  lock (this)
	  {
		if (_texToResource.Count > 0)
		{
		  Trace.TraceError("=============== Some textures were not disposed: ===============");
		  foreach (KeyValuePair<string, ResourceItem> kvp in _texToResource)
		  {
			Trace.TraceError("Name: " + kvp.Key + "; LockCount = " + kvp.Value._lockCount);
			// Textures still held are disposed anyway and logged with their remaining count.
			kvp.Value._tex.Dispose(); // force disposing
		  }
		  _texToResource.Clear();
		  _resToTex.Clear();
		  Trace.TraceError("================================================================");
		}

		if (suppressFinalize) GC.SuppressFinalize(this);
	  }
	}

	/// <summary>
	/// The first load sets the count to 1 and every later call adds 1. Each call needs a matching
	/// PutTexture. Throws ApplicationException if Device is null or loading fails, and nothing is
	/// cached then.
	/// </summary>
	public Texture GetTexture(string name)
	{
	  ResourceItem ri;
	  lock (this)
	  {
		if (!_texToResource.TryGetValue(name, out ri))
		{  // не нашли. примем, что его и в базу данных еще не заносили
		  if (Device != null)
		  {   // заносим новый
			using (Stream stream = SFSImageReader.Load(name))
			{
			  Texture tex;
			  try
			  {
				tex = TexLoaderTools.FromStreamDxt(Device, stream, 2);
			  }
			  catch (Exception ex)
			  {
				throw new ApplicationException("Exception when trying to load " + name, ex);
			  }

			  ri = new ResourceItem();
			  {
				ri._lockCount = 1;
				ri._tex = tex;
			  }
			  _texToResource[name] = ri;
			  _resToTex[tex] = name;
			  return tex;
			}
		  }
		  else
		  {    // это считается ошибкой, но не фатальной
			throw new ApplicationException("Device is not initialized when trying to load " + name);
		  }
		}
		else
		{ // нашли
		  // Only logged; the count still grows.
		  if (ri._lockCount > 1000000)
		  {
			Trace.TraceError("Resources.GetTexture(): Lock count is too big: lockCount = " + ri._lockCount + "; texture = " + name);
		  }
		  ri._lockCount++; // добавили в резерв

		  return ri._tex;
		}
	  }
	}

	/// Если текстура больше не нужна владельцу, он зовет эту заразу и таким образом сообщает базе
	/// данных о том, что можно эту текстуру освободить, если она никем не используется
	public void PutTexture(Texture tex)
	{
	  lock (this)
	  {
		// Throws KeyNotFoundException for a texture not obtained here or already fully released.
		string name = _resToTex[tex];
		ResourceItem ri = _texToResource[name];
		// For example, two GetTexture calls give a count of 2. The first PutTexture leaves 1, and
		// the second removes the entry and disposes the texture.
		if (--ri._lockCount <= 0)
		{
		  _resToTex.Remove(tex);
		  _texToResource.Remove(name);
		  tex.Dispose();
		}
	  }
	}

	/// <summary>
	/// Registers one more holder of an already cached texture, which also needs its own PutTexture.
	/// </summary>
	public void IncLockCount(Texture tex)
	{
	  lock (this)
	  {
		string name = _resToTex[tex];
		ResourceItem ri = _texToResource[name];
		ri._lockCount++;
		if (ri._lockCount > 1000000)
		{
		  Trace.TraceError("Resources.IncLockCount(): Lock count is too big: lockCount = " + ri._lockCount + "; texture = " + name);
		}
	  }
	}
  };

  //--------------------------------------------------------------------------
  // class Resources
  //--------------------------------------------------------------------------
}
