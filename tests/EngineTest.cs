using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a reset engine with its own data folder, and fails on a script exception.</summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "standin-test-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		Environment.SetEnvironmentVariable("STANDIN_DATA", dataFolder);
		Host.Reset();
		UnityEngine.Random.InitState(1);
		Scenes.RegisterModules();
	}

	public virtual void Dispose()
	{
		Exception[] errors = Host.Errors.ToArray();
		Host.Reset();
		if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
		Assert.Empty(errors);
	}

	protected static void Near(float expected, float actual, float tolerance = 0.01f)
	{
		Assert.True(Math.Abs(expected - actual) <= tolerance, "expected " + expected + " but was " + actual);
	}
}
