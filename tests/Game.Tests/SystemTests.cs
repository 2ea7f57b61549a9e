/*
 * Checks the log file and stack info, then bundle loading and the two caches, inside the started
 * game. The bundle test loads a texture bundle and its dependency and frees and reloads a model in
 * ResourceCache. It then reuses an instance from InstanceCachePool, with caching switched on only
 * for that test.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SystemTests
{
    public SystemTests()
    {
        // The game's log and resource manager run inside the started game.
        Game.Frames(1);
    }

    [Fact]
    public void LogWritesEachMessageToTheLogFile()
    {
        Log.Error("disk {0} full", 7);
        Log.Debug("loaded {0}", "depend.json");
        string file = Path.Combine(Application.persistentDataPath, "log.txt");
        // ReadWrite sharing lets the file be opened while the game may still hold it open for
        // writing.
        using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
        {
            string text = reader.ReadToEnd();
            Assert.Contains("[E]", text);
            Assert.Contains("disk 7 full", text);
            Assert.Contains("loaded depend.json", text);
        }
        // The stack info names the calling test's file.
        Assert.Contains("SystemTests.cs", XYStackTrace.GetInfo());
    }

    [Fact]
    public void BundlesLoadAfterTheirDependenciesAndTheCachesKeepAndFreeThem()
    {
        WWWLoader loader = ResourceManager.Instance.AsyncLoadTex("BX01");
        WWWLoader depend = ResourceManager.Instance.kWWWLoaderManager.GetWWWLoader(
            ArchivePath.GetResFullPath("dep/tex/ui_common.ab", ArchivePathType.ArchivePath_StreamingData));
        // The dependency's loader exists as soon as the load starts, and it is done by the time
        // the main bundle is.
        Assert.NotNull(depend);
        Game.Until(() => loader.isDone, "the bundle");
        Assert.True(depend.isDone);
        Assert.Null(loader.Error);
        Assert.Equal("BX01", loader.MainAsset.name);

        ResourceCache.FreeCache("UB31");
        // Right after a free the model is not loaded yet; a later call returns it.
        Assert.Null(ResourceCache.LoadModel("UB31"));
        Game.Until(() => ResourceCache.LoadModel("UB31") != null, "the cached model");
        ResourceCache.FreeCache("UB31");
        Assert.False(ResourceCache.IsInCache("UB31"));

        InstanceCachePool.EnableCache = true;
        try
        {
            // If the model is not loaded, a new empty GameObject named UB21 is used as the prefab.
            GameObject prefab = ResourceCache.LoadModel("UB21") ?? new GameObject("UB21");
            Object first = InstanceCachePool.NewObject(prefab, Vector3.zero, Quaternion.identity);
            InstanceCachePool.DelObject(first);
            Assert.True(InstanceCachePool.IsCached(prefab));
            // A deleted instance is cached against its prefab and handed back by the next
            // NewObject.
            Assert.Same(first, InstanceCachePool.NewObject(prefab, Vector3.one, Quaternion.identity));
            InstanceCachePool.ClearCache();
        }
        finally
        {
            // Turning caching off in finally keeps it off for the other tests.
            InstanceCachePool.EnableCache = false;
        }
    }
}
