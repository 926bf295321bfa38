// Stand-in for CRI's middleware (CRI File System). Does the real work on plain folders: a cpk path
// names a folder of that name (e.g. <streaming assets>/sound/bgm.cpk/), binding it lets a binder
// read the files inside it, and a load reads a file's bytes. A missing folder or file ends the
// request with an error. Holds only the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>A set of bound cpk folders that files are loaded from.</summary>
public sealed class CriFsBinder : IDisposable
{
	private sealed class Bind
	{
		public uint id;
		public CriFsBinder binder;
		public string folder;
	}

	/// <summary>Every live bind of every binder, oldest first.</summary>
	private static readonly List<Bind> binds = new List<Bind>();
	private static uint lastBindId;

	internal uint AddBind(string folder)
	{
		lastBindId++;
		binds.Add(new Bind { id = lastBindId, binder = this, folder = folder });
		return lastBindId;
	}

	public static void Unbind(uint bindId)
	{
		binds.RemoveAll(bind => bind.id == bindId);
	}

	/// <summary>The path of fileName in the oldest folder bound to this binder that holds it, or null.</summary>
	internal string Find(string fileName)
	{
		string relative = fileName.TrimStart('/');
		foreach (Bind bind in binds)
		{
			if (bind.binder != this)
			{
				continue;
			}
			string path = Path.Combine(bind.folder, relative);
			if (File.Exists(path))
			{
				return path;
			}
		}
		return null;
	}

	/// <summary>Removes every bind of this binder.</summary>
	public void Dispose()
	{
		binds.RemoveAll(bind => bind.binder == this);
	}
}

/// <summary>
/// A file-system request. Its work runs on the component given to WaitForDone, in a coroutine;
/// isDone is true once it has run, and error then holds the reason of a failure, or null.
/// </summary>
public abstract class CriFsRequest
{
	public bool isDone { get; private set; }
	public string error { get; protected set; }

	public Coroutine WaitForDone(MonoBehaviour mb)
	{
		return mb.StartCoroutine(Run());
	}

	private IEnumerator Run()
	{
		if (!isDone)
		{
			Execute();
			isDone = true;
		}
		yield break;
	}

	protected abstract void Execute();
}

public sealed class CriFsBindRequest : CriFsRequest
{
	private readonly CriFsBinder binder;
	private readonly string path;

	public uint bindId { get; private set; }

	internal CriFsBindRequest(CriFsBinder binder, string path)
	{
		this.binder = binder;
		this.path = path;
	}

	protected override void Execute()
	{
		if (!Directory.Exists(path))
		{
			error = "cpk not found: " + path;
			return;
		}
		bindId = binder.AddBind(path);
	}
}

public sealed class CriFsLoadFileRequest : CriFsRequest
{
	private readonly CriFsBinder binder;
	private readonly string path;

	public byte[] bytes { get; private set; }

	internal CriFsLoadFileRequest(CriFsBinder binder, string path)
	{
		this.binder = binder;
		this.path = path;
	}

	protected override void Execute()
	{
		string file = binder == null ? path : binder.Find(path);
		if (file == null || !File.Exists(file))
		{
			error = "file not found: " + path;
			return;
		}
		try
		{
			bytes = File.ReadAllBytes(file);
		}
		catch (IOException e)
		{
			error = e.Message;
		}
		catch (UnauthorizedAccessException e)
		{
			error = e.Message;
		}
	}
}

public static class CriFsUtility
{
	/// <summary>Binds the cpk at path (a folder of that name) to binder.</summary>
	public static CriFsBindRequest BindCpk(CriFsBinder binder, string path)
	{
		return new CriFsBindRequest(binder, path);
	}

	/// <summary>Loads the file at path.</summary>
	public static CriFsLoadFileRequest LoadFile(string path)
	{
		return new CriFsLoadFileRequest(null, path);
	}

	/// <summary>Loads the file at path inside the cpks bound to binder.</summary>
	public static CriFsLoadFileRequest LoadFile(CriFsBinder binder, string path)
	{
		return new CriFsLoadFileRequest(binder, path);
	}
}
