/*
 * Checks that FileIO writes a file into the folder above Application.dataPath, replaces it on a
 * second write, reads the line back, and returns null for a missing file. Each test gets its own
 * temporary folder, which Dispose deletes. The assembly attribute turns off parallel runs, since
 * every test class resets the shared PlayerLoop and Main's static fields.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FileIOTests : IDisposable
{
	readonly string m_Dir = Path.Combine(Path.GetTempPath(), "fileio-" + Guid.NewGuid().ToString("N"));

	public FileIOTests()
	{
		PlayerLoop.Reset();
		Application.dataPath = Path.Combine(m_Dir, "Data");
		Directory.CreateDirectory(m_Dir);
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
		Directory.Delete(m_Dir, true);
	}

	[Fact]
	public void WritesBesideTheDataFolderAndReadsTheLineBack()
	{
		FileIO io = new GameObject("FileIO").AddComponent<FileIO>();

		io.writeStringToFile("1`0`1", "option.txt");
		io.writeStringToFile("0`1`1", "option.txt");

		Assert.True(File.Exists(Path.Combine(m_Dir, "option.txt")));
		Assert.Equal("0`1`1", io.readStringFromFile("option.txt"));
		Assert.Null(io.readStringFromFile("missing.txt"));
	}
}
